/*
 * Gives a pawn-style piece rays of tiles to watch, in the cardinal and/or diagonal directions its
 * data enables, and scans them for an enemy king and enemy pieces. The rays are rebuilt from the
 * current tile whenever Piece reports a tile change. Limited pieces see one tile per direction;
 * unlimited ones see every tile up to the grid edge. The piece scan also fills tilesToGlow, which
 * Piece broadcasts when the pawn is alerted, and the king scan stores a unit direction that Piece
 * passes to the Mover.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class StraightPawn : Piece
{
    private Dictionary<CardinalDirections, List<Tile>> _cardinalsTilesToObserve;
    private Dictionary<DiagonalDirections, List<Tile>> _diagonalsTilesToObserve;

    /// <summary>
    /// Null if the assigned data is not a StraightPawnData_SO.
    /// </summary>
    public StraightPawnData_SO StraightPawnData => _pieceData as StraightPawnData_SO;
    public List<Tile> tilesToGlow;

    protected override void SetTilesToObserve()
    {
        base.SetTilesToObserve();

        if (StraightPawnData.CardinalMovement) HandleCardinalMovement();
        if (StraightPawnData.DiagonalMovement) HandleDiagonalMovement();
    }

    private void HandleCardinalMovement()
    {
        // Rebuilt from scratch so rays from the old tile are dropped; a direction with no on-grid
        // neighbour gets no key at all.
        _cardinalsTilesToObserve = new Dictionary<CardinalDirections, List<Tile>>();

        for (int i = 0; i < Enum.GetValues(typeof(CardinalDirections)).Length; i++)
        {
            Vector2Int dir = EnumsUtils.DirectionToVector((CardinalDirections)i);
            List<Tile> tiles = GetTileAtDirection(dir);
            if (tiles != null && tiles.Count > 0)
            {
                _cardinalsTilesToObserve.Add((CardinalDirections)i, tiles);
            }
        }
    }

    private void HandleDiagonalMovement()
    {
        _diagonalsTilesToObserve = new Dictionary<DiagonalDirections, List<Tile>>();

        for (int i = 0; i < Enum.GetValues(typeof(DiagonalDirections)).Length; i++)
        {
            Vector2Int dir = EnumsUtils.DirectionToVector((DiagonalDirections)i);
            List<Tile> tiles = GetTileAtDirection(dir);
            if (tiles != null && tiles.Count > 0)
            {
                _diagonalsTilesToObserve.Add((DiagonalDirections)i, tiles);
            }
        }
    }

    private List<Tile> GetTileAtDirection(Vector2Int direction)
    {
        List<Tile> tiles = new List<Tile>();

        Vector2Int next = CurrentTile.TileCoords;

        bool unlimited = !StraightPawnData.LimitedMovementDistance;
        int counter = 0;

        // Runs once when limited and repeats while unlimited until the grid ends; the 999-step
        // counter stops a runaway walk.
        do
        {
            counter += 1;
            if (counter > 999)
            {
                Debug.LogError("Something wrong into this while loop");
                break;
            }

            next += direction;
            Tile tile = Singleton<Grid>.singleInstance.GetTile(next);

            if (tile)
            {
                tiles.Add(tile);
            }
            else
            {
                // Example: from (0,0) toward (1,0) on a grid four tiles wide, limited returns
                // (1,0) only, while unlimited returns (1,0), (2,0) and (3,0) and stops when (4,0)
                // is off the grid.
                return tiles;
            }

        } while (unlimited);
        return tiles;
    }

    protected override void CheckForEnemiesPieces()
    {
        base.CheckForEnemiesPieces();

        // Reset on each scan; CheckForEnemies runs this before Piece broadcasts the list on alert,
        // so the glow matches the rays just scanned.
        tilesToGlow = new List<Tile>();

        if (StraightPawnData.CardinalMovement)
        {
            List<CardinalDirections> keyList = DictionaryUtils.KeyListFromDictionary(_cardinalsTilesToObserve);

            for (int i = 0; i < keyList.Count; i++)
            {
                List<Tile> tiles = _cardinalsTilesToObserve[keyList[i]];

                for (int j = 0; j < tiles.Count; j++)
                {
                    // Every tile up to and including the first blocker is glowed.
                    tilesToGlow.Add(tiles[j]);

                    if (tiles[j].CurrentPiece)
                    {
                        // A piece blocks the ray if it is not charging or is in a delay window; a
                        // moving piece outside a delay is seen through. The blocker becomes a
                        // target only if it belongs to another player; the player's own pieces
                        // just stop the ray.
                        if (tiles[j].CurrentPiece._currentState != StateMachine.MovingTowardDirection || tiles[j].CurrentPiece.PieceOnDelayState)
                        {
                            if (tiles[j].CurrentPiece.PlayerID != PlayerID)
                            {
                                _enemyPiecesFound.Add(tiles[j].CurrentPiece);
                            }
                            break;
                        }
                    }
                }
            }
        }

        if (StraightPawnData.DiagonalMovement)
        {
            // Same rule as the cardinal rays, applied to the diagonal ones.
            List<DiagonalDirections> keyList = DictionaryUtils.KeyListFromDictionary(_diagonalsTilesToObserve);

            for (int i = 0; i < keyList.Count; i++)
            {
                List<Tile> tiles = _diagonalsTilesToObserve[keyList[i]];

                for (int j = 0; j < tiles.Count; j++)
                {
                    tilesToGlow.Add(tiles[j]);

                    if (tiles[j].CurrentPiece)
                    {
                        if (tiles[j].CurrentPiece._currentState != StateMachine.MovingTowardDirection || tiles[j].CurrentPiece.PieceOnDelayState)
                        {
                            if (tiles[j].CurrentPiece.PlayerID != PlayerID)
                            {
                                _enemyPiecesFound.Add(tiles[j].CurrentPiece);
                            }
                            break;
                        }
                    }
                }
            }
        }
    }

    protected override void CheckForEnemyKing()
    {
        base.CheckForEnemyKing();
        if (StraightPawnData.CardinalMovement)
        {
            List<CardinalDirections> keyList = DictionaryUtils.KeyListFromDictionary(_cardinalsTilesToObserve);

            for (int i = 0; i < keyList.Count; i++)
            {
                if (_enemyKingFound) break;

                List<Tile> tiles = _cardinalsTilesToObserve[keyList[i]];

                for (int j = 0; j < tiles.Count; j++)
                {
                    // For the king scan, any piece on a tile stops the ray, moving or not.
                    if (tiles[j].CurrentPiece != null)
                    {
                        break;
                    }
                    if (tiles[j].Kings.Count > 0)
                    {
                        for (int k = 0; k < tiles[j].Kings.Count; k++)
                        {
                            if (tiles[j].Kings[k].id != PlayerID)
                            {
                                _enemyKingFound = true;
                                // Only the first enemy king found is kept; the ray's vector
                                // becomes a unit Vector3 for Mover.Move.
                                _directionTowardKing = new Vector3(EnumsUtils.DirectionToVector(keyList[i]).x, EnumsUtils.DirectionToVector(keyList[i]).y).normalized;
                                break;
                            }
                        }
                        if (_enemyKingFound) break;
                    }
                }
            }
        }
        if (StraightPawnData.DiagonalMovement)
        {
            List<DiagonalDirections> keyList = DictionaryUtils.KeyListFromDictionary(_diagonalsTilesToObserve);

            for (int i = 0; i < keyList.Count; i++)
            {
                // A king already found on a cardinal ray skips every diagonal ray.
                if (_enemyKingFound) break;

                List<Tile> tiles = _diagonalsTilesToObserve[keyList[i]];

                for (int j = 0; j < tiles.Count; j++)
                {
                    if (tiles[j].CurrentPiece != null)
                    {
                        break;
                    }
                    if (tiles[j].Kings.Count > 0)
                    {
                        for (int k = 0; k < tiles[j].Kings.Count; k++)
                        {
                            if (tiles[j].Kings[k].id != PlayerID)
                            {
                                _enemyKingFound = true;
                                // E.g. a diagonal vector (1,-1) normalises to about
                                // (0.707,-0.707).
                                _directionTowardKing = new Vector3(EnumsUtils.DirectionToVector(keyList[i]).x, EnumsUtils.DirectionToVector(keyList[i]).y).normalized;
                                break;
                            }
                        }
                        if (_enemyKingFound) break;
                    }
                }
            }
        }
    }
}
