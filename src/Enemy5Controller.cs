/*
 * Moves an enemy in a straight line along one axis, picking the axis and direction from where it
 * spawns, and slows it from a fast entry speed to a steady cruise speed.
 */
using UnityEngine;

public class Enemy5Controller : EnemyController
{
    private enum MoveDirection
    {
        Up,
        Down,
        Left,
        Right
    }

    private static readonly float InitialSpeed = 4f;

    private static readonly float Speed = 1f;

    private MoveDirection _moveDirection = MoveDirection.Down;

    private float _invert = -1f;

    private float _speed = InitialSpeed;

    public override void Start()
    {
        base.Start();

        // At or beyond the right border (x ≥ 7) it heads left with the default -1 sign, at or
        // beyond the left border it heads right, below centre it heads up, and otherwise it keeps
        // the default downward move.
        if (transform.localPosition.x >= GameManager.BorderX) _moveDirection = MoveDirection.Left;
        else if (transform.localPosition.x <= -GameManager.BorderX)
        {
            _moveDirection = MoveDirection.Right;
            _invert = 1f;
        }
        else if (transform.localPosition.y < 0f)
        {
            _moveDirection = MoveDirection.Up;
            _invert = 1f;
        }
    }

    public override void Update()
    {
        base.Update();

        switch (_moveDirection)
        {
            case MoveDirection.Up:
            case MoveDirection.Down:
                transform.Translate(0f, _speed * _invert * Time.deltaTime, 0f);
                break;
            case MoveDirection.Left:
            case MoveDirection.Right:
                transform.Translate(_speed * _invert * Time.deltaTime, 0f, 0f);
                break;
        }

        // Speed drops by 1 unit per second from 4 to 1, so cruising starts after 3 seconds; the
        // clamp stops a long frame from pushing it below 1.
        if (_speed > Speed)
        {
            _speed -= Speed * Time.deltaTime;
            if (_speed < Speed) _speed = Speed;
        }
    }
}
