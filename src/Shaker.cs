/*
 * Driven from LateUpdate after Wake. Each frame it draws a new random offset within ±intensity,
 * scaled by intensityFactor, and shrinks it by the curve's value at time/duration. The result is
 * applied on the RectTransform if present, otherwise on the Transform. When duration is reached,
 * the object returns exactly to the saved position.
 */
using UnityEngine;

/// <summary>
/// Jitters local position around the spot saved by the Wake that starts a shake (a Wake during a
/// shake keeps it), with the curve damping the offset over duration.
/// </summary>
public class Shaker : MonoBehaviour
{
    public Vector2 intensity;
    /// <summary>
    /// Multiplies intensity. It is reset to 1 by the plain Wake.
    /// </summary>
    private float intensityFactor = 1;
    public float duration;
    private float time;

    /// <summary>
    /// shakeTime is reset only by Wake, so this acts as a start delay. Once it has passed, a new
    /// offset is applied every frame.
    /// </summary>
    public float shakeDelay;
    private float shakeTime;

    public AnimationCurve curve;

    private Vector3 originPos;
    /// <summary>
    /// Hides the inherited transform property with a field cached in Awake.
    /// </summary>
    new private Transform transform;
    private RectTransform rectTransform;

    private bool shaking;

    private void Awake()
    {
        transform = GetComponent<Transform>();
        rectTransform = GetComponent<RectTransform>();
    }

    private void LateUpdate()
    {
        if (shaking)
        {
            time += Time.deltaTime;
            shakeTime += Time.deltaTime;
            if (shakeTime >= shakeDelay)
            {
                var offset = new Vector3(Random.Range(-intensity.x, intensity.x), Random.Range(-intensity.y, intensity.y), 0) * intensityFactor;
                // A curve value of 1 removes the offset entirely and 0 leaves it whole. For
                // example, 0.5 halves a 0.2 offset to 0.1.
                offset.x = Mathf.Lerp(offset.x, 0, curve.Evaluate(time / duration));
                offset.y = Mathf.Lerp(offset.y, 0, curve.Evaluate(time / duration));
                if (rectTransform != null)
                {
                    rectTransform.localPosition = originPos + offset;
                }
                else
                {
                    transform.localPosition = originPos + offset;
                }
            }
            // The position is restored on the final frame, so the shake leaves no drift.
            if (time >= duration)
            {
                shaking = false;
                if (rectTransform != null)
                {
                    rectTransform.localPosition = originPos;
                }
                else
                {
                    transform.localPosition = originPos;
                }
            }
        }
    }

    public void Wake()
    {
        if (!shaking) originPos = rectTransform != null ? rectTransform.localPosition : transform.localPosition;
        intensityFactor = 1;
        shakeTime = 0;
        time = 0;
        shaking = true;
    }
    public void Wake(float intensity)
    {
        if (!shaking) originPos = rectTransform != null ? rectTransform.localPosition : transform.localPosition;
        // Scales the stored intensity for this shake only; a plain Wake shakes at it again.
        intensityFactor = intensity;
        shakeTime = 0;
        time = 0;
        shaking = true;
    }

    /// <summary>
    /// Stops without restoring the saved position, so the last offset stays applied.
    /// </summary>
    public void Sleep()
    {
        shaking = false;
    }
}
