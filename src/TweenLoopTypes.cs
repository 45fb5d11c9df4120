/// <summary>
/// Loop modes for a tween: none, restarting loops, or back-and-forth ping-pong.
/// </summary>
public enum TweenLoopTypes
{
    None,
    Looping,
    PingPong
}
