/*
 * Moves the player from the hub through the numbered levels and checks build indices,
 * GameManager's level counter, the level timer's display, and which objects exist after each load.
 * Time is advanced with Run so that delayed loads, the level timer and the hole have time to act.
 * Objects registered to survive loads are checked twice: they must stay across loads, and they
 * must be destroyed once the run is cleared.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static TestWorld;

/// <summary>Level flow, kept objects and the transition scene script.</summary>
public class LevelTests
{
    [Fact]
    public void TheHoleLeadsThroughTheTransitionAndTimeUpOpensTheNext()
    {
        Hub();
        // Standing at (10, -6) in the hub must reach build index 1 within a second, with the level
        // counter at 1. Six more seconds must then bring index 2.
        Teleport(10, -6);
        Run(1f);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal(1, GameManager.Level);
        Run(6f);
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
        Assert.True(GameManager.CanControl);
        // The level text shows the level as a negative number: "-1" here and "-2" on the next
        // level.
        Assert.Equal("-1", Find<LevelTimeManager>().levelText.text);
        var timer = Find<LevelTimeManager>().levelTimeSlider;
        Assert.InRange(timer.value, 2f, 3f);
        Assert.NotNull(Find<Poklop>());
        Assert.Null(Find<LevelSwitch>());
        Teleport(4, 0);
        // Thirteen seconds at (4, 0) must use up the level's time. The Poklop must give way to a
        // LevelSwitch, and every spawner and foe must be gone, including from the pool.
        Run(13f);
        Assert.NotNull(Find<LevelSwitch>());
        Assert.Null(Find<Poklop>());
        Assert.Empty(All<Spawner>());
        Assert.Empty(All<Enemy>());
        Assert.Empty(GameManager.Instance.enemyPool);
        Teleport(0, 0);
        Run(7f);
        Assert.Equal(3, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal("-2", Find<LevelTimeManager>().levelText.text);
        // On level 2, the first cover is shown and the second is hidden.
        Assert.True(Find<LevelTimeManager>().covers[0].gameObject.activeSelf);
        Assert.False(Find<LevelTimeManager>().covers[1].gameObject.activeSelf);
    }

    [Fact]
    public void AfterLevelSevenTheRunIsClearedAndTheEndSceneLoads()
    {
        Level(7);
        var player = Player.Instance.gameObject;
        Spawn(World.hole, Player.PlayerTrans.position.x, Player.PlayerTrans.position.y);
        // From level 7 the hole goes to build index 9, which is the same index LoadTutorial
        // reaches, instead of another level scene.
        Run(1f);
        Assert.Equal(9, SceneManager.GetActiveScene().buildIndex);
        Assert.False(player);
        Assert.Equal(0, GameManager.Level);
        Assert.Empty(GameManager.DontDestroyOnLoadObjects);
    }

    [Fact]
    public void LevelLoadsKeepRegisteredObjectsUntilTheRunIsCleared()
    {
        Hub();
        var kept = GameManager.DontDestroyOnLoadObjects.ToList();
        // The hub registers six objects that survive scene loads.
        Assert.Equal(6, kept.Count);
        var manager = GameManager.Instance;
        GameManager.ChangeLevel(1);
        SceneLoadManager.LoadScene(2);
        Run(6f);
        Assert.All(kept, g => Assert.True(g));
        Assert.Same(manager, GameManager.Instance);
        GameManager.ChangeLevel(3);
        // A second GameManager must not replace the first, and the current level must come from
        // the first manager's list. ChangeLevel(3) selects levels[2], so levels are counted from
        // 1.
        World.Add<GameManager>(new GameObject("SecondManager"), ("levels", manager.levels));
        Engine.Step();
        Assert.Same(manager, GameManager.Instance);
        Assert.Same(manager.levels[2].levelEnemies, GameManager.CurrentLevel.levelEnemies);
        Assert.NotNull(Find<TextMeshProUGUI>());
        // Clearing resets the static references at once, but the kept objects themselves are
        // destroyed only by the next step.
        GameManager.ClearDontDestroyOnLoadThings();
        Assert.Null(GameManager.Instance);
        Assert.Equal(0f, GameManager.MovementSpeed);
        Assert.Empty(GameManager.DontDestroyOnLoadObjects);
        Assert.Null(SceneLoadManager.Instance);
        Assert.Null(Player.PlayerTrans);
        Engine.Step();
        Assert.All(kept, g => Assert.False(g));
    }

    [Fact]
    public void TransitionSceneLoadsTheNextIndexAdditivelyThenUnloadsItself()
    {
        Hub();
        SceneManager.LoadScene(1);
        Engine.Step();
        bool loaded = false;
        // The callback records whether index 1 was still active when the next scene finished
        // loading. This shows that index 2 was added on top of index 1 before index 1 was
        // unloaded.
        LevelTransitionScene.SceneLoaded = () => loaded = SceneManager.GetActiveScene().buildIndex == 1;
        World.Add<LevelTransitionScene>(new GameObject("Transition"), ("blackFadeIn", World.fade));
        Run(1.5f);
        Assert.True(loaded);
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
        Assert.NotNull(Find<Spawner>());
        Assert.False(Find<PlayerFall>().transitioning);
    }
}
