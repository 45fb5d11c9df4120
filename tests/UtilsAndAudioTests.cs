/*
 * Checks the direction conversions and the list, array and dictionary helpers against fixed
 * values, and how the audio manager handles unknown tags and releasing every playing source. The
 * audio tests start the scene first so that FmodManager.singleInstance exists.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class UtilsTests
{
    [Fact]
    public void DirectionsConvertAndInvert()
    {
        // Perpendicular directions come as Left then Right, and a diagonal splits into its
        // vertical part before its horizontal one.
        Assert.Equal(new[] { CardinalDirections.Left, CardinalDirections.Right }, CardinalDirections.Up.PerpendicularDirections());
        Assert.Equal(CardinalDirections.Left, CardinalDirections.Right.OppositeDirection());
        Assert.Equal(DiagonalDirections.TopLeft, DiagonalDirections.BottomRight.OppositeDirection());
        Assert.Equal(new Vector2Int(-1, 1), DiagonalDirections.TopLeft.DirectionToVector());
        Assert.Equal(new[] { CardinalDirections.Down, CardinalDirections.Right }, DiagonalDirections.BottomRight.DiagonalDirectionToCardinalDirections());
        Assert.Equal(CardinalDirections.Down, Vector3.down.VectorToCardinalDirection());
        Assert.Equal(CardinalDirections.Up, new Vector3(2, 0, 0).VectorToCardinalDirection());
        Assert.Equal(DiagonalDirections.BottomLeft, (Vector3.down + Vector3.left).VectorToDiagonalDirection());
        Assert.Equal(DiagonalDirections.TopLeft, (Vector3.down + Vector3.left).normalized.VectorToDiagonalDirection());
    }

    [Fact]
    public void ListHelpersCompareOneWayAndRemoveOneCopyPerEntry()
    {
        var list = new List<int> { 1, 2, 2, 3 };
        // ContainSameItems only checks that each item of the receiver appears in the argument, so
        // swapping the lists changes the answer.
        Assert.True(new List<int> { 2, 3 }.ContainSameItems(list));
        Assert.False(list.ContainSameItems(new List<int> { 2, 3 }));
        // One copy of 2 goes per listed 2, and the absent 9 is skipped: [1, 2, 2, 3] becomes [1,
        // 3].
        list.RemoveList(new List<int> { 2, 2, 9 });
        Assert.Equal(new[] { 1, 3 }, list);
        list.AddList(new List<int> { 4 });
        Assert.True(list.HasIndex(2));
        Assert.False(list.HasIndex(3));
    }

    [Fact]
    public void ArrayHelpersFindAnyTargetAndGrow()
    {
        var array = new[] { 1, 2 };
        // True when any one item is shared, here 2; an empty argument gives false.
        Assert.True(array.ContainsSameItems(new[] { 5, 2 }));
        Assert.False(array.ContainsSameItems(new int[0]));
        Assert.Equal(-1, array.GetIndexOf(7));
        ArrayUtils.AddElement(ref array, 7);
        Assert.Equal(2, array.GetIndexOf(7));
        Assert.False(array.HasIndex(-1));
        // The keys come back in the dictionary's enumeration order, here b then a.
        var keys = new Dictionary<string, int> { { "b", 1 }, { "a", 2 } }.KeyListFromDictionary();
        Assert.Equal(new[] { "b", "a" }, keys);
    }
}

public class AudioTests
{
    [Fact]
    public void ATagMissingFromTheEventsThrows()
    {
        MainScene.Start();
        // Both playing paths look the tag up and throw for one that is missing.
        Assert.Throws<KeyNotFoundException>(() => FmodManager.singleInstance.PlayOneShot("Missing"));
        Assert.Throws<KeyNotFoundException>(() => FmodManager.singleInstance.Play("Missing"));
    }

    [Fact]
    public void ReleasingAllSourcesStopsAndFreesEveryOne()
    {
        MainScene.Start();
        var sources = new[] { FmodManager.singleInstance.Play(FmodEventsTags.Piece_Sliding), FmodManager.singleInstance.Play(FmodEventsTags.BGM_InGame) };
        FmodManager.ReleaseAllSources();
        Assert.All(sources, s => Assert.False(s.EventInstance.isValid()));
        // The recorded calls show one stop per released source.
        Assert.Equal(2, FMODUnity.RuntimeManager.Record.Count(l => l.StartsWith("stop")));
    }
}
