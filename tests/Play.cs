using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The engine stand-in is one static world.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives the example's scenes as the host does: load, step frames, find what they show.
/// </summary>
static class Play
{
    public const float Frame = 1f / 30f;

    public static void Load(string scene)
    {
        Driver.Reset();
        Scenes.Register();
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
    public static void Game(SelectManager.Difficulty difficulty = SelectManager.Difficulty.Normal, int stage = 1)
    {
        Load("SelectScene");
        For(1.5f);
        var select = Find<SelectManager>();
        select.SelectDifficulty((int)difficulty);
        select.SelectStage(stage);
        SceneManager.LoadScene("GameScene");
        Driver.Step(Frame);
    }

    /// <summary>
    /// A copy of the scene's prefab under the SkyManager, at (x, y).
    /// </summary>
    public static GameObject Spawn(string prefab, float x, float y)
    {
        var spawned = Object.Instantiate(Scenes.Prefabs[prefab]);
        spawned.transform.parent = GameManager.Instance.SkyManager.transform;
        spawned.transform.localPosition = new Vector3(x, y);
        return spawned;
    }

    /// <summary>
    /// Fires one player shot from just below the target and plays until the shot is gone.
    /// </summary>
    public static void Shoot(GameObject target)
    {
        var shot = Spawn("Shot", target.transform.position.x, target.transform.position.y - 1f);
        for (var i = 0; i < 10 && shot != null; i++) Driver.Step(Frame);
    }

    public static T Find<T>(string name = null) => GameObject.Find(name ?? typeof(T).Name).GetComponent<T>();

    public static string Text(string name) => Driver.Objects.First(o => o.name == name).GetComponent<Text>().text;

    public static int Count(string name) => Driver.Objects.Count(o => o.name == name);
}
