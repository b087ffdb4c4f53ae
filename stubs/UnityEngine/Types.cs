// Stand-in for the game engine: its values and the components that src/ uses, with no physics
// simulation, no drawing and no sound. Not the engine's own code.
using System;
using System.Linq;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public float magnitude => MathF.Sqrt(x * x + y * y);

        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);

        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);

        public static Vector2 operator /(Vector2 a, float d) => new Vector2(a.x / d, a.y / d);

        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z = 0)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);

        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);

        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y);
    }

    // Kept as its Euler angles.
    public struct Quaternion
    {
        public Vector3 eulerAngles;

        public static Quaternion identity => default;

        public static Quaternion Euler(float x, float y, float z) => new Quaternion { eulerAngles = new Vector3(x, y, z) };
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }

    public enum ForceMode2D
    {
        Impulse
    }

    // No simulation: the body's position is its transform's, and its velocity changes only by
    // AddForce (mass 1) or a TargetJoint2D.
    public class Rigidbody2D : Component
    {
        public bool isKinematic;
        public Vector2 velocity;

        public Vector2 position
        {
            get => transform.position;
            set => transform.position = new Vector3(value.x, value.y, transform.position.z);
        }

        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            velocity += force;
        }
    }

    // Each frame, after the scripts before it on its object, it moves the body to the target and
    // sets the velocity that took.
    public class TargetJoint2D : Behaviour
    {
        public Vector2 target;

        void Update()
        {
            var body = GetComponent<Rigidbody2D>();
            if (Time.deltaTime > 0)
            {
                body.velocity = (target - body.position) / Time.deltaTime;
                body.position = target;
            }
        }
    }

    // No collision detection: the host sends OnTriggerEnter2D with the other object's collider.
    public class Collider2D : Behaviour
    {
    }

    public class SpriteRenderer : Behaviour
    {
        public bool flipX;
        public Color color = new Color(1, 1, 1);
    }

    public class Canvas : Behaviour
    {
    }

    // One pixel to one unit: a screen point is the camera's position plus the point.
    public class Camera : Behaviour
    {
        public static Camera main => Engine.Scene().Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return transform.position + position;
        }
    }

    public class Animator : Behaviour
    {
        public string state;

        public void Play(string stateName)
        {
            state = stateName;
        }
    }

    public class Animation : Behaviour
    {
    }

    // A named blank placeholder: there are no sound files.
    public class AudioClip : Object
    {
    }

    // The speaker's stand-in: Play prints a line naming the clip.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;

        public void Play()
        {
            if (enabled)
            {
                Console.WriteLine("[sound] " + clip.name);
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
    }

    public class Button : Behaviour
    {
    }

    public class Slider : Behaviour
    {
        public float value;
    }
}

namespace UnityEngine.EventSystems
{
    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public class PointerEventData
    {
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Behaviour
    {
        public string text;
        public UnityEngine.Color color = new UnityEngine.Color(1, 1, 1);
    }
}
