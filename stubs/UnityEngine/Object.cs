// Stand-in for the game engine: its objects, components and their transforms, written from what
// src/ calls. Not the engine's own code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Keeps objects, components and the transform tree in plain lists, and copies an object by
    /// cloning each component field by field, running Awake on the copy straight away.
    /// </summary>
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        // A destroyed object compares equal to null, as in the engine.
        public static bool operator ==(Object a, Object b)
        {
            return Alive(a) ? (object)a == b : !Alive(b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Object o && this == o;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        static bool Alive(Object o)
        {
            return (object)o != null && !o.destroyed;
        }

        // Takes effect at the end of the frame.
        public static void Destroy(GameObject obj)
        {
            Engine.destroys.Add(obj);
        }

        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            return Engine.Awake(Copy(original, parent, "(Clone)"));
        }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent = null)
        {
            var copy = Copy(original, parent, "(Clone)");
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return Engine.Awake(copy);
        }

        static GameObject Copy(GameObject original, Transform parent, string suffix)
        {
            var copy = new GameObject(original.name + suffix) { tag = original.tag, activeSelf = original.activeSelf };
            copy.transform.parent = parent;
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localRotation = original.transform.localRotation;
            foreach (var component in original.components)
            {
                // Each field is copied as is, so a clone's references to objects inside the
                // original still point at the original, unlike Unity, which points them at the
                // matching copies.
                var clone = (Component)component.MemberwiseClone();
                clone.gameObject = copy;
                clone.started = false;
                copy.components.Add(clone);
            }
            foreach (var child in original.transform)
            {
                Copy(child.gameObject, copy.transform, "");
            }
            return copy;
        }
    }

    public class GameObject : Object
    {
        public string tag;
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelf = true;

        // A new object belongs to the open scene until Engine.Prefab takes it out.
        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            Engine.objects.Add(this);
        }

        public bool active => activeSelf && (transform.parent == null || transform.parent.gameObject.active);

        public string path => (transform.parent == null ? "" : transform.parent.gameObject.path) + "/" + name;

        public void SetActive(bool value)
        {
            // Only the flag changes here, so no OnEnable or OnDisable runs, unlike Unity.
            activeSelf = value;
        }

        public T GetComponent<T>() where T : class
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T[] GetComponents<T>()
        {
            return components.OfType<T>().ToArray();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        // By name, or by its "/A/B/C" path, among the active objects of the scene.
        public static GameObject Find(string name)
        {
            return Engine.Scene().FirstOrDefault(g => (name.StartsWith("/") ? g.path : g.name) == name);
        }

        // Calls the method, private or public, on each component of this object.
        public void SendMessage(string methodName, object value)
        {
            var received = false;
            foreach (var component in components.ToList())
            {
                received |= Engine.Call(component, methodName, value);
            }
            if (!received)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }
    }

    public class Component : Object
    {
        internal bool started;

        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public string tag => gameObject.tag;

        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() where T : class
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInParent<T>() where T : class
        {
            return GetComponent<T>() ?? transform.parent?.GetComponentInParent<T>();
        }

        public T GetComponentInChildren<T>() where T : class
        {
            // Inactive children are searched too, unlike Unity's default, which skips inactive
            // objects.
            return GetComponent<T>() ?? transform.Select(child => child.GetComponentInChildren<T>()).FirstOrDefault(found => found != null);
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        public void StartCoroutine(IEnumerator routine)
        {
            Engine.Step(this, routine);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Engine.timers.Add(new Engine.Timer { owner = this, method = methodName, due = Time.elapsed + time, rate = repeatRate });
        }
    }

    // Rotation does not pass down to the children here: a child's position is its parent's plus its
    // own local position.
    public class Transform : Component, IEnumerable<Transform>
    {
        Transform parentTransform;
        readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation;

        public Transform parent
        {
            get => parentTransform;
            set
            {
                // The local position is kept, so the world position follows the new parent, unlike
                // Unity's parent setter, which keeps the world position.
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public Quaternion rotation
        {
            get => localRotation;
            set => localRotation = value;
        }

        public IEnumerator<Transform> GetEnumerator()
        {
            return children.ToList().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }
}
