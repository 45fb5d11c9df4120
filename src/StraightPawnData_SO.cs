/*
 * Adds three movement switches to piece data: a distance limit and whether cardinal and diagonal
 * directions are allowed.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Pieces/StraightPawnData")]
public class StraightPawnData_SO : PieceData_SO
{
    [SerializeField]
    bool _limitedMovementDistance;
    public bool LimitedMovementDistance => _limitedMovementDistance;

    [SerializeField]
    bool _cardinalMovement;
    public bool CardinalMovement => _cardinalMovement;

    [SerializeField]
    bool _diagonalMovement;
    public bool DiagonalMovement => _diagonalMovement;
}
