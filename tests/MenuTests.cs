/*
 * Exercises the menu scenes and scripts by calling their button methods directly and pressing keys
 * through the host input. It then checks active objects, GameManager's control flag,
 * Time.timeScale, saved PlayerPrefs, the engine's quit flag and the active build index. Several
 * tests check timing windows: a delayed action must not have happened after one Run, and must have
 * happened after a little more time.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static TestWorld;

/// <summary>Main menu, settings, tutorial, pause and end scene.</summary>
public class MenuTests
{
    [Fact]
    public void PlayDropsThePlayerIntoTheHubAndRemovesTheMenu()
    {
        Menu();
        var menu = Find<Menu>();
        menu.Play();
        Assert.True(menu.player.activeSelf);
        Assert.False(GameManager.CanControl);
        Engine.Step();
        float top = Player.PlayerTrans.position.y;
        // After Play, the menu must be gone within 1.2 seconds. The player then falls 6.8 to 7
        // units from its height one frame after Play and lands at the tutorial's normal spawn
        // height. Control must return only after about 2.5 seconds.
        Run(1.2f);
        Assert.False(menu);
        Run(1.3f);
        Assert.True(GameManager.CanControl);
        Assert.InRange(top - Player.PlayerTrans.position.y, 6.8f, 7f);
        Assert.Equal(Find<Tutorial>().normalPlayerSpawn.position.y, Player.PlayerTrans.position.y, 1);
        Assert.Contains("sound title", Engine.Log);
    }

    [Fact]
    public void SettingsOpensBackClosesAndQuitEndsTheGame()
    {
        Menu();
        var menu = Find<Menu>();
        menu.Settings();
        Assert.True(menu.settings.activeSelf);
        menu.Back();
        Assert.Contains("trigger HideSettings on Menu", Engine.Log);
        // Quit is delayed by between 0.2 and 0.3 seconds: no quit is requested after 0.2 seconds,
        // and one is after 0.3.
        menu.Quit();
        Run(0.2f);
        Assert.False(Engine.QuitRequested);
        Run(0.1f);
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void SettingsAreSavedAndApplied()
    {
        Fresh();
        var camera = new GameObject("Camera");
        camera.AddComponent<ScanlinesEffect>();
        World.Add<PostSettings>(camera, ("post", new GameObject("Lens")));
        // Right after Fresh, PostSettings must apply a volume of 0.5.
        Run(0.1f);
        Assert.Equal(0.5f, AudioListener.volume);

        Menu();
        Find<Menu>().Settings();
        Run(0.1f);
        var settings = Find<SettingsMenu>();
        settings.volumeSlider.value = 0.3f;
        // After one toggle of each setting, Lens reads 1 in PlayerPrefs while the lens object is
        // hidden, so a saved 1 goes with the effect turned off.
        settings.LensDistortionToggle();
        settings.ScanlinesToggle();
        bool fullScreen = Screen.fullScreen;
        settings.FullscreenToggle();
        Run(0.1f);
        Assert.Equal(0.3f, AudioListener.volume);
        Assert.Equal(0.3f, PlayerPrefs.GetFloat("Volume"));
        Assert.Equal(1, PlayerPrefs.GetInt("Lens"));
        var post = Find<PostSettings>();
        Assert.False(post.post.activeSelf);
        Assert.False(post.scanlines.enabled);
        Assert.NotEqual(fullScreen, Screen.fullScreen);
        // A second scanlines toggle must turn the effect back on.
        settings.ScanlinesToggle();
        Run(0.1f);
        Assert.True(post.scanlines.enabled);
    }

    [Fact]
    public void TutorialRunsOnceFiresAHarmlessShotAndDropsCoins()
    {
        // With the tutorial unseen, the Tutorial flag is saved as 1 at once and the player starts
        // at x = -9. Moving right for 2.2 seconds must lead to a shot that leaves Hp at 14 and
        // gives the player coins.
        Hub(tutorialSeen: false);
        Assert.Equal(1, PlayerPrefs.GetInt("Tutorial"));
        Assert.Equal(-9f, Player.PlayerTrans.position.x);
        Input.SetAxes(1, 0);
        Run(2.2f);
        Input.SetAxes(0, 0);
        Run(0.5f);
        Assert.Contains("sound player-hit", Engine.Log);
        Assert.Equal(14, GameManager.Hp);
        Assert.True(GameManager.Coins > 0);

        // A second Hub, with the flag now saved, must skip the tutorial: there are no
        // TutorialColliders and the player is at x = 0.
        Hub();
        Assert.Null(Find<TutorialColliders>());
        Assert.Equal(0f, Player.PlayerTrans.position.x);
    }

    [Fact]
    public void LoadTutorialSendsAFirstTimerToIndexNine()
    {
        Fresh();
        var player = new GameObject("Player");
        player.SetActive(false);
        World.Add<LoadTutorial>(new GameObject("Loader"), ("player", player));
        // After Fresh, LoadTutorial must send the game to build index 9 within 0.1 seconds.
        Run(0.1f);
        Assert.Equal(9, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void EscapePausesAndResumesAndQuitReturnsToAFreshMenu()
    {
        Hub();
        var manager = GameManager.Instance;
        Press(KeyCode.Escape);
        Assert.NotNull(Find<PauseMenu>());
        // Pausing slows time to 0.05 instead of stopping it.
        Assert.Equal(0.05f, Time.timeScale);
        Assert.False(GameManager.CanControl);
        Press(KeyCode.Escape);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(GameManager.CanControl);
        Run(0.5f);
        Press(KeyCode.Escape);
        // Quit from the pause menu must bring back a menu with a new GameManager and the normal
        // time scale of 1.
        Find<PauseMenu>().Quit();
        Run(0.5f);
        Assert.NotNull(Find<Menu>());
        Assert.False(manager);
        Assert.NotSame(manager, GameManager.Instance);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void EndSceneAnswersOnlyAfterTwoSeconds()
    {
        Fresh();
        SceneManager.LoadScene(9);
        Run(0.1f);
        var credits = Find<Titulky>();
        // Both buttons pressed 0.1 seconds after the load must be ignored: the scene stays at
        // index 9 and no quit is requested. At 2.1 seconds, Menu must load index 0 within half a
        // second.
        credits.Menu();
        credits.Quit();
        Run(0.5f);
        Assert.Equal(9, SceneManager.GetActiveScene().buildIndex);
        Assert.False(Engine.QuitRequested);
        Run(1.5f);
        credits.Menu();
        Run(0.5f);
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
    }
}
