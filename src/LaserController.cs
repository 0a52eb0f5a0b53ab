/*
 * Moves a laser down its local y at 12 units per second and destroys it once it leaves either side
 * border or drops more than half a unit below the bottom one.
 */
using UnityEngine;

public class LaserController : MonoBehaviour
{
    private static readonly float Speed = 12f;

    void Start()
    {
    }

    void Update()
    {
        // The check runs before the move, so a laser past the limit still moves once more before
        // it is removed at frame end.
        if (transform.localPosition.x > GameManager.BorderX || transform.localPosition.x < -GameManager.BorderX
            || transform.localPosition.y < -GameManager.BorderY - 0.5f)
        {
            Destroy(gameObject);
        }

        transform.Translate(0f, -Speed * Time.deltaTime, 0f);
    }
}
