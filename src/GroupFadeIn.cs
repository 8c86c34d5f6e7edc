/*
 * Each time the object is enabled, its CanvasGroup restarts fully transparent and fades in over
 * 0.2 seconds after startDelay.
 */
using UnityEngine;
using DG.Tweening;

public class GroupFadeIn : MonoBehaviour
{
    public float startDelay = 0f;

    void OnEnable()
    {
        var canvasGroup = GetComponent<CanvasGroup>();

        canvasGroup.alpha = 0f;

        canvasGroup.DOFade(1f, 0.2f).SetDelay(startDelay);
    }
}
