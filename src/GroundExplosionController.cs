/*
 * Removes a ground explosion once it has scrolled below -GameManager.BorderY.
 */
using UnityEngine;

public class GroundExplosionController : MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {
        if (transform.position.y < -GameManager.BorderY)
        {
            Destroy(gameObject);
        }
    }
}
