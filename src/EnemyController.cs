using System;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// Base enemy: one hit destroys it, adds its points, plays the explosion and removes it.
/// </summary>
public abstract class EnemyController : MonoBehaviour, IHit {

    [SerializeField]
    private int _point;

    [SerializeField]
    private float _hitsDamage;

    public void Hit() {
        // 爆発音
        AudioManager.Instance.PlaySoundEffect(AudioManager.SoundEffect.Explosion);

        // ポイント加算
        GameManager.Instance.AddPoint(_point);

        // エフェクト
        var effect = Instantiate(GameManager.Instance.AllEnemiesManager.DeathEffectPrefab);
        effect.transform.position = transform.position;
        // The effect is parented to the sky, not the enemy, so it outlives the Destroy below and
        // goes after 0.5 seconds.
        effect.transform.parent = GameManager.Instance.SkyManager.transform;
        Destroy(effect, 0.5f);

        // Runs before Destroy so subclasses can still use the child cannon and the current
        // position.
        HitAfter();

        Destroy(gameObject);
    }

    public float Damage {
        get {
            return _hitsDamage;
        }
    }

    protected BulletCannonManager BulletCannonManager;

    public virtual void Start() {
        // Every enemy needs a BulletCannonManager in its children; without one this throws.
        BulletCannonManager = GetComponentInChildren<BulletCannonManager>();
        // 敵キャラが放つ弾の、射線後の処理を追加
        BulletCannonManager.afterFire += AfterFire;
    }

    public virtual void Update() {
        GameManager.Instance.CheckLocalBorder(transform.localPosition, gameObject);
    }

    protected virtual void HitAfter() {
    }

    protected virtual void AfterFire(float degree) {
    }

}
