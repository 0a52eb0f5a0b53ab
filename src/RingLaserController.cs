/*
 * Flies a ring laser along the inherited degree angle, with speed starting at 0.5 and rising by 5
 * per second up to 10. Example: after one second the speed is 5.5, and it reaches the cap after
 * 1.9 seconds.
 */
using UnityEngine;

public class RingLaserController : BulletController
{
    private static readonly float MaxSpeed = 10f;
    private static readonly float InitialSpeed = 0.5f;
    private static readonly float AddSpeed = 5f;

    private float _speed = InitialSpeed;

    public override void Start()
    { }

    public override void Update()
    {
        GameManager.Instance.CheckLocalBorder(transform.localPosition, gameObject);

        // The angle is counted from the local x axis, so 90 moves straight up in local space.
        float rad = degree * Mathf.Deg2Rad;

        float x = Mathf.Cos(rad) * _speed * Time.deltaTime;
        float y = Mathf.Sin(rad) * _speed * Time.deltaTime;
        transform.Translate(x, y, 0f);

        _speed += AddSpeed * Time.deltaTime;
        // Clamping keeps the speed at exactly 10 however long the laser lives.
        if (_speed >= MaxSpeed)
        {
            _speed = MaxSpeed;
        }
    }
}
