// Stand-in for the engine's (Unity's) audio: clips read from WAV headers, sources that play for the
// clip's length (or loop), listeners and a mixer with groups and exposed parameters. There is no
// sound device: nothing is heard, but the state is real.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Audio;

namespace UnityEngine
{
    public enum AudioRolloffMode { Logarithmic, Linear, Custom }

    public class AudioClip : Object
    {
        public float length { get; private set; }
        public int frequency { get; private set; }
        public int channels { get; private set; }

        internal static AudioClip FromWav(byte[] aData, string aName)
        {
            var clip = new AudioClip { name = aName };
            int pos = 12, bytesPerSecond = 1;
            while (pos + 8 <= aData.Length)
            {
                string id = System.Text.Encoding.ASCII.GetString(aData, pos, 4);
                int size = BitConverter.ToInt32(aData, pos + 4);
                if (id == "fmt ")
                {
                    clip.channels = BitConverter.ToInt16(aData, pos + 10);
                    clip.frequency = BitConverter.ToInt32(aData, pos + 12);
                    bytesPerSecond = BitConverter.ToInt32(aData, pos + 16);
                }
                else if (id == "data") clip.length = (float)size / bytesPerSecond;
                pos += 8 + size + (size & 1);
            }
            return clip;
        }
    }

    public class AudioListener : Behaviour { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public AudioMixerGroup outputAudioMixerGroup { get; set; }
        /// <summary>
        /// Spatial blend, rolloff and maximum distance are only stored here; no sound is positioned
        /// or attenuated, as Unity would do.
        /// </summary>
        public float spatialBlend { get; set; }
        public AudioRolloffMode rolloffMode { get; set; }
        public float maxDistance { get; set; } = 500f;
        bool playing, paused;
        float played, lastTime;

        /// <summary>
        /// Progress follows Time.time, so a playing sound halts when the game clock stops, while
        /// Unity's audio keeps playing at a time scale of zero.
        /// </summary>
        float Played() { if (playing && !paused) { played += Time.time - lastTime; lastTime = Time.time; } return played; }

        public bool isPlaying { get { return playing && !paused && (loop || clip != null && Played() < clip.length); } }
        public void Play() { playing = true; paused = false; played = 0f; lastTime = Time.time; }
        public void Stop() { playing = false; paused = false; }
        public void Pause() { Played(); paused = true; }
        public void UnPause() { if (paused) { paused = false; lastTime = Time.time; } }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object
    {
        public AudioMixer audioMixer { get; internal set; }
        internal string path;
    }

    [Serializable]
    public class AudioMixerParameter
    {
        public string name;
        public float value;
    }

    /// <summary>Read from a JSON asset: the groups' paths and the exposed parameters.</summary>
    public class AudioMixer : Object
    {
        public List<string> groups = new List<string>();
        public List<AudioMixerParameter> exposed = new List<AudioMixerParameter>();
        List<AudioMixerGroup> made;

        public AudioMixerGroup[] FindMatchingGroups(string aSubPath)
        {
            made = made ?? groups.Select(p => new AudioMixerGroup { audioMixer = this, path = p, name = p.Split('/').Last() }).ToList();
            return made.Where(g => ("/" + g.path).Contains("/" + aSubPath)).ToArray();
        }

        public bool SetFloat(string aName, float aValue)
        {
            var p = exposed.FirstOrDefault(e => e.name == aName);
            if (p == null) return false;
            p.value = aValue;
            return true;
        }

        public bool GetFloat(string aName, out float aValue)
        {
            var p = exposed.FirstOrDefault(e => e.name == aName);
            aValue = p != null ? p.value : 0f;
            return p != null;
        }
    }
}
