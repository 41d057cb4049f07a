using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Runs the game on the stand-in engine and reads typed commands, one a line; after each it prints
/// what happened, briefly.
/// </summary>
public static class Program
{
    const string Help = "commands: wait S | press KEY | hold KEY S | move X Y | aim X Y | click NAME | volume V | show   (KEY: Space E F Escape Mouse0 Mouse1)";
    static Vector3? _aim;

    public static void Main()
    {
        World.Setup();
        SceneManager.LoadScene(0);
        Frames(0.1f);
        Console.WriteLine(Help);
        Report();
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#"))
            {
                continue;
            }
            if (Console.IsInputRedirected)
            {
                Console.WriteLine("> " + line.Trim());
            }
            try
            {
                Command(words);
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
            {
                Console.WriteLine(Help);
            }
            Report();
        }
    }

    static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

    static KeyCode Key(string word) => Enum.Parse<KeyCode>(word, true);

    static void Command(string[] w)
    {
        switch (w[0].ToLowerInvariant())
        {
            case "wait":
                Frames(Number(w[1]));
                break;
            case "press":
                Input.Set(Key(w[1]), true);
                Frame();
                Input.Set(Key(w[1]), false);
                Frame();
                break;
            case "hold":
                Input.Set(Key(w[1]), true);
                Frames(Number(w[2]));
                Input.Set(Key(w[1]), false);
                Frame();
                break;
            case "move":
                Input.SetAxes(Number(w[1]), Number(w[2]));
                break;
            case "aim":
                _aim = new Vector3(Number(w[1]), Number(w[2]));
                break;
            case "click":
                var button = Object.FindObjectsOfType<Button>(false).LastOrDefault(b => b.name.Equals(w[1], StringComparison.OrdinalIgnoreCase));
                if (button == null)
                {
                    Console.WriteLine("no button " + w[1] + " on screen; buttons: " + string.Join(", ", Object.FindObjectsOfType<Button>(false).Select(b => b.name)));
                    return;
                }
                button.onClick.Invoke();
                Frame();
                break;
            case "volume":
                var slider = Object.FindObjectsOfType<Slider>(false).LastOrDefault(s => s.name == "Volume");
                if (slider == null)
                {
                    Console.WriteLine("the volume slider is not on screen (open Settings)");
                    return;
                }
                slider.value = Number(w[1]);
                Frame();
                break;
            case "show":
                Show();
                break;
            default:
                throw new FormatException();
        }
    }

    static void Frames(float seconds)
    {
        for (int i = 0; i < Math.Round(seconds / Engine.FrameTime) && !Engine.QuitRequested; i++)
        {
            Frame();
        }
    }

    /// <summary>One frame, with the pointer kept over the aimed world point.</summary>
    static void Frame()
    {
        var camera = Camera.main;
        if (_aim.HasValue && camera != null)
        {
            Input.mousePosition = camera.WorldToScreenPoint(_aim.Value);
        }
        Engine.Step();
    }

    /// <summary>What happened since the last command, each line once with its count.</summary>
    static void Report()
    {
        var lines = Engine.Log.GroupBy(l => l).Select(g => g.Count() > 1 ? $"{g.Key} (x{g.Count()})" : g.Key).ToList();
        Engine.Log.Clear();
        foreach (var l in lines.Take(30))
        {
            Console.WriteLine("  " + l);
        }
        if (lines.Count > 30)
        {
            Console.WriteLine($"  ... {lines.Count - 30} more");
        }
    }

    static void Show()
    {
        var scene = SceneManager.GetActiveScene();
        var player = Player.PlayerTrans;
        Console.WriteLine($"scene {scene.buildIndex} {scene.name} | level {GameManager.Level} | coins {GameManager.Coins:0.#} | hp {GameManager.Hp}/{GameManager.MaxHp}" +
                          $" | shields {GameManager.Shields} | control {GameManager.CanControl} | time scale {Time.timeScale}");
        var timer = Object.FindObjectOfType<LevelTimeManager>()?.levelTimeSlider;
        Console.WriteLine("player " + (player ? player.position.ToString() : "none") + (timer ? $" | timer {timer.value:0.0}/{timer.maxValue:0}" : ""));
        var foes = Object.FindObjectsOfType<Enemy>(false);
        Console.WriteLine($"foes {foes.Length}: " + string.Join(", ", foes.Select(f => $"{f.name.Replace("(Clone)", "")} {f.currentHP:0}hp {(Vector2)f.transform.position}")));
        var buildings = Object.FindObjectsOfType<Building>(false);
        Console.WriteLine($"buildings {buildings.Length}: " + string.Join(", ", buildings.Select(b => $"{(Vector2)b.transform.position}{(b.flag.activeSelf ? " taken" : "")}")));
        Console.WriteLine("texts: " + string.Join(", ", Object.FindObjectsOfType<TMP_Text>(false).Select(t => $"{t.name} \"{t.text}\"")));
        Console.WriteLine("on screen: " + string.Join(", ", Object.FindObjectsOfType<Button>(false).Select(b => b.name)));
        var music = Object.FindObjectOfType<MusicManager>()?.GetComponent<AudioSource>();
        var post = Object.FindObjectOfType<PostSettings>();
        var bar = Object.FindObjectOfType<King>() ? Object.FindObjectOfType<BossHealthBar>()?.GetComponent<Slider>() : null;
        Console.WriteLine($"listener volume {AudioListener.volume:0.##}" + (music ? $" | music pitch {music.pitch:0.##}, volume {music.volume:0.##}" : "") +
                          (post ? $" | lens {(post.post.activeSelf ? "on" : "off")}, scanlines {(post.scanlines.enabled ? "on" : "off")}" : "") +
                          (bar ? $" | boss bar {bar.value:0}/{bar.maxValue:0}" : ""));
        Console.WriteLine($"prefs: Volume {PlayerPrefs.GetFloat("Volume")}, Scan {PlayerPrefs.GetInt("Scan")}, Lens {PlayerPrefs.GetInt("Lens")}, Tutorial {PlayerPrefs.GetInt("Tutorial")}");
    }
}
