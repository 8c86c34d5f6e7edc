/*
 * Click handler that asks PanelManager to show its assigned panel, subject to the same
 * already-visible and mid-animation checks.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class uGUIShowPanel : BaseButton, IPointerClickHandler {
    public RectTransform panel;

    public void OnPointerClick(PointerEventData eventData) {
        PanelManager.Instance.ShowPanel(panel);
    }
}
