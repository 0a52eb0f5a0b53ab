using UnityEngine;

/// <summary>
/// Boss core: takes hits like any enemy and, destroyed, clears the stage.
/// </summary>
public class BossController : EnemyController
{
    protected override void HitAfter()
    {
        GameManager.Instance.ClearStage();
    }
}
