/*
 * Plays short fights on the board to check how pieces spot, move toward and capture enemies. Each
 * test calls Fight, spawns pieces by name, team and tile with Spawn, places further team-1 items
 * with Place, then runs the engine and checks positions, tile occupancy and _currentState.
 * RunUntil advances the engine until its condition holds or the time limit passes and returns
 * whether it held. A destroyed piece compares equal to null under Unity's equality, which the
 * tests use to detect captures.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Game;

/// <summary>The rules that the pieces' jobs rest on.</summary>
public class PieceTests
{
    [Fact]
    public void OnlyOneKnightLeapsOntoATile()
    {
        Fight();
        // Both knights stand a knight's move from the bishop on (3, 4); only one may take the
        // tile, and the other stays on its start square.
        var bishop = Spawn("Bishop", 1, 3, 4);
        var first = Spawn("Knight", 0, 2, 2);
        var second = Spawn("Knight", 0, 4, 2);
        Assert.True(RunUntil(() => bishop == null, 3f));
        Engine.Run(2f);
        var landed = new[] { first, second }.Count(k => k.transform.position == new Vector3(3, 4, 0));
        Assert.Equal(1, landed);
        Assert.Contains(new[] { first, second }, k => k.transform.position == new Vector3(2, 2, 0) || k.transform.position == new Vector3(4, 2, 0));
    }

    [Fact]
    public void AKnightSeesAnEnemyPiecePastItsOwnSlidingRook()
    {
        Fight();
        Place(1, 6, 5);
        var rook = Spawn("Rook", 0, 2, 5);
        var pawn = Spawn("Pawn", 1, 5, 2);
        Engine.Run(0.5f);
        // The knight is spawned after the rook has started sliding, and its leap to the pawn on
        // (5, 2) is not blocked by the moving rook.
        var knight = Spawn("Knight", 0, 3, 3);
        Engine.Run(0.7f);
        Place(1, 6, 7);
        Engine.Run(0.4f);
        Assert.Equal(Piece.StateMachine.MovingTowardDirection, rook._currentState);
        Assert.False(rook.PieceOnDelayState);
        Assert.Equal(Piece.StateMachine.MovingTowardDirection, knight._currentState);
        Assert.True(RunUntil(() => pawn == null, 1.5f));
    }
}

public class PieceRuleTests
{
    [Fact]
    public void ARayStopsAtTheFirstStandingPieceSoNeitherThePieceNorTheKingBehindIsSeen()
    {
        Fight();
        Place(1, 3, 5);
        // The own bishop on (3, 2) stands between the rook and the enemy on (3, 4), so the rook
        // stays idle until the blocker is destroyed.
        var rook = Spawn("Rook", 0, 3, 0);
        var blocker = Spawn("Bishop", 0, 3, 2);
        var enemy = Spawn("Bishop", 1, 3, 4);
        Engine.Run(2f);
        Assert.Equal(Piece.StateMachine.Idle, rook._currentState);
        blocker.DestroyPiece();
        Engine.Run(0.1f);
        Assert.Equal(Piece.StateMachine.MovingTowardDirection, rook._currentState);
        Assert.True(RunUntil(() => enemy == null, 3f));
    }

    [Fact]
    public void ALimitedPawnWatchesAdjacentTilesAndMovesOneTileAtMost()
    {
        Fight();
        Place(1, 3, 5);
        // A pawn on (3, 3) watches its four orthogonal neighbours.
        var pawn = (StraightPawn)Spawn("Pawn", 0, 3, 3);
        Engine.Run(1.2f);
        Assert.Equal(Piece.StateMachine.Idle, pawn._currentState);
        Assert.Equal(4, pawn.tilesToGlow.Count);
        // Placing an enemy on a watched tile switches the pawn to moving at once, without an
        // engine step.
        Place(1, 3, 4);
        Assert.Equal(Piece.StateMachine.MovingTowardDirection, pawn._currentState);
        Place(1, 6, 6);
        Engine.Run(2f);
        // The pawn stops after one tile even with another enemy placed later.
        Assert.Equal(new Vector3(3, 4, 0), pawn.transform.position);
        Assert.Equal(Piece.StateMachine.Idle, pawn._currentState);
    }

    [Fact]
    public void ASlideStopsAtAWallAndSettlesOnTheTile()
    {
        Fight();
        Place(1, 6, 5);
        var rook = Spawn("Rook", 0, 0, 5);
        Engine.Run(1.1f);
        Place(1, 6, 7);
        Engine.Run(3f);
        // The rook slides from (0, 5) to (7, 5), the last tile before the wall, and is recorded as
        // that tile's piece.
        Assert.Equal(new Vector3(7, 5, 0), rook.transform.position);
        Assert.Equal(rook, Tile(7, 5).CurrentPiece);
        Assert.True(King(1) != null);
    }

    [Fact]
    public void AnEnemyPieceHitIsDestroyedAndItsTileTaken()
    {
        Fight();
        var rook = Spawn("Rook", 0, 0, 3);
        var bishop = Spawn("Bishop", 1, 5, 3);
        Assert.True(RunUntil(() => bishop == null, 3f));
        // A capture spawns a death particle.
        Assert.Contains(Engine.Objects, o => o.name == "Death Particle(Clone)");
        Engine.Run(1f);
        Assert.Equal(new Vector3(5, 3, 0), rook.transform.position);
        Assert.Equal(rook, Tile(5, 3).CurrentPiece);
    }

    [Fact]
    public void AKnightNearAnEdgeWatchesFewerTiles()
    {
        Fight();
        // From the corner only two of the eight knight moves stay on the board; from (3, 3) all
        // eight do.
        Assert.Equal(2, ((Horse)Spawn("Knight", 0, 0, 0)).TilesToObserve.Count);
        Assert.Equal(8, ((Horse)Spawn("Knight", 0, 3, 3)).TilesToObserve.Count);
    }
}
