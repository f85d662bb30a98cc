// Stand-in of the Unity engine: time, maths, input, bodies, sprites, audio, events and attributes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public static class Mathf
    {
        public const float Deg2Rad = MathF.PI / 180f;

        public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
        public static float Pow(float f, float p) => MathF.Pow(f, p);
        public static float Sin(float f) => MathF.Sin(f);
        public static float Cos(float f) => MathF.Cos(f);
        public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0f, 1f);

        public static float SmoothStep(float from, float to, float t)
        {
            t = Math.Clamp(t, 0f, 1f);
            return Lerp(from, to, t * t * (3f - 2f * t));
        }
    }

    public record struct Vector2(float x, float y)
    {
        public static Vector2 zero => default;
        /// <summary>
        /// Only an exact zero gives zero here; Unity also gives zero for magnitudes under 1e-5.
        /// </summary>
        public Vector2 normalized => this == zero ? zero : this * (1f / MathF.Sqrt(x * x + y * y));

        public static Vector2 operator *(Vector2 v, float f) => new Vector2(v.x * f, v.y * f);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y);
    }

    public record struct Vector3(float x, float y, float z = 0f)
    {
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator *(Vector3 v, float f) => new Vector3(v.x * f, v.y * f, v.z * f);
    }

    public enum KeyCode
    {
        Space
    }

    /// <summary>
    /// Reads the axes and the held buttons and keys that the host sets for each frame.
    /// </summary>
    public static class Input
    {
        public static readonly Dictionary<string, float> Axes = new();
        public static readonly HashSet<string> Held = new();
        static readonly HashSet<string> heldLastFrame = new();

        public static float GetAxisRaw(string axisName) => Axes.GetValueOrDefault(axisName);
        /// <summary>
        /// No smoothing: Unity eases GetAxis toward the raw value, while this returns the raw value
        /// at once.
        /// </summary>
        public static float GetAxis(string axisName) => GetAxisRaw(axisName);
        public static bool GetButton(string buttonName) => Held.Contains(buttonName);
        public static bool GetButtonDown(string buttonName) => Held.Contains(buttonName) && !heldLastFrame.Contains(buttonName);
        /// <summary>
        /// A key reads as the button named after it; Unity keeps keys and buttons apart.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) => GetButtonDown(key.ToString());

        internal static void EndFrame()
        {
            heldLastFrame.Clear();
            heldLastFrame.UnionWith(Held);
        }

        internal static void Clear()
        {
            Axes.Clear();
            Held.Clear();
            heldLastFrame.Clear();
        }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
    }

    public class Collider2D : Component
    {
    }

    public class Sprite : Object
    {
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public bool enabled = true;
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float time;
        public float volume = 1f;
        public bool isPlaying { get; internal set; }

        public void Play() => isPlaying = true;
    }

    public record WaitForSeconds(float seconds);

    public class WaitForEndOfFrame
    {
    }

    public class SerializeField : Attribute
    {
    }

    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }

    public class RequireComponent : Attribute
    {
        /// <summary>
        /// The type is ignored here, whereas Unity adds the required component along with the one
        /// that asks for it.
        /// </summary>
        public RequireComponent(Type requiredComponent)
        {
        }
    }
}

namespace UnityEngine.Events
{
    public class UnityEvent
    {
        event Action listeners;

        public void AddListener(Action call) => listeners += call;
        public void Invoke() => listeners?.Invoke();
    }
}
