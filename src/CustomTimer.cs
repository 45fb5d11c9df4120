/*
 * Timer that advances only when the owner calls Clock, usually once per frame. It counts scaled or
 * unscaled time and fires a UnityEvent when Duration is reached. Clock adds time at most once per
 * frame even if called more often, and it either wraps a looping timer or deactivates a one-shot
 * one. Expired is true only during the frame in which expiry happened, so it can be polled by
 * other scripts that same frame. Serializable, so duration, looping, unscaled mode and the event
 * can be set in the inspector.
 */
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public class CustomTimer
{
    [SerializeField]
    protected float m_Duration;
    [SerializeField]
    protected bool m_Looping;
    [SerializeField]
    protected bool m_Unscaled;

    [SerializeField]
    protected UnityEvent OnTimerExpiredEvent;

    public float Duration { get { return m_Duration; } }
    public bool Looping { get { return m_Looping; } }
    public bool Unscaled { get { return m_Unscaled; } set { m_Unscaled = value; } }

    public float CurrentTime { get; private set; }
    /// <summary>
    /// Capped at 1, so a finished one-shot timer reads exactly 1 even if it overshot.
    /// </summary>
    public float Progress { get { return Mathf.Min(CurrentTime / Duration, 1f); } }
    public bool IsActive { get; private set; }
    public bool IsPaused { get; private set; }
    /// <summary>
    /// Compares the current frame number with the frame recorded at expiry, so it resets itself on
    /// the next frame without any call.
    /// </summary>
    public bool Expired { get { return Time.frameCount == expirationFrame; } }
    public float TimeLeft { get { return Duration - CurrentTime; } }

    /// <summary>
    /// Frame numbers are kept as floats and compared against Time.frameCount.
    /// </summary>
    private float lastFrameTimeWasUpdated = -1;
    private float expirationFrame = -1;

    /// <summary>
    /// Copies only the settings. The expiry event and the running state are not carried over.
    /// </summary>
    public CustomTimer(CustomTimer copy)
    {
        this.m_Duration = copy.Duration;
        this.m_Looping = copy.Looping;
        this.m_Unscaled = copy.Unscaled;
    }

    public CustomTimer(float duration, bool looping = false, bool unscaled = false, UnityEvent OnTimerEndedEvent = null)
    {
        m_Duration = duration;
        m_Looping = looping;
        m_Unscaled = unscaled;
        OnTimerExpiredEvent = OnTimerEndedEvent;
    }

    public void SetParameters(float duration, bool looping = false, bool unscaled = false)
    {
        this.m_Duration = duration;
        this.m_Looping = looping;
        this.m_Unscaled = unscaled;
    }

    /// <summary>
    /// Restarts from zero whether or not the timer was already running, and clears any pause.
    /// </summary>
    public void Start()
    {
        this.IsActive = true;
        this.IsPaused = false;
        this.CurrentTime = 0;
    }

	public void Stop()
    {
        this.CurrentTime = 0;
        this.IsActive = false;
        this.IsPaused = false;
    }

    public void Clock()
    {
        if (!this.IsActive)
        {
            return;
        }
        // Guards against several Clock calls in one frame adding the frame's time more than once.
        if (Time.frameCount != lastFrameTimeWasUpdated)
        {
            if (m_Unscaled)
            {
                // Unscaled time is capped at Time.maximumDeltaTime, so one long hitch counts as at
                // most that much.
                this.CurrentTime += Mathf.Min(Time.unscaledDeltaTime, Time.maximumDeltaTime);
            }
            else
            {
                if (Time.timeScale != 0.0f)
                {
                    this.CurrentTime += Time.deltaTime;
                }
            }
            lastFrameTimeWasUpdated = Time.frameCount;
        }
        // Checked on every call, even when no time was added this frame.
        if (this.CurrentTime >= Duration)
        {
            this.OnTimerExpiredEvent?.Invoke();

            if (this.m_Looping)
            {
                // Subtracting keeps the overshoot: with Duration 1 and CurrentTime 1.02, the next
                // cycle starts at 0.02. Only one expiry fires per call, even if the overshoot is
                // larger than Duration.
                this.CurrentTime -= this.Duration;
            }
            else
            {
                this.IsActive = false;
            }
            expirationFrame = Time.frameCount;
        }
    }

    public void Pause(bool paused)
    {
        // Ignored before the timer has advanced and after it has finished, so only a timer partway
        // through can be paused.
        if (this.CurrentTime <= 0 || this.CurrentTime >= Duration)
        {
            return;
        }
        // A paused timer is inactive, so Clock skips it. Unpausing reactivates it and keeps
        // CurrentTime.
        this.IsActive = !paused;
        this.IsPaused = paused;
    }

    public void SetProgress(float progress)
    {
        // Mathf.Lerp clamps progress to 0..1. For example, 0.25 of a 4-second timer gives 1
        // second.
        this.CurrentTime = Mathf.Lerp(0, Duration, progress);
    }

    public void SetCurrentTime(float currentTime)
    {
        this.CurrentTime = currentTime;
    }

    /// <summary>
    /// Extends the timer without touching CurrentTime. A one-shot that finished at 2 of 2 seconds,
    /// given 1 more second with resumeIfEnded, runs one more second and then expires again.
    /// </summary>
    public void AddDuration(float durationToAdd, bool resumeIfEnded = false)
    {
        this.m_Duration += durationToAdd;
        if (resumeIfEnded)
        {
            this.IsActive = true;
        }
    }

    public void SetDuration(float newDuration)
    {
        this.m_Duration = newDuration;
    }

    /// <summary>
    /// Creates the event on first use when none was assigned in the constructor or the inspector.
    /// </summary>
    public void AddUnityEvent(UnityAction unityAction)
    {
        if (this.OnTimerExpiredEvent == null)
        {
            this.OnTimerExpiredEvent = new UnityEvent();
        }
        this.OnTimerExpiredEvent.AddListener(unityAction);
    }

    public void ClearTimerEndedEvent()
    {
        this.OnTimerExpiredEvent?.RemoveAllListeners();
    }
}
