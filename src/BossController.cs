/// <summary>
/// The boss: hits on its core count against its shield and, destroyed, it clears the stage.
/// </summary>
public class BossController : EnemyController
{
    protected override void HitAfter()
    {
        GameManager.Instance.ClearStage();
    }
}
