using UnityEngine;

/// <summary>
/// Moves downward at its own Speed, separate from the player shot speed.
/// </summary>
public class WaveCannonController : MonoBehaviour {
    private static readonly float Speed = 15.0f;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        // 画面の外にいったら弾オブジェクトを削除
        GameManager.Instance.CheckLocalBorder(transform.localPosition, this.gameObject);

		transform.Translate(0.0f, -Speed * Time.deltaTime, 0.0f);
	}
}
