/*
 * Drives one animated bar in a row owned by a TempresManager, reading its sizes, timings, colours
 * and curves from that manager. PreInitialize snaps the bar to a collapsed, tightly spaced state,
 * and Initialize then tweens it out to full spacing and size, so PreInitialize should run first,
 * after Awake has cached the components. The colour, scale and anchorY tweens run on unscaled
 * time. Each frame, LateUpdate turns the tweened anchorY and the current height into a vertical
 * position.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Bar : MonoBehaviour
{
    public int barCount => manager.bars.Length;
    public float barSpacing => manager.barSpacing;
    public Vector2 startSize => manager.startSize;
    public float startScaleTime => manager.startScaleTime;
    public AnimationCurve startScaleEase => manager.startScaleEase;
    public Color defaultColor => manager.defaultColor;
    public AnimationCurve changeColorEase => manager.changeColorEase;
    public int index;
    public TempresManager manager;

    [System.NonSerialized] public float tapTime;
    [System.NonSerialized] public RectTransform rectTransform;
    [System.NonSerialized] public Image image;
    [System.NonSerialized] public Vector3 completedPosition;
    /// <summary>
    /// Kept so AnimateAnchorY and CancelAnimations can stop it. This tween targets a field, not a
    /// component, so DOKill on the transform or image would not reach it.
    /// </summary>
    [System.NonSerialized] private Tween anchorYTween;
    /// <summary>
    /// 0.5 keeps the bar centred and 0 drops it toward the bottom, as computed in LateUpdate.
    /// </summary>
    [System.NonSerialized] public float anchorY = 0.5f;

    private void Awake()
    {
        image = GetComponent<Image>();
        rectTransform = GetComponent<RectTransform>();
    }

    public void CancelAnimations()
    {
        rectTransform.DOKill();
        image.DOKill();
        anchorYTween?.Kill();
    }

    public void MoveUsingAnchoredPosition(Vector2 anchoredPosition, float duration, AnimationCurve ease)
    {
        rectTransform
           .DOAnchorPos(anchoredPosition, duration)
           .SetUpdate(true)
           .SetEase(ease);
    }

    public void PreInitialize()
    {
        // A unit size delta makes the scale values act as the bar's width and height.
        rectTransform.sizeDelta = Vector2.one;
        ScaleInstant(new Vector2(startSize.x, 0));
        SetColor(defaultColor, 0, changeColorEase);
        // A duration of 0 places the bar at once at a quarter of full spacing, so Initialize can
        // spread the row out from there.
        SetSpacedPosition(0, barSpacing / 4, index, barCount);
    }

    public void Initialize()
    {
        SetSpacedPosition(1.25f, barSpacing, index, barCount, Ease.OutCubic);
        // Staggers the grow-in by 0.1 s per index, so the fourth bar (index 3) starts after 0.3 s.
        Scale(startSize, startScaleTime, startScaleEase, 0.1f * index);
    }

    public void Scale(Vector2 size, float duration, AnimationCurve ease, float delay = 0)
    {
        rectTransform
            .DOScale(size, duration)
            .SetDelay(delay)
            .SetUpdate(true)
            .SetEase(ease)
            .Done();
    }

    public void ScaleInstant(Vector2 size)
    {
        Scale(size, 0, AnimationCurve.Linear(0, 0, 1, 1), 0);
    }

    public void SetColor(Color color, float duration, AnimationCurve ease)
    {
        image
           .DOColor(color, duration)
           .SetUpdate(true)
           .SetEase(ease);
    }

    public void SetSpacedPosition(float duration, float spacing, int index, int count, Ease ease = Ease.Linear)
    {
        // Centres the row on x = 0. With 5 bars and spacing 10, index 0 lands at (0 - 2) * 10 =
        // -20 and index 4 at 20.
        float newPosX = (index - (count - 1) / 2f)* spacing;
        rectTransform
            .DOAnchorPosX(newPosX, duration)
            .SetEase(ease)
            .Done();
    }

    public void AnimateAnchorY(bool bottom, float duration, AnimationCurve ease)
    {
        if (anchorYTween != null)
        {
            anchorYTween.Kill();
        }

        float ba = (!bottom) ? 0.5f : 0;
        anchorYTween = DOTween.To(
            () => this.anchorY,
            y => this.anchorY = y,
            ba, duration)
            .SetUpdate(true)
            .SetEase(ease);
    }

    private void LateUpdate()
    {
        float offset = 25f;
        // At anchorY 0.5 this gives Lerp(-25, 0, 1) + 0 = 0. At anchorY 0 it gives -25 plus half
        // the height, so a bar of height 100 sits at 25.
        float newAnchoredPosition = Mathf.Lerp(-offset, 0, anchorY * 2) + (transform.localScale.y * (0.5f - anchorY));
        RDUtils.AnchorPosY(rectTransform, newAnchoredPosition);
    }
}
