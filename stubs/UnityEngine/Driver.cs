// Stand-in for the Unity engine, written here: the host's driver (not a Unity API). It registers
// scene builders, runs frames, sets the mouse, makes prefabs, sets serialized fields by name as a
// scene file would, and clears the world for a test.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public static class Driver
    {
        private const BindingFlags Members =
            BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Behaviour> pendingAwake = new List<Behaviour>();
        internal static readonly List<Object> toDestroy = new List<Object>();

        private static readonly Dictionary<string, Action> Builders = new Dictionary<string, Action>();
        private static readonly Dictionary<(Type, string), MethodInfo> Methods = new Dictionary<(Type, string), MethodInfo>();
        private static HashSet<(Collider2D, Collider2D)> _contacts = new HashSet<(Collider2D, Collider2D)>();
        private static string _pendingScene;
        private static bool _pressed;
        private static bool _wasPressed;

        /// <summary>The scene's objects, inactive ones too.</summary>
        public static IReadOnlyList<GameObject> Objects => objects;

        /// <summary>The scene built last.</summary>
        public static string Scene { get; private set; }

        public static void RegisterScene(string name, Action builder) => Builders[name] = builder;

        internal static void LoadScene(string name)
        {
            if (!Builders.ContainsKey(name)) throw new ArgumentException("No scene named " + name);
            _pendingScene = name;
        }

        public static void SetMouse(bool pressed, Vector3 screenPosition)
        {
            _pressed = pressed;
            Input.position = screenPosition;
        }

        /// <summary>Takes the object and its children out of the scene: never updated, found or hit.</summary>
        public static GameObject MakePrefab(GameObject gameObject)
        {
            gameObject.inScene = false;
            objects.Remove(gameObject);
            pendingAwake.RemoveAll(behaviour => behaviour.gameObject == gameObject);
            foreach (var child in gameObject.transform.children) MakePrefab(child.gameObject);
            return gameObject;
        }

        /// <summary>Sets a field by name, looked up through the base classes, as a scene file does.</summary>
        public static void Set(object target, string field, object value)
        {
            for (var type = target.GetType(); type != null; type = type.BaseType)
            {
                var info = type.GetField(field, Members);
                if (info == null) continue;
                info.SetValue(target, info.FieldType.IsEnum && value is int number ? Enum.ToObject(info.FieldType, number) : value);
                return;
            }
            throw new ArgumentException(target.GetType().Name + " has no field " + field);
        }

        /// <summary>Clears the scenes, the world, input, time, the ad stand-in and PlayerPrefs.</summary>
        public static void Reset(int seed = 0, string playerPrefsPath = null)
        {
            foreach (var gameObject in objects.ToArray()) Kill(gameObject);
            objects.Clear();
            pendingAwake.Clear();
            toDestroy.Clear();
            Builders.Clear();
            _contacts.Clear();
            _pendingScene = Scene = null;
            _pressed = _wasPressed = false;
            Input.position = Vector3.zero;
            Time.timeScale = 1f;
            Random.generator = new System.Random(seed);
            PlayerPrefs.Reset(playerPrefsPath);
            Application.OpenedUrl = null;
            Advertisements.Advertisement.ready = false;
        }

        /// <summary>
        /// One frame: a pending scene load, Awake, Start, Update, trigger contacts, then the frame's
        /// Destroys.
        /// </summary>
        public static void Step(float seconds)
        {
            Time.deltaTime = seconds * Time.timeScale;
            Input.down = _pressed && !_wasPressed;
            Input.up = !_pressed && _wasPressed;
            Input.held = _pressed;
            _wasPressed = _pressed;

            if (_pendingScene != null)
            {
                foreach (var gameObject in objects.ToArray())
                    if (!Root(gameObject).keep) Kill(gameObject);
                objects.RemoveAll(gameObject => gameObject.destroyed);
                Scene = _pendingScene;
                _pendingScene = null;
                Builders[Scene]();
            }

            foreach (var behaviour in pendingAwake.ToArray()) Awake(behaviour);

            foreach (var behaviour in Behaviours())
            {
                if (behaviour.started || !Live(behaviour)) continue;
                behaviour.started = true;
                Send(behaviour, "Start");
            }

            foreach (var behaviour in Behaviours())
                if (behaviour.started && Live(behaviour)) Send(behaviour, "Update");

            // Here trigger contacts are checked after Update, whereas Unity runs its physics step
            // and trigger messages before Update in the frame.
            Contacts();

            foreach (var obj in toDestroy.ToArray())
            {
                if (obj is GameObject gameObject) Kill(gameObject);
                else if (obj is Component component && !component.destroyed)
                {
                    component.destroyed = true;
                    component.gameObject.components.Remove(component);
                }
            }
            toDestroy.Clear();
            objects.RemoveAll(gameObject => gameObject.destroyed);
        }

        /// <summary>Calls a message found by name on the class or its bases, private ones too.</summary>
        internal static void Send(Component target, string message, params object[] args)
        {
            var type = target.GetType();
            if (!Methods.TryGetValue((type, message), out var method))
            {
                for (var current = type; method == null && current != typeof(Component); current = current.BaseType)
                    method = current.GetMethod(message, Members);
                Methods[(type, message)] = method;
            }
            if (method == null) return;
            try
            {
                method.Invoke(target, method.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        /// <summary>Copies the hierarchy into the scene; serialized fields pointing into it point at the copy.</summary>
        internal static GameObject Instantiate(GameObject original)
        {
            var copies = new Dictionary<Object, Object>();
            var copy = Clone(original, null, copies);
            copy.name = original.name + "(Clone)";
            foreach (var pair in copies)
                if (pair.Key is Component source) CopyFields(source, (Component)pair.Value, copies);
            copy.transform.localPosition = original.transform.position;
            copy.transform.localAngle = original.transform.angle;
            foreach (var made in copies.Values)
                if (made is Behaviour behaviour) Awake(behaviour);
            return copy;
        }

        private static GameObject Clone(GameObject source, Transform parent, Dictionary<Object, Object> copies)
        {
            var copy = new GameObject(source.name) { tag = source.tag };
            copy.SetActive(source.activeSelf);
            copies[source] = copy;
            foreach (var component in source.components)
                copies[component] = component is Transform && !(component is RectTransform) ? copy.transform : copy.Add(component.GetType());
            copy.transform.Attach(parent);
            foreach (var child in source.transform.children) Clone(child.gameObject, copy.transform, copies);
            return copy;
        }

        private static void CopyFields(Component source, Component copy, Dictionary<Object, Object> copies)
        {
            for (var type = source.GetType(); type != typeof(Component); type = type.BaseType)
            {
                foreach (var field in type.GetFields(Members))
                {
                    if (!field.IsPublic && !field.IsDefined(typeof(SerializeField))) continue;
                    var value = field.GetValue(source);
                    if (value is Object[] array)
                    {
                        array = (Object[])array.Clone();
                        for (var i = 0; i < array.Length; i++) array[i] = Remap(array[i], copies);
                        value = array;
                    }
                    else if (value is Object obj) value = Remap(obj, copies);
                    field.SetValue(copy, value);
                }
            }
        }

        private static Object Remap(Object obj, Dictionary<Object, Object> copies) =>
            !(obj is null) && copies.TryGetValue(obj, out var copy) ? copy : obj;

        private static void Awake(Behaviour behaviour)
        {
            var gameObject = behaviour.gameObject;
            if (!gameObject.inScene || gameObject.destroyed || behaviour.destroyed)
            {
                pendingAwake.Remove(behaviour);
                return;
            }
            if (!gameObject.activeInHierarchy) return;
            pendingAwake.Remove(behaviour);
            Send(behaviour, "Awake");
        }

        private static List<Behaviour> Behaviours() =>
            objects.SelectMany(gameObject => gameObject.components.OfType<Behaviour>()).ToList();

        private static bool Live(Behaviour behaviour) =>
            !behaviour.destroyed && behaviour.enabled && behaviour.gameObject.inScene
            && behaviour.gameObject.activeInHierarchy && !pendingAwake.Contains(behaviour);

        private static GameObject Root(GameObject gameObject) =>
            gameObject.transform.parent is null ? gameObject : Root(gameObject.transform.parent.gameObject);

        /// <summary>Sends OnTriggerEnter2D to both objects when two circles begin to overlap.</summary>
        private static void Contacts()
        {
            // Any two enabled, overlapping circles raise OnTriggerEnter2D here, with no trigger
            // flag or Rigidbody2D needed, and no stay or exit message is ever sent. Unity sends
            // trigger messages only when one collider is a trigger and one of the pair has a
            // Rigidbody2D.
            var colliders = objects
                .Where(gameObject => gameObject.activeInHierarchy)
                .SelectMany(gameObject => gameObject.components.OfType<Collider2D>())
                .Where(collider => collider.enabled && !collider.destroyed)
                .ToList();
            var contacts = new HashSet<(Collider2D, Collider2D)>();
            var begun = new List<(Collider2D, Collider2D)>();
            for (var i = 0; i < colliders.Count; i++)
            {
                var a = colliders[i];
                var pa = a.transform.position;
                for (var j = i + 1; j < colliders.Count; j++)
                {
                    var b = colliders[j];
                    var pb = b.transform.position;
                    float dx = pa.x - pb.x, dy = pa.y - pb.y, reach = a.radius + b.radius;
                    if (dx * dx + dy * dy >= reach * reach) continue;
                    contacts.Add((a, b));
                    if (!_contacts.Contains((a, b))) begun.Add((a, b));
                }
            }
            _contacts = contacts;
            foreach (var (a, b) in begun)
            {
                foreach (var behaviour in a.gameObject.components.OfType<MonoBehaviour>().ToArray())
                    Send(behaviour, "OnTriggerEnter2D", b);
                foreach (var behaviour in b.gameObject.components.OfType<MonoBehaviour>().ToArray())
                    Send(behaviour, "OnTriggerEnter2D", a);
            }
        }

        /// <summary>
        /// This stub never sends OnDestroy. Unity calls OnDestroy on the scripts of a destroyed
        /// object that has been active, but Kill only marks the object, its components and its
        /// children destroyed and detaches it from its parent.
        /// </summary>
        private static void Kill(GameObject gameObject)
        {
            if (gameObject.destroyed) return;
            gameObject.destroyed = true;
            foreach (var component in gameObject.components) component.destroyed = true;
            foreach (var child in gameObject.transform.children.ToArray()) Kill(child.gameObject);
            var parent = gameObject.transform.parent;
            if (!(parent is null) && !parent.destroyed) gameObject.transform.Attach(null);
        }
    }
}
