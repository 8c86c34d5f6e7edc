/*
 * Makes a ScrollRect settle on whole items. After a drag ends, Update waits until the scroll speed
 * drops to threshold; then Snap tweens the normalized position to the nearest item and raises
 * ItemCentered with that child. Starting a new drag kills a running snap tween. ScrollValue uses
 * the horizontal position when horizontal scrolling is enabled, otherwise the vertical one.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;

[RequireComponent(typeof(ScrollRect))]
public class SnapScrollRect : MonoBehaviour, IBeginDragHandler, IEndDragHandler
{
    private ScrollRect scrollRect;
    private Tweener tweener;
    private bool checkVelocity;

    public float time = 1f;
    public Ease ease = Ease.OutExpo;
    public float threshold = 200f;

    public event Action<GameObject> ItemCentered;

    void Awake()
    {
        scrollRect = GetComponent<ScrollRect>();
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (tweener != null && tweener.IsActive())
        {
            tweener.Kill();
            checkVelocity = false;
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        checkVelocity = true;
    }

    void Update()
    {
        if (checkVelocity)
        {
            if (scrollRect.velocity.magnitude <= threshold)
            {
                Snap();
            }
        }
    }

    public void Snap()
    {
        checkVelocity = false;

        int childCount = scrollRect.content.childCount;

        float step = 1f;

        if (childCount > 2)
        {
            // One step per gap between children; with 2 or fewer children the step stays 1, so
            // only the two ends are targets.
            step = 1f / (childCount - 1);
        }

        // E.g. 5 children: step 0.25, position 0.6 gives 2.4, which rounds to 2, so the target is
        // 0.5 and the index below is 2.
        float finalValue = Mathf.Clamp01(Mathf.RoundToInt(ScrollValue / step) * step);

        tweener = DOTween.To(() => ScrollValue, v => ScrollValue = v, finalValue, time).SetEase(ease);

        int index = Mathf.RoundToInt(finalValue * (childCount - 1));

        if (ItemCentered != null)
        {
            // Raised as the tween starts, not when it finishes.
            ItemCentered(scrollRect.content.GetChild(index).gameObject);
        }
    }

    public void Snap(int index)
    {
        checkVelocity = false;

        int childCount = scrollRect.content.childCount;

        float step = 1f;

        if (childCount > 2)
        {
            step = 1f / (childCount - 1);
        }

        // Jumps immediately, with no tween and no ItemCentered event.
        ScrollValue = Mathf.Clamp01(step * index);
    }

    private float ScrollValue
    {
        get
        {
            return scrollRect.horizontal ? scrollRect.horizontalNormalizedPosition : scrollRect.verticalNormalizedPosition;
        }
        set
        {
            if (scrollRect.horizontal)
            {
                scrollRect.horizontalNormalizedPosition = value;
            }
            else
            {
                scrollRect.verticalNormalizedPosition = value;
            }
        }
    }
}
