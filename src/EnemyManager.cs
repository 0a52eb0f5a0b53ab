/*
 * Spawns a set number of enemies, one every interval, from a spawner object. Until its world y
 * reaches the top border (or the bottom border for Back spawns), the spawner waits outside
 * SkyManager. It is then reparented to SkyManager, which starts the interval timer. After the last
 * spawn, it destroys itself on the next frame.
 */
using UnityEngine;

public class EnemyManager : MonoBehaviour
{
    private enum EmergeDirection
    {
        Front,
        Back,
        Left,
        Right
    }

    private enum EmergePosition
    {
        Point,
        Random
    }

    [SerializeField]
    private GameObject _enemyPrefab;
    [SerializeField]
    private EmergeDirection _emergeDirection;
    [SerializeField]
    private EmergePosition _emergePosition;
    [SerializeField]
    private int _count;
    [SerializeField]
    private float _interval;

    private float _deltaInterval;

    // Use this for initialization
    void Start()
    {
        var spriteRenderer = GetComponent<SpriteRenderer>();
        // Removing the renderer hides the spawner itself; only its transform and serialized
        // settings are used.
        Destroy(spriteRenderer);

        // Starting the timer full makes the first enemy appear on the first frame after
        // reparenting.
        _deltaInterval = _interval;
    }

    // Update is called once per frame
    void Update()
    {
        // A count of zero or less removes the spawner on its first frame without spawning
        // anything.
        if (_count <= 0)
        {
            Destroy(gameObject);
            return;
        }

        if (transform.parent != GameManager.Instance.SkyManager.transform)
        {
            if (_emergeDirection != EmergeDirection.Back)
            {
                if (transform.position.y <= GameManager.BorderY) transform.parent = GameManager.Instance.SkyManager.transform;
            }
            else
            {
                if (transform.position.y <= -GameManager.BorderY) transform.parent = GameManager.Instance.SkyManager.transform;
            }
        }
        else
        {
            _deltaInterval += Time.deltaTime;
            if (_deltaInterval >= _interval)
            {
                var x = 0f;
                var y = 0f;
                switch (_emergeDirection)
                {
                    case EmergeDirection.Front:
                    case EmergeDirection.Back:
                        switch (_emergePosition)
                        {
                            case EmergePosition.Point:
                                x = transform.localPosition.x;
                                break;
                            case EmergePosition.Random:
                                // Front and Back spawns get a random x between -5 and 5. Left and
                                // Right spawns sit on the side border (x = ±7) at a random y
                                // between -5 and 6.
                                x = Random.Range(-5f, 5f);
                                break;
                        }
                        y = transform.localPosition.y;
                        break;
                    case EmergeDirection.Left:
                        x = -GameManager.BorderX;
                        y = Random.Range(-5f, 6f);
                        break;
                    case EmergeDirection.Right:
                        x = GameManager.BorderX;
                        y = Random.Range(-5f, 6f);
                        break;
                }
                GameObject enemy = Instantiate(_enemyPrefab);
                // Parenting to SkyManager before setting localPosition makes the chosen
                // coordinates relative to SkyManager.
                enemy.transform.parent = GameManager.Instance.SkyManager.transform;
                enemy.transform.localPosition = new Vector3(x, y, 0f);

                _count--;
                _deltaInterval = 0f;
            }
        }
    }
}
