using UnityEngine;
using Xunit;

/// <summary>
/// One short test a job of ../shared/JOBS.md, through the example's scenes.
/// </summary>
public class JobTests
{
    [Fact]
    public void J12_EnemyWithShieldOneDiesOnSecondShotScoresAndGoes()
    {
        Play.Game();
        var enemy = Play.Spawn("Enemy3", 0f, 3f);
        Driver.Step(Play.Frame);

        Play.Shoot(enemy);
        Assert.True(enemy != null);
        Assert.Equal(1, Play.Count("ShotExplosion(Clone)"));

        Play.Shoot(enemy);
        Assert.True(enemy == null);
        Assert.Equal("00000200", Play.Text("Score"));
        Assert.Equal(1, Play.Count("Explosion(Clone)"));
    }
}
