using UnityEngine;

public class SkyManager : MonoBehaviour
{

    /// <summary>
    /// The sky shifts 80% of the player's X in the opposite direction, e.g. player at 2 puts the
    /// sky at -1.6.
    /// </summary>
    private static readonly float WidthRate = 80.0f / 100.0f;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // キャラクターのX座標
        var pos = GameManager.Instance.Player.transform.localPosition;

        var parallax = pos.x * WidthRate;
        // Only X is driven here; Y keeps its current value.
        transform.localPosition = new Vector3(-parallax, transform.localPosition.y);
    }
}
