/*
 * Enemy that dives toward the direction of the player at spawn time. Once it is below the player,
 * it circles for two and a half turns and then leaves along the heading it has reached. Move
 * advances 6 units per second along _degree. In the Rotate state _degree turns 180° per second,
 * counterclockwise if it started left of the player, and its child Sprite spins the same way in
 * every state.
 */
using UnityEngine;

public class Enemy4Controller : EnemyController {

    // スピード
    private static readonly float Speed = 6f;

    // 回転スピード
    private static readonly float SpeedRotate = 180f;

    // 動作の状態
    private enum MoveStatus {
        Attack,
        Rotate,
        Escape,
    }

    private MoveStatus _moveStatus = MoveStatus.Attack;

    // 体の方向
    private float _degree;

    // 回転
    private float _rotateDegree;
    
    // 回転スピードの反転
    private float _invertRotate = -1.0f;

    public override void Start() {
        base.Start();

        // プレイヤーがいる角度を設定
        var localPosition = transform.InverseTransformPoint(GameManager.Instance.Player.transform.position);
        _degree = Mathf.Atan2(localPosition.y, localPosition.x) * Mathf.Rad2Deg;
        
        // 回転スピードをインバート
        if (transform.position.x - GameManager.Instance.Player.transform.position.x < 0.0f) {
            _invertRotate = 1.0f;
        }
    }
    
    public override void Update() {
        base.Update();

        switch (_moveStatus) {
            case MoveStatus.Attack:
                Move();

                // プレイヤーより下に行ったらローテーション状態にする
                if (transform.position.y - GameManager.Instance.Player.transform.position.y < 0) {
                    _moveStatus = MoveStatus.Rotate;
                }
                break;
            case MoveStatus.Rotate:
                var rotate = SpeedRotate * Time.deltaTime;
                _degree += rotate * _invertRotate;
                Move();

                _rotateDegree += rotate;
                // 900° at 180° per second takes 5 seconds; since that is 2.5 turns, the heading
                // ends roughly opposite to where rotation began.
                if (_rotateDegree > 360.0f * 2.5f) {
                    _moveStatus = MoveStatus.Escape;
                }
                break;
            case MoveStatus.Escape:
                Move();
                break;
        }

        // 機体は常に回転
        transform.Find("Sprite").Rotate(0, 0, SpeedRotate * _invertRotate * Time.deltaTime);
    }

    private void Move() {
        var rad = _degree * Mathf.Deg2Rad;
        var x = Mathf.Cos(rad) * Speed * Time.deltaTime;
        var y = Mathf.Sin(rad) * Speed * Time.deltaTime;

        transform.Translate(x, y, 0);
    }

}
