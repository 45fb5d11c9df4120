/*
 * Produces a value that rises from 0 to maxValue along easeInCurve and falls back along
 * easeOutCurve, one frame's worth per GetValue call. Each branch sets the other timer to the
 * mirrored progress, so switching direction continues from about the current level instead of
 * jumping. For example, with easeIn 1s and easeOut 0.5s, after 0.6s of easing in, easeOutTime
 * becomes 0.2 and easing out starts at progress 0.4.
 */
using UnityEngine;

[System.Serializable]
public class Easer
{
    [SerializeField]
    private float maxValue;
    [Header("Ease In")]
    [SerializeField]
    private float easeInDuration;
    [SerializeField]
    private AnimationCurve easeInCurve;
    [Header("Ease Out")]
    [SerializeField]
    private float easeOutDuration;
    [SerializeField]
    private AnimationCurve easeOutCurve;

    private float easeInTime, easeOutTime;
    private float EaseInProgress { get { return easeInTime / easeInDuration; } }
    private float EaseOutProgress { get { return easeOutTime / easeOutDuration; } }

    /// <summary>
    /// Call once per frame, because every call adds Time.deltaTime to one of the timers.
    /// </summary>
    public float GetValue(bool easeIn)
    {
        if (easeIn)
        {
            easeInTime += Time.deltaTime;
            easeOutTime = Mathf.Lerp(easeOutDuration, 0, EaseInProgress);
            return Mathf.Lerp(0, maxValue, easeInCurve.Evaluate(EaseInProgress));
        }
        easeOutTime += Time.deltaTime;
        easeInTime = Mathf.Lerp(easeInDuration, 0, EaseOutProgress);
        return Mathf.Lerp(maxValue, 0, easeOutCurve.Evaluate(EaseOutProgress));
    }

    /// <summary>
    /// With easeInTime at zero, easeOutTime becomes the full easeOutDuration, so both directions
    /// start from a value of zero.
    /// </summary>
    public void Reset()
    {
        easeInTime = 0;
        easeOutTime = Mathf.Lerp(easeOutDuration, 0, EaseInProgress);
    }
}
