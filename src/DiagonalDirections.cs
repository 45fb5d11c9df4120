/// <summary>
/// Four diagonal directions, numbered 0 to 3 from top left to bottom right.
/// </summary>
public enum DiagonalDirections
{
    TopLeft,
    TopRight,
    BottomLeft,
    BottomRight
}
