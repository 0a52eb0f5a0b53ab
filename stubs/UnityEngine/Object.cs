// Stand-in for the Unity engine, written here (Unity does not run on this machine): objects,
// game objects, components and transforms, with only the members that the game's scripts call.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        internal bool destroyed;

        public static GameObject Instantiate(GameObject original) => Driver.Instantiate(original);

        /// <summary>Takes effect at the end of the frame; after that the object compares == null.</summary>
        public static void Destroy(Object obj)
        {
            if (obj) Driver.toDestroy.Add(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            var gameObject = target as GameObject ?? ((Component)target).gameObject;
            gameObject.keep = true;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = !a, bNull = !b;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object obj) => !(obj is null) && !obj.destroyed;

        public override bool Equals(object other) => base.Equals(other);

        public override int GetHashCode() => base.GetHashCode();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool inScene = true;
        internal bool keep;

        public string tag = "Untagged";

        public Transform transform { get; private set; }

        public bool activeSelf { get; private set; } = true;

        public GameObject(string name)
        {
            this.name = name;
            Add(typeof(Transform));
            Driver.objects.Add(this);
        }

        internal bool activeInHierarchy =>
            activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Only the flag changes here, while Unity's SetActive also runs the components' OnEnable
        /// or OnDisable at once.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        public T GetComponent<T>()
        {
            foreach (var component in components)
                if (component is T found && !component.destroyed) return found;
            return default;
        }

        /// <summary>A RectTransform replaces the Transform; add it before the object is parented.</summary>
        public T AddComponent<T>() where T : Component => (T)Add(typeof(T));

        internal Component Add(Type type)
        {
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            if (component is Transform newTransform)
            {
                if (!(transform is null)) components.Remove(transform);
                transform = newTransform;
                components.Insert(0, newTransform);
            }
            else components.Add(component);
            if (component is Behaviour behaviour) Driver.pendingAwake.Add(behaviour);
            return component;
        }

        /// <summary>
        /// The name is matched as a whole here, so a name containing slashes finds nothing, while
        /// Unity reads slashes as a path through the hierarchy.
        /// </summary>
        public static GameObject Find(string name)
        {
            foreach (var gameObject in Driver.objects)
                if (gameObject.name == name && gameObject.activeInHierarchy && !gameObject.destroyed) return gameObject;
            return null;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public string tag => gameObject.tag;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T GetComponentInParent<T>()
        {
            for (var current = transform; !(current is null); current = current.parent)
            {
                var found = current.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;

        internal bool started;
    }

    public class MonoBehaviour : Behaviour
    {
    }

    public class ScriptableObject : Object
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenu : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
    }

    /// <summary>Position and z rotation, composed through the parents; no scale.</summary>
    public class Transform : Component
    {
        private Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition;

        [SerializeField]
        internal float localAngle;

        internal float angle => (_parent is null ? 0f : _parent.angle) + localAngle;

        public Vector3 position
        {
            get => _parent is null ? localPosition : _parent.position + Rotated(localPosition, _parent.angle);
            set => localPosition = _parent is null ? value : _parent.InverseTransformPoint(value);
        }

        /// <summary>Setting it keeps the world position and rotation.</summary>
        public Transform parent
        {
            get => _parent;
            set
            {
                var worldPosition = position;
                var worldAngle = angle;
                Attach(value);
                localAngle = worldAngle - (value is null ? 0f : value.angle);
                position = worldPosition;
            }
        }

        internal void Attach(Transform newParent)
        {
            _parent?.children.Remove(this);
            _parent = newParent;
            newParent?.children.Add(this);
        }

        public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z));

        public void Translate(Vector3 translation) => position += Rotated(translation, angle);

        /// <summary>
        /// xAngle and yAngle are ignored and only the z turn is kept, where Unity rotates about all
        /// three axes.
        /// </summary>
        public void Rotate(float xAngle, float yAngle, float zAngle) => localAngle += zAngle;

        public Vector3 InverseTransformPoint(Vector3 point) => Rotated(point - position, -angle);

        public Vector3 InverseTransformPoint(float x, float y, float z) => InverseTransformPoint(new Vector3(x, y, z));

        /// <summary>
        /// Only direct children are matched by exact name; Unity's Transform.Find also follows a
        /// slash-separated path to deeper children.
        /// </summary>
        public Transform Find(string name)
        {
            foreach (var child in children)
                if (child.gameObject.name == name && !child.destroyed) return child;
            return null;
        }

        private static Vector3 Rotated(Vector3 v, float degrees)
        {
            var radian = degrees * Mathf.Deg2Rad;
            float cos = Mathf.Cos(radian), sin = Mathf.Sin(radian);
            return new Vector3(v.x * cos - v.y * sin, v.x * sin + v.y * cos, v.z);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
    }
}
