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
        var bishop = Spawn("Bishop", 1, 3, 4);
        var first = Spawn("Knight", 0, 2, 2);
        var second = Spawn("Knight", 0, 4, 2);
        Assert.True(RunUntil(() => bishop == null, 3f));
        Engine.Run(2f);
        var landed = new[] { first, second }.Count(k => k.transform.position == new Vector3(3, 4, 0));
        Assert.Equal(1, landed);
        Assert.Contains(new[] { first, second }, k => k.transform.position == new Vector3(2, 2, 0) || k.transform.position == new Vector3(4, 2, 0));
    }
}
