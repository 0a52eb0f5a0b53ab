/*
 * Runs a play session through a per-frame state machine: Init leads to NextStage, which builds the
 * stage and its background, then StartGame shows the title for 5 seconds before Play. Other
 * objects reach it through Instance. ClearStage queues the next stage after 3 seconds,
 * DestroyPlayer costs a life, and the explosion methods also drop power-up items. High score and
 * stage progress are kept per difficulty in PlayerPrefs, and losing all lives freezes time until
 * Continue or ReturnTitle.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class GameManager : MonoBehaviour
{
    public static readonly string PlayerPrefsKeyHighScoreEasy = "HighScoreEasy";
    public static readonly string PlayerPrefsKeyHighScoreNormal = "HighScoreNormal";
    public static readonly string PlayerPrefsKeyHighScoreHard = "HighScoreHard";
    public static readonly string PlayerPrefsKeyClearStageEasy = "ClearStageEasy";
    public static readonly string PlayerPrefsKeyClearStageNormal = "ClearStageNormal";
    public static readonly string PlayerPrefsKeyClearStageHard = "ClearStageHard";

    /// <summary>
    /// Half-size of the play area; objects are tested against ±7 in x and ±7.5 in y.
    /// </summary>
    public static readonly float BorderX = 7f;
    public static readonly float BorderY = 7.5f;

    private static GameManager _instance;

    private enum Status
    {
        Init,
        WaitNextStage,
        NextStage,
        StartGame,
        Play,
        Pause,
        GameOver
    }

    /// <summary>
    /// Starts at Init, the first enum value; Pause has no case in Update.
    /// </summary>
    private Status _status;

    private static readonly float FadeSpeed = 1f;

    /// <summary>
    /// Both key arrays are indexed by (int)SelectManager.SelectedDifficulty, so each key's position
    /// is the difficulty value it serves.
    /// </summary>
    private static readonly string[] PlayerPrefsKeyHighScores =
    {
        PlayerPrefsKeyHighScoreEasy,
        PlayerPrefsKeyHighScoreNormal,
        PlayerPrefsKeyHighScoreHard
    };

    private static readonly string[] PlayerPrefsKeyClearStages =
    {
        PlayerPrefsKeyClearStageEasy,
        PlayerPrefsKeyClearStageNormal,
        PlayerPrefsKeyClearStageHard
    };

    /// <summary>
    /// Zero-based index of the next stage to build; after NextStage increments it, it equals the
    /// 1-based number of the stage being played.
    /// </summary>
    private int _stage;

    [SerializeField]
    private GameObject[] _stagePrefabs;
    [SerializeField]
    private GameObject[] _backPrefabs;
    [SerializeField]
    private GameObject _itemBoosterPrefab;
    [SerializeField]
    private GameObject _itemRapidFirePrefab;
    [SerializeField]
    private GameObject _itemSlantShotPrefab;
    [SerializeField]
    private GameObject _playerLeftPrefab;
    [SerializeField]
    private GameObject _explosionPrefab;
    [SerializeField]
    private GameObject _groundExplosionPrefab;

    [SerializeField]
    private GameObject _scoreText;
    [SerializeField]
    private GameObject _highScoreText;
    [SerializeField]
    private GameObject _stageText;
    [SerializeField]
    private GameObject _fpsText;
    [SerializeField]
    private GameObject _continuePanel;
    [SerializeField]
    private GameObject _fadePanel;

    private GameObject _player;
    private GameObject _skyManager;

    private GameObject[] _playerLefts;

    private int _players = 3;
    private int _score;
    private int _highScore;

    private int _groundEnemyDestroyCount;

    private float _delta;

    public static GameManager Instance => _instance;
    public GameObject Player => _player;
    public GameObject SkyManager => _skyManager;

    public void Awake()
    {
        // Set in Awake so other objects can already use Instance in their Start.
        _instance = this;
    }

    // Use this for initialization
    public void Start()
    {
        _player = GameObject.Find("Player");
        _skyManager = GameObject.Find("SkyManager");

        // There is one icon per spare life, so 2 icons for the starting 3 lives, placed 0.5 apart
        // from x = -3.65.
        _playerLefts = new GameObject[_players - 1];
        for (var i = 0; i < _playerLefts.Length; i++)
        {
            _playerLefts[i] = Instantiate(_playerLeftPrefab);
            _playerLefts[i].transform.position = new Vector3(-3.65f + i * 0.5f, -6.75f);
        }

        _highScore = PlayerPrefs.GetInt(PlayerPrefsKeyHighScores[(int)SelectManager.SelectedDifficulty], 0);
        _highScoreText.GetComponent<Text>().text = string.Format("{0:D8}", _highScore);

        // SelectedStage is treated as 1-based, so stage 1 gives index 0.
        _stage = SelectManager.SelectedStage - 1;

        _fadePanel.GetComponent<FadePanelController>().FadeIn(FadeSpeed, null);
    }

    // Update is called once per frame
    public void Update()
    {
        switch (_status)
        {
            case Status.Init:
                AudioManager.Instance.PlaySoundEffect(AudioManager.SoundEffect.Go);
                // Parks the player at y = -8, just under the bottom border but still inside
                // CheckLocalBorder's limit.
                _player.transform.position = new Vector3(0f, -BorderY - 0.5f, 0f);
                _status = Status.NextStage;
                break;
            case Status.WaitNextStage:
                WaitNextStage();
                break;
            case Status.NextStage:
                NextStage();
                break;
            case Status.StartGame:
                StartGame();
                break;
            // Nothing runs in Play or GameOver; only ClearStage, DestroyPlayer or Restart move the
            // state on.
            case Status.Play:
                break;
            case Status.GameOver:
                break;
        }
    }

    private void WaitNextStage()
    {
        _delta += Time.deltaTime;
        if (_delta > 3f)
        {
            _delta = 0f;
            _status = Status.NextStage;
        }
    }

    private void NextStage()
    {
        // There are eight stages (indices 0 to 7), and each background serves four of them:
        // indices 0-3 use background 0 and 4-7 use background 1.
        if (_stage < 8)
        {
            var stage = Instantiate(_stagePrefabs[_stage]);
            var back = Instantiate(_backPrefabs[_stage / 4]);
            back.transform.parent = stage.transform;

            // Saved before the increment, so entering the third stage (index 2) records stage 2.
            Save(_stage, _score, _highScore);

            _stage++;
            _stageText.GetComponent<Text>().text = string.Format("STAGE {0}", _stage);
            _stageText.SetActive(true);
            _status = Status.StartGame;
        }
        else
        {
            // Past index 7 the run is complete: progress is saved with stage 8, the screen fades
            // out, and EndingScene loads in the fade callback.
            Save(_stage, _score, _highScore);

            _fadePanel.GetComponent<FadePanelController>().FadeOut(FadeSpeed, () =>
            {
                SceneManager.LoadScene("EndingScene");
            });
            _status = Status.GameOver;
        }
    }

    private void StartGame()
    {
        _delta += Time.deltaTime;
        // The stage title stays up for 5 seconds of scaled time.
        if (_delta >= 5f)
        {
            _delta = 0f;
            _stageText.SetActive(false);
            _status = Status.Play;
        }
    }

    public void DestroyPlayer()
    {
        _players--;
        ShowPlayerLefts();
        if (_players <= 0)
        {
            // A timeScale of 0 stops everything driven by deltaTime, including this manager's
            // timers, until Restart or ReturnTitle sets it back to 1.
            Time.timeScale = 0f;
            _continuePanel.SetActive(true);

            _status = Status.GameOver;
        }
    }

    public void AddScore(int score)
    {
        _score += score;
        // The high score follows the live score, which is how Save later recognises a record by
        // score == highScore.
        if (_score > _highScore) _highScore = _score;

        _scoreText.GetComponent<Text>().text = string.Format("{0:D8}", _score);
        _highScoreText.GetComponent<Text>().text = string.Format("{0:D8}", _highScore);
    }

    public void CheckLocalBorder(Vector3 position, GameObject gameObject)
    {
        // The parameter gameObject hides this component's own object, so only the object passed in
        // is destroyed. The bottom limit is -8.
        if (position.x > BorderX || position.x < -BorderX || position.y > BorderY ||
            position.y < -BorderY - 0.5f) Destroy(gameObject);
    }

    public void ClearStage()
    {
        _status = Status.WaitNextStage;
    }

    public void InstantiateExplosion(Vector3 position, Transform parent)
    {
        GameObject explosion = Instantiate(_explosionPrefab);
        explosion.transform.position = position;
        explosion.transform.parent = parent;

        AudioManager.Instance.PlaySoundEffect(AudioManager.SoundEffect.Explosion);
    }

    public void InstantiateGroundExplosion(Vector3 position, Transform parent)
    {
        GameObject groundExplosion = Instantiate(_groundExplosionPrefab);
        groundExplosion.transform.position = position;
        groundExplosion.transform.parent = parent;

        AudioManager.Instance.PlaySoundEffect(AudioManager.SoundEffect.GroundExplosion);

        _groundEnemyDestroyCount++;
        // Every tenth ground kill (10th, 20th, ...) tries to drop an item at the kill position.
        if (_groundEnemyDestroyCount % 10 == 0) InstantiateItem(position);
    }

    /// <summary>
    /// Either path restarts: the ad callback restarts whatever the result, and with no ad ready,
    /// Restart runs at once.
    /// </summary>
    public void Continue()
    {
        ShowAd();
    }

    public void ReturnTitle()
    {
        // _stage was already incremented for the current stage, so this saves the same value
        // NextStage saved on entering it, e.g. 2 while playing stage 3.
        Save(_stage - 1, _score, _highScore);

        // timeScale is global, so it is reset here; otherwise the title scene would start frozen
        // after a game over.
        Time.timeScale = 1f;
        SceneManager.LoadScene("TitleScene");
    }

    /// <summary>
    /// Drops at most one kind of item, in priority order: booster, rapid fire, a back slant-shot
    /// pair (difficulty at or below Normal), then a front pair (Easy only). If a slant branch is
    /// chosen but the difficulty rules it out, nothing drops and later branches are not tried.
    /// </summary>
    private void InstantiateItem(Vector3 position)
    {
        var playerController = _player.GetComponent<PlayerController>();
        // Find checks only direct children of SkyManager, using the "(Clone)" name Instantiate
        // gives a copy.
        if (!playerController.ItemBooster && _skyManager.transform.Find("ItemBooster(Clone)") == null)
        {
            GameObject item = Instantiate(_itemBoosterPrefab);
            item.transform.position = position;
            item.transform.parent = _skyManager.transform;
        }
        else if (!playerController.ItemRapidFire && _skyManager.transform.Find("ItemRapidFire(Clone)") == null)
        {
            GameObject item = Instantiate(_itemRapidFirePrefab);
            item.transform.position = position;
            item.transform.parent = _skyManager.transform;
        }
        else if (!playerController.ItemSlantShotBackLeft || !playerController.ItemSlantShotBackRight)
        {
            if (SelectManager.SelectedDifficulty <= SelectManager.Difficulty.Normal)
            {
                GameObject item = Instantiate(_itemSlantShotPrefab);
                // The pair spawns 0.25 either side of the kill point, one set to the left
                // direction and one to the right.
                item.transform.position = new Vector3(position.x - 0.25f, position.y);
                item.transform.parent = _skyManager.transform;

                var itemSlantShot = item.GetComponent<ItemSlantShotController>();
                itemSlantShot.shotDirection = ItemSlantShotController.ShotDirection.BackLeft;

                item = Instantiate(_itemSlantShotPrefab);
                item.transform.position = new Vector3(position.x + 0.25f, position.y);
                item.transform.parent = _skyManager.transform;

                itemSlantShot = item.GetComponent<ItemSlantShotController>();
                itemSlantShot.shotDirection = ItemSlantShotController.ShotDirection.BackRight;
            }
        }
        else if (!playerController.ItemSlantShotFrontLeft || !playerController.ItemSlantShotFrontRight)
        {
            if (SelectManager.SelectedDifficulty == SelectManager.Difficulty.Easy)
            {
                GameObject item = Instantiate(_itemSlantShotPrefab);
                item.transform.position = new Vector3(position.x - 0.25f, position.y);
                item.transform.parent = _skyManager.transform;

                var itemSlantShot = item.GetComponent<ItemSlantShotController>();
                itemSlantShot.shotDirection = ItemSlantShotController.ShotDirection.FrontLeft;

                item = Instantiate(_itemSlantShotPrefab);
                item.transform.position = new Vector3(position.x + 0.25f, position.y);
                item.transform.parent = _skyManager.transform;

                itemSlantShot = item.GetComponent<ItemSlantShotController>();
                itemSlantShot.shotDirection = ItemSlantShotController.ShotDirection.FrontRight;
            }
        }
    }

    private void ShowPlayerLefts()
    {
        for (var i = 0; i < _playerLefts.Length; i++)
        {
            // Shows the first _players - 1 icons; for example, 2 lives shows icon 0 and hides icon
            // 1.
            if (i < _players - 1)
                _playerLefts[i].SetActive(true);
            else
                _playerLefts[i].SetActive(false);
        }
    }

    private void ShowAd()
    {
        if (Advertisement.IsReady())
        {
            var options = new ShowOptions { resultCallback = ResultAd };
            Advertisement.Show(options);
        }
        else
            Restart();
    }

    private void ResultAd(ShowResult showResult)
    {
        Restart();
    }

    /// <summary>
    /// Restores 3 lives and normal time but keeps score and stage, then returns to StartGame for
    /// another 5-second wait.
    /// </summary>
    private void Restart()
    {
        Time.timeScale = 1f;
        _players = 3;
        ShowPlayerLefts();

        _continuePanel.SetActive(false);

        _status = Status.StartGame;
    }

    private void Save(int stage, int score, int highScore)
    {
        // The stored stage defaults to 1 when nothing has been saved yet.
        var clearStage = PlayerPrefs.GetInt(PlayerPrefsKeyClearStages[(int)SelectManager.SelectedDifficulty], 1);

        // Writes only on improvement: the high score when this run's score equals it (including 0
        // == 0), and the stage when it beats the stored one. For example, a stored 3 against stage
        // 2 writes nothing.
        if (score == highScore || stage > clearStage)
        {
            if (score == highScore)
                PlayerPrefs.SetInt(PlayerPrefsKeyHighScores[(int)SelectManager.SelectedDifficulty], highScore);

            if (stage > clearStage)
                PlayerPrefs.SetInt(PlayerPrefsKeyClearStages[(int)SelectManager.SelectedDifficulty], stage);

            // PlayerPrefs.Save writes the changes to storage right away.
            PlayerPrefs.Save();
        }
    }
}
