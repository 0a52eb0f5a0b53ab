/*
 * Enemy that drifts horizontally toward the far side at 3 units per second while y follows a sine
 * arc of amplitude 15. The arc leads away from the vertical half it spawned in and returns to the
 * start height after 3 seconds. After the arc has advanced 30°, the child Sprite turns half a
 * turn, in a direction set by both movement directions.
 */
using UnityEngine;

public class Enemy3Controller : EnemyController {

    // ｘ方向のスピード
    private static readonly float SpeedX = 3f;

    // Ｙ方向の振幅
    private static readonly float RadiusY = 15f;

    // Ｙ軸の移動スピード
    private static readonly float SpeedDegree = 60f;

    // 回転スピード
    private static readonly float SpeedRotate = 270.0f;

    // xの移動方向
    private enum MoveDirectionX {
        Left,
        Right,
    }

    // yの移動方向
    private enum MoveDirectionY {
        Up,
        Down,
    }

    // 回転方向
    private enum RotateDirection {
        Left,
        Right,
    }

    /// <summary>
    /// Defaults to Left, the enum's first value, which matches _invertX -1 for spawns at or right
    /// of x 0.
    /// </summary>
    private MoveDirectionX _moveDirectionX;

    private MoveDirectionY _moveDirectionY = MoveDirectionY.Down;

    private RotateDirection _rotateDirection = RotateDirection.Right;

    private Vector3 _startPosition;

    private float _x;

    private float _degree;

    private float _rotate;

    private float _invertX = -1f;

    private float _invertY = -1f;

    private float _invertRotate = -1f;

    public override void Start() {
        base.Start();

        // 左右を指定
        if (transform.localPosition.x < 0) {
            _moveDirectionX = MoveDirectionX.Right;
            _invertX = 1f;
        }

        // 上下を指定
        if (transform.localPosition.y < 0) {
            _moveDirectionY = MoveDirectionY.Up;
            _invertY = 1f;
            transform.Find("Sprite").GetComponent<SpriteRenderer>().flipY = true;
        }

        // 回転方向は、上下の移動方向と左右の移動方向から決める
        switch (_moveDirectionY) {
            case MoveDirectionY.Down:
                // Example: a top-left spawn moves Right and Down, which gives Left, so
                // _invertRotate becomes 1 and the sprite turns counterclockwise.
                _rotateDirection = _moveDirectionX != MoveDirectionX.Left ? RotateDirection.Left : RotateDirection.Right;
                break;
            case MoveDirectionY.Up:
                _rotateDirection = _moveDirectionX == MoveDirectionX.Left ? RotateDirection.Left : RotateDirection.Right;
                break;
        }

        // 回転方向から回転方向のインバートを設定
        if (_rotateDirection == RotateDirection.Left) {
            _invertRotate = 1f;
        }

        _startPosition = transform.localPosition;
    }

    public override void Update() {
        base.Update();

        _degree += SpeedDegree * Time.deltaTime;
        _x += SpeedX * _invertX * Time.deltaTime;
        var y = Mathf.Sin(_degree * Mathf.Deg2Rad) * RadiusY * _invertY;
        transform.localPosition = _startPosition + new Vector3(_x, y);

        // Starts after 0.5 seconds, when _degree reaches 30, and stops once 180° has built up,
        // about 0.67 seconds later; the last frame can overshoot 180 slightly.
        if (_degree >= 30.0f && _rotate < 180.0f) {
            _rotate += SpeedRotate * Time.deltaTime;
            transform.Find("Sprite").Rotate(0, 0, SpeedRotate * _invertRotate * Time.deltaTime);
        }
    }

}
