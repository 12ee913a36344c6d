// Stand-in for the Unity engine: clips, sources, the listener and the audio mixer. Nothing is
// heard: an audible start prints "[sound] <clip name>".
using System;
using System.Linq;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
            => new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    public class AudioListener : Behaviour
    {
        public static float volume = 1;
    }

    /// <summary>Plays on the unscaled clock: isPlaying until the clip's length has passed.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1, pitch = 1, spatialBlend, minDistance = 1, maxDistance = 500, dopplerLevel = 1;
        public bool loop, playOnAwake = true;
        public Audio.AudioMixerGroup outputAudioMixerGroup;
        bool playing, paused;
        double end, oneShotEnd, remaining;

        public bool isPlaying => !paused && (playing && (loop || Engine.unscaledTime < end) || Engine.unscaledTime < oneShotEnd);

        internal override void EngineEnable()
        {
            if (playOnAwake && !(clip is null))
                Play();
        }

        public void Play()
        {
            if (clip is null)
                return;
            playing = true;
            paused = false;
            // The end time ignores pitch, unlike Unity, where pitch changes playback speed and so
            // how long the clip plays.
            end = Engine.unscaledTime + clip.length;
            Sound(clip, volume);
        }

        public void PlayOneShot(AudioClip oneShot, float volumeScale = 1)
        {
            if (oneShot is null)
                return;
            oneShotEnd = Math.Max(oneShotEnd, Engine.unscaledTime + oneShot.length);
            Sound(oneShot, volume * volumeScale);
        }

        public void Stop()
        {
            playing = paused = false;
            oneShotEnd = 0;
        }

        public void Pause()
        {
            if (paused)
                return;
            paused = true;
            remaining = end - Engine.unscaledTime;
        }

        public void UnPause()
        {
            if (!paused)
                return;
            paused = false;
            end = Engine.unscaledTime + remaining;
        }

        static void Sound(AudioClip played, float level)
        {
            if (AudioListener.volume > 0 && level > 0)
                Engine.Out.WriteLine("[sound] " + played.name);
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object
    {
        public AudioMixer audioMixer { get; internal set; }
    }

    public class AudioMixer : Object
    {
        readonly AudioMixerGroup[] groups;

        public AudioMixer(params string[] groupNames)
        {
            groups = groupNames.Select(n => new AudioMixerGroup { name = n, audioMixer = this }).ToArray();
        }

        public AudioMixerGroup[] FindMatchingGroups(string subPath) => groups.Where(g => g.name.Contains(subPath)).ToArray();
    }

    public class AudioMixerSnapshot : Object
    {
        /// <summary>
        /// Does nothing in this stub; Unity blends the mixer toward this snapshot over timeToReach
        /// seconds.
        /// </summary>
        public void TransitionTo(float timeToReach) { }
    }
}
