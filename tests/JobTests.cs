using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Difficulty = SelectManager.Difficulty;

/// <summary>
/// One short test a job of ../shared/JOBS.md, through the example's scenes.
/// </summary>
public class JobTests
{
    [Fact]
    public void J01_TitleFadesInShowsLogoToggleCreditOpensLinkAndStarts()
    {
        Play.Load("TitleScene");
        var title = Play.Find<TitleManager>();
        Assert.NotNull(GameObject.Find("Logo"));
        // After 1.2 seconds the fade panel must be fully transparent, so the fade-in has to finish
        // within that time.
        Play.For(1.2f);
        Assert.Equal(0f, Play.Find<Image>("FadePanel").color.a);

        // GameObject.Find skips inactive objects, so these two checks show the credit panel being
        // switched on and then off or removed.
        title.ShowCredit();
        Assert.NotNull(GameObject.Find("CreditPanel"));
        title.HideCredit();
        Assert.Null(GameObject.Find("CreditPanel"));
        title.OpenUrl("https://example.org/credit");
        Assert.Equal("https://example.org/credit", Application.OpenedUrl);

        // The scene does not change at once; after 1.5 seconds the select scene must have loaded.
        title.StartGame();
        Play.For(1.5f);
        Assert.Equal("SelectScene", Driver.Scene);
    }

    [Fact]
    public void J02_SelectShowsScoreRecoloursAndOpensOnlyClearedStages()
    {
        // The lambda saves an easy high score of 1234 and three cleared easy stages before the
        // select scene reads them.
        Play.Load("SelectScene", () =>
        {
            PlayerPrefs.SetInt(GameManager.PlayerPrefsKeyHighScoreEasy, 1234);
            PlayerPrefs.SetInt(GameManager.PlayerPrefsKeyClearStageEasy, 3);
        });
        var select = Play.Find<SelectManager>();
        var before = SelectManager.SelectedDifficulty;
        // A choice made straight after loading must be ignored, so SelectedDifficulty stays as it
        // was until the 1.5 second wait ends.
        select.SelectDifficulty((int)(before == Difficulty.Hard ? Difficulty.Easy : Difficulty.Hard));
        Assert.Equal(before, SelectManager.SelectedDifficulty);
        Play.For(1.5f);

        // Choosing Hard first makes the Easy choice a real change, whatever difficulty was
        // selected before.
        select.SelectDifficulty((int)Difficulty.Hard);
        select.SelectDifficulty((int)Difficulty.Easy);
        // The score is padded to eight digits: 1234 is shown as "00001234".
        Assert.Equal("00001234", Play.Text("HighScore"));
        // The selected difficulty gets the colour (233, 216, 161) and the other the colour (106,
        // 90, 254); Color32 divides each channel by 255, so floats are compared.
        Assert.Equal((Color)new Color32(233, 216, 161, 255), Play.Find<Text>("Easy").color);
        Assert.Equal((Color)new Color32(106, 90, 254, 255), Play.Find<Text>("Hard").color);
        Assert.NotNull(GameObject.Find("ItemSlantShotFront"));
        // With three stages cleared, stage 4 is refused and the selection stays at 1, while stage
        // 3 is accepted.
        select.SelectStage(4);
        Assert.Equal(1, SelectManager.SelectedStage);
        select.SelectStage(3);
        Assert.Equal(3, SelectManager.SelectedStage);

        // Switching to Hard, which has nothing saved, resets the stage to 1, shows a zero high
        // score and hides the back slant-shot item.
        select.SelectDifficulty((int)Difficulty.Hard);
        Assert.Equal(1, SelectManager.SelectedStage);
        Assert.Equal("00000000", Play.Text("HighScore"));
        Assert.Null(GameObject.Find("ItemSlantShotBack"));
        select.StartGame();
        Play.For(1.5f);
        Assert.Equal("GameScene", Driver.Scene);
    }

    [Fact]
    public void J03_StagesStartWithTitleAndEndInTheEndingPastStageEight()
    {
        Play.Game();
        Assert.Contains("Go", Play.Heard);
        // The ship starts half a unit below the bottom border before it flies in.
        Assert.Equal(-GameManager.BorderY - 0.5f, Play.Player.transform.position.y);
        Driver.Step(Play.Frame);
        // After one frame the stars are parented under the stage copy, so removing the stage
        // removes them too.
        Assert.Equal(GameObject.Find("Stage1(Clone)").transform, GameObject.Find("BackStars(Clone)").transform.parent);
        Assert.Equal("STAGE 1", Play.Text("StageText"));
        // The stage title must still show after 4.8 seconds and be gone by 5.1.
        Play.For(4.8f);
        Assert.NotNull(GameObject.Find("StageText"));
        Play.For(0.3f);
        Assert.Null(GameObject.Find("StageText"));

        // Stage 8 can only be selected with eight cleared Normal stages saved, hence the setup
        // lambda.
        Play.Game(Difficulty.Normal, 8, () => PlayerPrefs.SetInt(GameManager.PlayerPrefsKeyClearStageNormal, 8));
        Driver.Step(Play.Frame);
        Assert.Equal("STAGE 8", Play.Text("StageText"));
        Assert.Equal(1, Play.Count("BackPlain(Clone)"));
        Play.Quiet();
        Play.For(5.1f);
        Play.KillBoss();
        // After the boss dies the game scene remains for at least 2.9 seconds, and the ending
        // loads within 4.5 seconds.
        Play.For(2.9f);
        Assert.Equal("GameScene", Driver.Scene);
        Play.For(1.6f);
        Assert.Equal("EndingScene", Driver.Scene);
        // The 13000 points of this run are saved as the Normal high score on the way to the
        // ending.
        Assert.Equal(13000, PlayerPrefs.GetInt(GameManager.PlayerPrefsKeyHighScoreNormal, 0));
    }

    [Fact]
    public void J04_PlayerFliesInThenMovesByTheDragAndFiresWhileHeld()
    {
        Play.Game();
        Play.Quiet();
        // After 1.5 seconds the fly-in has ended just above y -2.
        Play.For(1.5f);
        var ship = Play.Player.transform;
        Assert.InRange(ship.position.y, -2f, -1.8f);

        // Pressing fires straight away, so exactly one "Shot" is heard before any drag.
        Play.Drag(0f);
        Assert.Single(Play.Heard, "Shot");
        Play.Drag(60f);
        Assert.Equal(1.25f, ship.position.x, 3);
        // A drag far beyond the screen stops the ship at x 3.5 and y 6, its movement limits.
        Play.Drag(600f, 2000f);
        Assert.Equal(3.5f, ship.position.x);
        Assert.Equal(6f, ship.position.y);
        Play.For(0.5f);
        // Holding on for 0.5 seconds adds two more shots, three in total, and after release the
        // count no longer grows.
        Assert.Equal(3, Play.Heard.Count(effect => effect == "Shot"));

        Driver.SetMouse(false, Vector3.zero);
        Play.For(0.5f);
        Assert.Equal(3, Play.Heard.Count(effect => effect == "Shot"));
    }

    [Fact]
    public void J05_HitExplodesStripsTakesALifeAndStopsTimeAtTheLast()
    {
        Play.Game();
        Play.Quiet();
        Play.For(1.5f);
        var ship = Play.Player;
        // The ship picks up a booster first so that the hit can be shown to strip it.
        Play.Touch("ItemBooster");
        Play.Touch("Bullet");
        Assert.Equal(1, Play.Count("Explosion(Clone)"));
        Assert.Null(ship.transform.Find("ItemBooster(Clone)"));
        Assert.Equal(-GameManager.BorderY - 0.5f, ship.transform.position.y);
        Assert.Equal(0.5f, ship.GetComponent<SpriteRenderer>().color.a);
        // Right after the hit there are still two life icons; one of them only goes after a delay,
        // as the check after 1.1 seconds shows.
        Assert.Equal(2, Play.Count("PlayerLeft(Clone)"));

        Play.For(1.1f);
        Assert.Equal(1, Play.Count("PlayerLeft(Clone)"));
        Play.Touch("Bullet");
        // A bullet touching the half-transparent ship makes no explosion, and the earlier
        // explosion has ended too, so the count is 0.
        Assert.Equal(0, Play.Count("Explosion(Clone)"));
        // Four seconds later the ship is opaque again, so the protection after a hit has ended.
        Play.For(4f);
        Assert.Equal(1f, ship.GetComponent<SpriteRenderer>().color.a);

        // Losing the last two lives stops time with timeScale 0 and shows the continue panel with
        // no icons left.
        Play.LoseLife();
        Play.LoseLife();
        Assert.Equal(0f, Time.timeScale);
        Assert.NotNull(GameObject.Find("ContinuePanel"));
        Assert.Equal(0, Play.Count("PlayerLeft(Clone)"));
    }

    [Fact]
    public void J06_ContinueRestartsWithThreeLivesAndReturnSaves()
    {
        Play.Game();
        Play.Quiet();
        Play.For(1.5f);
        // One Enemy1 kill gives 100 points, which must survive the continue.
        Play.Shoot(Play.Spawn("Enemy1", 2f, 3f));
        for (var i = 0; i < 3; i++) Play.LoseLife();
        Assert.False(Advertisement.IsReady());
        GameManager.Instance.Continue();
        Assert.Null(GameObject.Find("ContinuePanel"));
        Assert.Equal(1f, Time.timeScale);
        // Three lives show as two icons, and the score and stage title come back after the
        // continue.
        Assert.Equal(2, Play.Count("PlayerLeft(Clone)"));
        Assert.Equal("00000100", Play.Text("Score"));
        Assert.Equal("STAGE 1", Play.Text("StageText"));

        Play.For(4.1f);
        for (var i = 0; i < 3; i++) Play.LoseLife();
        // With an ad ready, Show calls the callback with Finished at once, so the continue takes
        // effect in the same call.
        Advertisement.ready = true;
        GameManager.Instance.Continue();
        Assert.Null(GameObject.Find("ContinuePanel"));

        GameManager.Instance.ReturnTitle();
        Driver.Step(Play.Frame);
        Assert.Equal("TitleScene", Driver.Scene);
        // Play.Game without a difficulty plays Normal, so returning to the title saves 100 under
        // the Normal key.
        Assert.Equal(100, PlayerPrefs.GetInt(GameManager.PlayerPrefsKeyHighScoreNormal, 0));
    }

    [Fact]
    public void J07_KillsScoreAndTheHighScoreIsReadBackAfterARestart()
    {
        Play.Game(Difficulty.Hard);
        Play.Quiet();
        Play.For(1.5f);
        Play.Shoot(Play.Spawn("Enemy1", 2f, 3f));
        Assert.Equal("00000100", Play.Text("Score"));
        Assert.Equal("00000100", Play.Text("HighScore"));
        GameManager.Instance.ReturnTitle();
        Driver.Step(Play.Frame);

        // keepPrefs keeps the saved values across the reload, so the high score shown here must be
        // the 100 saved by ReturnTitle.
        Play.Load("SelectScene", keepPrefs: true);
        Assert.Equal("00000100", Play.Text("HighScore"));
    }

    [Fact]
    public void J08_EveryTenthGroundKillDropsTheFirstMissingPowerUpOnce()
    {
        Play.Game(Difficulty.Easy);
        Play.Quiet();
        Play.For(1.5f);
        // Nine ground kills drop nothing; the tenth drops a booster.
        Play.KillGround(9);
        Assert.Equal(0, Play.Count("ItemBooster(Clone)"));
        Play.KillGround(1);
        Assert.Equal(1, Play.Count("ItemBooster(Clone)"));
        // The twentieth kill drops rapid fire rather than a second booster, so each power-up drops
        // once, first missing first.
        Play.KillGround(10);
        Assert.Equal(1, Play.Count("ItemBooster(Clone)"));
        Assert.Equal(1, Play.Count("ItemRapidFire(Clone)"));
    }

    [Fact]
    public void J09_PickupsChangeFireSpeedAndAttachPodsThatFireAndShield()
    {
        Play.Game();
        Play.Quiet();
        Play.For(1.5f);
        var ship = Play.Player;
        Play.Touch("ItemRapidFire");
        Assert.Equal("PlayerRapid", ship.GetComponent<SpriteRenderer>().sprite.name);
        var booster = Play.Touch("ItemBooster");
        Assert.Equal(ship.transform, booster.transform.parent);
        // The booster hangs under the ship, 0.375 units below its centre.
        Assert.Equal(ship.transform.position.y - 0.375f, booster.transform.position.y, 3);

        var pods = new Dictionary<ItemSlantShotController.ShotDirection, GameObject>();
        foreach (var direction in new[] { ItemSlantShotController.ShotDirection.FrontLeft, ItemSlantShotController.ShotDirection.FrontRight,
                     ItemSlantShotController.ShotDirection.BackLeft, ItemSlantShotController.ShotDirection.BackRight })
            pods[direction] = Play.Touch("ItemSlantShot", direction);
        var frontLeft = pods[ItemSlantShotController.ShotDirection.FrontLeft].transform.position;
        // The front-left pod sits 0.8125 units left of the ship and 0.25 above it.
        Assert.Equal(ship.transform.position.x - 0.8125f, frontLeft.x, 3);
        Assert.Equal(ship.transform.position.y + 0.25f, frontLeft.y, 3);

        Play.Drag(0f);
        Play.Drag(60f);
        // The same 60 pixel drag moves the ship 1.5 units here against 1.25 in J04, so the pickups
        // change the ship's movement as well.
        Assert.Equal(1.5f, ship.transform.position.x, 3);
        Play.For(0.5f);
        // Five shots in 0.5 seconds against three in J04 show the rapid-fire rate.
        Assert.Equal(5, Play.Heard.Count(effect => effect == "Shot"));
        Driver.SetMouse(false, Vector3.zero);
        Driver.Step(Play.Frame);
        Play.Drag(60f);
        // The last four slant shots are taken in creation order, and after one frame their x and y
        // signs must match front-left, front-right, back-left and back-right.
        var slantShots = Play.Named("SlantShot(Clone)").TakeLast(4).ToList();
        var starts = slantShots.Select(shot => shot.transform.position).ToList();
        Driver.Step(Play.Frame);
        var signs = slantShots.Select((shot, i) => (System.Math.Sign(shot.transform.position.x - starts[i].x), System.Math.Sign(shot.transform.position.y - starts[i].y)));
        Assert.Equal(new[] { (-1, 1), (1, 1), (-1, -1), (1, -1) }, signs);

        var backLeft = pods[ItemSlantShotController.ShotDirection.BackLeft];
        // A bullet on a pod destroys both pod and bullet, and the ship stays opaque, so it was not
        // hit.
        var bullet = Play.SpawnAt("Bullet", backLeft.transform.position);
        Driver.Step(Play.Frame);
        Assert.True(backLeft == null && bullet == null);
        Assert.Equal(1f, ship.GetComponent<SpriteRenderer>().color.a);
        // Picking up a booster while one is already attached gives 100 points instead.
        Play.Touch("ItemBooster");
        Assert.Equal("00000100", Play.Text("Score"));
    }

    [Fact]
    public void J10_SpawnersActivateAtTheirBorderAndSpawnTheirCount()
    {
        Play.Game();
        Play.For(0.1f);
        var ground = GameObject.Find("Ground");
        // This local y puts the spawner at world y 8, level with the top of the 8-unit-high half
        // view; the back spawner goes to world y -7.
        var top = 8f - ground.transform.position.y;
        var front = Scenes.Spawner(ground, top, Scenes.Prefabs["Enemy1"], 0, 0, 2f, 2, 1f);
        var back = Scenes.Spawner(ground, -7f - ground.transform.position.y, Scenes.Prefabs["Enemy7"], 1, 1, 0f, 1, 1f);
        Scenes.Spawner(ground, top, Scenes.Prefabs["Enemy5"], 2, 1, 0f, 1, 1f);
        Scenes.Spawner(ground, top, Scenes.Prefabs["Enemy4"], 3, 1, 0f, 1, 1f);
        Scenes.Spawner(ground, top, Scenes.Prefabs["Enemy3"], 0, 0, 0f, 0, 1f);
        Driver.Step(Play.Frame);
        // After one frame the spawner is still on the ground; within 0.2 seconds it has moved
        // under the sky manager and spawned.
        Assert.Equal(ground.transform, front.transform.parent);
        Play.For(0.2f);

        var sky = GameManager.Instance.SkyManager.transform;
        Assert.Equal(sky, front.transform.parent);
        // Enemy1 spawns at local x 2, Enemy7 within 5 of the centre, Enemy5 within a unit of the
        // left border, Enemy4 within a unit of the right one, and a count of 0 spawns nothing.
        Assert.Equal(2f, Play.Named("Enemy1(Clone)").Single().transform.localPosition.x, 3);
        Assert.InRange(Play.Named("Enemy7(Clone)").Single().transform.localPosition.x, -5f, 5f);
        Assert.InRange(Play.Named("Enemy5(Clone)").Single().transform.localPosition.x, -GameManager.BorderX, 1f - GameManager.BorderX);
        Assert.InRange(Play.Named("Enemy4(Clone)").Single().transform.localPosition.x, GameManager.BorderX - 1f, GameManager.BorderX);
        Assert.Empty(Play.Named("Enemy3(Clone)"));
        Assert.True(back == null);
        Play.For(1.1f);
        // 1.1 seconds later the second Enemy1 has appeared and the front spawner is gone, having
        // spawned its count of two.
        Assert.Equal(2, Play.Count("Enemy1(Clone)"));
        Assert.True(front == null);
    }

    [Fact]
    public void J11_EnemiesFlyTheirWayAndFireTheirSpecials()
    {
        Play.Game();
        Play.Quiet();
        Play.For(1.5f);
        Play.Spawn("Enemy7", 3f, 6f);
        Play.For(0.9f);
        var degrees = Play.Named("Bullet(Clone)").Select(b => b.GetComponent<BulletController>().degree).OrderBy(d => d).ToList();
        Assert.Equal(3, degrees.Count);
        // Enemy7's three bullets fan out 35 degrees apart.
        Assert.Equal(35f, degrees[1] - degrees[0], 3);
        Assert.Equal(35f, degrees[2] - degrees[1], 3);
        var down = Play.Spawn("Enemy1", 2f, 3f);
        var up = Play.Spawn("Enemy1", -2f, -3f);
        Play.For(0.3f);
        // An Enemy1 above the centre flies down, one below flies up and is drawn flipped.
        Assert.True(down.transform.localPosition.y < 3f && up.transform.localPosition.y > -3f);
        Assert.True(up.GetComponent<SpriteRenderer>().flipY);

        var ring = Play.Spawn("Enemy10", -3f, 5f);
        Driver.Step(Play.Frame);
        // Enemy10 dies within ten shots and leaves a ring of bullets every 45 degrees from 0 to
        // 315.
        for (var i = 0; i < 10 && ring != null; i++) Play.Shoot(ring);
        var all = Play.Named("Bullet(Clone)").Select(b => b.GetComponent<BulletController>().degree).ToList();
        Assert.All(new[] { 0f, 45f, 90f, 135f, 180f, 225f, 270f, 315f }, d => Assert.Contains(d, all));
    }

    [Fact]
    public void J12_EnemyWithShieldOneDiesOnSecondShotScoresAndGoes()
    {
        Play.Game();
        var enemy = Play.Spawn("Enemy3", 0f, 3f);
        Driver.Step(Play.Frame);

        Play.Shoot(enemy);
        Assert.True(enemy != null);
        // The first shot only leaves a small ShotExplosion; the second kills for 200 points.
        Assert.Equal(1, Play.Count("ShotExplosion(Clone)"));

        Play.Shoot(enemy);
        Assert.True(enemy == null);
        Assert.Equal("00000200", Play.Text("Score"));
        Assert.Equal(1, Play.Count("Explosion(Clone)"));

        // Two shots landing in one frame kill once.
        var twice = Play.Spawn("Enemy1", 0f, 3f);
        Driver.Step(Play.Frame);
        Play.SpawnAt("Shot", twice.transform.position - new Vector3(0f, 1f));
        // Two shots landing in one frame add 100 points once, 200 to 300, and a single explosion.
        Play.Shoot(twice);
        Assert.Equal("00000300", Play.Text("Score"));
        Assert.Equal(2, Play.Count("Explosion(Clone)"));
    }

    [Fact]
    public void J13_CannonsAimWithSpreadFireCoolDownAndBulletsFlyTheirHeading()
    {
        Play.Game();
        Play.Quiet();
        Play.For(1.5f);
        var cannon = Play.Spawn("GroundEnemy", 3f, 5f).transform.Find("BulletCannon").GetComponent<BulletCannonManager>();
        var fired = new List<float>();
        cannon.afterFire += fired.Add;
        var silent = Play.Spawn("Enemy4", -3f, 5f).transform.Find("BulletCannon").GetComponent<BulletCannonManager>();
        silent.afterFire += fired.Add;
        // Neither cannon fires within 1.4 seconds; by 1.6 seconds only the GroundEnemy cannon has,
        // since both report into the same list.
        Play.For(1.4f);
        Assert.Empty(fired);
        Play.For(0.2f);
        var toPlayer = Play.Player.transform.position - cannon.transform.position;
        // The heading must lie within 18 degrees of the line from the cannon to the player.
        Assert.InRange(fired.Single() - Mathf.Atan2(toPlayer.y, toPlayer.x) * Mathf.Rad2Deg, -18f, 18f);

        var bullet = Play.Named("Bullet(Clone)").Single().transform;
        var start = bullet.position;
        Driver.Step(Play.Frame);
        // One frame later the bullet has moved along the heading it was fired at, within half a
        // degree.
        Assert.Equal(fired[0], Mathf.Atan2(bullet.position.y - start.y, bullet.position.x - start.x) * Mathf.Rad2Deg, 0.5f);
        // The next shot comes more than 3.2 and no more than 3.6 seconds after the first.
        Play.For(3.2f);
        Assert.Single(fired);
        Play.For(0.4f);
        Assert.Equal(2, fired.Count);

        var ringLaser = Play.Spawn("RingLaser", 3f, -6f);
        ringLaser.GetComponent<RingLaserController>().degree = 90f;
        Play.For(2f);
        var y = ringLaser.transform.position.y;
        Driver.Step(Play.Frame);
        // At 90 degrees the ring laser climbs 10 units per second, so one frame moves it 10 times
        // Play.Frame.
        Assert.Equal(10f * Play.Frame, ringLaser.transform.position.y - y, 3);
    }

    [Fact]
    public void J14_LasersAndWaveCannonsFallOffAndPlasmaFacesItsSideAndFades()
    {
        Play.Game();
        Play.Quiet();
        var laser = Play.Spawn("Laser", 2f, 7f);
        var wave = Play.Spawn("WaveCannon", -2f, 7f);
        var left = Play.Spawn("PlasmaCannonLeft", -GameManager.BorderX, 0f);
        var right = Play.Spawn("PlasmaCannonRight", GameManager.BorderX, 0f);
        Driver.Step(Play.Frame);
        Assert.True(laser.transform.localPosition.y < 7f && wave.transform.localPosition.y < 7f);
        Assert.False(left.GetComponent<SpriteRenderer>().flipX);
        // The plasma cannon on the right border is drawn flipped to face its side, the left one is
        // not; all four are gone within 1.5 seconds.
        Assert.True(right.GetComponent<SpriteRenderer>().flipX);
        Play.For(1.5f);
        Assert.True(laser == null && wave == null && left == null && right == null);
    }

    [Fact]
    public void J15_GroundScrollsRevealsItsEnemiesAndChangesTheMusicToTheBoss()
    {
        Play.Game();
        Play.For(0.1f);
        Assert.Equal("Stage1", Play.Music.clip.name);
        var ground = GameObject.Find("Ground").transform;
        var groundEnemy = ground.Find("GroundEnemy").gameObject;
        // Until the scroll brings it into view, the ground enemy is hidden and its cannon is
        // switched off.
        Assert.False(groundEnemy.GetComponent<SpriteRenderer>().enabled);
        Assert.False(groundEnemy.transform.Find("BulletCannon").GetComponent<BulletCannonManager>().enabled);
        var y = ground.position.y;
        Play.For(1.5f);
        // The ground scrolls down at GroundSpeed, so after 1.5 seconds it has moved about
        // GroundSpeed times 1.5, within half a unit.
        Assert.Equal(y - Scenes.GroundSpeed * 1.5f, ground.position.y, 0.5f);
        Play.Drag(0f);
        Play.Drag(60f);
        Assert.Equal(-0.125f, ground.localPosition.x, 3);

        // Moving the ground so that the enemy lands 7 units up reveals it on the next frame.
        ground.localPosition = new Vector3(0f, 7f - groundEnemy.transform.localPosition.y);
        Driver.Step(Play.Frame);
        Assert.True(groundEnemy.GetComponent<SpriteRenderer>().enabled);
        Assert.True(groundEnemy.transform.Find("BulletCannon").GetComponent<BulletCannonManager>().enabled);
        Play.Shoot(groundEnemy);
        Play.SpawnAt("Shot", groundEnemy.transform.position - new Vector3(0f, 1f));
        Play.Shoot(groundEnemy);
        var groundExplosion = Play.Named("GroundExplosion(Clone)").Single();
        // The ground explosion is parented to the ground, so it scrolls with it.
        Assert.Equal(ground, groundExplosion.transform.parent);
        Assert.Contains("GroundExplosion", Play.Heard);

        // These three ground offsets step past the points where the music fades, the boss theme
        // starts at full volume, and the stage copy is removed.
        ground.localPosition = new Vector3(0f, -489.9f);
        Play.For(0.5f);
        Assert.True(groundExplosion == null);
        Assert.Empty(Play.Named("GroundEnemy"));
        Assert.InRange(Play.Music.volume, 0.5f, 0.99f);
        ground.localPosition = new Vector3(0f, -509.9f);
        Play.For(0.2f);
        Assert.Equal("Boss", Play.Music.clip.name);
        Assert.Equal(1f, Play.Music.volume);
        ground.localPosition = new Vector3(0f, -529.9f);
        Play.For(0.2f);
        Assert.Null(GameObject.Find("Stage1(Clone)"));
    }

    [Fact]
    public void J16_BossShieldsBreakThenTheCoreDiesAndTheNextStageLoads()
    {
        Play.Game();
        Play.Quiet();
        Play.For(5.1f);
        var boss = Play.Spawn("Boss", 0f, 4f);
        Driver.Step(Play.Frame);
        var shield = boss.transform.Find("Shields").Find("Shield").gameObject;
        // The shield survives six shots, breaks on the seventh and gives 3000 points.
        for (var i = 0; i < 6; i++) Play.Shoot(shield);
        Assert.True(shield != null);
        Play.Shoot(shield);
        Assert.True(shield == null);
        Assert.Equal("00003000", Play.Text("Score"));

        var core = boss.transform.Find("Core").gameObject;
        for (var i = 0; i < 10; i++) Play.Shoot(core);
        Assert.True(boss != null);
        // The core dies on its eleventh shot, adding 10000 points: 3000 plus 10000 gives 13000.
        Play.Shoot(core);
        Assert.True(boss == null);
        Assert.Equal("00013000", Play.Text("Score"));
        Play.For(3.1f);
        Assert.Equal("STAGE 2", Play.Text("StageText"));
        Assert.NotNull(GameObject.Find("Stage2(Clone)"));
    }

    [Fact]
    public void J17_SkyAndStarsShiftAgainstThePlayerAndStarsWrap()
    {
        Play.Game();
        Play.For(1.5f);
        Play.Drag(0f);
        Play.Drag(60f);
        // A 60 pixel drag shifts the sky one unit against the player.
        Assert.Equal(-1f, GameObject.Find("SkyManager").transform.localPosition.x, 3);
        var stars = Play.Named("Star(Clone)");
        // Distinct keeps the first-seen order; the three star layers shift 0.3125, half of it and
        // a third of it: 0.3125 / 3 rounds to 0.10417.
        Assert.Equal(new[] { -0.3125f, -0.15625f, -0.10417f },
            stars.Select(star => star.transform.localPosition.x).Distinct().Select(x => (float)System.Math.Round(x, 5)));
        Play.For(6f);
        // After six seconds every star has wrapped and stays between -17.2 and 17.
        Assert.All(stars, star => Assert.InRange(star.transform.localPosition.y, -17.2f, 17f));

        Play.Load("TitleScene");
        Play.For(13f);
        // The title scene has six stars, and they stay within the wrap range after 13 seconds.
        Assert.Equal(6, Play.Count("Star(Clone)"));
        Assert.All(Play.Named("Star(Clone)"), star => Assert.InRange(star.transform.localPosition.y, -17.1f, 17f));
    }

    [Fact]
    public void J18_ExplosionsGoAtTheEndOfTheirAnimation()
    {
        Play.Game();
        Play.Quiet();
        Play.Shoot(Play.Spawn("Enemy1", 2f, 3f));
        Play.For(0.3f);
        // An explosion lasts more than 0.3 seconds and ends before 0.6.
        Assert.Equal(1, Play.Count("Explosion(Clone)"));
        Play.For(0.3f);
        Assert.Equal(0, Play.Count("Explosion(Clone)"));
    }

    [Fact]
    public void J19_EndingPlaysItsMusicAndATapAfterTheFadeReturnsToTheTitle()
    {
        Play.Load("EndingScene");
        Assert.Equal("Ending", Play.Music.clip.name);
        Play.Drag(0f);
        Driver.SetMouse(false, Vector3.zero);
        Play.For(5.3f);
        // A tap during the first 5.3 seconds does nothing; only a tap after that plays "Tap".
        Assert.DoesNotContain("Tap", Play.Heard);

        Play.Drag(0f);
        Driver.SetMouse(false, Vector3.zero);
        Assert.Contains("Tap", Play.Heard);
        Play.For(1f);
        // One second after the tap the music is fading at about half volume, and the title loads
        // within another 4.5 seconds.
        Assert.InRange(Play.Music.volume, 0.4f, 0.6f);
        Assert.Equal("EndingScene", Driver.Scene);
        Play.For(4.5f);
        Assert.Equal("TitleScene", Driver.Scene);
    }

    [Fact]
    public void J20_SoundPlaysByNameOrNumberFadesAndOneManagerLivesOn()
    {
        Play.Load("TitleScene");
        var audio = AudioManager.Instance;
        audio.Play(3);
        Assert.True(Play.Music.isPlaying && Play.Music.loop);
        Assert.Equal("Stage3", Play.Music.clip.name);
        audio.FadeOut();
        Play.For(1f);
        // FadeOut halves the volume in one second; playing again restores it to 1, and after 2.1
        // seconds of fading the music has stopped.
        Assert.Equal(0.5f, Play.Music.volume, 1);
        audio.Play(3);
        Assert.Equal(1f, Play.Music.volume);
        audio.Play(AudioManager.Bgms.Ending);
        Assert.Equal("Ending", Play.Music.clip.name);
        audio.FadeOut();
        Play.For(2.1f);
        Assert.False(Play.Music.isPlaying);
        audio.PlaySoundEffect(AudioManager.SoundEffect.PowerUp);
        Assert.Equal("PowerUp", Play.Heard.Last());

        Play.Find<TitleManager>().StartGame();
        Play.For(1.5f);
        Assert.Equal("SelectScene", Driver.Scene);
        // The AudioManager is kept across the scene load, and exactly one object with that name
        // exists afterwards.
        Assert.Same(audio, AudioManager.Instance);
        Assert.Single(Play.Named("AudioManager"));
    }

    [Fact]
    public void J21_TapsAreScaledToTheCanvasBeforeTheGraphicsAreFound()
    {
        Play.Load("TitleScene");
        var canvas = GameObject.Find("Canvas");
        // The canvas is twice the stub screen's 540x960, so the tap must be scaled to canvas units
        // before it can land on the start button.
        canvas.GetComponent<RectTransform>().sizeDelta = new Vector2(1080f, 1920f);
        var results = new List<RaycastResult>();
        canvas.GetComponent<CustomGraphicRaycaster>().Raycast(new PointerEventData { position = new Vector2(540f, 600f) }, results);
        Assert.Contains(results, result => result.gameObject.name == "StartButton");
    }
}
