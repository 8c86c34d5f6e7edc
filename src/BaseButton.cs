/*
 * Gives a UI element press feedback: it grows slightly while held, then eases back and plays a
 * click sound on release. The subclass also fires an event set in the inspector when the element
 * is clicked.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class BaseButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public void OnPointerDown(PointerEventData eventData)
    {
        transform.DOScale(1.05f, 0.25f).SetEase(Ease.OutQuad);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        transform.DOScale(1.0f, 0.25f).SetEase(Ease.OutQuad);
        SoundManager.Instance.PlayFx("Sounds/Fx/Button", 0.5f);
    }
}

public class uGUIClickButton : BaseButton, IPointerClickHandler
{
    public UnityEvent OnClick;

    public void OnPointerClick(PointerEventData eventData)
    {
        if (OnClick != null) OnClick.Invoke();
    }
}
