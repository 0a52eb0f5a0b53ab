/*
 * Scrolls the ground down at _speed units per second and shifts it sideways against the player's
 * x, scaled by _widthRate. Fixed world heights then fade out the stage music, start the boss music
 * and finally destroy the parent.
 */
using UnityEngine;

public class GroundManager : MonoBehaviour
{
    [SerializeField]
    private float _speed = default;
    [SerializeField]
    private float _widthRate = default;
    [SerializeField]
    private int _musicNo = default;
    [SerializeField]
    private int _bossMusicNo = default;

    private void Start()
    {
        AudioManager.Instance.Play(_musicNo);
    }

    private void Update()
    {
        Vector3 playerPos = GameManager.Instance.Player.transform.localPosition;
        // Example: player x 2 and rate 0.5 give width 1, so the ground sits at x -1.
        var width = playerPos.x * _widthRate;
        transform.localPosition = new Vector3(-width, transform.localPosition.y, 0f);
        transform.Translate(0f, -_speed * Time.deltaTime, 0f);

        // Tested from the lowest height up, so each band runs only its own action; FadeOut or Play
        // is called on every frame the ground spends in that band.
        if (transform.position.y <= -530f)
        {
            Destroy(transform.parent.gameObject);
        }
        else if (transform.position.y <= -510f)
        {
            AudioManager.Instance.Play(_bossMusicNo);
        }
        else if (transform.position.y <= -490f)
        {
            AudioManager.Instance.FadeOut();
        }
    }
}
