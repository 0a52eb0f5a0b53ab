/*
 * Enemy that flies straight at 5 units per second toward where the player was when it spawned.
 * When destroyed, its cannon fires a ring of eight bullets 45° apart.
 */
using UnityEngine;

public class Enemy10Controller : EnemyController {

    private static readonly float Speed = 5.0f;
    
    private float _degree;

    public override void Start() {
        base.Start();

        var localPosition = transform.InverseTransformPoint(GameManager.Instance.Player.transform.position);
        // 0度を基点とした角度
        _degree = Mathf.Atan2(localPosition.y, localPosition.x) * Mathf.Rad2Deg;
    }

    public override void Update() {
        base.Update();

        var rad = _degree * Mathf.Deg2Rad;
        var x = Mathf.Cos(rad) * Speed * Time.deltaTime;
        var y = Mathf.Sin(rad) * Speed * Time.deltaTime;
        
        transform.Translate(x, y, 0);
    }

    /// <summary>
    /// Called from the base Hit just before Destroy; Fire applies no HitRate spread, so the ring
    /// angles are exact.
    /// </summary>
    protected override void HitAfter() {
        BulletCannonManager.Fire(0);
        BulletCannonManager.Fire(45);
        BulletCannonManager.Fire(90);
        BulletCannonManager.Fire(135);
        BulletCannonManager.Fire(180);
        BulletCannonManager.Fire(225);
        BulletCannonManager.Fire(270);
        BulletCannonManager.Fire(315);
    }

}
