/*
 * Base player that runs a list of TweenData segments one after another each LateUpdate, forwards
 * or in reverse. Subclasses override InterpolateTween to apply each frame's progress to a
 * component. A segment ends once its elapsed time reaches its duration: its own end action fires
 * and the next segment starts from zero. After the last segment, the callback passed to Play fires
 * once, and the loop type decides whether to stop, replay in the other direction, or restart. Play
 * can start automatically on Start or OnEnable, and disabling the component stops and rewinds it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class Tweener<T> : MonoBehaviour where T : TweenData
{
    [SerializeField]
    private TweenPlayTypes playType;
    [SerializeField]
    private bool unscaled;
    [SerializeField]
    private TweenLoopTypes loopType;
    /// <summary>
    /// When true, segments run from the last to the first, and each one's progress is mirrored as 1
    /// - progress.
    /// </summary>
    private bool reversed;

    [Space(10)]
    [SerializeField]
    protected List<T> tweenDatas;
    /// <summary>
    /// Index of the segment being played. It runs past either end of the list to signal that the
    /// whole sequence has finished.
    /// </summary>
    private int tweenDataIndex;
    private float tweenTime;

    public bool IsPlaying { get; private set; }
    private T CurrentTween { get { return tweenDatas[tweenDataIndex]; } }

    private bool isPingPongingBack;

    /// <summary>
    /// One-shot callback from Play. It is cleared after firing, and also by every ResetTween.
    /// </summary>
    private Action onTweenEndAction;

    private void Start()
    {
        if (playType is TweenPlayTypes.PlayOnStart)
        {
            Play();
        }
    }

    private void OnEnable()
    {
        if (playType is TweenPlayTypes.PlayOnEnable)
        {
            Play();
        }
    }

    /// <summary>
    /// Rewinds as well as stopping, so re-enabling with PlayOnEnable starts from the beginning.
    /// </summary>
    private void OnDisable()
    {
        Stop();
    }

    private void LateUpdate()
    {
        if (IsPlaying)
        {
            // Time advances first, so each tween's final frame is drawn at its full duration.
            tweenTime += unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
            InterpolateTween(CurrentTween, reversed ? 1f - CurrentTween.GetProgress(tweenTime) : CurrentTween.GetProgress(tweenTime));
            if (tweenTime >= CurrentTween.duration)
            {
                CurrentTween.OnTweenEndAction?.Invoke();
                //Setup next tween, or end.
                tweenDataIndex += reversed ? -1 : 1;
                // Time overshooting the finished segment is dropped rather than carried into the
                // next one.
                tweenTime = 0;
                // Finished when the index has left the list in the direction of travel.
                if (reversed ? tweenDataIndex < 0 : tweenDataIndex >= tweenDatas.Count)
                {
                    //This tween is done.
                    onTweenEndAction?.Invoke();
                    // Cleared before any replay, so a looping tween fires the Play callback only
                    // once.
                    onTweenEndAction = null;
                    switch (loopType)
                    {
                        case TweenLoopTypes.None:
                            IsPlaying = false;
                            return;
                        case TweenLoopTypes.PingPong:
                            if (isPingPongingBack)
                            {
                                isPingPongingBack = false;
                                // PingPong alternates direction on each completion by calling Play
                                // again. Play is called without a callback, so later completions
                                // notify nobody.
                                Play(null, false, loopType);
                            }
                            else
                            {
                                isPingPongingBack = true;
                                Play(null, true, loopType);
                            }
                            return;
                        case TweenLoopTypes.Looping:
                            // The restart snaps back to the start of the direction it plays in.
                            ResetTween(true);
                            return;
                    }
                }
            }
        }
    }

    /// <summary>
    /// A duration other than -1 is split evenly across all segments, so 2 seconds over 4 segments
    /// gives 0.5 each and replaces their own durations. The callback is assigned after ResetTween,
    /// because ResetTween clears it.
    /// </summary>
    public virtual void Play(Action onTweenEndAction = null, bool reversed = false, TweenLoopTypes loopType = TweenLoopTypes.None, float duration = -1f)
    {
        this.IsPlaying = true;
        this.reversed = reversed;
        // The stored loop type is overwritten, and the parameterless Play reuses it.
        this.loopType = loopType;
        ResetTween();
        if (reversed)
        {
            this.tweenDataIndex = this.tweenDatas.Count - 1;
        }
        this.onTweenEndAction = onTweenEndAction;
        if (duration != -1f)
        {
            for (int i = 0; i < this.tweenDatas.Count; i++)
            {
                this.tweenDatas[i].duration = duration / this.tweenDatas.Count;
            }
        }
    }

    public virtual void Play()
    {
        // Plays forwards with the last loop type.
        Play(null, false, loopType);
    }

    /// <summary>
    /// Keeps the segment and elapsed time, but Play rewinds, so playing again starts from the first
    /// segment.
    /// </summary>
    public void Pause()
    {
        this.IsPlaying = false;
    }

    public void Stop()
    {
        ResetTween();
        this.IsPlaying = false;
        this.reversed = false;
    }

    /// <summary>
    /// Rewinds time and index without changing IsPlaying. With resetInterpolation, it also draws
    /// the starting pose at once: progress 0 forwards, or 1 in reverse.
    /// </summary>
    public void ResetTween(bool resetInterpolation = false)
    {
        tweenTime = 0;
        tweenDataIndex = reversed ? tweenDatas.Count - 1 : 0;
        onTweenEndAction = null;
        if (resetInterpolation)
        {
            InterpolateTween(CurrentTween, reversed ? 1 : 0);
        }
    }

    /// <summary>
    /// No-op in the base class, so a tweener with no override advances time without changing
    /// anything.
    /// </summary>
    protected virtual void InterpolateTween(TweenData tween, float progress)
    {
    }

    /// <summary>
    /// Sets only the first segment's duration.
    /// </summary>
    public void SetDuration(float duration)
    {
        this.tweenDatas[0].duration = duration;
    }
}
