/*
 * Empty asset type from the Pieces/PieceViewData menu; it holds no data.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Pieces/PieceViewData")]
public class PieceViewData_SO : ScriptableObject
{
    
}
