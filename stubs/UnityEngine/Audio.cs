// Stand-in for the Unity engine API (no sound output): clips and sources as plain data that the game's scripts and the host read back.
namespace UnityEngine
{
    // A blank placeholder for a sound: a name and a length in seconds.
    public class AudioClip : Object
    {
        public float length;

        public AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public float pitch = 1;
        public bool mute;
        // The last clip started by Play or PlayOneShot.
        public AudioClip lastPlayed;
        float endTime = -1;

        // True from Play until Stop or until the clip's length has passed.
        public bool isPlaying => Time.time < endTime;

        public void Play()
        {
            endTime = clip == null ? -1 : Time.time + clip.length;
            Record(clip);
        }

        public void Stop()
        {
            endTime = -1;
        }

        public void PlayOneShot(AudioClip clip, float volumeScale = 1)
        {
            Record(clip);
        }

        void Record(AudioClip played)
        {
            if (played != null)
            {
                lastPlayed = played;
            }
        }
    }

    public class AudioListener : Behaviour
    {
        public static float volume = 1;
    }
}
