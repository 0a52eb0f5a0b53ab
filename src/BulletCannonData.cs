/*
 * Read-only tuning asset for one enemy cannon, made from the Shooting menu in the editor. It holds
 * the bullet prefab, magazine size, seconds between shots, seconds spent cooling before a refill,
 * and the accuracy that BulletCannonManager turns into angular spread.
 */
using UnityEngine;

[CreateAssetMenu(fileName="BulletCannonData", menuName="Shooting/BulletCannonData")]
public class BulletCannonData : ScriptableObject {
    public GameObject BulletPrefab {
        get {
            return _bulletPrefab;
        }
    }

    public int MaxAmmunition {
        get {
            return _maxAmmunition;
        }
    }

    // 連射力
    public float FireInterval {
        get {
            return _fireInterval;
        }
    }

    // 冷却
    public float CoolingInterval {
        get {
            return _coolingInterval;
        }
    }

    // 命中力
    public float HitRate {
        get {
            return _hitRate;
        }
    }

    [SerializeField]
    private GameObject _bulletPrefab;

    /// <summary>
    /// A value of 0 makes BulletCannonManager skip all firing.
    /// </summary>
    [SerializeField]
    private int _maxAmmunition;

    [SerializeField]
    private float _fireInterval;

    [SerializeField]
    private float _coolingInterval;

    [SerializeField]
    // 命中力（最小: 0, 最大: 1）
    private float _hitRate;

}
