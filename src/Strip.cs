/*
 * Pops a strip in: it grows vertically from zero, then each child scales in from zero, 0.2 s
 * apart, starting 0.5 s after the strip.
 */
using UnityEngine;
using DG.Tweening;

public class Strip : MonoBehaviour
{
    public float startDelay = 0f;

    void Awake()
    {
    }

    void OnOpening()
    {
        transform.DOScaleY(0, 0.5f).From().SetEase(Ease.OutQuad).SetDelay(startDelay);

        int i = 0;
        float delay = 0.2f;
        foreach (Transform t in transform)
        {
            t.DOScale(Vector3.zero, 0.5f).From().SetEase(Ease.OutBack).SetDelay(delay * i++ + 0.5f + startDelay);
        }
    }
}
