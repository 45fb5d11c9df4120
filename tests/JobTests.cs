/*
 * Drives the whole game through its static engine and checks what each player-facing job produces.
 * Tests build the scene with MainScene.Start or Game.Fight; the last one uses Engine.Reset. They
 * feed input by setting gamepad controls and advance time with Engine.Run, Engine.Step and
 * RunUntil. They then read objects found by hierarchy path, component colours and transforms, and
 * the audio lines that RuntimeManager.Record collects. The engine state is static and shared, so
 * the assembly attribute in Game.cs keeps tests from running in parallel.
 */
using System.Linq;
using FMODUnity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game;

/// <summary>One test for each job of shared/JOBS.md, through the scene that the start builds.</summary>
public class JobTests
{
    [Fact]
    public void TitleFadeThenMenuStartsTheVersusSequenceAndTheFight()
    {
        MainScene.Start();
        var fade = Find("Canvas/Fade").GetComponent<Image>();
        // After 1.5 s the title fade must be partway, with alpha strictly between 0 and 1, and the
        // menu music must already have started. The further 0.6 s brings the run to 2.1 s before
        // the first menu press.
        Engine.Run(1.5f);
        Assert.True(fade.color.a < 1f && fade.color.a > 0f);
        Assert.True(Played(FmodEventsTags.BGM_MainMenu));
        Engine.Run(0.6f);

        // One press down moves the selection to Credits, whose red channel then reads 0.9. After
        // 0.4 s the credits panel sits at local x 4 and the button has grown to scale 1.2. Colour
        // and position checks compare to two decimal places.
        Press(Pad(0).dpad.down);
        var credits = Find("Canvas/Menu/Buttons/Credits");
        Assert.Equal(0.9f, credits.GetComponent<Image>().color.r, 2);
        Engine.Run(0.4f);
        Assert.Equal(4f, Find("Canvas/Menu/Credits Panel").transform.localPosition.x, 2);
        Assert.Equal(1.2f, credits.transform.localScale.x, 2);
        Press(Pad(0).dpad.up);
        Assert.Equal(0.2f, Find("Canvas/Menu/Buttons/Play").GetComponent<Image>().color.r, 2);

        // South on Play swaps the music and shows the Versus panel while king 0 is still inactive.
        // Only after 2.6 s more are both kings active and the fight voice played.
        Press(Pad(0).buttonSouth);
        Assert.Contains("stop event:/BGM_MainMenu", RuntimeManager.Record);
        Assert.Contains("start event:/BGM_InGame", RuntimeManager.Record);
        Assert.True(Find("Canvas/Final Panel/Versus").activeInHierarchy);
        Assert.False(GameManager.singleInstance.players[0].activeSelf);
        Engine.Run(2.6f);
        Assert.True(GameManager.singleInstance.players.All(p => p.activeInHierarchy));
        Assert.True(Played(FmodEventsTags.FightVoice));
    }

    [Fact]
    public void SouthOnQuitEndsTheProgram()
    {
        MainScene.Start();
        // The 2.2 s wait gets past the title fade; two presses down then move the selection to the
        // third button.
        Engine.Run(2.2f);
        Press(Pad(0).dpad.down);
        Press(Pad(0).dpad.down);
        Assert.False(Engine.HasQuit);
        Press(Pad(0).buttonSouth);
        // Quitting also empties the list of loaded FMOD banks.
        Assert.True(Engine.HasQuit);
        Assert.Empty(RuntimeManager.LoadedBanks);
    }

    [Fact]
    public void LeftStickWalksTheKingUntilAWallWithFootsteps()
    {
        Fight();
        var king = King(1).transform;
        // Only pad 1 is moved, so king 0 staying at the origin shows that each pad drives its own
        // king. At full stick, 1 s of walking left leaves king 1 between x 3.5 and 5.
        Pad(1).leftStick.Set(new Vector2(-1, 0));
        Engine.Run(1f);
        Assert.InRange(king.position.x, 3.5f, 5f);
        Assert.Equal(Vector3.zero, King(0).transform.position);
        Assert.Contains("one-shot event:/Footsteps", RuntimeManager.Record);
        // Three more seconds walking left pins the king against the wall near x -0.1.
        Engine.Run(3f);
        Near(-0.1f, king.position.x, 0.1f);
        Pad(1).leftStick.Set(new Vector2(0, -1));
        Engine.Run(1f);
        // Depth sort: the sorting order is minus the y position truncated to an int. For example,
        // a king at y -2.6 gets (int)-2.6 = -2, so its order is 2.
        Assert.Equal(-(int)king.position.y, King(1).characterSprite.sortingOrder);
    }

    [Fact]
    public void DashBoostsSpeedLeavesAfterImagesAndWaitsForItsCooldown()
    {
        Fight();
        Pad(0).leftStick.Set(new Vector2(0, 1));
        Engine.Run(0.5f);
        // Half a second of plain walking up gives the baseline height.
        float walked = King(0).transform.position.y;
        Press(Pad(0).leftTrigger);
        Engine.Run(0.46f);
        // The dash plus 0.46 s (and the two frames of Press) must cover more than 2.5 × 0.5 = 1.25
        // units beyond the walked height.
        Assert.True(King(0).transform.position.y - walked > 2.5f * 0.5f);
        var images = Engine.Objects.Where(o => o.name == "AfterImage(Clone)").ToList();
        Assert.NotEmpty(images);
        Assert.Equal(0.2f, images[0].GetComponent<SpriteRenderer>().color.r, 2);
        Engine.Run(1f);
        Assert.DoesNotContain(Engine.Objects, o => o.name == "AfterImage(Clone)");
        // After the 1 s wait the cooldown has passed, so a fresh after-image must appear. The
        // second press may fall inside the cooldown without changing the check.
        Press(Pad(0).leftTrigger);
        Press(Pad(0).leftTrigger);
        Assert.Contains(Engine.Objects, o => o.name == "AfterImage(Clone)");
    }

    [Fact]
    public void BulletKnocksTheOtherKingBackFlashesItAndFillsTheShootersGauge()
    {
        Fight();
        // King 1 stands 4 units right of king 0 at the origin. The aim is set and stepped once so
        // that it applies before the trigger, and the trigger is held for one frame only.
        Place(1, 4, 0);
        Pad(0).rightStick.Set(new Vector2(1, 0));
        Engine.Step();
        Pad(0).rightTrigger.Set(true);
        Engine.Step();
        Pad(0).rightTrigger.Set(false);
        Assert.True(RunUntil(() => Played(FmodEventsTags.Beam_Impact), 1f));
        // One frame after the impact sound, king 1 shows the hit flash through a green channel
        // other than 1, and its velocity points away from the shooter along +x.
        Engine.Step();
        Assert.NotEqual(1f, King(1).characterSprite.color.g);
        Assert.True(King(1).Velocity.x > 0);
        Engine.Run(0.5f);
        Assert.True(King(1).transform.position.x > 4.1f);
        // A hit fills the shooter's gauge: it must lead the victim's by more than 0.2 while the
        // bullet clone is already gone.
        Assert.True(King(0).PlayerSummon.summonCircle.fillAmount > King(1).PlayerSummon.summonCircle.fillAmount + 0.2f);
        Assert.DoesNotContain(Engine.Objects, o => o.name == "Bullet(Clone)");
    }

    [Fact]
    public void FullGaugeHighlightsAndPreviewsTheNextPieceOnTheFreeTileAlongTheAim()
    {
        Fight();
        var preview = King(0).PlayerSummon.summonPreview;
        // Not full at 1.5 s but full at 2.2 s, which places the gauge's fill time between the two.
        Engine.Run(1.5f);
        Assert.False(King(0).PlayerSummon.IsCharged);
        Engine.Run(0.7f);
        Assert.True(King(0).PlayerSummon.IsCharged);
        Pad(0).rightStick.Set(new Vector2(0.7f, 0.7f));
        // A diagonal aim from the origin picks tile 1,1. Within 0.04 s the gauge circle is no
        // longer at scale 1 and the next-piece icon has left its rest position.
        Engine.Run(0.04f);
        Assert.NotEqual(Vector3.one, King(0).PlayerSummon.summonCircle.transform.localScale);
        Assert.NotEqual(Vector3.zero, Find("Canvas/Player Infos 0/Next Piece").transform.localPosition);
        Assert.True(preview.activeSelf);
        Assert.Equal(new Vector3(1, 1, 0), preview.transform.position);
        Assert.Equal("Pawn 0", preview.GetComponent<SpriteRenderer>().sprite.name);
        // King 1 standing on tile 1,1 takes the tile, so the preview hides on the next frame.
        Place(1, 1, 1);
        Engine.Step();
        Assert.False(preview.activeSelf);
    }

    [Fact]
    public void EastSummonsTheNextPieceAndLocksTheKingUntilTheCastEnds()
    {
        Fight();
        var summon = King(0).PlayerSummon;
        var infos = Find("Canvas/Player Infos 0/Next Piece").GetComponent<Image>();
        // Before any summon the next piece is the early pawn; 2.1 s is enough to fill the gauge.
        Assert.Equal("Pawn 0", infos.sprite.name);
        Pad(0).rightStick.Set(new Vector2(1, 0));
        Engine.Run(2.1f);
        Press(Pad(0).buttonEast);
        var pawn = Engine.Objects.Single(o => o.name == "Pawn(Clone)");
        Assert.Equal(new Vector3(1, 0, 0), pawn.transform.position);
        Assert.Equal(0, pawn.GetComponent<Piece>().PlayerID);
        Assert.True(Played(FmodEventsTags.King_Summoning));
        Assert.True(summon.Casting);
        // After the one early piece, the queue moves to the first mid-game piece, and the info
        // image shows that piece's first sprite.
        Assert.Equal(summon.midGamePieces[0], summon.CurrentPiece);
        Assert.Equal(summon.CurrentPiece.pieceSprite[0], infos.sprite);
        // The trigger is held through the cast: no shot in the first 0.3 s, then the held trigger
        // fires once the cast ends before 0.6 s.
        Pad(0).rightTrigger.Set(true);
        Engine.Run(0.3f);
        Assert.False(Played(FmodEventsTags.Beam_Shot));
        Engine.Run(0.3f);
        Assert.False(summon.Casting);
        Assert.True(Played(FmodEventsTags.Beam_Shot));
    }

    [Fact]
    public void RookSeesTheEnemyKingAlertsSlidesAndKillsIt()
    {
        Fight();
        // King 1 at 3,6 is straight above the rook at 3,2 in the same column. After 1.1 s the rook
        // is sliding, and tile 3,4 between them glows with red 0.2 and blue 1.
        Place(1, 3, 6);
        var rook = Spawn("Rook", 0, 3, 2);
        Engine.Run(1.1f);
        Assert.Equal(Piece.StateMachine.MovingTowardDirection, rook._currentState);
        var glow = Tile(3, 4).GetComponent<SpriteRenderer>().color;
        Assert.True(glow.a > 0f && glow.b == 1f && glow.r == 0.2f);
        // The king counts as dead once King(1) compares equal to null; the rook must by then have
        // slid past y 4.
        Assert.True(RunUntil(() => King(1) == null, 3f));
        Assert.True(rook.transform.position.y > 4f);
    }

    [Fact]
    public void KnightLeapsOntoAnEnemyPieceAndDestroysIt()
    {
        Fight();
        // The enemy bishop at 3,4 is one column across and two rows up from the knight at 2,2: a
        // knight's move.
        var bishop = Spawn("Bishop", 1, 3, 4);
        var knight = Spawn("Knight", 0, 2, 2);
        Engine.Run(1.4f);
        // At 1.4 s the knight's collider is off mid-leap. It must land exactly on 3,4, destroying
        // the bishop, then have its collider back and own that tile.
        Assert.False(knight.GetComponent<Collider2D>().enabled);
        Assert.True(RunUntil(() => bishop == null, 1f));
        Assert.Equal(new Vector3(3, 4, 0), knight.transform.position);
        Engine.Run(1f);
        Assert.True(knight.GetComponent<Collider2D>().enabled);
        Assert.Equal(knight, Tile(3, 4).CurrentPiece);
    }

    [Fact]
    public void CheckmateShowsTheWinnerThenTheSceneReloadsAtTheTitle()
    {
        Fight();
        var input = InputManager.singleInstance;
        var game = GameManager.singleInstance;
        var camera = Find("Main Camera").transform;
        var deaths = 0;
        // Counts PlayerDeath raises; the handler is removed before the count is checked, and the
        // rook kill must raise it exactly once.
        System.Action died = () => deaths++;
        EventManager.PlayerDeath += died;
        Place(1, 3, 6);
        Spawn("Rook", 0, 3, 2);
        Assert.True(RunUntil(() => King(1) == null, 4f));
        Engine.Step();
        Assert.Contains(Engine.Objects, o => o.name == "Death Particle(Clone)");
        // One frame after the death, death particles exist and the camera is away from (3.5, 3.5,
        // -10).
        Assert.NotEqual(new Vector3(3.5f, 3.5f, -10), camera.position);
        var text = Find("Canvas/CHECKMATE").GetComponent<Text>();
        Assert.True(text.gameObject.activeInHierarchy);
        Assert.Equal(0.2f, text.color.r, 2);
        Assert.True(Played(FmodEventsTags.Checkmate_GameOver));
        Engine.Run(2.1f);
        Assert.True(Find("Canvas/Final Fade").activeSelf);
        // 2.1 s after the kill the final fade shows; 1.1 s more reloads the scene. After the
        // reload, the old GameManager compares equal to null, a new singleton exists, the same
        // InputManager is the only one, and the title is back.
        Engine.Run(1.1f);
        Assert.True(game == null);
        Assert.NotNull(GameManager.singleInstance);
        Assert.Same(input, Assert.Single(Object.FindObjectsOfType<InputManager>()));
        Assert.True(Find("Canvas/Menu/Title").activeInHierarchy);
        EventManager.PlayerDeath -= died;
        Assert.Equal(1, deaths);
    }

    [Fact]
    public void AudioLoadsBanksSwitchesMusicPlaysEverySoundAndControlsTrackedSources()
    {
        MainScene.Start();
        var fmod = FmodManager.singleInstance;
        // Starting the scene loads just these two banks, in this order.
        Assert.Equal(new[] { "Master", "Master.strings" }, RuntimeManager.LoadedBanks);
        Engine.Run(0.2f);
        // The first recorded line is the menu music the scene starts itself. Each switch stops the
        // running track before starting the other, which gives exactly five lines.
        EventManager.PlayInGameMusic();
        EventManager.PlayMainMenuMusic();
        Assert.Equal(new[] { "start event:/BGM_MainMenu", "stop event:/BGM_MainMenu", "start event:/BGM_InGame", "stop event:/BGM_InGame", "start event:/BGM_MainMenu" }, RuntimeManager.Record);
        foreach (var field in typeof(FmodEventsTags).GetFields())
        {
            // Every constant of FmodEventsTags is played once, so the count of one-shot lines must
            // equal the number of fields.
            fmod.PlayOneShot((string)field.GetValue(null));
        }
        Assert.Equal(typeof(FmodEventsTags).GetFields().Length, RuntimeManager.Record.Count(l => l.StartsWith("one-shot")));

        // A source keeps the parameters it was started with; a name never set reads 0.
        var source = fmod.Play(FmodEventsTags.Piece_Sliding, new System.Collections.Generic.KeyValuePair<string, float>("Speed", 2f));
        Assert.Equal(2f, fmod.GetParameterValue(source, "Speed"));
        Assert.Equal(0f, source.GetParameterValue("Unset"));
        fmod.Pause(source, true);
        Assert.True(fmod.SourceIsPaused(source));
        fmod.TriggerCue(source);
        Assert.True(source.EventInstance.cueTriggered);
        source.Stop();
        Assert.False(source.EventInstance.isValid());

        // With true as the second argument, the source stays valid while its event runs. After an
        // immediate stop, the next frame finds its instance invalid.
        var auto = fmod.Play(FmodEventsTags.Beam_Impact, true);
        Engine.Step();
        Assert.True(auto.EventInstance.isValid());
        auto.EventInstance.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
        Engine.Step();
        Assert.False(auto.EventInstance.isValid());

        fmod.ChangeBusVolume(FmodManager.BusType.Master, 0.3f);
        // The Master bus maps to the path bus:/. Quitting unloads every bank and releases both
        // FMOD systems.
        Assert.Equal(0.3f, RuntimeManager.GetBus("bus:/").volume);
        Engine.Quit();
        Assert.Empty(RuntimeManager.LoadedBanks);
        Assert.True(RuntimeManager.StudioSystem.released && RuntimeManager.CoreSystem.released);
    }

    [Fact]
    public void VolumesDefaultAndAreStoredClamped()
    {
        Engine.Reset();
        // After Engine.Reset, the music volume defaults to 0.5 and the sound-effect volume to
        // 0.75.
        Assert.Equal(0.5f, SaveData.MusicVolume);
        Assert.Equal(0.75f, SaveData.SFXVolume);
        // Setters clamp into 0..1, so 1.5 stores 1 and -1 stores 0.
        SaveData.MusicVolume = 1.5f;
        SaveData.SFXVolume = -1f;
        Assert.Equal(1f, SaveData.MusicVolume);
        Assert.Equal(0f, SaveData.SFXVolume);
    }
}
