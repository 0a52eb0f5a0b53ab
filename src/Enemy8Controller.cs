/*
 * Dives at the player along an angle fixed at spawn. Once its height above the player drops under
 * 3 units, it fires a three-way spread, hovers for half a second, then flies back the way it came.
 */
using UnityEngine;

public class Enemy8Controller : EnemyController
{
    private enum MoveStatus
    {
        Attack,
        Wait,
        Escape
    }

    private static readonly float Speed = 10f;

    private static readonly float Wait = 0.5f;

    private MoveStatus _moveStatus;

    private float _degree;

    private float _deltaWait;

    public override void Start()
    {
        base.Start();

        var position = transform.InverseTransformPoint(GameManager.Instance.Player.transform.position);
        // This is a local-frame angle, so it matches the local-space Translate in Move.
        _degree = Mathf.Atan2(position.y, position.x) * Mathf.Rad2Deg;
    }

    public override void Update()
    {
        base.Update();

        switch (_moveStatus)
        {
            case MoveStatus.Attack:
                Move();
                if (transform.position.y - GameManager.Instance.Player.transform.position.y < 3f)
                {
                    // The value returned by FireToPlayer is used as the centre angle, and the
                    // other two shots are offset 40 degrees either side of it.
                    var degree = BulletCannonManager.FireToPlayer();
                    BulletCannonManager.Fire(degree + 40f);
                    BulletCannonManager.Fire(degree - 40f);

                    _moveStatus = MoveStatus.Wait;
                }

                break;
            case MoveStatus.Wait:
                _deltaWait += Time.deltaTime;
                if (_deltaWait > Wait)
                {
                    // Subtracting 180 degrees reverses the heading; for example, a dive at -90
                    // becomes -270, which points straight up.
                    _degree -= 180f;
                    _moveStatus = MoveStatus.Escape;
                }

                break;
            case MoveStatus.Escape:
                Move();
                break;
        }
    }

    private void Move()
    {
        var radian = _degree * Mathf.Deg2Rad;
        var x = Mathf.Cos(radian) * Speed * Time.deltaTime;
        var y = Mathf.Sin(radian) * Speed * Time.deltaTime;
        transform.Translate(x, y, 0f);
    }
}
