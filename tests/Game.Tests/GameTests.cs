/*
 * Each test gets a fresh Core from the constructor, and its Awake loads Level1. Console is
 * redirected first, so every Debug.Log line from the load onward lands in _log. Dispose destroys
 * that Core, so its OnDestroy drops its listeners from the static EventManager. Tests run one at a
 * time because the console, EventManager, the live behaviour list, Time and Input are all static.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the shipped levels through Core and the stand-in's frame step, reading what the game logs.
/// Level1: White,White,Grey,Black,Black / Rhythm,,White,Item,Rhythm / Grey,Grey,Grey,Grey,Goal;
/// white starts at (0, 0), black at (4, 0), the Key lies at (1, 0).
/// </summary>
public class GameTests : IDisposable
{
    /// <summary>
    /// RhythmManager counts one beat per second with a 0.2 s threshold: 10 is 0 s from beat 10, and
    /// 10.5 rounds to even, giving beat 10 and 0.5 s off, so it is off the beat.
    /// </summary>
    private const float OnBeat = 10f;
    private const float OffBeat = 10.5f;

    private readonly StringWriter _log = new StringWriter();

    public GameTests()
    {
        Console.SetOut(_log);
        new GameObject("Core").AddComponent<Core>();
    }

    public void Dispose()
    {
        GameObject.Destroy(Core.Instance.gameObject);
    }

    /// <summary>
    /// A frame holding the keys, then one holding none, so that the next press is new.
    /// </summary>
    private string Press(float time, params KeyCode[] keys)
    {
        // Cleared first so each call returns only what its own frames logged.
        _log.GetStringBuilder().Clear();
        Engine.Step(time, keys);
        Engine.Step(time);
        return _log.ToString();
    }

    private static bool IsOccupied(int x, int y)
    {
        var levelManager = Core.Instance.GetLevelManager();
        return levelManager.FloorPlanList[levelManager.Convert2DArrayToArrayIndex(x, y)].OccupyingOwnerContains(Data.OccupyingOwner.Player);
    }

    [Fact]
    public void StartLoadsTheFirstLevelAndShowsBothPlayersLives()
    {
        var log = _log.ToString();
        Assert.Contains("Core:: Loading Level1", log);
        Assert.Contains("Core:: White player lives: 3", log);
        Assert.Contains("Core:: Black player lives: 3", log);
        Assert.True(IsOccupied(0, 0) && IsOccupied(4, 0));
    }

    [Fact]
    public void PlayersStepOnFloorsAndAreRefusedGapsOtherColoursAndEdges()
    {
        // W, A and the black RightArrow each lead off the grid, and such a refused move logs
        // nothing.
        Assert.Equal("", Press(OnBeat, KeyCode.W) + Press(OnBeat, KeyCode.A) + Press(OnBeat, KeyCode.RightArrow));
        Assert.Contains("White player on White floor at (1, 0)", Press(OnBeat, KeyCode.D));
        // (1, 1) is an empty cell of the layout.
        Assert.Contains("LevelManager:: No Floor", Press(OnBeat, KeyCode.S));
        Assert.Contains("White player on Grey floor at (2, 0)", Press(OnBeat, KeyCode.D));
        Assert.Contains("LevelManager:: Wrong Color", Press(OnBeat, KeyCode.D));
        Assert.True(IsOccupied(2, 0) && IsOccupied(4, 0));
        Assert.False(IsOccupied(0, 0));
        // To the White cell (2, 1); the next S reaches Grey (2, 2), and the last one leaves the
        // grid below row 2.
        Press(OnBeat, KeyCode.S);
        Assert.Contains("White player on Grey floor at (2, 2)", Press(OnBeat, KeyCode.S));
        Assert.Equal("", Press(OnBeat, KeyCode.S));
    }

    [Fact]
    public void ARhythmFloorTakesAMoveOnTheBeatAndAnOffBeatOneCostsALife()
    {
        // Off the beat onto the Rhythm cell (0, 1), white loses a life and no floor is logged.
        var log = Press(OffBeat, KeyCode.S);
        Assert.Contains("Core:: White player lives: 2", log);
        Assert.DoesNotContain("FloorMonoObject", log);
        Assert.Contains("White player on Rhythm floor at (0, 1) on beat 11", Press(11.1f, KeyCode.S));
    }

    [Fact]
    public void OnlyAPlayerHoldingAnItemCrossesAnItemFloor()
    {
        // Black goes to the Rhythm cell (4, 1); the Item cell (3, 1) to its left is refused while
        // no item is held.
        Press(OnBeat, KeyCode.DownArrow);
        Assert.Contains("LevelManager:: Doesn't Have Item", Press(OnBeat, KeyCode.LeftArrow));
        Assert.Contains("ItemManager:: White player picked up the Key", Press(OnBeat, KeyCode.D));
        Press(OnBeat, KeyCode.D);
        Press(OnBeat, KeyCode.S);
        Assert.Contains("White player on Item floor at (3, 1)", Press(OnBeat, KeyCode.D));
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void MergedPlayersCrossAWhiteFloorTogetherOnlyInSync(bool inSync)
    {
        // Black walks to the Grey cell (2, 0), and white joins it there, picking up the Key at (1,
        // 0) on the way.
        Press(OnBeat, KeyCode.LeftArrow);
        Press(OnBeat, KeyCode.LeftArrow);
        Press(OnBeat, KeyCode.D);
        Press(OnBeat, KeyCode.D);
        var log = inSync ? Press(OnBeat, KeyCode.Space, KeyCode.S) : Press(OnBeat, KeyCode.S);
        Assert.Contains("White player on White floor at (2, 1)", log);
        Assert.Equal(inSync, log.Contains("Black player on White floor at (2, 1)"));
        Assert.Equal(!inSync, log.Contains("LevelManager:: Wrong Color"));
    }

    [Fact]
    public void BothPlayersDyingIsGameOverAndRestartsTheLevel()
    {
        // Three off-beat moves take white from 3 lives to 0; after that, an on-beat press logs
        // nothing.
        Press(OffBeat, KeyCode.S);
        Press(OffBeat, KeyCode.S);
        Assert.Contains("Core:: White player lives: 0", Press(OffBeat, KeyCode.S));
        Assert.Equal("", Press(OnBeat, KeyCode.S));
        // Black's third lost life ends the game, and Level1 restarts within this Press.
        Press(OffBeat, KeyCode.DownArrow);
        Press(OffBeat, KeyCode.DownArrow);
        var log = Press(OffBeat, KeyCode.DownArrow);
        Assert.Contains("Core:: Game Over", log);
        Assert.Contains("Core:: Loading Level1", log);
        Assert.Contains("Core:: White player lives: 3", log);
        log = Press(OnBeat, KeyCode.D);
        Assert.Single(log.Split('\n'), line => line.StartsWith("FloorMonoObject"));
    }

    [Fact]
    public void APlayerOnTheGoalLoadsTheNextLevel()
    {
        // Black reaches the Goal at (4, 2), so Core loads Level2.
        Press(OnBeat, KeyCode.DownArrow);
        var log = Press(OnBeat, KeyCode.DownArrow);
        Assert.Contains("Core:: Level Complete", log);
        Assert.Contains("Core:: Loading Level2", log);
        Assert.Contains("Black player on Grey floor at (1, 0)", Press(OnBeat, KeyCode.LeftArrow));
    }

    [Fact]
    public void ThePlayersItemBeltsTurnEachFrame()
    {
        // Between the first step and the second, 0.5 s apart, each belt's y angle grows by 15
        // degrees.
        Engine.Step(20f);
        var belts = GameObject.FindObjectsOfType<PlayerMonoObject>().Select(player => player.RotatingItemBelt.transform).ToArray();
        var angles = belts.Select(belt => belt.eulerAngles.y).ToArray();
        Engine.Step(20.5f);
        Assert.Equal(angles.Select(angle => angle + 15f), belts.Select(belt => belt.eulerAngles.y));
    }
}
