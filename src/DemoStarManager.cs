/*
 * Scrolls three layers of star sprites downward as a looping background. Start places two copies
 * of the prefab per layer, 16 units apart, with each layer shifted 0.5 on x, drawn further back
 * and flipped differently. Update moves each layer down at its own speed from Speeds and wraps any
 * copy below -17 back to 17.
 */
using UnityEngine;

public class DemoStarManager : MonoBehaviour {

    private static readonly float[] Speeds = {1.5f, 1f, 0.5f};
    
    [SerializeField]
    private GameObject _starPrefab;

    private GameObject[][] _stars = new GameObject[3][];
    
    void Start () {
        float x = -0.5f;
        for (int i = 0; i < _stars.Length; ++i) {
            _stars[i] = new GameObject[2];
            float y = 0f;
            for (int j = 0; j < _stars[i].Length; ++j) {
                var star = Instantiate(_starPrefab);
                star.transform.parent = transform;
                star.transform.localPosition = new Vector3(x, y);

                var spriteRenderer = star.GetComponent<SpriteRenderer>();
                // Layer 0 draws in front at order 0, and layers 1 and 2 draw behind it at -1 and
                // -2.
                spriteRenderer.sortingOrder = -i;
                switch (i) {
                    case 1:
                        spriteRenderer.flipX = true;
                        break;
                    case 2:
                        spriteRenderer.flipY = true;
                        break;
                }

                _stars[i][j] = star;
                y += 16f;
            }
            x += 0.5f;
        }
    }
	
    void Update () {
        for (int i = 0; i < _stars.Length; ++i) {
            foreach (var star in _stars[i]) {
                // The wrap is checked before the move, so a star can sit just below -17 for one
                // frame.
                var y = star.transform.localPosition.y < -17f ? 17f : star.transform.localPosition.y;
                star.transform.localPosition = new Vector3(star.transform.localPosition.x, y);
                star.transform.Translate(0, -Time.deltaTime * Speeds[i], 0);
            }
        }
    }

}
