// Stand-in for the Unity engine: the math, input, components and UI that the scripts use. Components hold what is set on them.
using System;

namespace UnityEngine {
    public struct Vector3 {
        public float x, y, z;

        public Vector3(float x, float y, float z = 0) {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 right => new Vector3(1, 0);
        public static Vector3 forward => new Vector3(0, 0, 1);

        public void Normalize() {
            float length = (float)Math.Sqrt(x * x + y * y + z * z);
            this = length > 1e-5f ? this * (1 / length) : new Vector3();
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    }

    public struct Vector2 {
        public float x, y;

        public Vector2(float x, float y) {
            this.x = x;
            this.y = y;
        }

        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    /// <summary>Rotations about z are enough for this 2D game: the quaternion keeps only that angle.</summary>
    public struct Quaternion {
        float angle;

        public static Quaternion identity => new Quaternion();
        public static Quaternion Euler(float x, float y, float z) => new Quaternion { angle = z };
        public static Quaternion Euler(Vector3 euler) => Euler(euler.x, euler.y, euler.z);
        public static Quaternion AngleAxis(float angle, Vector3 axis) => Euler(0, 0, angle * axis.z);
        public Vector3 eulerAngles => new Vector3(0, 0, (angle % 360 + 360) % 360);

        public static Vector3 operator *(Quaternion rotation, Vector3 point) {
            double radians = rotation.angle * Math.PI / 180;
            return new Vector3((float)(point.x * Math.Cos(radians) - point.y * Math.Sin(radians)),
                (float)(point.x * Math.Sin(radians) + point.y * Math.Cos(radians)), point.z);
        }
    }

    public static class Mathf {
        public const float Rad2Deg = (float)(180 / Math.PI);
        public static float Atan2(float y, float x) => (float)Math.Atan2(y, x);
        public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
        public static float Abs(float f) => Math.Abs(f);
        public static float Round(float f) => (float)Math.Round(f);
    }

    public static class Random {
        static readonly System.Random random = new System.Random();
        /// <summary>
        /// NextDouble stays below 1, so this never returns maxInclusive, whereas Unity's float
        /// Range can return it.
        /// </summary>
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (float)random.NextDouble() * (maxInclusive - minInclusive);
        public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
    }

    public struct Color {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1) {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color red => new Color(1, 0, 0);
        public static Color green => new Color(0, 1, 0);
        public static Color blue => new Color(0, 0, 1);
        public static Color cyan => new Color(0, 1, 1);
        public static Color yellow => new Color(1, 0.92f, 0.016f);
        public override string ToString() => $"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})";
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    /// <summary>The host sets the touches of each frame; there is no mouse.</summary>
    public static class Input {
        public static Touch[] touches = new Touch[0];
        public static int touchCount => touches.Length;
        public static Touch GetTouch(int index) => touches[index];
        public static bool GetMouseButtonDown(int button) => false;
    }

    public static class Screen {
        /// <summary>
        /// The height is fixed at 1080 in this stub, while Unity returns the current window height
        /// in pixels.
        /// </summary>
        public static int height => 1080;
    }

    public class Camera {
        /// <summary>
        /// This is always the same object, whereas Unity returns the first enabled camera tagged
        /// MainCamera, or null when there is none.
        /// </summary>
        public static Camera main { get; } = new Camera();

        /// <summary>An orthographic camera at z -10 that shows 10 units of height on a 1920 x 1080 screen.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position) {
            float pixelsPerUnit = Screen.height / 10f;
            return new Vector3((position.x - 960) / pixelsPerUnit, (position.y - Screen.height / 2f) / pixelsPerUnit, position.z - 10);
        }
    }

    public class Collision2D {
        public GameObject gameObject { get; set; }
    }

    public class Collider2D : Behaviour {
        public bool isTrigger;
    }

    public class BoxCollider2D : Collider2D { }

    public class CircleCollider2D : Collider2D { }

    public class Rigidbody2D : Component {
        public Vector2 velocity;
        public float mass = 1;
        public bool isKinematic;
    }

    public class AudioClip : Object {
        public float length;
    }

    public class AudioSource : Behaviour {
        public AudioClip clip;
        public float pitch = 1;
        public float volume = 1;
        /// <summary>
        /// Play makes no sound in this stub. PlayClipAtPoint also creates none of the temporary
        /// objects that Unity's version does.
        /// </summary>
        public void Play() { }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
    }

    public class Animator : Behaviour {
        /// <summary>
        /// The call sets no trigger and starts no transition in this stub, unlike Unity's Animator.
        /// </summary>
        public void SetTrigger(string name) { }
    }

    public class ParticleSystem : Component {
        public void Play() { }
    }

    public class SpriteRenderer : Component {
        public bool enabled = true;
    }

    public class LineRenderer : Component {
        public bool enabled = true;
        public float startWidth, endWidth;
        public Color startColor, endColor;
        public int positionCount;
        public void SetPosition(int index, Vector3 position) { }
    }
}

namespace UnityEngine.UI {
    public class Text : Behaviour {
        public string text = "";
    }

    public class Button : Behaviour {
        public bool interactable = true;
    }

    public class Slider : Behaviour {
        public float value;
        public float maxValue = 1;
    }

    public class Image : Behaviour {
        public Color color = new Color(1, 1, 1);
    }
}
