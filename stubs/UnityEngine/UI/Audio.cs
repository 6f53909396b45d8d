// Stand-in for UnityEngine's audio (AudioClip, AudioListener, AudioSource, AudioLowPassFilter): nothing is heard. A
// source keeps its settings and whether it plays: clips are blank placeholders with no samples, so only a looping clip
// goes on playing after Play. PlayOneShot logs the clip's name.
namespace UnityEngine
{
    public class AudioClip : Object { }

    public class AudioListener : Behaviour { }

    public class AudioSource : Behaviour
    {
        [SerializeField] AudioClip m_Clip;
        [SerializeField] float m_Volume = 1f, m_Pitch = 1f;
        public bool loop;
        bool playing;

        /// <summary>Setting another clip stops playback.</summary>
        public AudioClip clip { get => m_Clip; set { if (m_Clip != value) playing = false; m_Clip = value; } }
        public float volume { get => m_Volume; set => m_Volume = Mathf.Clamp01(value); }
        public float pitch { get => m_Pitch; set => m_Pitch = value; }
        public bool isPlaying => playing && clip != null && loop;
        public void Play() { if (clip != null) playing = true; }

        public void Stop() => playing = false;

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            if (clip == null) { Debug.LogError("PlayOneShot was called with a null AudioClip."); return; }
            Debug.Log("PlayOneShot " + clip.name + " (volume " + volume * volumeScale + ")");
        }
    }

    public class AudioLowPassFilter : Behaviour { }
}
