// Stand-in for the RT-Voice speech engine (Crosstales.RTVoice): nothing is heard. An audible line
// prints "[voice] <text>"; after a time worked out from its length, the rate and the source's
// pitch, on the engine's unscaled clock, OnSpeakComplete is raised.
using System.Collections.Generic;
using UnityEngine;

namespace Crosstales.RTVoice.Model
{
    public class Voice
    {
        public string Name, Culture;
    }

    public class Wrapper
    {
        public string Uid, Text;
        public Voice Voice;
        public AudioSource Source;
    }
}

namespace Crosstales.RTVoice
{
    using Crosstales.RTVoice.Model;

    public static class Speaker
    {
        public delegate void SpeakComplete(Wrapper wrapper);

        public static event SpeakComplete OnSpeakComplete;

        /// <summary>Seconds per character at rate and pitch 1, and the pause around a line.</summary>
        const float SecondsPerCharacter = 0.06f, LineSeconds = 0.3f;

        static readonly List<(Wrapper wrapper, double end)> pending = new List<(Wrapper, double)>();
        static int uid;

        static Speaker()
        {
            Engine.Ticking += Tick;
            Engine.Resetting += () =>
            {
                pending.Clear();
                OnSpeakComplete = null;
            };
        }

        public static Voice VoiceForCulture(string culture) => new Voice { Name = "Voice-" + culture, Culture = culture };

        public static string Speak(string text, AudioSource source = null, Voice voice = null, bool speakImmediately = true,
            float rate = 1f, float pitch = 1f, float volume = 1f, string outputFile = "", bool forceSSML = true)
        {
            var wrapper = new Wrapper { Uid = "speech-" + ++uid, Text = text, Voice = voice, Source = source };
            if (volume > 0 && AudioListener.volume > 0 && (source == null || source.volume > 0))
                Engine.Out.WriteLine("[voice] " + text);
            float sourcePitch = source == null ? 1 : source.pitch;
            float seconds = (LineSeconds + SecondsPerCharacter * (text ?? "").Length) / (rate * sourcePitch);
            pending.Add((wrapper, Time.unscaledTime + seconds));
            return wrapper.Uid;
        }

        /// <summary>Drops what is pending, without the completion event.</summary>
        public static void Silence() => pending.Clear();

        static void Tick()
        {
            foreach (var line in pending.ToArray())
                if (Time.unscaledTime >= line.end && pending.Remove(line))
                    foreach (SpeakComplete handler in OnSpeakComplete?.GetInvocationList() ?? new System.Delegate[0])
                        try
                        {
                            handler(line.wrapper);
                        }
                        catch (System.Exception e)
                        {
                            Engine.Report(e);
                        }
        }
    }
}
