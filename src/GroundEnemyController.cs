/*
 * Keeps a ground enemy hidden, with its optional cannon switched off, until it scrolls down to
 * GameManager.BorderY; from then on it is drawn and fires. Once it is visible and below -BorderY,
 * it removes itself. Hit takes damage off a shield copied from _enemyData. On the first hit that
 * pushes the shield below zero, Hit awards the score, spawns an air and a ground explosion,
 * destroys the enemy and then calls the HitAfter hook.
 */
using UnityEngine;

public class GroundEnemyController : MonoBehaviour
{
    [SerializeField]
    private EnemyData _enemyData = default;

    private SpriteRenderer _spriteRenderer;

    private BulletCannonManager _bulletCannonManager;

    private int _shield;

    private void Start()
    {
        _spriteRenderer = GetComponent<SpriteRenderer>();
        // Update turns the sprite back on when the enemy reaches the border.
        _spriteRenderer.enabled = false;

        // The cannon child is optional; without it _bulletCannonManager stays null, and Update and
        // the rest of the class skip it.
        Transform cannon = transform.Find("BulletCannon");
        if (cannon != null)
        {
            _bulletCannonManager = cannon.GetComponent<BulletCannonManager>();
            _bulletCannonManager.enabled = false;
        }

        // Each instance copies the shield, so hits on one enemy do not change the shared
        // EnemyData.
        _shield = _enemyData.Shield;
    }

    private void Update()
    {
        if (transform.position.y <= GameManager.BorderY)
        {
            _spriteRenderer.enabled = true;
            if (_bulletCannonManager != null)
            {
                _bulletCannonManager.enabled = true;
            }
        }
        if (_spriteRenderer.enabled)
        {
            if (transform.position.y < -GameManager.BorderY)
            {
                Destroy(gameObject);
            }
        }
    }

    /// <summary>
    /// Returns true only on the killing hit, and a kill needs the shield below zero rather than at
    /// zero. Example: shield 2, damage 2 leaves 0, so the enemy survives; the next damage of 1
    /// gives -1 and destroys it.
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
        if (_shield < 0)
        {
            GameManager.Instance.AddScore(_enemyData.Score);
            GameManager.Instance.InstantiateExplosion(transform.position, transform.parent);
            GameManager.Instance.InstantiateGroundExplosion(transform.position, transform.parent);
            Destroy(gameObject);
            // Runs after Destroy is requested, so an override can still read this object's
            // transform during the current frame.
            HitAfter();
            return true;
        }
        return false;
    }

    protected virtual void HitAfter()
    {
    }
}
