/*
 * Ending screen that fades in and starts the ending music. After a click while the fade panel
 * reports waiting, it fades out the music and the screen, plays a tap sound and loads TitleScene
 * once the fade completes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class EndingManager : MonoBehaviour {

    // フェード時間
    private static readonly float FadeSpeed = 0.2f;

    [SerializeField]
    private GameObject _fadePanel;

    public void Start() {
        // フェードイン
        _fadePanel.GetComponent<FadePanelController>().FadeIn(FadeSpeed, null);

        AudioManager.Instance.Play(AudioManager.Bgms.Ending);
    }

    public void Update() {
        if (_fadePanel.GetComponent<FadePanelController>().IsWait() && Input.GetMouseButtonDown(0)) {
            AudioManager.Instance.FadeOut();
            AudioManager.Instance.PlaySoundEffect(AudioManager.SoundEffect.Tap);
            // フェードアウトしてタイトルに戻る
            _fadePanel.GetComponent<FadePanelController>().FadeOut(FadeSpeed, () => {
                SceneManager.LoadScene("TitleScene");
            });
        }
    }

}
