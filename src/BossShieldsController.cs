/// <summary>
/// The boss's shields: its shield children take hits for it, and it breaks like any enemy, removing
/// all of them.
/// </summary>
public class BossShieldsController : EnemyController
{
}
