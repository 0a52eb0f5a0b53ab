using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The engine stand-in is one static world.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives the example's scenes as the host does: load, step frames, tap and drag, find what they show.
/// </summary>
static class Play
{
    public const float Frame = 1f / 30f;

    private static readonly string Prefs = Path.Combine(Path.GetTempPath(), "shooter-tests", "playerprefs.txt");

    public static GameObject Player => GameObject.Find("Player");

    public static AudioSource Music => GameObject.Find("Music").GetComponent<AudioSource>();

    public static List<string> Heard =>
        GameObject.Find("SoundEffects").GetComponent<AudioSource>().PlayedOneShots.Select(clip => clip.name).ToList();

    /// <summary>
    /// Starts the program afresh on a scene; setup runs before it, and saved progress is kept only when asked.
    /// </summary>
    public static void Load(string scene, Action setup = null, bool keepPrefs = false)
    {
        if (!keepPrefs && File.Exists(Prefs)) File.Delete(Prefs);
        Driver.Reset(0, Prefs);
        Scenes.Register();
        setup?.Invoke();
        SceneManager.LoadScene(scene);
        Driver.Step(Frame);
    }

    public static void For(float seconds)
    {
        for (var played = 0f; played < seconds; played += Frame) Driver.Step(Frame);
    }

    /// <summary>
    /// Picks the difficulty and stage on the select screen, then loads the game.
    /// </summary>
    public static void Game(SelectManager.Difficulty difficulty = SelectManager.Difficulty.Normal, int stage = 1, Action setup = null)
    {
        Load("SelectScene", setup);
        For(1.5f);
        var select = Find<SelectManager>();
        select.SelectDifficulty((int)(difficulty == SelectManager.Difficulty.Hard ? SelectManager.Difficulty.Easy : SelectManager.Difficulty.Hard));
        select.SelectDifficulty((int)difficulty);
        select.SelectStage(stage);
        SceneManager.LoadScene("GameScene");
        Driver.Step(Frame);
    }

    /// <summary>
    /// Removes the running stage, as its ground does at its end, so that only a test's own objects act.
    /// </summary>
    public static void Quiet()
    {
        Driver.Step(Frame);
        foreach (var stage in Driver.Objects.Where(o => o.name.StartsWith("Stage") && o.name.EndsWith("(Clone)")))
            UnityEngine.Object.Destroy(stage);
        Driver.Step(Frame);
    }

    /// <summary>
    /// A copy of the scene's prefab under the SkyManager, at (x, y).
    /// </summary>
    public static GameObject Spawn(string prefab, float x, float y)
    {
        var spawned = UnityEngine.Object.Instantiate(Scenes.Prefabs[prefab]);
        spawned.transform.parent = GameManager.Instance.SkyManager.transform;
        spawned.transform.localPosition = new Vector3(x, y);
        return spawned;
    }

    /// <summary>
    /// A copy of the scene's prefab under the SkyManager, at a world position.
    /// </summary>
    public static GameObject SpawnAt(string prefab, Vector3 position)
    {
        var spawned = Spawn(prefab, 0f, 0f);
        spawned.transform.position = position;
        return spawned;
    }

    /// <summary>
    /// Spawns a prefab on the player and plays a frame, as when the ship flies into it.
    /// </summary>
    public static GameObject Touch(string prefab, ItemSlantShotController.ShotDirection direction = default)
    {
        var touched = SpawnAt(prefab, Player.transform.position);
        if (touched.GetComponent<ItemSlantShotController>() is ItemSlantShotController pod) pod.shotDirection = direction;
        Driver.Step(Frame);
        return touched;
    }

    /// <summary>
    /// Fires one player shot from just below the target and plays until the shot is gone.
    /// </summary>
    public static void Shoot(GameObject target)
    {
        var shot = SpawnAt("Shot", target.transform.position - new Vector3(0f, 1f));
        for (var i = 0; i < 10 && shot != null; i++) Driver.Step(Frame);
    }

    /// <summary>
    /// Kills ground enemies one by one at (3, 3), away from the player.
    /// </summary>
    public static void KillGround(int count)
    {
        for (var i = 0; i < count; i++)
        {
            var enemy = Spawn("GroundEnemy", 3f, 3f);
            Driver.Step(Frame);
            for (var shots = 0; shots < 10 && enemy != null; shots++) Shoot(enemy);
        }
    }

    /// <summary>
    /// Spawns a boss and shoots its shields, then its core, until it is gone.
    /// </summary>
    public static void KillBoss()
    {
        var boss = Spawn("Boss", 0f, 4f);
        Driver.Step(Frame);
        var shields = boss.transform.Find("Shields");
        for (var shots = 0; shots < 40 && shields != null; shots++) Shoot(shields.Find("Shield").gameObject);
        var core = boss.transform.Find("Core").gameObject;
        for (var shots = 0; shots < 40 && boss != null; shots++) Shoot(core);
    }

    /// <summary>
    /// A bullet on the ship, then the second of waiting and the five of invincibility.
    /// </summary>
    public static void LoseLife()
    {
        Touch("Bullet");
        For(5.1f);
    }

    /// <summary>
    /// Holds the finger down at dx, dy pixels from the centre of the screen for one frame.
    /// </summary>
    public static void Drag(float dx, float dy = 0f)
    {
        Driver.SetMouse(true, new Vector3(270f + dx, 480f + dy));
        Driver.Step(Frame);
    }

    public static T Find<T>(string name = null) => GameObject.Find(name ?? typeof(T).Name).GetComponent<T>();

    public static string Text(string name) => Named(name)[0].GetComponent<Text>().text;

    public static List<GameObject> Named(string name) => Driver.Objects.Where(o => o.name == name).ToList();

    public static int Count(string name) => Named(name).Count(o => o.activeSelf);
}
