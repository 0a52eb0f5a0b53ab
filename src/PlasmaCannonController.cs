/*
 * Fades the sprite's alpha by 1 per second and destroys the object once alpha reaches zero, so a
 * fully opaque one lasts about a second. Right mirrors the sprite.
 */
using UnityEngine;

public class PlasmaCannonController : MonoBehaviour
{
    private static readonly float Speed = 1f;

    public DirectionX directionX;
    public enum DirectionX
    {
        Left, Right
    }

    void Start()
    {
        if (directionX == DirectionX.Right)
        {
            GetComponent<SpriteRenderer>().flipX = true;
        }
    }

    void Update()
    {
        var spriteRenderer = GetComponent<SpriteRenderer>();
        // Only alpha changes; red, green and blue are written back unchanged. Example: alpha 1 and
        // deltaTime 0.02 give 0.98.
        spriteRenderer.color = new Color(
            spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b
            , spriteRenderer.color.a - Speed * Time.deltaTime
        );
        if (spriteRenderer.color.a <= 0f)
        {
            Destroy(gameObject);
        }
    }
}
