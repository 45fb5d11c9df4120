/*
 * Serializable tween settings: a duration and an easing curve that map elapsed time to progress,
 * plus an end-of-tween callback; subclasses add origin and target values.
 */
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public abstract class TweenData
{
    public float duration;

    [SerializeField] public AnimationCurve curve;

    [SerializeField] protected UnityEvent onTweenEndAction;
    public UnityEvent OnTweenEndAction => onTweenEndAction;

    /// <summary>
    /// Divides elapsed time by duration and samples the curve there, e.g. t 0.5 with duration 2
    /// samples at 0.25; zero duration yields an infinite or NaN sample point.
    /// </summary>
    public float GetProgress( float t )
    {
        return curve.Evaluate( t / duration );
    }
}

[System.Serializable]
public class TransformTweenData : TweenData
{
    public Vector3 origin;
    public Vector3 target;
}

[System.Serializable]
public class ColorTweenData : TweenData
{
    public Color origin;
    public Color target;

    // Constructor.
    public ColorTweenData( Color origin, Color target )
    {
        this.origin = origin;
        this.target = target;
    }
}
