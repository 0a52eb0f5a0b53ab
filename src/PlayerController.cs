/*
 * Drives the player ship each frame. Update first expires invincibility after 5 seconds, then runs
 * a state machine: an automatic fly-in, mouse-drag control, and a one-second wait after a hit. It
 * ends each frame by firing when a shot is pending. A hostile collision strips every power-up,
 * drops the ship below the screen at half alpha with invincibility, and after the wait calls
 * GameManager.DestroyPlayer and restarts the fly-in. Picked-up booster and slant-shot items become
 * children of the ship and serve as firing points; duplicates are turned into 100 points.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour
{
    /// <summary>
    /// The ship is clamped to ±3.5 on x and ±6 on y in world units.
    /// </summary>
    private static readonly float MoveRangeX = 3.5f;
    private static readonly float MoveRangeY = 6f;
    /// <summary>
    /// Seconds between volleys; rapid fire lowers this from 0.225 to 0.125.
    /// </summary>
    private static readonly float ShotNormalInterval = 0.225f;
    private static readonly float ShotRapidInterval = 0.125f;
    /// <summary>
    /// Multiplies the pointer's drag distance, so with the booster the ship moves 1.5 times as far
    /// as the pointer.
    /// </summary>
    private static readonly float MoveNormalSpeed = 1.25f;
    private static readonly float MoveBoosterSpeed = 1.5f;
    /// <summary>
    /// Units per second the ship climbs during the fly-in.
    /// </summary>
    private static readonly float AutoPlaySpeed = 5f;

    [SerializeField]
    private GameObject _shotPrefab = default;
    [SerializeField]
    private GameObject _slantShotPrefab = default;
    [SerializeField]
    private Sprite _playerNormalSprite = default;
    [SerializeField]
    private Sprite _playerRapidSprite = default;

    /// <summary>
    /// While set, hostile collisions are ignored but item pickups still apply.
    /// </summary>
    private bool _invincible;
    private float _deltaInvincible;

    /// <summary>
    /// Play raises this on every frame the button is held. Shot fires at most one volley per raise
    /// and then clears it, so the trigger never stays set on its own.
    /// </summary>
    private bool _shotTrigger;

    private float _moveSpeed = MoveNormalSpeed;
    private float _shotInterval = ShotNormalInterval;
    /// <summary>
    /// Starting at the interval lets the first press fire at once.
    /// </summary>
    private float _shotDelta = ShotNormalInterval;


    /// <summary>
    /// Held item objects, parented to the ship; null means the item is not held. Their positions
    /// are where slant shots spawn.
    /// </summary>
    private GameObject _itemBooster;
    private GameObject _itemSlantShotFrontLeft;
    private GameObject _itemSlantShotFrontRight;
    private GameObject _itemSlantShotBackLeft;
    private GameObject _itemSlantShotBackRight;

    public bool ItemRapidFire
    {
        get
        {
            // Rapid fire has no flag of its own; it is read back from the interval, and
            // Approximately avoids an exact float compare.
            return Mathf.Approximately(_shotInterval, ShotRapidInterval);
        }
    }
    public bool ItemBooster
    {
        get
        {
            if (_itemBooster == null) return false;
            return true;
        }
    }
    public bool ItemSlantShotFrontLeft
    {
        get
        {
            if (_itemSlantShotFrontLeft == null) return false;
            return true;
        }
    }
    public bool ItemSlantShotFrontRight
    {
        get
        {
            if (_itemSlantShotFrontRight == null) return false;
            return true;
        }
    }
    public bool ItemSlantShotBackLeft
    {
        get
        {
            if (_itemSlantShotBackLeft == null) return false;
            return true;
        }
    }
    public bool ItemSlantShotBackRight
    {
        get
        {
            if (_itemSlantShotBackRight == null) return false;
            return true;
        }
    }

    private enum Status
    {
        InitAutoPlay, AutoPlay, Play, Wait
    }
    /// <summary>
    /// Starts in AutoPlay, so the very first fly-in skips the Go sound and the wait for unpaused
    /// time.
    /// </summary>
    private Status _status = Status.AutoPlay;

    /// <summary>
    /// Pointer's world position on the previous frame. Vector3.zero means it is not set, which a
    /// hit uses to stop the next drag from jumping.
    /// </summary>
    private Vector3 _beforeWorldPoint;

    /// <summary>
    /// Seconds spent in Wait.
    /// </summary>
    private float _delta;

    void Start()
    {
    }

    void Update()
    {
        if (_invincible)
        {
            _deltaInvincible += Time.deltaTime;
            // At 5 seconds full alpha comes back, undoing the half alpha set on the hit.
            if (_deltaInvincible >= 5f)
            {
                _invincible = false;
                var spriteColor = GetComponent<SpriteRenderer>().color;
                GetComponent<SpriteRenderer>().color = new Color(spriteColor.r, spriteColor.g, spriteColor.b, 1f);
                _deltaInvincible = 0f;
            }
        }

        switch (_status)
        {
            case Status.InitAutoPlay:
                // Holds until time runs (timeScale above zero), then plays Go and starts the
                // fly-in.
                if (Time.timeScale > 0f)
                {
                    AudioManager.Instance.PlaySoundEffect(AudioManager.SoundEffect.Go);
                    _status = Status.AutoPlay;
                }
                break;
            case Status.AutoPlay:
                AutoPlay();
                break;
            case Status.Play:
                Play();
                break;
            case Status.Wait:
                _delta += Time.deltaTime;
                // Example: hit at t=0, and at t≥1 the player is destroyed through GameManager and
                // the fly-in begins. Invincibility runs to t=5, so it still covers the fly-in.
                if (_delta >= 1f)
                {
                    _delta = 0f;
                    GameManager.Instance.DestroyPlayer();
                    _status = Status.InitAutoPlay;
                }
                break;
        }
        // Runs in every state, but only Play raises the trigger.
        Shot();
    }

    // 自動すり抜け
    private void AutoPlay()
    {
        // Climbs from below the screen until y reaches -2, then hands control to the mouse.
        transform.Translate(0f, AutoPlaySpeed * Time.deltaTime, 0f);
        if (transform.position.y >= -2f)
        {
            _status = Status.Play;
        }
    }

    private void Play()
    {
        // A press records the drag origin without moving, and requests a shot.
        if (Input.GetMouseButtonDown(0))
        {
            _beforeWorldPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            _shotTrigger = true;
        }
        else if (Input.GetMouseButton(0))
        {
            // Reseeds the origin after a hit cleared it, so the first held frame moves the ship by
            // zero.
            if (_beforeWorldPoint == Vector3.zero)
            {
                _beforeWorldPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            }
            var worldPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);

            // The ship follows the pointer's change, scaled. Example: pointer 0.4 right at speed
            // 1.25 moves the ship 0.5 right.
            transform.Translate((worldPoint - _beforeWorldPoint) * _moveSpeed);
            _beforeWorldPoint = worldPoint;

            if (transform.position.x < -MoveRangeX)
            {
                // The two-argument Vector3 also resets z to 0 while clamping.
                transform.position = new Vector3(-MoveRangeX, transform.position.y);
            }
            else if (transform.position.x > MoveRangeX)
            {
                transform.position = new Vector3(MoveRangeX, transform.position.y);
            }
            if (transform.position.y < -MoveRangeY)
            {
                transform.position = new Vector3(transform.position.x, -MoveRangeY);
            }
            else if (transform.position.y > MoveRangeY)
            {
                transform.position = new Vector3(transform.position.x, MoveRangeY);
            }

            _shotTrigger = true;
        }
        else if (Input.GetMouseButtonUp(0))
        {
            // On release, firing stops and the timer is preset to the interval, so the next press
            // fires on its first held frame.
            _shotTrigger = false;
            _shotDelta = _shotInterval;
        }
    }

    private void Shot()
    {
        if (_shotTrigger)
        {
            // Example: at interval 0.225 the timer grows by deltaTime while held; at 0.225 or more
            // a volley fires and the timer drops to 0. The main shot spawns 0.5 above the ship.
            _shotDelta += Time.deltaTime;
            if (_shotDelta >= _shotInterval)
            {
                AudioManager.Instance.PlaySoundEffect(AudioManager.SoundEffect.Shot);
                var shotObj = Instantiate(_shotPrefab);
                shotObj.transform.parent = GameManager.Instance.SkyManager.transform;
                shotObj.transform.position = new Vector3(transform.position.x, transform.position.y + 0.5f);
                // Each held slant item adds one slant shot at the item's position. Front-left
                // keeps the prefab's default direction; the others set shotDirection right after
                // Instantiate, before the shot's Start runs.
                if (_itemSlantShotFrontLeft != null)
                {
                    var slantShotFrontLeftObj = Instantiate(_slantShotPrefab);
                    slantShotFrontLeftObj.transform.parent = GameManager.Instance.SkyManager.transform;
                    slantShotFrontLeftObj.transform.position = _itemSlantShotFrontLeft.transform.position;
                }
                if (_itemSlantShotFrontRight != null)
                {
                    var slantShotFrontRightObj = Instantiate(_slantShotPrefab);
                    slantShotFrontRightObj.GetComponent<SlantShotController>().shotDirection
                        = SlantShotController.ShotDirection.FrontRight;
                    slantShotFrontRightObj.transform.parent = GameManager.Instance.SkyManager.transform;
                    slantShotFrontRightObj.transform.position = _itemSlantShotFrontRight.transform.position;
                }
                if (_itemSlantShotBackLeft != null)
                {
                    var slantShotBackLeftObj = Instantiate(_slantShotPrefab);
                    slantShotBackLeftObj.GetComponent<SlantShotController>().shotDirection
                        = SlantShotController.ShotDirection.BackLeft;
                    slantShotBackLeftObj.transform.parent = GameManager.Instance.SkyManager.transform;
                    slantShotBackLeftObj.transform.position = _itemSlantShotBackLeft.transform.position;
                }
                if (_itemSlantShotBackRight != null)
                {
                    var slantShotBackRightObj = Instantiate(_slantShotPrefab);
                    slantShotBackRightObj.GetComponent<SlantShotController>().shotDirection
                        = SlantShotController.ShotDirection.BackRight;
                    slantShotBackRightObj.transform.parent = GameManager.Instance.SkyManager.transform;
                    slantShotBackRightObj.transform.position = _itemSlantShotBackRight.transform.position;
                }
                // Clearing the trigger means another volley needs Play to raise it again.
                _shotTrigger = false;
                _shotDelta = 0f;
            }
        }
    }

    public void OnTriggerEnter2D(Collider2D collision)
    {
        if (!_invincible)
        {
            // Only these hostile tags hurt the ship; any other tag falls through to the item
            // checks below.
            if (collision.tag == "Bullet"
                || collision.tag == "Enemy"
                || collision.tag == "Obstacle"
                || collision.tag == "BossShield"
                || collision.tag == "BossCore"
                )
            {
                GameManager.Instance.InstantiateExplosion(
                    transform.position, GameManager.Instance.SkyManager.transform
                );
                // A hit removes rapid fire and the booster; each slant item also explodes where it
                // sits.
                GetComponent<SpriteRenderer>().sprite = _playerNormalSprite;
                _shotInterval = ShotNormalInterval;
                if (_itemBooster != null)
                {
                    Destroy(_itemBooster);
                    _itemBooster = null;
                    _moveSpeed = MoveNormalSpeed;
                }
                if (_itemSlantShotFrontLeft != null)
                {
                    GameManager.Instance.InstantiateExplosion(
                        _itemSlantShotFrontLeft.transform.position, GameManager.Instance.SkyManager.transform
                    );
                    Destroy(_itemSlantShotFrontLeft);
                    _itemSlantShotFrontLeft = null;
                }
                if (_itemSlantShotFrontRight != null)
                {
                    GameManager.Instance.InstantiateExplosion(
                        _itemSlantShotFrontRight.transform.position, GameManager.Instance.SkyManager.transform
                    );
                    Destroy(_itemSlantShotFrontRight);
                    _itemSlantShotFrontRight = null;
                }
                if (_itemSlantShotBackLeft != null)
                {
                    GameManager.Instance.InstantiateExplosion(
                        _itemSlantShotBackLeft.transform.position, GameManager.Instance.SkyManager.transform
                    );
                    Destroy(_itemSlantShotBackLeft);
                    _itemSlantShotBackLeft = null;
                }
                if (_itemSlantShotBackRight != null)
                {
                    GameManager.Instance.InstantiateExplosion(
                        _itemSlantShotBackRight.transform.position, GameManager.Instance.SkyManager.transform
                    );
                    Destroy(_itemSlantShotBackRight);
                    _itemSlantShotBackRight = null;
                }
                // Parks the ship half a unit below the bottom border so the later fly-in brings it
                // back on screen.
                transform.position = new Vector3(transform.position.x, -GameManager.BorderY - 0.5f, 0f);
                var spriteColor = GetComponent<SpriteRenderer>().color;
                GetComponent<SpriteRenderer>().color = new Color(spriteColor.r, spriteColor.g, spriteColor.b, 0.5f);
                _invincible = true;
                // Marks the drag origin as not set; Play reseeds it instead of jumping from the
                // old position.
                _beforeWorldPoint = Vector3.zero;
                // Wait counts one second before GameManager.DestroyPlayer and the next fly-in.
                _status = Status.Wait;
            }
        }
        // Item checks run whether or not the ship is invincible, even on the same frame as a hit.
        if (collision.tag == "ItemRapidFire")
        {
            AudioManager.Instance.PlaySoundEffect(AudioManager.SoundEffect.PowerUp);
            Destroy(collision.gameObject);
            GetComponent<SpriteRenderer>().sprite = _playerRapidSprite;
            // A second rapid-fire item only reapplies the interval and gives no score.
            _shotInterval = ShotRapidInterval;
        }
        else if(collision.tag == "ItemBooster")
        {
            AudioManager.Instance.PlaySoundEffect(AudioManager.SoundEffect.PowerUp);
            // The first booster is captured and hung 0.375 below the ship. A further booster is
            // worth 100 points. Comparing with the held one stops the attached booster from
            // scoring when it triggers again.
            if (_itemBooster == null)
            {
                _itemBooster = collision.gameObject;
                _itemBooster.transform.position
                    = new Vector3(transform.position.x, transform.position.y - 0.375f);
                _itemBooster.transform.parent = transform;
                _moveSpeed = MoveBoosterSpeed;
            }
            else if(_itemBooster != collision.gameObject)
            {
                GameManager.Instance.AddScore(100);
                Destroy(collision.gameObject);
            }
        }
        else if (collision.tag == "ItemSlantShot")
        {
            AudioManager.Instance.PlaySoundEffect(AudioManager.SoundEffect.PowerUp);
            ItemSlantShotController slantShot = collision.GetComponent<ItemSlantShotController>();
            // Each direction fills its own slot. Front items sit 0.8125 to the side and 0.25 up;
            // back items sit 0.8125 to the side and 0.625 down.
            switch (slantShot.shotDirection)
            {
                case ItemSlantShotController.ShotDirection.FrontLeft:
                    if (_itemSlantShotFrontLeft == null)
                    {
                        collision.gameObject.transform.position
                            = new Vector3(transform.position.x - 0.8125f, transform.position.y + 0.25f);
                        _itemSlantShotFrontLeft = collision.gameObject;
                    }
                    else if(_itemSlantShotFrontLeft != collision.gameObject)
                    {
                        GameManager.Instance.AddScore(100);
                        Destroy(collision.gameObject);
                    }
                    break;
                case ItemSlantShotController.ShotDirection.FrontRight:
                    if (_itemSlantShotFrontRight == null)
                    {
                        collision.gameObject.transform.position
                            = new Vector3(transform.position.x + 0.8125f, transform.position.y + 0.25f);
                        _itemSlantShotFrontRight = collision.gameObject;
                    }
                    else if (_itemSlantShotFrontRight != collision.gameObject)
                    {
                        GameManager.Instance.AddScore(100);
                        Destroy(collision.gameObject);
                    }
                    break;
                case ItemSlantShotController.ShotDirection.BackLeft:
                    if (_itemSlantShotBackLeft == null)
                    {
                        collision.gameObject.transform.position
                            = new Vector3(transform.position.x - 0.8125f, transform.position.y - 0.625f);
                        _itemSlantShotBackLeft = collision.gameObject;
                    }
                    else if (_itemSlantShotBackLeft != collision.gameObject)
                    {
                        GameManager.Instance.AddScore(100);
                        Destroy(collision.gameObject);
                    }
                    break;
                case ItemSlantShotController.ShotDirection.BackRight:
                    if (_itemSlantShotBackRight == null)
                    {
                        collision.gameObject.transform.position
                            = new Vector3(transform.position.x + 0.8125f, transform.position.y - 0.625f);
                        _itemSlantShotBackRight = collision.gameObject;
                    }
                    else if (_itemSlantShotBackRight != collision.gameObject)
                    {
                        GameManager.Instance.AddScore(100);
                        Destroy(collision.gameObject);
                    }
                    break;
            }
            // Runs in every branch, so a duplicate is also made a child until its deferred Destroy
            // removes it at frame end.
            collision.gameObject.transform.parent = transform;
        }
    }
}
