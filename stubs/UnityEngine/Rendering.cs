// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI, UnityEngine.Audio), which cannot run
// here: sprites, texts, images, particles and sound that keep their state and draw nothing; sound
// records what played and which mixer snapshot is on.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
    }

    public class TextMesh : Component
    {
        public string text = "";
    }

    /// <summary>Plays for a short while of scaled time.</summary>
    public class ParticleSystem : Component
    {
        private const float Duration = 0.5f;
        private float playingUntil = -1f;

        public bool isPlaying => Time.time < playingUntil;

        public void Play() => playingUntil = Time.time + Duration;
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    public class AudioSource : Component
    {
        public AudioClip clip;

        /// <summary>Every clip this source played, in order; the tests read it.</summary>
        internal readonly List<AudioClip> played = new List<AudioClip>();

        public void Play() => played.Add(clip);
        public void PlayOneShot(AudioClip oneShot) => played.Add(oneShot);
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerSnapshot : Object
    {
        /// <summary>The snapshot the mixer is on now.</summary>
        internal static AudioMixerSnapshot current;

        public AudioMixerSnapshot(string name) { this.name = name; }

        public void TransitionTo(float timeToReach) => current = this;
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Component
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public class Text : Graphic
    {
        public string text = "";
    }
}
