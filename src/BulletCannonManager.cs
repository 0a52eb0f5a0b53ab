/*
 * Fires bullets from this object toward the player on a timer, with limits taken from a
 * BulletCannonData asset. Each Update counts time since the last shot and fires once FireInterval
 * is reached. With a positive CoolingInterval the magazine runs dry and the cannon waits that long
 * before refilling; with none, ammunition is refilled every frame. FireToPlayer aims with random
 * spread, Fire spawns the bullet under the sky object and gives it the angle, and afterFire
 * listeners receive each aimed angle.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class BulletCannonManager : MonoBehaviour {

    public delegate void AfterFireDelegate(float degree);
    public AfterFireDelegate afterFire;

    [SerializeField]
    private BulletCannonData _bulletCannonData;

    // 最後に射撃した時からの経過時間
    private float _deltaFireInterval;

    // 冷却状態の経過時間
    private float _deltaCoolingInterval;

    // 弾数
    private int _ammunition;

    private void Start() {
        _ammunition = _bulletCannonData.MaxAmmunition;
    }

    private void Update() {
        // 弾数が０の場合処理しない
        if (_bulletCannonData.MaxAmmunition == 0) {
            return;
        }

        // 冷却時間を設定している場合
        if (_bulletCannonData.CoolingInterval > 0f) {
            // 残弾がない（冷却状態）の場合
            if (_ammunition <= 0) {
                // 経過時間を加算
                _deltaCoolingInterval += Time.deltaTime;
                if (_deltaCoolingInterval >= _bulletCannonData.CoolingInterval) {
                    // 一定時間経過していれば冷却完了
                    _deltaCoolingInterval = 0;
                    // 弾数をMaxに戻す
                    _ammunition = _bulletCannonData.MaxAmmunition;
                } else {
                    // Returning here also stops the fire timer, which was reset at the last shot,
                    // so after a refill the next shot still waits a full FireInterval.
                    return;
                }
            }
        } else {
            // 冷却時間を設定していない場合は、常に弾数をMaxで保持
            _ammunition = _bulletCannonData.MaxAmmunition;
        }

        _deltaFireInterval += Time.deltaTime;
        if (_deltaFireInterval >= _bulletCannonData.FireInterval) {
            var degree = FireToPlayer();
            if (afterFire != null) {
                afterFire(degree);
            }
            _deltaFireInterval = 0;

            --_ammunition;
        }
    }

    // プレイヤーの方へ発射する（精度によってブレをいれる）
    public float FireToPlayer() {
        var localPosition = transform.InverseTransformPoint(GameManager.Instance.Player.transform.position);

        // 0度を基点とした角度
        var degree = Mathf.Atan2(localPosition.y, localPosition.x) * Mathf.Rad2Deg;

        // 精度から命中率を求める
        var error = 360f * (1f - _bulletCannonData.HitRate) / 2f;
        // 角度をランダムにずらす
        var rnd = Random.Range(-error, error);
        // Example: HitRate 0.8 gives error 36, so the shot lands up to 36° either side of the
        // player; 1 aims exactly and 0 can go in any direction.
        degree += rnd;

        Fire(degree);

        return degree;
    }

    // 指定した角度に発射する
    public void Fire(float degree) {
        var bullet = Instantiate(_bulletCannonData.BulletPrefab);
        bullet.transform.position = transform.position;
        bullet.transform.parent = GameManager.Instance.SkyManager.transform;

        var bulletController = bullet.GetComponent<BulletController>();
        bulletController.degree = degree;
    }

}
