/*
 * Checks the finer rules that the kings' jobs depend on, mostly through pad 0 after Fight, reading
 * king velocity, position, summon state and the audio record. Shots counts the Beam_Shot one-shots
 * so far. SummonWhenCharged performs one complete summon on tile 1,0 and destroys the piece, so
 * repeated rounds can reuse the tile and walk through the piece queue.
 */
using System.Collections.Generic;
using System.Linq;
using FMODUnity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game;

/// <summary>The rules that the kings' jobs rest on.</summary>
public class KingTests
{
    static int Shots => RuntimeManager.Record.Count(l => l == "one-shot event:/Beam_Shot");

    [Fact]
    public void TheGunFiresAtItsCooldownRate()
    {
        Fight();
        Pad(0).rightStick.Set(new Vector2(0, 1));
        Engine.Step();
        Pad(0).rightTrigger.Set(true);
        Engine.Run(1f);
        Assert.Equal(4, Shots);
    }

    [Fact]
    public void ABulletPassesItsOwnKingAndItsKnockbackDecaysToItsFloor()
    {
        Fight();
        Pad(0).rightStick.Set(new Vector2(1, 1));
        Engine.Step();
        Press(Pad(0).rightTrigger);
        var bullet = Engine.Objects.Single(o => o.name == "Bullet(Clone)");
        // Just after the shot the bullet is still within 0.4 of its own king at the origin and
        // must pass it. The knockback on king 1 then settles at speed 2, its floor.
        Assert.True(bullet.GetComponent<BoxCollider2D>().transform.position.x < 0.4f);
        Assert.True(RunUntil(() => Played(FmodEventsTags.Beam_Impact), 2f));
        Near(2f, King(1).Velocity.magnitude, 0.01f);
    }

    [Fact]
    public void DragStopsAnAxisRatherThanFlipIt()
    {
        Fight();
        // A light hit of 0.2 per axis is smaller than one frame of drag, so each axis must stop at
        // exactly 0 instead of reversing. The king must not slip behind x 0.
        King(0).GetHit(new Vector2(0.2f, 0.2f));
        Engine.Step();
        Assert.Equal(0f, King(0).Velocity.x);
        Assert.Equal(0f, King(0).Velocity.y);
        Assert.True(King(0).transform.position.x >= 0f);
    }

    [Fact]
    public void AKingWalkingDiagonallyIntoAWallSlidesAlongIt()
    {
        Fight();
        Pad(0).leftStick.Set(new Vector2(1, -1));
        // Walking down-right from the origin: the wall below holds y within -0.1..0, while x still
        // passes 0.5 in 0.5 s.
        Engine.Run(0.5f);
        Assert.True(King(0).transform.position.x > 0.5f);
        Assert.InRange(King(0).transform.position.y, -0.1f, 0f);
    }

    [Fact]
    public void AKingThatASummonedPieceOverlapsWalksOffItButNotBackIntoIt()
    {
        Fight();
        Pad(0).leftStick.Set(new Vector2(1, 0));
        // A 0.06 s step right leaves the king partly on tile 1,0, where the summon then lands on
        // it.
        Engine.Run(0.06f);
        Pad(0).leftStick.Set(new Vector2(0, 0));
        Pad(0).rightStick.Set(new Vector2(1, 0));
        Assert.True(RunUntil(() => King(0).PlayerSummon.IsCharged, 2.2f));
        Press(Pad(0).buttonEast);
        Engine.Run(1f);
        Pad(0).leftStick.Set(new Vector2(0, 1));
        Engine.Run(1f);
        Assert.True(King(0).transform.position.y > 2f);
        Pad(0).leftStick.Set(new Vector2(0, -1));
        Engine.Run(1f);
        // Walking back down must stop between y 0.8 and 0.86, on the piece's edge instead of
        // inside it.
        Assert.InRange(King(0).transform.position.y, 0.8f, 0.86f);
    }

    [Fact]
    public void ADashIsRefusedWithinItsCooldown()
    {
        Fight();
        Press(Pad(0).leftTrigger);
        Engine.Run(0.7f);
        var images = Engine.Objects.Count(o => o.name == "AfterImage(Clone)");
        // The count is taken 0.7 s after the first dash; a second press adding none means the
        // cooldown outlasts 0.7 s plus the press frames.
        Press(Pad(0).leftTrigger);
        Assert.Equal(images, Engine.Objects.Count(o => o.name == "AfterImage(Clone)"));
    }

    [Fact]
    public void SummonsFollowTheEarlyMidAndLateListsAndStayOnTheLast()
    {
        Fight();
        var summon = King(0).PlayerSummon;
        // The expected sequence is one pawn, the mid-game list in its order, then Queen twice to
        // show the queue stays on the last piece. Bishop, Knight and Rook must make up the mid
        // list in any order.
        var expected = new List<string> { "Pawn" };
        expected.AddRange(summon.midGamePieces.Select(p => p.name));
        expected.AddRange(new[] { "Queen", "Queen" });
        Assert.Equal(new[] { "Bishop", "Knight", "Rook" }, expected.Skip(1).Take(3).OrderBy(n => n));
        Pad(0).rightStick.Set(new Vector2(1, 0));
        foreach (var name in expected)
        {
            // Each round waits 2.1 s to charge, summons, destroys the piece to free tile 1,0, and
            // waits 0.6 s more for the cast to end.
            Engine.Run(2.1f);
            Press(Pad(0).buttonEast);
            var piece = Engine.Objects.Single(o => o.name.EndsWith("(Clone)") && o.GetComponent<Piece>() != null);
            Assert.Equal(name + "(Clone)", piece.name);
            Object.Destroy(piece);
            Engine.Run(0.6f);
        }
    }

    /// <summary>
    /// Summons with the aim resting on tile 1,0 as soon as the gauge is full, and clears the tile.
    /// Tells whether the preview showed before the summon.
    /// </summary>
    static bool SummonWhenCharged()
    {
        Assert.True(RunUntil(() => King(0).PlayerSummon.IsCharged, 2.2f));
        // The extra frame after the gauge fills lets the preview update before it is read.
        Engine.Step();
        bool previewed = King(0).PlayerSummon.summonPreview.activeSelf;
        Press(Pad(0).buttonEast);
        Object.Destroy(Engine.Objects.Single(o => o.name.EndsWith("(Clone)") && o.GetComponent<Piece>() != null));
        return previewed;
    }

    [Fact]
    public void EverySummonLocksTheKingForTheWholeCastClip()
    {
        Fight();
        Pad(0).rightStick.Set(new Vector2(1, 0));
        for (int i = 0; i < 4; i++)
        {
            SummonWhenCharged();
            // In each of four rounds the cast lock ends between 0.44 s and 0.48 s after the summon
            // press frames.
            Engine.Run(0.44f);
            Assert.True(King(0).PlayerSummon.Casting);
            Engine.Run(0.04f);
            Assert.False(King(0).PlayerSummon.Casting);
        }
    }

    [Fact]
    public void AFullGaugePreviewsOnTheRestingAimAndEachSummonPutsTheNextPieceAtRest()
    {
        Fight();
        var images = new[] { Find("Canvas/Player Infos 0/Next Piece"), Find("Canvas/Player Infos 0/Next Piece Outline") };
        Pad(0).rightStick.Set(new Vector2(1, 0));
        for (int i = 0; i < 6; i++)
        {
            // Six rounds reach past the mid-game list into the last one. Each must preview before
            // summoning, and 1 s later the next-piece image and outline are back at local zero and
            // fully opaque.
            Assert.True(SummonWhenCharged());
            Engine.Run(1f);
            Assert.All(images, image => Assert.Equal(Vector3.zero, image.transform.localPosition));
            Assert.All(images, image => Assert.Equal(1f, image.GetComponent<Image>().color.a));
        }
    }

    [Fact]
    public void NoSummonWithoutAFullGaugeOrAFreeTile()
    {
        Fight();
        Pad(0).rightStick.Set(new Vector2(1, 0));
        // At 1 s the gauge is not full, so East does nothing. Then king 1 takes tile 1,0, so at
        // about 2.2 s the full gauge still summons nothing and stays charged.
        Engine.Run(1f);
        Press(Pad(0).buttonEast);
        Place(1, 1, 0);
        Engine.Run(1.2f);
        Press(Pad(0).buttonEast);
        Assert.DoesNotContain(Engine.Objects, o => o.GetComponent<Piece>() != null && o.activeInHierarchy);
        Assert.True(King(0).PlayerSummon.IsCharged);
        Assert.False(Played(FmodEventsTags.King_Summoning));
    }
}
