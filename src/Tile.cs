/*
 * Holds one board square's state: its coords, the piece on it, the kings standing on it, and
 * whether a knight is landing there. It starts transparent and, when a piece alert lists it, fades
 * in to the alerting player's color.
 */
using System.Collections.Generic;
using UnityEngine;

public class Tile : MonoBehaviour
{
    public Piece CurrentPiece { get; private set; }
    public Vector2Int TileCoords { get; private set; }
    public List<PlayerController> Kings { get; private set; } = new List<PlayerController>();
    public bool knightIncoming;
    private void Start()
    {
        // Only alpha is zeroed, keeping the color Grid assigned during its Awake.
        var newColor = GetComponent<SpriteRenderer>().color;
        newColor.a = 0f;
        GetComponent<SpriteRenderer>().color = newColor;
    }

    private void OnEnable()
    {
        EventManager.PieceAlerted += OnPieceAlert;
    }

    private void OnDisable()
    {
        EventManager.PieceAlerted -= OnPieceAlert;
    }

    public void SetPiece(Piece piece)
    {
        CurrentPiece = piece;
    }

    public void AddKing(PlayerController king)
    {
        // A second add of the same king is ignored, so each king appears once.
        if (Kings.Contains(king))
        {
            return;
        }
        Kings.Add(king);
    }

    public void RemoveKing(PlayerController king)
    {
        if (Kings.Contains(king))
        {
            Kings.Remove(king);
        }
    }

    public void SetCoords(Vector2Int coords)
    {
        TileCoords = coords;
    }
    private void OnPieceAlert(List<Tile> tiles, int id)
    {
        if (tiles.Contains(this))
        {
            Color warningColor = GameManager.singleInstance.colors[id];
            Color finalColor = warningColor;
            warningColor.a = 0;
            // Fades from fully transparent to 0.8 alpha in the player's color.
            finalColor.a = 0.8f;
            GetComponent<ColorTweener>().SetColors(warningColor, finalColor);
            GetComponent<ColorTweener>().Play();
        }
    }
}
