using System;
using System.Linq;
using FMODUnity;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Controls;
using Xunit;

// The engine's state is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Drives the scene that the start builds.</summary>
public static class Game
{
    /// <summary>A fresh scene with both kings in play, as the end of the menu leaves it.</summary>
    public static void Fight()
    {
        MainScene.Start();
        GameManager.singleInstance.StartGame();
        Engine.Step();
    }

    public static GameObject Find(string path) => Engine.Objects.FirstOrDefault(o => Program.Path(o) == path);

    public static PlayerController King(int id) => GameManager.singleInstance.players[id].GetComponent<PlayerController>();

    public static Gamepad Pad(int id) => Gamepad.all[id];

    public static Tile Tile(int x, int y) => Singleton<Grid>.singleInstance.GetTile(new Vector2Int(x, y));

    public static void Place(int id, float x, float y)
    {
        King(id).transform.position = new Vector3(x, y, 0);
        Engine.Step();
    }

    /// <summary>As PlayerSummon puts a piece on the board.</summary>
    public static Piece Spawn(string kind, int player, int x, int y)
    {
        var summon = King(0).PlayerSummon;
        var data = summon.earlyGamePieces.Concat(summon.midGamePieces).Concat(summon.lateGamePieces).First(d => d.name == kind);
        var piece = UnityEngine.Object.Instantiate(data.PiecePrefab).GetComponent<Piece>();
        piece.transform.position = new Vector3(x, y, 0);
        piece.Init(player);
        return piece;
    }

    public static void Press(ButtonControl control)
    {
        control.Set(true);
        Engine.Step();
        control.Set(false);
        Engine.Step();
    }

    /// <summary>Runs frames until the condition holds, at most that much game time.</summary>
    public static bool RunUntil(Func<bool> condition, float seconds)
    {
        for (float t = 0; t < seconds; t += Time.step)
        {
            if (condition()) return true;
            Engine.Step();
        }
        return condition();
    }

    public static bool Played(string tag) => RuntimeManager.Record.Contains("one-shot event:/" + tag) || RuntimeManager.Record.Contains("start event:/" + tag);

    public static void Near(float expected, float actual, float within = 0.05f) =>
        Assert.True(Math.Abs(expected - actual) <= within, $"expected {expected} ± {within}, got {actual}");
}
