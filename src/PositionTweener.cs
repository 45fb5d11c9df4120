/// <summary>
/// Writes TransformTweener's interpolated vector to local position, on the RectTransform when one
/// exists and otherwise on the Transform.
/// </summary>
public class PositionTweener : TransformTweener
{
    protected override void InterpolateTween(TweenData tween, float progress)
    {
        base.InterpolateTween(tween, progress);
        if (rectTransform != null)
        {
            rectTransform.localPosition = lerpValue;
            return;
        }
        transform.localPosition = lerpValue;
    }
}
