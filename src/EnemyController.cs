using UnityEngine;

/// <summary>
/// Base for all enemies: takes its shield and score from EnemyData, removes itself when outside the
/// play area, and handles damage and destruction.
/// </summary>
public class EnemyController : MonoBehaviour
{
    [SerializeField]
    private EnemyData _enemyData;

    private BulletCannonManager _bulletCannonManager;

    private int _shield;

    protected BulletCannonManager BulletCannonManager => _bulletCannonManager;

    public virtual void Start()
    {
        // Every enemy prefab must have a child named "BulletCannon" with a BulletCannonManager, or
        // Start throws.
        _bulletCannonManager = transform.Find("BulletCannon").GetComponent<BulletCannonManager>();
        _shield = _enemyData.Shield;
    }

    // Update is called once per frame
    public virtual void Update()
    {
        GameManager.Instance.CheckLocalBorder(transform.localPosition, gameObject);
    }

    /// <summary>
    /// Returns true only on the hit that destroys the enemy.
    /// </summary>
    public bool Hit(int damage)
    {
        // A hit after the killing one, before Destroy takes effect at the end of the frame, counts
        // for nothing.
        if (_shield < 0)
        {
            return false;
        }
        _shield -= damage;
        // Strictly below zero, so an enemy with shield N survives hits totalling exactly N and
        // needs N+1 damage to die.
        if (_shield < 0)
        {
            GameManager.Instance.AddScore(_enemyData.Score);

            GameManager.Instance.InstantiateExplosion(transform.position, transform.parent);

            // Runs before Destroy so subclasses still have a live object.
            HitAfter();

            Destroy(gameObject);
            return true;
        }

        return false;
    }

    protected virtual void HitAfter()
    {
    }
}
