/*
 * Moves a bullet straight along degree, counterclockwise from local +x, at 5 units per second,
 * after the GameManager border check.
 */
using UnityEngine;

public class BulletController : MonoBehaviour {

    // 弾のスピード（インスペクタで変更しないので定数になっています）
    private static readonly float Speed = 5.0f;

    public float degree;

    public virtual void Start() {}

    public virtual void Update() {
        GameManager.Instance.CheckLocalBorder(transform.localPosition, gameObject);

        var rad = degree * Mathf.Deg2Rad;
        var x = Mathf.Cos(rad) * Speed * Time.deltaTime;
        var y = Mathf.Sin(rad) * Speed * Time.deltaTime;

        transform.Translate(x, y, 0);
    }

}
