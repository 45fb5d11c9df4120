/// <summary>
/// Four orthogonal directions, numbered 0 to 3 in the order up, down, left, right.
/// </summary>
public enum CardinalDirections
{
    Up,
    Down,
    Left,
    Right
}
