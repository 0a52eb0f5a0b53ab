/*
 * Flies straight down, or up with a flipped sprite if spawned below centre, until it passes 6
 * units beyond centre. There it fires at the player and cuts back diagonally toward the player's
 * column on the opposite side. Once it passes 6 units on that side, it resumes its original
 * vertical motion.
 */
using UnityEngine;

public class Enemy9Controller : EnemyController
{
    private enum MoveDirectionY
    {
        Up,
        Down
    }

    private enum MoveStatus
    {
        Move,
        Turn,
        Escape
    }

    private static readonly float Speed = 8f;

    private static readonly float TurnY = 6f;

    private MoveStatus _moveStatus;

    private float _turnDegree;

    private MoveDirectionY _moveDirectionY = MoveDirectionY.Down;

    private float _invert = -1f;

    public override void Start()
    {
        base.Start();

        if (transform.localPosition.y < 0f)
        {
            _moveDirectionY = MoveDirectionY.Up;
            _invert = 1f;
            GetComponent<SpriteRenderer>().flipY = true;
        }
    }

    public override void Update()
    {
        base.Update();

        switch (_moveStatus)
        {
            case MoveStatus.Move:
                transform.Translate(0f, Speed * _invert * Time.deltaTime, 0f);
                if ((_moveDirectionY == MoveDirectionY.Down && transform.localPosition.y < -TurnY) ||
                    (_moveDirectionY == MoveDirectionY.Up && transform.localPosition.y > TurnY))
                {
                    BulletCannonManager.FireToPlayer();
                    // The target is the player's x at y = 6 when moving down (TurnY * -1 * -1) or
                    // y = -6 when moving up. It is converted into the enemy's local frame so the
                    // angle suits the local Translate in Turn.
                    var position = transform.InverseTransformPoint(GameManager.Instance.Player.transform.position.x,
                        TurnY * _invert * -1, 0f);
                    _turnDegree = Mathf.Atan2(position.y, position.x) * Mathf.Rad2Deg;
                    _moveStatus = MoveStatus.Turn;
                }

                break;
            case MoveStatus.Turn:
                var x = Mathf.Cos(_turnDegree * Mathf.Deg2Rad) * Speed * Time.deltaTime;
                var y = Mathf.Sin(_turnDegree * Mathf.Deg2Rad) * Speed * Time.deltaTime;
                transform.Translate(x, y, 0f);
                // Turn ends only after the enemy crosses the opposite 6-unit line. Escape then
                // uses the original vertical sign, so the enemy reverses once more and leaves the
                // way it first travelled.
                if ((_moveDirectionY == MoveDirectionY.Down && transform.localPosition.y > TurnY) ||
                    (_moveDirectionY == MoveDirectionY.Up && transform.localPosition.y < -TurnY))
                    _moveStatus = MoveStatus.Escape;
                break;
            case MoveStatus.Escape:
                transform.Translate(0f, Speed * _invert * Time.deltaTime, 0f);
                break;
        }
    }
}
