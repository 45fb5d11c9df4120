/*
 * Gives a knight-style piece its reach: two tiles along each cardinal direction, then one to
 * either side. It scans those tiles for an enemy king or enemy pieces. The list is rebuilt only
 * when Piece reports a tile change, and the scan results feed Piece's choice of move, where a
 * found king wins over pieces.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Horse : Piece
{
    public const int inForwardTiles = 2;
    public const int toPerpendicularTiles = 1;

    protected List<Tile> _tilesToObserve;
    public List<Tile> TilesToObserve => _tilesToObserve;

    public Tile _kingTile;

    protected override void SetTilesToObserve()
    {
        // A new list each time, so tiles from the previous position are dropped.
        _tilesToObserve = new List<Tile>();
        base.SetTilesToObserve();


        for (int i = 0; i < Enum.GetValues(typeof(CardinalDirections)).Length; i++)
        {
            Vector2Int tileCoords = CurrentTile.TileCoords;

            tileCoords += EnumsUtils.DirectionToVector((CardinalDirections)i) * inForwardTiles;

            List<CardinalDirections> perpendicularDir = EnumsUtils.PerpendicularDirections((CardinalDirections)i);
            for (int j = 0; j < perpendicularDir.Count; j++)
            {
                // E.g. from (3,3), if the forward vector is (0,1) and its perpendiculars are (1,0)
                // and (-1,0), the candidates are (4,5) and (2,5); tiles off the grid come back
                // null and are skipped.
                Vector2Int perpTile = tileCoords + EnumsUtils.DirectionToVector(perpendicularDir[j]) * toPerpendicularTiles;

                Tile finalTile = Singleton<Grid>.singleInstance.GetTile(perpTile);
                if (finalTile != null)
                {
                    _tilesToObserve.Add(finalTile);
                }
            }
        }
    }

    protected override void CheckForEnemyKing()
    {
        base.CheckForEnemyKing();
         
        for (int j = 0; j < _tilesToObserve.Count; j++)
        {
            if (_tilesToObserve[j].Kings.Count > 0)
            {
                for (int k = 0; k < _tilesToObserve[j].Kings.Count; k++)
                {
                    if (_tilesToObserve[j].Kings[k].id != PlayerID)
                    {
                        _enemyKingFound = true;
                        // Only written on a find; Piece reads it to aim the jump.
                        _kingTile = _tilesToObserve[j];
                        break;
                    }
                }
                if (_enemyKingFound) break;
            }
        }
    }
    protected override void CheckForEnemiesPieces()
    {
        base.CheckForEnemiesPieces();

        for (int j = 0; j < _tilesToObserve.Count; j++)
        {
            if (_tilesToObserve[j].CurrentPiece)
            {
                // Jumps ignore blockers, so every observed tile is checked; a moving piece counts
                // only while its mover is in a delay window.
                if (_tilesToObserve[j].CurrentPiece._currentState != StateMachine.MovingTowardDirection || _tilesToObserve[j].CurrentPiece.HorsePieceOnDelayState)
                {
                    if (_tilesToObserve[j].CurrentPiece.PlayerID != PlayerID)
                    {
                        _enemyPiecesFound.Add(_tilesToObserve[j].CurrentPiece);
                    }
                }
            }
        }
    }
}
