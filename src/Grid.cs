/*
 * Builds the board from child Tile objects: each tile is keyed by its world position cut to
 * integers, and the tiles are colored as a checkerboard from two colors.
 */
using System.Collections.Generic;
using UnityEngine;
using Color = UnityEngine.Color;

public class Grid : Singleton<Grid>
{
    Dictionary<Vector2Int, Tile> tilesDictionary = new Dictionary<Vector2Int, Tile>();
    Tile[] m_Tiles;
    private Tile[] Tiles
    {
        get
        {
            if (m_Tiles != null)
            {
                return m_Tiles;
            }

            // Fetched once; later reads reuse the cached array in hierarchy order.
            return m_Tiles = GetComponentsInChildren<Tile>();
        }
    }

    public Color[] gridColors;
    public const int gridLenght = 8;

    protected override void Awake()
    {
        base.Awake();
        InitGridDictionary();
        SetTilesColor();
    }

    void InitGridDictionary()
    {
        for (int i = 0; i < Tiles.Length; i++)
        {
            // The cast truncates toward zero, so a tile at (2.9, -0.5) is keyed (2, 0); a later
            // tile on the same key is skipped and never gets coords.
            Vector2Int newCoords = new Vector2Int((int)Tiles[i].transform.position.x, (int)Tiles[i].transform.position.y);
            if (!tilesDictionary.ContainsKey(newCoords))
            {
                tilesDictionary.Add(newCoords, Tiles[i]);
                Tiles[i].SetCoords(newCoords);
            }
        }
    }

    public Tile GetTile(Vector2Int coords)
    {
        return tilesDictionary.ContainsKey(coords) ? tilesDictionary[coords] : null;
    }

    void SetTilesColor()
    {
        Color color;
        bool fill = false;
        // Relies on children being ordered row by row in rows of 8: i 0..7 start with
        // gridColors[0], i 8..15 with gridColors[1], so adjacent rows are offset.
        for (int i = 0; i < Tiles.Length; i++)
        {
            if (i % gridLenght == 0)
            {
                fill = !fill;
            }
            if (fill)
            {
                color = i % 2 == 0 ? gridColors[0] : gridColors[1];
            }
            else
            {
                color = i % 2 == 0 ? gridColors[1] : gridColors[0];
            }
            Tiles[i].GetComponent<SpriteRenderer>().color = color;
        }
    }

}
