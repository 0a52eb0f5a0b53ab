/*
 * Reuses the base shot's speed and border check but moves diagonally. Start flips the sprite to
 * match the chosen direction, and Update turns that direction's angle into x and y steps.
 */
using UnityEngine;

public class SlantShotController : ShotController {
    public enum ShotDirection
    {
        FrontLeft,
        FrontRight,
        BackLeft,
        BackRight,
    }
    /// <summary>
    /// Indexed by the enum's integer value, so this order must match ShotDirection: 135° is
    /// up-left, 45° up-right, 225° down-left and 315° down-right.
    /// </summary>
    private static readonly float[] ShotDegrees = { 135.0f, 45.0f, 225.0f, 315.0f };

    public ShotDirection shotDirection;

    // Use this for initialization
    void Start()
    {
        // FrontLeft has no case, so its sprite keeps its default orientation.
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

    // Update is called once per frame
    public override void Update()
    {
        // 画面の外にいったらオブジェクトを削除
        GameManager.Instance.CheckLocalBorder(transform.localPosition, this.gameObject);

        float shotDegree = ShotDegrees[(int)shotDirection];
        float shotRadian = shotDegree * Mathf.Deg2Rad;

        // For FrontRight, cos 45° = sin 45° ≈ 0.707, so each axis moves about 14.1 units per
        // second and the total speed stays 20.
        float x = Mathf.Cos(shotRadian) * Speed * Time.deltaTime;
        float y = Mathf.Sin(shotRadian) * Speed * Time.deltaTime;

        transform.Translate(x, y, 0.0f);
    }
}
