/// <summary>
/// When a tween starts: not automatically, on enable, or on start.
/// </summary>
public enum TweenPlayTypes
{
    None,
    PlayOnEnable,
    PlayOnStart
}
