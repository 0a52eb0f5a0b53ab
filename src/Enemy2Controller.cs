/*
 * Enemy that weaves side to side while crossing the screen vertically. Its x swings on a cosine of
 * amplitude 4.5 around local x 0, one full swing every two seconds, while y drifts at 4 units per
 * second away from the half it spawned in.
 */
using UnityEngine;

public class Enemy2Controller : EnemyController {

    // X軸の移動範囲
    private static readonly float RadiusX = 4.5f;

    // Y軸のスピード
    private static readonly float SpeedY = 4f;

    // X軸の移動スピード
    private static readonly float SpeedDegree = 180f;

    private Vector3 _startPosition;

    private float _degree;

    private float _y;

    private float _invertX = 1f;

    private float _invertY = -1f;

    public override void Start() {
        base.Start();
        if (transform.localPosition.x < 0) {
            _invertX = -1f;
        }

        if (transform.localPosition.y < 0) {
            _invertY = 1f;
            GetComponent<SpriteRenderer>().flipY = true;
        }

        // スタートポジション（ｘは中央に移動する）
        _startPosition = new Vector3(0, transform.localPosition.y);
    }

    public override void Update() {
        base.Update();

        _degree += SpeedDegree * Time.deltaTime;
        // At _degree 0 the cosine is 1, so an enemy spawned left of center is placed at x -4.5 on
        // its first frame.
        var x = Mathf.Cos(_degree * Mathf.Deg2Rad) * RadiusX * _invertX;

        _y += SpeedY * _invertY * Time.deltaTime;
        transform.localPosition = _startPosition + new Vector3(x, _y);
    }

}
