// Stand-in for UnityEngine's audio (AudioClip, AudioSource, AudioLowPassFilter): nothing is heard. A source keeps its
// settings and tracks playback on simulated unscaled time (a clip that does not loop stops after its length divided by
// the pitch at Play); PlayOneShot logs the clip's name.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }

        /// <summary>A clip of lengthSamples samples per channel at frequency Hz (no sample data is kept).</summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
            => new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    public class AudioListener : Behaviour { }

    public class AudioSource : Behaviour
    {
        [SerializeField] AudioClip m_Clip;
        [SerializeField] float m_Volume = 1f, m_Pitch = 1f;
        public bool loop, playOnAwake = true;
        bool playing;
        float endsAt;

        /// <summary>Setting another clip stops playback.</summary>
        public AudioClip clip { get => m_Clip; set { if (m_Clip != value) playing = false; m_Clip = value; } }
        public float volume { get => m_Volume; set => m_Volume = Mathf.Clamp01(value); }
        public float pitch { get => m_Pitch; set => m_Pitch = value; }
        public bool isPlaying => playing && clip != null && (loop || Time.realtimeSinceStartup < endsAt);

        public void Play()
        {
            if (clip == null) return;
            playing = true;
            endsAt = Time.realtimeSinceStartup + (pitch > 0 ? clip.length / pitch : float.PositiveInfinity);
        }

        public void Stop() => playing = false;

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            if (clip == null) { Debug.LogError("PlayOneShot was called with a null AudioClip."); return; }
            Debug.Log("PlayOneShot " + clip.name + " (volume " + volume * volumeScale + ")");
        }
    }

    public class AudioLowPassFilter : Behaviour { }
}
