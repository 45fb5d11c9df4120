/*
 * Drives the knight's jump visuals. Rise starts the lift tweens and schedules Fall after
 * fallDelay. Fall tells the parent HorseMover and replays the tweens, and their end reports the
 * landing back to the HorseMover.
 */
using UnityEngine;

public class KnightView : PieceView
{
    public PositionTweener positionTweener;
    public ColorTweener colorTweener;
    public float fallDelay;

    public void Rise()
    {
        positionTweener.Play();
        colorTweener.Play();
        // Invoke looks the method up by name, so renaming Fall stops this call from reaching it.
        Invoke("Fall", fallDelay);

        Color tmp = outline.color;
        tmp.a = 0f;
        outline.color = tmp;
        Singleton<FmodManager>.singleInstance.PlayOneShot(FmodEventsTags.Horse_jumping);
    }


    public void Fall() 
    {
        GetComponentInParent<HorseMover>().OnFall();

        positionTweener.Play(() => OnFallEnd(), true);
        colorTweener.Play(null, true);
    }

    public void OnFallEnd()
    {
        GetComponentInParent<HorseMover>().OnFallEnd();
        Singleton<FmodManager>.singleInstance.PlayOneShot(FmodEventsTags.Piece_Impact);
        OnMoveStart();
    }


    /// <summary>
    /// Left empty, so landing does not wake the base after-image trail.
    /// </summary>
    public override void OnMoveStart()
    {
    }

    public override void OnMoveEnd()
    {

    }

    public override void OnAlert()
    {
        base.OnAlert();
        EventManager.PieceAlerted?.Invoke(GetComponentInParent<Horse>().TilesToObserve, id);
    }
}
