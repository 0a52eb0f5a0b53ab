/*
 * Aims at the player once at spawn and flies straight along that line. When its height above the
 * player drops under 3 units, it swings its heading through just over 90 degrees, fires one aimed
 * shot and flies off on the new heading.
 */
using UnityEngine;

public class Enemy6Controller : EnemyController
{
    private enum MoveStatus
    {
        Attack,
        Rotate,
        Escape
    }

    private static readonly float Speed = 8f;

    private static readonly float SpeedRotate = 180f;

    private MoveStatus _moveStatus;

    private float _degree;

    private float _rotateDegree;

    private float _invertRotate = 1f;

    public override void Start()
    {
        base.Start();

        var position = transform.InverseTransformPoint(GameManager.Instance.Player.transform.position);
        // The angle is taken in the enemy's local frame, which matches the local-space Translate
        // in Move, and it is never re-aimed afterwards.
        _degree = Mathf.Atan2(position.y, position.x) * Mathf.Rad2Deg;
        // An enemy left of the player turns with a decreasing angle (clockwise); otherwise the
        // angle increases.
        if (transform.position.x - GameManager.Instance.Player.transform.position.x < 0f) _invertRotate = -1f;
    }

    public override void Update()
    {
        base.Update();

        switch (_moveStatus)
        {
            case MoveStatus.Attack:
                Move();
                if (transform.position.y - GameManager.Instance.Player.transform.position.y < 3f)
                    _moveStatus = MoveStatus.Rotate;
                break;
            case MoveStatus.Rotate:
                var degreeDeltaTime = SpeedRotate * Time.deltaTime;
                _degree += degreeDeltaTime * _invertRotate;
                Move();
                _rotateDegree += degreeDeltaTime;
                // At 180 degrees per second, the 90-degree limit is passed after about half a
                // second of turning.
                if (_rotateDegree > 90f)
                {
                    BulletCannonManager.FireToPlayer();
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
