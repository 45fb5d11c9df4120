/// <summary>
/// Writes the interpolated vector to local Euler angles. These are blended component by component,
/// so a tween from 350 to 10 degrees turns the long way round.
/// </summary>
public class RotationTweener : TransformTweener
{
    protected override void InterpolateTween(TweenData tween, float progress)
    {
        base.InterpolateTween(tween, progress);
        if (rectTransform != null)
        {
            rectTransform.localEulerAngles = this.lerpValue;
            return;
        }
        this.transform.localEulerAngles = this.lerpValue;
    }
}
