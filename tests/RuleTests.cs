/*
 * Each test starts the program afresh with Play.Game or Play.Load, then Play.Quiet removes the
 * running stage so that only the objects the test spawns act. It then plays frames and checks
 * saved prefs, counts of named objects, the clips heard or the current scene. Setup callbacks run
 * before the first scene loads, so prefs seeded there are what the game reads.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Difficulty = SelectManager.Difficulty;
using Direction = ItemSlantShotController.ShotDirection;

/// <summary>
/// The rules and branches that the jobs rest on.
/// </summary>
public class RuleTests
{
    [Fact]
    public void SaveWritesOnlyABetterScoreOrAFurtherStageOfItsDifficulty()
    {
        // A Hard high score of 50000 is seeded before loading, and this run scores less, so it
        // must stay unchanged.
        Play.Game(Difficulty.Hard, 1, () => PlayerPrefs.SetInt(GameManager.PlayerPrefsKeyHighScoreHard, 50000));
        Play.Quiet();
        Play.For(5.1f);
        Play.KillBoss();
        Play.For(3.1f);
        // After the first boss the stored Hard clear stage is still 0. Only after the second boss,
        // once STAGE 3 shows, does it read 2.
        Assert.Equal(0, PlayerPrefs.GetInt(GameManager.PlayerPrefsKeyClearStageHard, 0));
        Play.Quiet();
        Play.KillBoss();
        Play.For(3.1f);
        Assert.Equal("STAGE 3", Play.Text("StageText"));
        Assert.Equal(2, PlayerPrefs.GetInt(GameManager.PlayerPrefsKeyClearStageHard, 0));
        Assert.Equal(50000, PlayerPrefs.GetInt(GameManager.PlayerPrefsKeyHighScoreHard, 0));
        // The Normal keys stay at 0, so a save writes only under the chosen difficulty's keys.
        Assert.Equal(0, PlayerPrefs.GetInt(GameManager.PlayerPrefsKeyClearStageNormal, 0));

        // Returning to the title after the run leaves the stored stage at 2.
        GameManager.Instance.ReturnTitle();
        Assert.Equal(2, PlayerPrefs.GetInt(GameManager.PlayerPrefsKeyClearStageHard, 0));
    }

    [Fact]
    public void ItemDropsFollowTheirPriorityAndTheDifficulty()
    {
        Play.Game(Difficulty.Hard);
        Play.Quiet();
        // Booster and rapid fire are taken first, so slant-shot pods are what ten ground kills
        // could drop next; on Hard none appear.
        Play.Touch("ItemBooster");
        Play.Touch("ItemRapidFire");
        Play.KillGround(10);
        Assert.Empty(Play.Named("ItemSlantShot(Clone)"));

        Play.Game(Difficulty.Normal);
        Play.Quiet();
        Play.Touch("ItemBooster");
        Play.Touch("ItemRapidFire");
        Play.KillGround(10);
        // On Normal the drops come back-left, then back-right.
        var pods = Play.Named("ItemSlantShot(Clone)").Select(pod => pod.GetComponent<ItemSlantShotController>().shotDirection);
        Assert.Equal(new[] { Direction.BackLeft, Direction.BackRight }, pods);
        // Once both back pods are held, ten more kills give two more pods, so four are active in
        // all.
        Play.Touch("ItemSlantShot", Direction.BackLeft);
        Play.Touch("ItemSlantShot", Direction.BackRight);
        Play.KillGround(10);
        Assert.Equal(4, Play.Count("ItemSlantShot(Clone)"));

        Play.Game(Difficulty.Easy);
        Play.Quiet();
        Play.Touch("ItemBooster");
        Play.Touch("ItemRapidFire");
        Play.Touch("ItemSlantShot", Direction.BackLeft);
        Play.Touch("ItemSlantShot", Direction.BackRight);
        Play.KillGround(10);
        // Skip(2) passes over the two pods touched above, leaving the drops, which on Easy are the
        // front pair.
        pods = Play.Named("ItemSlantShot(Clone)").Skip(2).Select(pod => pod.GetComponent<ItemSlantShotController>().shotDirection);
        Assert.Equal(new[] { Direction.FrontLeft, Direction.FrontRight }, pods);
    }

    [Fact]
    public void AFadeAskedForDuringAnotherIsIgnored()
    {
        Play.Load("TitleScene");
        var title = Play.Find<TitleManager>();
        title.StartGame();
        // StartGame by itself plays no "Tap" clip.
        Assert.DoesNotContain("Tap", Play.Heard);
        Play.For(1.2f);
        // This second StartGame and the FadeIn toward EndingScene are both asked for while the
        // first fade still runs. After 1.5 s the scene is SelectScene, where the first fade leads.
        title.StartGame();
        Play.Find<FadePanelController>("FadePanel").FadeIn(1f, () => SceneManager.LoadScene("EndingScene"));
        Play.For(1.5f);
        Assert.Equal("SelectScene", Driver.Scene);
    }

    [Fact]
    public void ObjectsPastThePlayAreaAreRemovedButTheBottomKeepsHalfAUnitMore()
    {
        Play.Game();
        Play.Quiet();
        // An enemy 0.2 past the side border is gone within 0.1 s. One 0.4 below the bottom border
        // is kept. An item at that same depth is gone by 0.3 s.
        var side = Play.Spawn("Enemy1", GameManager.BorderX + 0.2f, 2f);
        var low = Play.Spawn("Enemy1", 0f, -GameManager.BorderY - 0.4f);
        var item = Play.Spawn("ItemBooster", 2f, -GameManager.BorderY - 0.4f);
        Play.For(0.1f);
        Assert.True(side == null);
        Assert.True(low != null);
        Play.For(0.2f);
        Assert.True(item == null);
    }

    [Fact]
    public void PodsShieldOnlyWhenAttachedAndAHitOnTheShipTakesThem()
    {
        Play.Game();
        Play.Quiet();
        Play.For(1.5f);
        // A loose pod and a bullet on the same spot both survive a frame.
        var loose = Play.Spawn("ItemSlantShot", 2f, 3f);
        var bullet = Play.Spawn("Bullet", 2f, 3f);
        Driver.Step(Play.Frame);
        Assert.True(loose != null && bullet != null);

        var pod = Play.Touch("ItemSlantShot", Direction.FrontRight);
        // With a pod attached, a bullet on the ship destroys the pod and leaves two explosions.
        // The ship then still takes rapid fire and shows its PlayerRapid sprite.
        Play.Touch("Bullet");
        Assert.True(pod == null);
        Assert.Equal(2, Play.Count("Explosion(Clone)"));
        Play.Touch("ItemRapidFire");
        Assert.Equal("PlayerRapid", Play.Player.GetComponent<SpriteRenderer>().sprite.name);
    }

    [Fact]
    public void EnemiesTakeTheirWayFromWhereTheySpawn()
    {
        Play.Game();
        Play.Quiet();
        Play.For(1.5f);
        // Enemy5 moves inward from either side border at a fixed y and rises when spawned low.
        // Enemy2 and Enemy3 spawned low are drawn flipped.
        var fromLeft = Play.Spawn("Enemy5", -GameManager.BorderX, 2f).transform;
        var fromRight = Play.Spawn("Enemy5", GameManager.BorderX, 2f).transform;
        var fromBelow = Play.Spawn("Enemy5", -4f, -3f).transform;
        var sway = Play.Spawn("Enemy2", -1f, -3f);
        var arc = Play.Spawn("Enemy3", 3f, -3f);
        Play.For(0.5f);
        Assert.True(fromLeft.localPosition.x > -GameManager.BorderX && fromLeft.localPosition.y == 2f);
        Assert.True(fromRight.localPosition.x < GameManager.BorderX && fromBelow.localPosition.y > -3f);
        Assert.True(sway.GetComponent<SpriteRenderer>().flipY && sway.transform.localPosition.y > -3f);
        Assert.True(arc.transform.Find("Sprite").GetComponent<SpriteRenderer>().flipY);
    }

    [Fact]
    public void DivingEnemiesFireAtTheirTurn()
    {
        Play.Game();
        Play.Quiet();
        Play.For(1.5f);
        // Enemy8 from above fires three bullets within 0.6 s, then climbs.
        var spread = Play.Spawn("Enemy8", 0f, 6f).transform;
        Play.For(0.6f);
        var bullets = Play.Named("Bullet(Clone)");
        Assert.Equal(3, bullets.Count);
        var y = spread.position.y;
        Play.For(0.6f);
        Assert.True(spread.position.y > y);

        Play.Spawn("Enemy6", 3f, 6f);
        Play.For(1.5f);
        // Except against the earlier list counts only new bullets: one from Enemy6.
        Assert.Single(Play.Named("Bullet(Clone)").Except(bullets));
        bullets = Play.Named("Bullet(Clone)");

        var turn = Play.Spawn("Enemy9", -3f, 6f).transform;
        Play.For(1.7f);
        // Enemy9 fires once within 1.7 s and then moves right each frame.
        Assert.Single(Play.Named("Bullet(Clone)").Except(bullets));
        var x = turn.position.x;
        Driver.Step(Play.Frame);
        Assert.True(turn.position.x > x);
    }
}
