using UnityEngine;

/// <summary>
/// Plays sound effects and music by name or number; the first instance is kept across scene loads
/// and a later one removes itself, so every scene can hold one.
/// </summary>
public class AudioManager : MonoBehaviour
{
    public enum SoundEffect
    {
        Go,
        Explosion,
        GroundExplosion,
        Shot,
        PowerUp,
        Tap,
        Select
    }

    /// <summary>
    /// Music clip numbers; the stage and boss tracks are chosen by number from the stages.
    /// </summary>
    public enum Bgms
    {
        Ending
    }

    /// <summary>
    /// Volume lost per second while the music fades out.
    /// </summary>
    private static readonly float FadeOutSpeed = 0.5f;

    private static AudioManager _instance;

    [SerializeField]
    private AudioSource _musicSource = default;
    [SerializeField]
    private AudioSource _soundEffectSource = default;
    [SerializeField]
    private AudioClip[] _musicClips = default;
    /// <summary>
    /// Indexed by the SoundEffect value.
    /// </summary>
    [SerializeField]
    private AudioClip[] _soundEffectClips = default;

    private bool _fadeOut;

    public static AudioManager Instance => _instance;

    public void Awake()
    {
        if (_instance != null)
        {
            Destroy(gameObject);
            return;
        }
        _instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void Update()
    {
        if (!_fadeOut) return;

        _musicSource.volume -= FadeOutSpeed * Time.deltaTime;
        if (_musicSource.volume <= 0f)
        {
            _musicSource.Stop();
            _fadeOut = false;
        }
    }

    public void PlaySoundEffect(SoundEffect soundEffect)
    {
        _soundEffectSource.PlayOneShot(_soundEffectClips[(int)soundEffect]);
    }

    public void Play(Bgms bgm)
    {
        Play((int)bgm);
    }

    /// <summary>
    /// Plays music clip musicNo looped at full volume; a clip already playing un-faded goes on.
    /// </summary>
    public void Play(int musicNo)
    {
        if (_musicSource.isPlaying && !_fadeOut && _musicSource.clip == _musicClips[musicNo]) return;

        _fadeOut = false;
        _musicSource.clip = _musicClips[musicNo];
        _musicSource.loop = true;
        _musicSource.volume = 1f;
        _musicSource.Play();
    }

    public void FadeOut()
    {
        if (_musicSource.isPlaying) _fadeOut = true;
    }
}
