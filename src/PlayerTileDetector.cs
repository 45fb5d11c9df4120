/*
 * Tracks the tile under the player each physics step by line-casting through its position on the
 * tile layer. When the tile changes, it removes the player from the old tile's kings and adds it
 * to the new one, keeping each tile's king list in step. If nothing is hit, an error is logged and
 * CurrentTile keeps the last tile.
 */
using UnityEngine;

public class PlayerTileDetector : PlayerComponent
{
    public LayerMask tileLayer;

    public Tile CurrentTile { get; private set; }

    private void FixedUpdate()
    {
        CheckCurrentTile();
    }

    private void CheckCurrentTile()
    {
        var hit = Physics2D.Linecast(transform.position + Vector3.forward * 10, transform.position + Vector3.back * 10, tileLayer);
        if (hit.transform == null)
        {
            Debug.LogError("Tile not found");
        }
        if (hit.transform != null)
        {
            var tile = hit.transform.GetComponentInChildren<Tile>();
            if (CurrentTile != tile || CurrentTile == null)
            {
                if (CurrentTile != null)
                {
                    CurrentTile.RemoveKing(PlayerController);
                }
                CurrentTile = tile;
                CurrentTile.AddKing(PlayerController);
            }
        }
    }
}
