// Stand-in for the Unity engine: camera, lights, particles, animator, application, quality,
// debug log, languages and the inspector attributes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        public int cullingMask = -1;
        public bool allowDynamicResolution;

        /// <summary>The enabled camera tagged MainCamera.</summary>
        public static Camera main => Engine.FindAll<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));
    }

    public class Light : Behaviour
    {
        public Color color = Color.white;
    }

    public class Material : Object { }

    public static class RenderSettings
    {
        public static Material skybox;
    }

    public class Animator : Behaviour
    {
        public readonly List<string> triggers = new List<string>();

        /// <summary>
        /// Names are only recorded in order. No state machine runs and no trigger is ever reset,
        /// unlike Unity's Animator.
        /// </summary>
        public void SetTrigger(string name) => triggers.Add(name);
    }

    public class AnimationCurve
    {
        public readonly List<(float time, float value)> keys = new List<(float, float)>();

        public int AddKey(float time, float value)
        {
            keys.Add((time, value));
            return keys.Count - 1;
        }
    }

    /// <summary>Particle systems draw nothing; the modules write through to the system.</summary>
    public class ParticleSystem : Component
    {
        float startSpeedValue = 5, simulationSpeedValue = 1;
        MinMaxCurve orbitalYValue;

        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;

        public MainModule main => new MainModule(this);

        public VelocityOverLifetimeModule velocityOverLifetime => new VelocityOverLifetimeModule(this);

        public struct MinMaxCurve
        {
            public float constant, curveMultiplier;
            public AnimationCurve curve;

            public MinMaxCurve(float constant)
            {
                this.constant = constant;
                curveMultiplier = 0;
                curve = null;
            }

            public MinMaxCurve(float multiplier, AnimationCurve curve)
            {
                constant = 0;
                curveMultiplier = multiplier;
                this.curve = curve;
            }

            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        public struct MainModule
        {
            readonly ParticleSystem system;

            internal MainModule(ParticleSystem system)
            {
                this.system = system;
            }

            /// <summary>
            /// Only the constant is stored. A curve assigned here reads back as a constant of 0,
            /// whereas Unity keeps the curve.
            /// </summary>
            public MinMaxCurve startSpeed { get => system.startSpeedValue; set => system.startSpeedValue = value.constant; }
            public float simulationSpeed { get => system.simulationSpeedValue; set => system.simulationSpeedValue = value; }
        }

        public struct VelocityOverLifetimeModule
        {
            readonly ParticleSystem system;

            internal VelocityOverLifetimeModule(ParticleSystem system)
            {
                this.system = system;
            }

            public MinMaxCurve orbitalY { get => system.orbitalYValue; set => system.orbitalYValue = value; }
        }
    }

    public static class Application
    {
        public static int targetFrameRate = -1;

        public static string persistentDataPath => Engine.DataPath;

        /// <summary>The player quits at the end of the frame.</summary>
        public static void Quit() => Engine.quitRequested = true;
    }

    public static class QualitySettings
    {
        internal static int level = 5;

        public static int GetQualityLevel() => level;

        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) => level = Math.Clamp(index, 0, 5);

        public static void DecreaseLevel(bool applyExpensiveChanges = false) => level = Math.Max(0, level - 1);
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.Log.WriteLine(message);

        /// <summary>
        /// Warnings go to the same writer as Log, so they can't be told apart from plain messages,
        /// as Unity's warning log type can be.
        /// </summary>
        public static void LogWarning(object message) => Engine.Log.WriteLine(message);

        public static void LogError(object message) => Engine.Error.WriteLine(message);
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English,
        Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian,
        Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian,
        Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, Unknown
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        /// <summary>
        /// The text is dropped, unlike Unity's attribute, which keeps it in a public header field.
        /// </summary>
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip) { }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public readonly Type m_Type0;

        public RequireComponent(Type requiredComponent)
        {
            m_Type0 = requiredComponent;
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName, menuName;
    }
}
