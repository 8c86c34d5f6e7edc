/*
 * Click handler that passes its inspector-set page name to PageManager.LoadPage.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class uGUILoadPage : BaseButton, IPointerClickHandler {
	public string page;

	public void OnPointerClick(PointerEventData eventData) {
		PageManager.Instance.LoadPage(page);
	}
}
