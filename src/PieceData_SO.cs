/*
 * Describes one summonable piece as an asset: the prefab to spawn, a spawn delay timer, its
 * movement tuning, one sprite per player id and a shared outline.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Pieces/PawnData")]
public class PieceData_SO : ScriptableObject
{
    [SerializeField]
    GameObject _piecePrefab;
    public GameObject PiecePrefab => _piecePrefab;

    [SerializeField]
    CustomTimer _spawnDelayTimer;
    public CustomTimer SpawnDelayTimer => _spawnDelayTimer;

    [SerializeField]
    MoverData_SO _moverData;
    public MoverData_SO MoverData => _moverData;

    [Header("View")]
    public Sprite[] pieceSprite;
    public Sprite outline;
}
