/*
 * Flips the slant-shot item's sprite to match its direction when it starts. Once the player has
 * picked it up, the item destroys any bullet, enemy, obstacle or boss part it touches, spawns an
 * explosion and is destroyed itself. PlayerController reads shotDirection to decide which slot the
 * item fills.
 */
using UnityEngine;

public class ItemSlantShotController : ItemController
{
    /// <summary>
    /// Must be set before Start runs; FrontLeft uses the sprite unflipped.
    /// </summary>
    public ShotDirection shotDirection;
    public enum ShotDirection
    {
        FrontLeft, FrontRight, BackLeft, BackRight
    }

    void Start()
    {
        switch (shotDirection)
        {
            case ShotDirection.FrontRight:
                GetComponent<SpriteRenderer>().flipX = true;
                break;
            case ShotDirection.BackLeft:
                GetComponent<SpriteRenderer>().flipY = true;
                break;
            case ShotDirection.BackRight:
                GetComponent<SpriteRenderer>().flipX = true;
                GetComponent<SpriteRenderer>().flipY = true;
                break;
        }
    }

    public void OnTriggerEnter2D(Collider2D collision)
    {
        // Only a picked-up item reacts; one still falling passes through hostile objects.
        if (transform.parent == GameManager.Instance.Player.transform)
        {
            if (collision.tag == "Bullet"
                || collision.tag == "Enemy"
                || collision.tag == "Obstacle"
                || collision.tag == "BossShield"
                || collision.tag == "BossCore"
                )
            {
                GameManager.Instance.InstantiateExplosion(
                    transform.position, GameManager.Instance.SkyManager.transform
                );
                // The touched object is removed outright whatever its tag, boss parts included.
                Destroy(collision.gameObject);
                Destroy(gameObject);
            }
        }
    }
}
