using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Plays the game as a player would: the title, the select screen, then the stages with the finger
/// held down and dragged from side to side, pressing Continue whenever it shows and returning to the
/// title at the end. Options: --difficulty 0-2, --stage N, --seconds S, --seed N, --prefs FILE.
/// </summary>
public static class Program
{
    private const float Frame = 1f / 30f;

    private static string _scene;
    private static float _time;

    public static void Main(string[] args)
    {
        var difficulty = Option(args, "--difficulty", 1);
        var stage = Option(args, "--stage", 1);
        var seconds = Option(args, "--seconds", 120);
        var prefs = Option(args, "--prefs", Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create),
            "shooter", "playerprefs.txt"));
        Driver.Reset(Option(args, "--seed", 1), prefs);
        Scenes.Register();

        SceneManager.LoadScene("TitleScene");
        Play(2f);
        Find<TitleManager>().StartGame();
        PlayUntil("SelectScene");
        Play(1.5f);
        var select = Find<SelectManager>();
        select.SelectDifficulty(difficulty);
        select.SelectStage(stage);
        Console.WriteLine($"select: difficulty {SelectManager.SelectedDifficulty}, stage {SelectManager.SelectedStage}, high score {Text("HighScore")}");
        select.StartGame();
        PlayUntil("GameScene");

        for (var played = 0f; played < seconds && _scene == "GameScene"; played += Frame)
        {
            // The finger stays down and sways, so the ship moves and fires all the time.
            Driver.SetMouse(true, new Vector3(270f + 120f * MathF.Sin(played * 1.3f), 300f + 60f * MathF.Sin(played * 0.7f)));
            Step();
            if (GameObject.Find("ContinuePanel") != null)
            {
                Console.WriteLine($"{_time,7:F1}s continue");
                GameManager.Instance.Continue();
            }
        }
        Driver.SetMouse(false, Vector3.zero);
        if (_scene == "GameScene") GameManager.Instance.ReturnTitle();
        else if (_scene == "EndingScene")
        {
            Play(6f);
            Driver.SetMouse(true, Vector3.zero);
        }
        PlayUntil("TitleScene");
        Console.WriteLine($"saved high score {PlayerPrefs.GetInt(new[] { GameManager.PlayerPrefsKeyHighScoreEasy,
            GameManager.PlayerPrefsKeyHighScoreNormal, GameManager.PlayerPrefsKeyHighScoreHard }[difficulty], 0)}");
    }

    private static void PlayUntil(string scene)
    {
        for (var i = 0; i < 600 && _scene != scene; i++) Step();
        if (_scene != scene) throw new InvalidOperationException(scene + " did not load");
    }

    private static void Play(float seconds)
    {
        for (var played = 0f; played < seconds; played += Frame) Step();
    }

    /// <summary>
    /// One frame, with a line on each scene change and every five seconds.
    /// </summary>
    private static void Step()
    {
        Driver.Step(Frame);
        _time += Frame;
        if (Driver.Scene != _scene)
        {
            _scene = Driver.Scene;
            Console.WriteLine($"{_time,7:F1}s scene {_scene}");
        }
        if ((int)(_time / 5f) != (int)((_time - Frame) / 5f) && _scene == "GameScene")
        {
            var lives = Driver.Objects.Count(o => o.name == "PlayerLeft(Clone)" && o.activeSelf)
                + (GameObject.Find("ContinuePanel") == null ? 1 : 0);
            var enemies = Driver.Objects.Count(o => o.tag == "Enemy" || o.tag == "GroundEnemy" && o.GetComponent<SpriteRenderer>().enabled);
            Console.WriteLine($"{_time,7:F1}s {_scene}: {Text("StageText")}, score {Text("Score")}, high score {Text("HighScore")}, lives {lives}, enemies {enemies}");
        }
    }

    private static string Text(string name) =>
        Driver.Objects.First(o => o.name == name).GetComponent<Text>().text;

    private static T Find<T>() => GameObject.Find(typeof(T).Name).GetComponent<T>();

    private static T Option<T>(string[] args, string name, T fallback)
    {
        var i = Array.IndexOf(args, name);
        return i >= 0 && i + 1 < args.Length ? (T)Convert.ChangeType(args[i + 1], typeof(T)) : fallback;
    }
}
