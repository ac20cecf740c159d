// Stand-in for the Unity engine (not Unity's code): time, input, camera, animation, physics and
// audio, as far as src/ calls them. Nothing is drawn or heard: the start prints what they hold.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float timeScale { get; set; } = 1f;
    }

    public enum KeyCode
    {
        Escape,
        F1,
        F2,
        F3,
        H,
        P
    }

    public static class Input
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static readonly bool[] buttons = new bool[3];
        static readonly bool[] buttonsDown = new bool[3];

        public static Vector3 mousePosition { get; set; }

        public static float GetAxisRaw(string axisName)
        {
            return axes.TryGetValue(axisName, out float value) ? value : 0f;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return keysDown.Contains(key);
        }

        public static bool GetMouseButton(int button)
        {
            return buttons[button];
        }

        public static bool GetMouseButtonDown(int button)
        {
            return buttonsDown[button];
        }

        // What the start sets before a frame: a held axis, a key that goes down, a held button.
        public static void SetAxisRaw(string axisName, float value)
        {
            axes[axisName] = value;
        }

        public static void PressKey(KeyCode key)
        {
            keysDown.Add(key);
        }

        public static void SetMouseButton(int button, bool held)
        {
            buttonsDown[button] = held && !buttons[button];
            buttons[button] = held;
        }

        internal static void EndFrame()
        {
            keysDown.Clear();
            Array.Clear(buttonsDown);
        }

        internal static void Reset()
        {
            EndFrame();
            axes.Clear();
            Array.Clear(buttons);
            mousePosition = Vector3.zero;
        }
    }

    /// <summary>
    /// An orthographic camera: orthographicSize world units from the screen's centre to its top edge.
    /// </summary>
    public class Camera : Component
    {
        public float orthographicSize = 5f;
        public int pixelWidth = 1920;
        public int pixelHeight = 1080;

        public static Camera main => GameObject.FindWithTag("MainCamera")?.GetComponent<Camera>();

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 offset = position - transform.position;
            float pixelsPerUnit = pixelHeight / (2f * orthographicSize);
            return new Vector3(pixelWidth / 2f + offset.x * pixelsPerUnit, pixelHeight / 2f + offset.y * pixelsPerUnit, offset.z);
        }
    }

    public class Animator : Component
    {
        [SerializeField] Dictionary<string, string> events = new Dictionary<string, string>();
        public readonly List<string> triggers = new List<string>();

        /// <summary>
        /// Stands for the clip that a trigger starts calling an animation event on this object.
        /// </summary>
        public void AddEvent(string trigger, string functionName)
        {
            events[trigger] = functionName;
        }

        public void SetTrigger(string name)
        {
            triggers.Add(name);
            if (events.TryGetValue(name, out string functionName))
            {
                gameObject.SendMessage(functionName);
            }
        }

        public void SetFloat(string name, float value)
        {
            // The parameters only choose clips, and the stand-in plays no clip.
        }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public bool simulated = true;
    }

    public class SpriteRenderer : Component
    {
        public bool flipX;
        public Vector2 size = new Vector2(1, 1);

        public Bounds bounds => new Bounds(transform.position, new Vector3(size.x * Math.Abs(transform.localScale.x), size.y * Math.Abs(transform.localScale.y), 0));
    }

    public class Collider2D : Component
    {
    }

    public class PolygonCollider2D : Collider2D
    {
    }

    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public static class Physics2D
    {
        /// <summary>
        /// Colliders on a layer in the mask whose position lies within the radius; a collider whose
        /// Rigidbody2D is not simulated is left out.
        /// </summary>
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask)
        {
            return Object.FindObjectsOfType<Collider2D>()
                .Where(c => (layerMask & (1 << c.gameObject.layer)) != 0)
                .Where(c => Vector2.Distance(c.transform.position, point) <= radius)
                .Where(c => c.GetComponent<Rigidbody2D>()?.simulated ?? true)
                .ToArray();
        }

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask)
        {
            return OverlapCircleAll(point, radius, layerMask).FirstOrDefault();
        }
    }

    public static class Gizmos
    {
        public static void DrawSphere(Vector3 center, float radius)
        {
            // Gizmos are drawn in the editor only.
        }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public readonly List<AudioClip> played = new List<AudioClip>();

        public void Play()
        {
            played.Add(clip);
        }

        public void PlayOneShot(AudioClip clip)
        {
            played.Add(clip);
        }
    }

    public static class Application
    {
        public static bool quitCalled { get; internal set; }

        public static void Quit()
        {
            quitCalled = true;
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }
}
