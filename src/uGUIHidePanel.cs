/*
 * Click handler that asks PanelManager to hide its assigned panel. Because it passes the transform
 * directly, it works even for panels that are not registered by name.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class uGUIHidePanel : BaseButton, IPointerClickHandler {
    public RectTransform panel;

    public void OnPointerClick(PointerEventData eventData) {
        PanelManager.Instance.HidePanel(panel);
    }
}
