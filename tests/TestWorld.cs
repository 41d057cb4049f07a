/*
 * Builds the shared test harness. Fresh resets the engine, player prefs and static game state,
 * then seeds Random and sets up the world. Menu, Hub and Level each build on the one before,
 * loading scenes and running set amounts of time. The helpers below drive input and frames and
 * look up objects. Tests share static state, so parallel test runs are turned off.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts each test from a fresh engine with the example's scenes and prefabs, and drives frames.
/// </summary>
public static class TestWorld
{
    public static void Fresh()
    {
        Engine.Reset();
        // A fixed temp file is deleted first, so saved values such as the tutorial flag never
        // carry over from an earlier test.
        string prefs = Path.Combine(Path.GetTempPath(), "game-tests-playerprefs.txt");
        File.Delete(prefs);
        PlayerPrefs.FilePath = prefs;
        StaticFieldResetter.ResetStaticFields<GameManager>();
        StaticFieldResetter.ResetStaticFields<SceneLoadManager>();
        StaticFieldResetter.ResetStaticFields<Player>();
        StaticFieldResetter.ResetStaticFields<PlayerHealth>();
        StaticFieldResetter.ResetStaticFields<LevelTimeManager>();
        GameManager.DontDestroyOnLoadObjects = new List<GameObject>();
        GameManager.CanControl = true;
        // A fixed seed keeps weighted picks and placements the same on every run.
        Random.InitState(7);
        World.Setup();
    }

    /// <summary>The menu scene, its first frames run.</summary>
    public static void Menu(bool tutorialSeen = true)
    {
        Fresh();
        if (tutorialSeen)
        {
            // The flag has to be set before scene 0 loads.
            PlayerPrefs.SetInt("Tutorial", 1);
        }
        SceneManager.LoadScene(0);
        Run(0.1f);
    }

    /// <summary>Play pressed; the player has landed in the hub and has control.</summary>
    public static void Hub(bool tutorialSeen = true)
    {
        Menu(tutorialSeen);
        Find<Menu>().Play();
        // 2.5 s is enough for the landing in the hub to finish and for control to return.
        Run(2.5f);
    }

    /// <summary>Through the transition into a level; quiet stops its spawners.</summary>
    public static void Level(int level, bool quiet = true)
    {
        Hub();
        GameManager.ChangeLevel(level);
        SceneLoadManager.LoadScene(level + 1);
        Run(4.5f);
        if (quiet)
        {
            // Passing false skips inactive spawners. Quiet runs turn the spawners off after the
            // transition.
            foreach (var spawner in Object.FindObjectsOfType<Spawner>(false))
            {
                spawner.gameObject.SetActive(false);
            }
        }
        Run(2.5f);
    }

    public static void Run(float seconds) => Engine.Run(seconds);

    public static void Press(KeyCode key)
    {
        Input.Set(key, true);
        Engine.Step();
        Input.Set(key, false);
        Engine.Step();
    }

    /// <summary>
    /// Converts the world point through the main camera into the mouse position.
    /// </summary>
    public static void Aim(float x, float y) => Input.mousePosition = Camera.main.WorldToScreenPoint(new Vector3(x, y));

    public static T Find<T>() where T : Object => Object.FindObjectOfType<T>();

    public static T[] All<T>() where T : Object => Object.FindObjectsOfType<T>(false);

    public static int Count(string line) => Engine.Log.Count(l => l == line);

    public static GameObject Spawn(GameObject prefab, float x, float y)
    {
        // The step after creating the object lets its components start before the caller uses
        // them.
        var g = Object.Instantiate(prefab, new Vector3(x, y), Quaternion.identity);
        Engine.Step();
        return g;
    }

    public static void Teleport(float x, float y)
    {
        Player.PlayerTrans.position = new Vector3(x, y);
        // Running 0.1 s lets overlaps and interactions at the new spot take effect.
        Run(0.1f);
    }
}
