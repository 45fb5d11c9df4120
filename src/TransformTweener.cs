/*
 * Blends the current segment's origin and target vectors into lerpValue, clamped by Vector3.Lerp,
 * which subclasses then write to position, rotation or scale. rectTransform stays null on objects
 * without a RectTransform, and subclasses check for that.
 */
using UnityEngine;

public abstract class TransformTweener : Tweener<TransformTweenData>
{
    protected RectTransform rectTransform;
    protected Transform transform;
    protected Vector3 lerpValue;

    private void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
        transform = GetComponent<Transform>();
    }

    protected override void InterpolateTween(TweenData tween, float progress)
    {
        lerpValue = Vector3.Lerp((tween as TransformTweenData).origin, (tween as TransformTweenData).target, progress);
    }
}
