/*
 * Moves a straight shot along its local up axis every frame and asks the game manager to remove it
 * once it leaves the screen. When its trigger touches a tagged object, it finds that object's
 * controller, deals one point of damage with Hit(1), spawns an explosion effect if Hit returns
 * false, and destroys itself. Obstacles always get the effect. Speed is protected so the slant
 * subclass can reuse it.
 */
using UnityEngine;

public class ShotController : MonoBehaviour {
    /// <summary>
    /// Units per second, scaled by Time.deltaTime: at 60 fps a shot moves 20 / 60 ≈ 0.33 units per
    /// frame.
    /// </summary>
    protected static readonly float Speed = 20.0f;

    [SerializeField]
    private GameObject _shotExplosionPrefab;

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	public virtual void Update () {
        // 画面の外にいったらオブジェクトを削除
        GameManager.Instance.CheckLocalBorder(transform.localPosition, this.gameObject);

		// Translate defaults to local space, so the shot follows its own rotation's up direction.
		transform.Translate(0.0f, Speed * Time.deltaTime, 0.0f);
	}

    /// <summary>
    /// 何かに衝突したらオブジェクトを削除
    /// </summary>
    /// <param name="collider"></param>
    private void OnTriggerEnter2D(Collider2D collider)
    {
        // A tag with no matching case leaves the shot alive and spawns nothing.
        switch (collider.tag)
        {
            case "Enemy":
                var enemyController = collider.GetComponent<EnemyController>();
                // The effect appears only when Hit(1) returns false, and the shot is destroyed
                // either way.
                if (!enemyController.Hit(1))
                {
                    InstantiateShotExplosion(collider.transform.parent);
                }
                Destroy(this.gameObject);
                break;
            case "GroundEnemy":
                var groundEnemyController = collider.GetComponent<GroundEnemyController>();
                if (!groundEnemyController.Hit(1))
                {
                    InstantiateShotExplosion(collider.transform.parent);
                }
                Destroy(this.gameObject);
                break;
            case "BossShield":
                // The shield's controller is looked up on the collider or its ancestors, not only
                // on the collider itself.
                var bossShieldController = collider.GetComponentInParent<BossShieldsController>();
                if (!bossShieldController.Hit(1))
                {
                    InstantiateShotExplosion(collider.transform.parent);
                }
                Destroy(this.gameObject);
                break;
            case "BossCore":
                var bossController=collider.GetComponentInParent<BossController>();
                if (!bossController.Hit(1))
                {
                    // Unlike the other cases, the effect is parented to the core's own transform,
                    // not its parent.
                    InstantiateShotExplosion(collider.transform);
                }
                Destroy(this.gameObject);
                break;
            case "Obstacle":
                InstantiateShotExplosion(collider.transform.parent);
                Destroy(gameObject);
                break;
        }
    }

    /// <summary>
    /// 引数の親に、ショットの爆発エフェクトを表示
    /// </summary>
    /// <param name="parent">親オブジェクト</param>
    private void InstantiateShotExplosion(Transform parent)
    {
        // ショットの爆発エフェクトを生成
        var bombEffect = Instantiate(_shotExplosionPrefab);
        // Position is set before parenting, and parenting keeps world position, so the effect
        // stays at the hit point and then moves with the hit object.
        bombEffect.transform.position = gameObject.transform.position;
        bombEffect.transform.parent = parent;
    }
}
