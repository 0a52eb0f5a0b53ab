/*
 * Runs the difficulty and stage selection screen. Start loads the high score and highest cleared
 * stage for each difficulty from PlayerPrefs, shows the current choice and fades in. UI buttons
 * call SelectDifficulty, SelectStage and StartGame, which act only while the fade panel reports
 * IsWait. StartGame fades out and then loads GameScene. The choice is kept in static fields, so it
 * survives the scene change and is read through SelectedDifficulty and SelectedStage.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SelectManager : MonoBehaviour
{
    private static readonly float FadeSpeed = 1f;

    [SerializeField]
    private GameObject _fadePanel = default;

    [SerializeField]
    private Text _textHighScore = default;

    [SerializeField]
    private Text _textEasy = default;
    [SerializeField]
    private Text _textNormal = default;
    [SerializeField]
    private Text _textHard = default;

    [SerializeField]
    private GameObject _itemSlantShotFront = default;
    [SerializeField]
    private GameObject _itemSlantShotBack = default;

    /// <summary>
    /// Each label's text must be its stage number, because ShowClearStages parses it with
    /// int.Parse.
    /// </summary>
    [SerializeField]
    private Text[] _textStages = default;
    /// <summary>
    /// Indexed by (int)Difficulty.
    /// </summary>
    private int[] _scores;
    /// <summary>
    /// Highest selectable stage for each difficulty; the default of 1 keeps stage 1 open on a fresh
    /// install.
    /// </summary>
    private int[] _clearStages;

    public enum Difficulty
    {
        Easy, Normal, Hard
    }
    public static Difficulty SelectedDifficulty { get { return _selectedDifficulty; } }
    /// <summary>
    /// Static, so returning to this screen shows the last choice.
    /// </summary>
    private static Difficulty _selectedDifficulty = Difficulty.Normal;
    public static int SelectedStage { get { return _selectedStage; } }
    private static int _selectedStage = 1;

    public void Start()
    {
        // Sized by the number of Difficulty members, three here.
        _scores = new int[System.Enum.GetValues(typeof(Difficulty)).Length];
        _scores[(int)Difficulty.Easy] = PlayerPrefs.GetInt(GameManager.PlayerPrefsKeyHighScoreEasy, 0);
        _scores[(int)Difficulty.Normal] = PlayerPrefs.GetInt(GameManager.PlayerPrefsKeyHighScoreNormal, 0);
        _scores[(int)Difficulty.Hard] = PlayerPrefs.GetInt(GameManager.PlayerPrefsKeyHighScoreHard, 0);
        _clearStages = new int[System.Enum.GetValues(typeof(Difficulty)).Length];
        _clearStages[(int)Difficulty.Easy] = PlayerPrefs.GetInt(GameManager.PlayerPrefsKeyClearStageEasy, 1);
        _clearStages[(int)Difficulty.Normal] = PlayerPrefs.GetInt(GameManager.PlayerPrefsKeyClearStageNormal, 1);
        _clearStages[(int)Difficulty.Hard] = PlayerPrefs.GetInt(GameManager.PlayerPrefsKeyClearStageHard, 1);

        ShowDifficulty(_selectedDifficulty);
        ShowClearStages(_selectedStage, _clearStages[(int)_selectedDifficulty]);

        _fadePanel.GetComponent<FadePanelController>().FadeIn(FadeSpeed, null);
    }

    public void Update()
    { }

    public void SelectDifficulty(int difficultyValue)
    {
        var fadePanelController = _fadePanel.GetComponent<FadePanelController>();
        // Input is ignored while a fade is running.
        if (fadePanelController.IsWait())
        {
            // The int comes straight from the UI and is cast without range checking.
            var difficulty = (Difficulty)difficultyValue;
            if (difficulty != _selectedDifficulty)
            {
                AudioManager.Instance.PlaySoundEffect(AudioManager.SoundEffect.Select);
                _selectedDifficulty = difficulty;
                ShowDifficulty(_selectedDifficulty);
                // Switching difficulty resets the stage to 1, since the new difficulty may have
                // fewer stages cleared.
                _selectedStage = 1;
                ShowClearStages(_selectedStage, _clearStages[(int)_selectedDifficulty]);
            }
        }
    }

    public void SelectStage(int stage)
    {
        var fadePanelController = _fadePanel.GetComponent<FadePanelController>();
        if (fadePanelController.IsWait())
        {
            // Only stages up to the cleared count can be chosen. Example: with clear stage 3,
            // stages 1 to 3 are accepted and 4 is ignored.
            if (stage != _selectedStage
                && stage <= _clearStages[(int)_selectedDifficulty]
                )
            {
                AudioManager.Instance.PlaySoundEffect(AudioManager.SoundEffect.Select);
                _selectedStage = stage;
                ShowClearStages(_selectedStage, _clearStages[(int)_selectedDifficulty]);
            }
        }
    }

    public void StartGame()
    {
        var fadePanelController = _fadePanel.GetComponent<FadePanelController>();
        if (fadePanelController.IsWait())
        {
            AudioManager.Instance.PlaySoundEffect(AudioManager.SoundEffect.Tap);
            // The scene loads from the fade-out callback, so it happens only after the fade ends.
            _fadePanel.GetComponent<FadePanelController>().FadeOut(FadeSpeed, () =>
            {
                SceneManager.LoadScene("GameScene");
            });
        }
    }

    private void ShowDifficulty(Difficulty difficulty)
    {
        // D8 pads to eight digits; for example, 1234 shows as 00001234.
        _textHighScore.text = string.Format("{0:D8}", _scores[(int)difficulty]);
        // The chosen difficulty gets the light highlight colour and the others get the normal
        // blue. The two slant-shot images show both on Easy, the back one only on Normal, and
        // neither on Hard.
        switch (difficulty)
        {
            case Difficulty.Easy:
                _textEasy.color = new Color32(233, 216, 161, 255);
                _textNormal.color = new Color32(106, 90, 254, 255);
                _textHard.color = new Color32(106, 90, 254, 255);
                _itemSlantShotFront.SetActive(true);
                _itemSlantShotBack.SetActive(true);
                break;
            case Difficulty.Normal:
                _textEasy.color = new Color32(106, 90, 254, 255);
                _textNormal.color = new Color32(233, 216, 161, 255);
                _textHard.color = new Color32(106, 90, 254, 255);
                _itemSlantShotFront.SetActive(false);
                _itemSlantShotBack.SetActive(true);
                break;
            case Difficulty.Hard:
                _textEasy.color = new Color32(106, 90, 254, 255);
                _textNormal.color = new Color32(106, 90, 254, 255);
                _textHard.color = new Color32(233, 216, 161, 255);
                _itemSlantShotFront.SetActive(false);
                _itemSlantShotBack.SetActive(false);
                break;
        }
    }

    /// <summary>
    /// Colours each stage label: the selected stage is highlighted, stages up to clearStage use the
    /// normal colour, and higher ones are dimmed. Example: selected 2 and clear 3 highlight "2",
    /// leave "1" and "3" normal, and dim "4" and above.
    /// </summary>
    private void ShowClearStages(int selectedStage, int clearStage)
    {
        foreach (Text textStage in _textStages)
        {
            if (selectedStage == int.Parse(textStage.text))
            {
                textStage.color = new Color32(233, 216, 161, 255);
            }
            else if (clearStage >= int.Parse(textStage.text))
            {
                textStage.color = new Color32(106, 90, 254, 255);
            }
            else
            {
                textStage.color = new Color32(60, 54, 109, 255);
            }
        }
    }
}
