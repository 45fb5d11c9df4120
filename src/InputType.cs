/// <summary>
/// Kinds of input timing, press, hold and release; MAX, valued 3, counts them.
/// </summary>
public enum InputType
{
    Press,
    Hold,
    Release,
    MAX
}
