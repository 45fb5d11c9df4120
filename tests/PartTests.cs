/*
 * Exercises the timer, tweeners, easer, shaker and grid through a stepped engine: each test resets
 * Engine, builds its objects, advances frames with Engine.Step or Engine.Run and checks times,
 * positions and colours. MainScene.Set writes a named member on an object and hands that object
 * back, so private settings such as curves and tween lists can be filled inline. Timer tests call
 * Clock themselves after each Step, and the easer is driven by its own GetValue calls, while
 * tweeners and shakers advance on engine frames alone.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game;

public class CustomTimerTests
{
    [Fact]
    public void LoopingKeepsTheOvershootAndFiresOnEachLoop()
    {
        Engine.Reset();
        var fired = 0;
        // The expected 0.01 overshoot after three frames implies frames of 0.02 s: 0.06 passes the
        // 0.05 length once, so one loop fires and the remaining 0.01 carries into the next loop
        // instead of being dropped.
        var timer = new CustomTimer(0.05f, true);
        timer.AddUnityEvent(() => fired++);
        timer.Start();
        for (int i = 0; i < 3; i++)
        {
            Engine.Step();
            timer.Clock();
        }
        Near(0.01f, timer.CurrentTime, 0.001f);
        Assert.Equal(1, fired);
        // Expired stays true while the looping timer keeps running, so both flags hold together.
        Assert.True(timer.IsActive && timer.Expired);
    }

    [Fact]
    public void TimeIsAddedOnceAFrame()
    {
        Engine.Reset();
        var timer = new CustomTimer(1f);
        timer.Start();
        Engine.Step();
        // A second Clock in the same frame adds nothing, so the time is one frame's 0.02 rather
        // than 0.04.
        timer.Clock();
        timer.Clock();
        Near(0.02f, timer.CurrentTime, 0.001f);
    }

    [Fact]
    public void PauseIsIgnoredBeforeTheStartAndAfterTheEndAndAddDurationRevives()
    {
        Engine.Reset();
        var timer = new CustomTimer(0.02f);
        timer.Start();
        // Pausing before the first Clock has no effect.
        timer.Pause(true);
        Assert.False(timer.IsPaused);
        Engine.Step();
        timer.Clock();
        // One 0.02 frame uses up the 0.02 duration and stops the timer; unpausing after the end
        // does not restart it.
        Assert.False(timer.IsActive);
        timer.Pause(false);
        Assert.False(timer.IsActive);
        // AddDuration with true reopens the finished timer; one more frame reaches the new 0.04
        // end and stops it again.
        timer.AddDuration(0.02f, true);
        Assert.True(timer.IsActive);
        Engine.Step();
        timer.Clock();
        Assert.False(timer.IsActive);
        Assert.Equal(0.04f, timer.CurrentTime, 3);
    }
}

public class TweenerTests
{
    /// <summary>
    /// Builds a tween along x from the given origin to the target with a linear curve, so x equals
    /// the origin plus the elapsed fraction of the distance.
    /// </summary>
    static TransformTweenData Data(float to, float duration = 0.1f, float from = 0) =>
        MainScene.Set(new TransformTweenData { origin = new Vector3(from, 0, 0), target = new Vector3(to, 0, 0), duration = duration }, "curve", AnimationCurve.Linear(0, 0, 1, 1));

    /// <summary>
    /// Resets the engine first, so each tweener test starts from a fresh scene.
    /// </summary>
    static PositionTweener Tweener(params TransformTweenData[] data)
    {
        Engine.Reset();
        return MainScene.Set(new GameObject("t").AddComponent<PositionTweener>(), "tweenDatas", new List<TransformTweenData>(data));
    }

    static float X(Component c) => c.transform.localPosition.x;

    [Fact]
    public void PlaysForwardOrReversed()
    {
        var tweener = Tweener(Data(1));
        tweener.Play();
        // 0.04 of 0.1 s on a linear 0 to 1 tween gives x = 0.4.
        Engine.Run(0.04f);
        Near(0.4f, X(tweener), 0.001f);
        // Reversed play maps the next 0.04 s to 1 − 0.4 = 0.6, running from the target back toward
        // the origin rather than on from 0.4.
        tweener.Play(null, true);
        Engine.Run(0.04f);
        Near(0.6f, X(tweener), 0.001f);
        // The reversed run ends exactly on the origin and stops playing.
        Engine.Run(0.1f);
        Assert.False(tweener.IsPlaying);
        Assert.Equal(0f, X(tweener));
    }

    [Fact]
    public void ABarePlayAfterAReversedOnePlaysForward()
    {
        var tweener = Tweener(Data(1));
        tweener.Play(null, true);
        Engine.Run(0.2f);
        // A Play without the reverse flag goes forward again: 0.04 s gives 0.4, as in a first
        // play.
        tweener.Play();
        Engine.Run(0.04f);
        Near(0.4f, X(tweener), 0.001f);
    }

    [Fact]
    public void PingPongComesBackAndLoopingRestarts()
    {
        var tweener = Tweener(Data(1));
        tweener.Play(null, false, TweenLoopTypes.PingPong);
        // At 0.14 s the ping-pong tween has passed its 0.1 s end and is heading back, so x falls
        // over the next 0.04 s while it keeps playing.
        Engine.Run(0.14f);
        float back = X(tweener);
        Engine.Run(0.04f);
        Assert.True(tweener.IsPlaying);
        Assert.True(X(tweener) < back);
        // Replaying as Looping keeps the tween running past its length; the range leaves room for
        // where the new loop lands.
        tweener.Play(null, false, TweenLoopTypes.Looping);
        Engine.Run(0.18f);
        Assert.True(tweener.IsPlaying);
        Assert.InRange(X(tweener), 0.3f, 0.7f);
    }

    [Fact]
    public void ADurationIsSplitOverTheTweensAndTheEndCallbackRunsOnce()
    {
        var tweener = Tweener(Data(1, 1f), Data(2, 1f, 1));
        var ended = 0;
        // The 0.2 s given to Play is shared between the two 1 s tweens, so after 0.18 s x is
        // partway along the second tween from 1 to 2.
        tweener.Play(() => ended++, false, TweenLoopTypes.Looping, 0.2f);
        Engine.Run(0.18f);
        Assert.InRange(X(tweener), 1.3f, 1.7f);
        Engine.Run(0.5f);
        // Although Looping was asked for, the end callback has run exactly once after a further
        // 0.5 s.
        Assert.Equal(1, ended);
    }

    [Fact]
    public void ColorPicksCanvasGroupThenImageTextSpriteAndMesh()
    {
        Engine.Reset();
        var red = new Color(1, 0, 0, 0.5f);
        // Makes an object with the given components and a 1 s red-to-red tween, so any colour the
        // tweener writes is red with alpha 0.5.
        ColorTweener Tween(params System.Type[] parts)
        {
            var go = new GameObject("c", parts);
            var tweener = MainScene.Set(go.AddComponent<ColorTweener>(), "tweenDatas", new List<ColorTweenData> { MainScene.Set(new ColorTweenData(red, red) { duration = 1 }, "curve", AnimationCurve.Linear(0, 0, 1, 1)) });
            tweener.Play();
            return tweener;
        }
        var group = Tween(typeof(CanvasGroup), typeof(Image));
        var image = Tween(typeof(Image), typeof(Text));
        var text = Tween(typeof(Text), typeof(SpriteRenderer));
        var sprite = Tween(typeof(SpriteRenderer), typeof(MeshRenderer));
        var mesh = Tween(typeof(MeshRenderer));
        // Each tweener colours only the first match in the order CanvasGroup, Image, Text,
        // SpriteRenderer, MeshRenderer; the second component keeps its default green of 1.
        Engine.Step();
        // A CanvasGroup receives only the alpha, not the full colour.
        Assert.Equal(0.5f, group.GetComponent<CanvasGroup>().alpha);
        Assert.Equal(1f, group.GetComponent<Image>().color.g);
        Assert.Equal(red, image.GetComponent<Image>().color);
        Assert.Equal(1f, image.GetComponent<Text>().color.g);
        Assert.Equal(red, text.GetComponent<Text>().color);
        Assert.Equal(1f, text.GetComponent<SpriteRenderer>().color.g);
        Assert.Equal(red, sprite.GetComponent<SpriteRenderer>().color);
        // A mesh material receives the colour under "_BaseColor", while the sprite object's mesh
        // material is left with no colours.
        Assert.Empty(sprite.GetComponent<MeshRenderer>().material.colors);
        Assert.Equal(red, mesh.GetComponent<MeshRenderer>().material.colors["_BaseColor"]);
    }
}

public class MotionTests
{
    [Fact]
    public void TheEaserRampsUpAndEasesOutFromTheCurrentLevel()
    {
        Engine.Reset();
        var easer = new Easer();
        MainScene.Set(easer, "maxValue", 10f);
        foreach (var part in new[] { "easeIn", "easeOut" })
        {
            MainScene.Set(easer, part + "Duration", 0.1f);
            MainScene.Set(easer, part + "Curve", AnimationCurve.Linear(0, 0, 1, 1));
        }
        // The expected values imply each call advances 0.02 s: two rising calls give 10 × 0.04 /
        // 0.1 = 4.
        easer.GetValue(true);
        Near(4f, easer.GetValue(true), 0.001f);
        // Easing out starts from the current level of 4 rather than from the maximum, and one call
        // lowers it to 2.
        Near(2f, easer.GetValue(false), 0.001f);
        for (int i = 0; i < 4; i++) easer.GetValue(true);
        // Rising resumes from 2 and clamps at the maxValue of 10.
        Assert.Equal(10f, easer.GetValue(true));
    }

    static Shaker MakeShaker()
    {
        Engine.Reset();
        var shaker = new GameObject("s").AddComponent<Shaker>();
        shaker.intensity = new Vector2(1, 1);
        shaker.duration = 0.1f;
        shaker.curve = AnimationCurve.Linear(0, 0, 1, 0);
        return shaker;
    }

    [Fact]
    public void AShakerReturnsToItsOriginAndWakeWithAFactorScalesOnlyThatShake()
    {
        var shaker = MakeShaker();
        var go = shaker.gameObject;
        go.transform.localPosition = new Vector3(1, 2, 0);
        shaker.Wake();
        Engine.Step();
        Assert.NotEqual(new Vector3(1, 2, 0), go.transform.localPosition);
        Engine.Run(0.1f);
        // After the 0.1 s duration the object returns exactly to where it stood before the shake.
        Assert.Equal(new Vector3(1, 2, 0), go.transform.localPosition);
        // Two wakes with a factor of 2 run out first; the plain Wake after them must shake at the
        // base intensity, keeping x within 1 ± 1.
        shaker.Wake(2);
        shaker.Wake(2);
        Engine.Run(0.1f);
        shaker.Wake();
        for (int i = 0; i < 4; i++)
        {
            Engine.Step();
            Assert.InRange(go.transform.localPosition.x, 0f, 2f);
        }
    }

    [Fact]
    public void AWakeDuringAShakeKeepsTheFirstOrigin()
    {
        var shaker = MakeShaker();
        shaker.Wake();
        Engine.Step();
        // A second Wake while shaking must not take the displaced position as a new origin; the
        // object ends back on zero.
        shaker.Wake();
        Engine.Run(0.12f);
        Assert.Equal(Vector3.zero, shaker.transform.localPosition);
    }
}

public class GridTests
{
    [Fact]
    public void CoordinatesTruncateAndTheFirstTileOnACellWins()
    {
        Engine.Reset();
        var go = new GameObject("Grid");
        // The grid object stays inactive until its tiles and colours are set, since Unity runs
        // Awake on a component only once its object is active.
        go.SetActive(false);
        var tiles = new List<Tile>();
        // Both local positions truncate toward zero to (2, 0); flooring would instead send the
        // first one to (2, −1).
        foreach (var (x, y) in new[] { (2.9f, -0.5f), (2.1f, 0.2f) })
        {
            var tile = new GameObject("Tile", typeof(SpriteRenderer), typeof(Tile));
            tile.transform.parent = go.transform;
            tile.transform.localPosition = new Vector3(x, y, 0);
            tiles.Add(tile.GetComponent<Tile>());
        }
        go.AddComponent<Grid>().gridColors = new[] { Color.white, new Color(0, 0, 0) };
        go.SetActive(true);
        // The tile added first keeps the shared cell, and nothing is registered on (3, −1).
        Assert.Equal(tiles[0], Singleton<Grid>.singleInstance.GetTile(new Vector2Int(2, 0)));
        Assert.Equal(new Vector2Int(2, 0), tiles[0].TileCoords);
        Assert.Null(Singleton<Grid>.singleInstance.GetTile(new Vector2Int(3, -1)));
    }

    [Fact]
    public void RowColoursAlternate()
    {
        MainScene.Start();
        var colors = Singleton<Grid>.singleInstance.gridColors;
        float Red(int x, int y) => Tile(x, y).GetComponent<SpriteRenderer>().color.r;
        // Colours alternate like a checkerboard: colors[0] where x + y is even, colors[1] where it
        // is odd.
        Assert.Equal(colors[0].r, Red(0, 0));
        Assert.Equal(colors[1].r, Red(1, 0));
        Assert.Equal(colors[1].r, Red(0, 1));
        Assert.Equal(colors[0].r, Red(1, 1));
    }
}
