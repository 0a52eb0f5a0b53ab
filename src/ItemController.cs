/*
 * Drops an item at 1 unit per second and passes it to the border check until the player becomes
 * its parent; after that it only moves with the player.
 */
using UnityEngine;

public class ItemController : MonoBehaviour
{
    private static readonly float Speed = 1f;

    void Start()
    {
    }

    void Update()
    {
        if (transform.parent != GameManager.Instance.Player.transform)
        {
            GameManager.Instance.CheckLocalBorder(transform.localPosition, gameObject);
            transform.Translate(0f, -Speed * Time.deltaTime, 0f);
        }
    }
}
