/*
 * Flies straight down at 6 units per second, or up with a flipped sprite if spawned below centre,
 * and gives the cannon manager a callback that adds two shots 35 degrees either side of the angle
 * it receives.
 */
using UnityEngine;

public class Enemy7Controller : EnemyController
{
    private static readonly float SpeedY = 6f;

    private float _invert = -1f;

    public override void Start()
    {
        base.Start();

        if (transform.localPosition.y < 0f)
        {
            _invert = 1f;
            GetComponent<SpriteRenderer>().flipY = true;
        }

        BulletCannonManager.afterFire = AfterFire;
    }

    public override void Update()
    {
        base.Update();

        var y = SpeedY * _invert * Time.deltaTime;
        transform.Translate(0f, y, 0f);
    }

    private void AfterFire(float degree)
    {
        BulletCannonManager.Fire(degree + 35f);
        BulletCannonManager.Fire(degree - 35f);
    }
}
