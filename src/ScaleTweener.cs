/// <summary>
/// Writes TransformTweener's interpolated vector to local scale, on the RectTransform when one
/// exists and otherwise on the Transform.
/// </summary>
public class ScaleTweener : TransformTweener
{
    protected override void InterpolateTween(TweenData tween, float progress)
    {
        base.InterpolateTween(tween, progress);
        if (rectTransform != null)
        {
            rectTransform.localScale = lerpValue;
            return;
        }
        transform.localScale = lerpValue;
    }
}
