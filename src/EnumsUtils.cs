/*
 * Conversions between the CardinalDirections and DiagonalDirections enums, integer grid vectors
 * and Vector3 directions, along with opposite and perpendicular lookups. Up is +y, Right is +x,
 * and each diagonal is the sum of its two cardinal steps. The functions that return an enum fall
 * back to a fixed value when the input is not a valid direction, and the vector-to-direction ones
 * also log an error. PerpendicularDirections depends on the cardinal enum's underlying values.
 */
using System.Collections.Generic;
using UnityEngine;

public static class EnumsUtils
{
    /// <summary>
    /// Maps each direction to a unit grid step. Any value outside the four named cases gives
    /// Vector2Int.zero.
    /// </summary>
    public static Vector2Int DirectionToVector(this CardinalDirections direction)
    {
        switch (direction)
        {
            case CardinalDirections.Up:
                return Vector2Int.up;
            case CardinalDirections.Right:
                return Vector2Int.right;
            case CardinalDirections.Down:
                return Vector2Int.down;
            case CardinalDirections.Left:
                return Vector2Int.left;
            default:
                return Vector2Int.zero;
        }
    }
    /// <summary>
    /// Each diagonal is the sum of two unit steps, so TopRight gives (1, 1), not a normalised
    /// vector. Unknown values give zero.
    /// </summary>
    public static Vector2Int DirectionToVector(this DiagonalDirections direction)
    {
        switch (direction)
        {
            case DiagonalDirections.TopLeft:
                return Vector2Int.up + Vector2Int.left;
            case DiagonalDirections.TopRight:
                return Vector2Int.up + Vector2Int.right;
            case DiagonalDirections.BottomRight:
                return Vector2Int.down + Vector2Int.right;
            case DiagonalDirections.BottomLeft:
                return Vector2Int.down + Vector2Int.left;
            default:
                return Vector2Int.zero;
        }
    }

    /// <summary>
    /// Returns the two cardinal components with the vertical one first. Any value outside the four
    /// named cases gives an empty list.
    /// </summary>
    public static List<CardinalDirections> DiagonalDirectionToCardinalDirections(this DiagonalDirections direction)
    {
        var result = new List<CardinalDirections>();
        switch (direction)
        {
            case DiagonalDirections.TopLeft:
                result = new List<CardinalDirections> { CardinalDirections.Up, CardinalDirections.Left };
                break;
            case DiagonalDirections.TopRight:
                result = new List<CardinalDirections> { CardinalDirections.Up, CardinalDirections.Right };
                break;
            case DiagonalDirections.BottomRight:
                result = new List<CardinalDirections> { CardinalDirections.Down, CardinalDirections.Right };
                break;
            case DiagonalDirections.BottomLeft:
                result = new List<CardinalDirections> { CardinalDirections.Down, CardinalDirections.Left };
                break;
        }
        return result;
    }

    /// <summary>
    /// Undefined values map to Down.
    /// </summary>
    public static CardinalDirections OppositeDirection(this CardinalDirections direction)
    {
        switch (direction)
        {
            case CardinalDirections.Up:
                return CardinalDirections.Down;
            case CardinalDirections.Right:
                return CardinalDirections.Left;
            case CardinalDirections.Down:
                return CardinalDirections.Up;
            case CardinalDirections.Left:
                return CardinalDirections.Right;
            default:
                return CardinalDirections.Down;
        }
    }

    /// <summary>
    /// Undefined values map to BottomRight.
    /// </summary>
    public static DiagonalDirections OppositeDirection(this DiagonalDirections direction)
    {
        switch (direction)
        {
            case DiagonalDirections.TopLeft:
                return DiagonalDirections.BottomRight;
            case DiagonalDirections.TopRight:
                return DiagonalDirections.BottomLeft;
            case DiagonalDirections.BottomRight:
                return DiagonalDirections.TopLeft;
            case DiagonalDirections.BottomLeft:
                return DiagonalDirections.TopRight;
            default:
                return DiagonalDirections.BottomRight;
        }
    }
    /// <summary>
    /// Uses Vector3's approximate ==, so only vectors within a tiny distance of a unit axis match.
    /// A vector such as (2, 0, 0) logs an error and returns Up.
    /// </summary>
    public static CardinalDirections VectorToCardinalDirection(this Vector3 direction)
    {
        if (direction == Vector3.up) return CardinalDirections.Up;
        else if (direction == Vector3.right) return CardinalDirections.Right;
        else if (direction == Vector3.down) return CardinalDirections.Down;
        else if (direction == Vector3.left) return CardinalDirections.Left;
        Debug.LogError("The given vector is not a direction. The default return is 'Up'");
        return CardinalDirections.Up;
    }
    /// <summary>
    /// The expected diagonals have length √2, such as (-1, 1, 0). A normalised diagonal like
    /// (-0.707, 0.707, 0) matches none of them and falls back to TopLeft.
    /// </summary>
    public static DiagonalDirections VectorToDiagonalDirection(this Vector3 direction)
    {
        if (direction == (Vector3.up + Vector3.left)) return DiagonalDirections.TopLeft;
        else if (direction == (Vector3.up + Vector3.right)) return DiagonalDirections.TopRight;
        else if (direction == (Vector3.down + Vector3.right)) return DiagonalDirections.BottomRight;
        else if (direction == (Vector3.down + Vector3.left)) return DiagonalDirections.BottomLeft;
        Debug.LogError("The given vector is not a direction. The default return is 'TopLeft'");
        return DiagonalDirections.TopLeft;
    }

    /// <summary>
    /// Loops over the integers 0 to count-1 and casts each one back, so it relies on the enum's
    /// values being 0 through count-1. It keeps every direction except the input and its opposite,
    /// in enum value order: for Up, that leaves Right and Left.
    /// </summary>
    public static List<CardinalDirections> PerpendicularDirections(this CardinalDirections direction)
    {
        List<CardinalDirections> list = new List<CardinalDirections>();
        var oppositeDirection = direction.OppositeDirection();
        for (int i = 0; i < System.Enum.GetValues(typeof(CardinalDirections)).Length; i++)
        {
            if (i != (int)direction && i != (int)oppositeDirection)
            {
                list.Add((CardinalDirections)i);
            }
        }
        return list;
    }
}
