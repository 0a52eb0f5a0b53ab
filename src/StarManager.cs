/*
 * Builds three star layers of two sprites each and scrolls them down forever. Each layer moves at
 * its own speed and shifts sideways against the player's x position. Deeper layers shift less,
 * which gives a parallax effect.
 */
using UnityEngine;

public class StarManager : MonoBehaviour
{
    /// <summary>
    /// One speed per layer, indexed by layer number, so its length must match the three layers.
    /// </summary>
    private static readonly float[] Speeds = { 3.5f, 3.0f, 2.5f };

    [SerializeField]
    private GameObject _starPrefab;

    private GameObject[][] _stars = new GameObject[3][];

    // Use this for initialization
    void Start()
    {
        // The layers start at x = -0.5, 0 and 0.5.
        float x = -0.5f;
        for (int i = 0; i < _stars.Length; ++i)
        {
            _stars[i] = new GameObject[2];
            // 星オブジェクトを生成
            float y = 0.0f;
            for (int j = 0; j < _stars[i].Length; j++)
            {
                _stars[i][j] = Instantiate(_starPrefab);
                _stars[i][j].transform.parent = transform;
                _stars[i][j].transform.localPosition = new Vector3(x, y, 0.0f);
                var spriteRenderer = _stars[i][j].GetComponent<SpriteRenderer>();
                // Later layers draw behind earlier ones, with sorting orders 0, -1 and -2.
                spriteRenderer.sortingOrder = -i;
                // Flipping layer 1 horizontally and layer 2 vertically makes the layers look
                // different even though they share one prefab.
                switch (i)
                {
                    case 1:
                        spriteRenderer.flipX = true;
                        break;
                    case 2:
                        spriteRenderer.flipY = true;
                        break;
                }

                // The two copies in a layer sit at y = 0 and y = 16, so one stays in view while
                // the other wraps.
                y += 16.0f;
            }


            x += 0.5f;
        }
    }

    // Update is called once per frame
    void Update()
    {
        for (int i = 0; i < _stars.Length; i++)
        {
            foreach (var star in _stars[i])
            {
                // Once a star drops below -17 it jumps back to 17 before this frame's movement.
                float y = (star.transform.localPosition.y < -17) ? (17.0f) : (star.transform.localPosition.y);
                // The factor is 0.25, 0.125 or about 0.083 by layer, so a player at x = 4 puts
                // layer 0 at x = -1.
                float parallax = GameManager.Instance.Player.transform.localPosition.x * (0.25f / (1 + i));

                // The x coordinate is replaced every frame, so the x values from Start only hold
                // until the first Update.
                star.transform.localPosition = new Vector3(-parallax, y);
                star.transform.Translate(0.0f, -Time.deltaTime * Speeds[i], 0.0f);
            }
        }
    }
}
