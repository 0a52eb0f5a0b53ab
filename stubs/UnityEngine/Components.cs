// Stand-in for the Unity engine, written here: sprites, circle colliders, audio state (no sound
// device here) and the animator's end-of-clip event.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Sprite : Object
    {
    }

    public class SpriteRenderer : Component
    {
        public bool enabled = true;
        public Sprite sprite;
        public Color color = new Color(1f, 1f, 1f, 1f);
        public bool flipX;
        public bool flipY;
        public int sortingOrder;
    }

    /// <summary>A circle of the given radius around the object's world position.</summary>
    public class Collider2D : Behaviour
    {
        public float radius = 0.5f;
    }

    public class AudioClip : Object
    {
    }

    /// <summary>Keeps what would be heard: the clip, whether it plays, its volume and the one-shots.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1f;

        public bool isPlaying { get; private set; }

        public List<AudioClip> PlayedOneShots { get; } = new List<AudioClip>();

        public void Play() => isPlaying = true;

        public void Stop() => isPlaying = false;

        public void PlayOneShot(AudioClip clip) => PlayedOneShots.Add(clip);
    }

    /// <summary>Plays one clip: once clipLength seconds of game time have passed it calls eventName on its object.</summary>
    public class Animator : Behaviour
    {
        public float clipLength;
        public string eventName;

        private float _time;
        private bool _fired;

        private void Update()
        {
            _time += Time.deltaTime;
            if (_fired || _time < clipLength) return;
            _fired = true;
            foreach (var behaviour in gameObject.components.OfType<MonoBehaviour>().ToArray())
                Driver.Send(behaviour, eventName);
        }
    }
}
