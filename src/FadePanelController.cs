/*
 * Fades an Image's alpha down to 0 or up to 1 at a given rate per second, then runs an optional
 * callback. The panel starts fully opaque. FadeIn and FadeOut are accepted only while it is idle.
 * The callback runs on the frame after the fade ends, before the panel returns to idle.
 */
using UnityEngine;
using UnityEngine.UI;

public class FadePanelController : MonoBehaviour
{
    public delegate void FadeFinish();

    private enum Status
    {
        Wait,
        FadeIn,
        FadeOut,
        FadeFinish
    }

    private Status _status;

    private Image _image;

    private float _fadeSpeed;

    private FadeFinish _fadeFinish;

    public void Start()
    {
        _image = GetComponent<Image>();
        var color = _image.color;
        _image.color = new Color(color.r, color.g, color.b, 1f);
    }

    public void Update()
    {
        switch (_status)
        {
            case Status.FadeIn:
                var colorIn = _image.color;
                var alphaIn = colorIn.a - _fadeSpeed * Time.deltaTime;
                // The end test reads the alpha from before this frame's step, so the last step may
                // dip below 0 for one frame before it is set to exactly 0; FadeOut mirrors this at
                // 1.
                if (colorIn.a <= 0f)
                {
                    alphaIn = 0f;
                    _status = Status.FadeFinish;
                }

                _image.color = new Color(colorIn.r, colorIn.g, colorIn.b, alphaIn);
                break;

            case Status.FadeOut:
                var colorOut = _image.color;
                var alphaOut = colorOut.a + _fadeSpeed * Time.deltaTime;
                if (colorOut.a >= 1f)
                {
                    alphaOut = 1f;
                    _status = Status.FadeFinish;
                }

                _image.color = new Color(colorOut.r, colorOut.g, colorOut.b, alphaOut);
                break;

            case Status.FadeFinish:
                // The status is still FadeFinish here, so any FadeIn or FadeOut started from
                // inside the callback is ignored.
                if (_fadeFinish != null) _fadeFinish();
                _status = Status.Wait;
                break;
        }
    }

    public bool IsWait()
    {
        if (_status == Status.Wait) return true;

        return false;
    }

    public void FadeIn(float fadeSpeed, FadeFinish fadeFinish)
    {
        if (_status == Status.Wait)
        {
            _fadeSpeed = fadeSpeed;
            _fadeFinish = fadeFinish;
            _status = Status.FadeIn;
        }
    }

    public void FadeOut(float fadeSpeed, FadeFinish fadeFinish)
    {
        if (_status == Status.Wait)
        {
            _fadeSpeed = fadeSpeed;
            _fadeFinish = fadeFinish;
            _status = Status.FadeOut;
        }
    }
}
