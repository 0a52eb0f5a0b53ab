/*
 * Runs the title screen. It hides the logo in Awake, shows it in Start and fades the screen in. UI
 * handlers then play a tap sound and either fade out to the select scene or show or hide the
 * credit panel. Another handler opens a URL.
 */
using UnityEngine;

// UI
using UnityEngine.UI;

using UnityEngine.SceneManagement;

public class TitleManager : MonoBehaviour {
    /// <summary>
    /// Used for both the fade-in and the fade-out.
    /// </summary>
    private static readonly float FadeSpeed = 1.0f;

    [SerializeField]
    private GameObject _fadePanel;
    [SerializeField]
    private GameObject _logo;
    [SerializeField]
    private GameObject _creditPanel;

	public void Awake()
	{
        _logo.SetActive(false);
    }

    public void Start() {

        _logo.SetActive(true);

        // A null callback means nothing runs when the fade-in ends.
        _fadePanel.GetComponent<FadePanelController>().FadeIn(FadeSpeed, null);
    }

	public void Update()
	{
	}

    /// <summary>
    /// Taps only count while the fade panel reports IsWait, and are otherwise ignored with no
    /// sound. The scene loads in the fade-out callback, so it waits for the fade to finish.
    /// </summary>
    public void StartGame() {
        // フェード中（フェード待機中）
        if (_fadePanel.GetComponent<FadePanelController>().IsWait()) {
            AudioManager.Instance.PlaySoundEffect(AudioManager.SoundEffect.Tap);
            _fadePanel.GetComponent<FadePanelController>().FadeOut(FadeSpeed, () => {
                SceneManager.LoadScene("SelectScene");
            });
        }
    }
    public void ShowCredit()
    {
        AudioManager.Instance.PlaySoundEffect(AudioManager.SoundEffect.Tap);
        _creditPanel.SetActive(true);
    }
    public void HideCredit()
    {
        AudioManager.Instance.PlaySoundEffect(AudioManager.SoundEffect.Tap);
        _creditPanel.SetActive(false);
    }
    public void OpenUrl(string url)
    {
        // The string passed in is opened as given.
        Application.OpenURL(url);
    }
}
