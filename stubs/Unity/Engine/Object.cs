// Stand-in for the Unity engine (UnityEngine): objects, game objects, components and their
// life cycle, run by EngineLoop the way the engine's player loop runs them. Only the members
// the client calls; not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private static int _nextId;
        internal bool _destroyed;
        private readonly int _id = ++_nextId;

        public string name { get; set; } = "";

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a._destroyed, bNull = b is null || b._destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => o != null;

        public override bool Equals(object other) => other is Object o ? this == o : other == null && _destroyed;

        public override int GetHashCode() => _id;

        public override string ToString() => name + " (" + GetType().Name + ")";

        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent);

        /// <summary>
        /// worldPositionStays is ignored here, so both values place the copy the same way, whereas
        /// in Unity true keeps the original's world position and false keeps its local position,
        /// rotation and scale under the new parent.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Clone(original, parent);

        private static Object Clone(Object original, Transform parent)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original is Component c ? c.gameObject : original as GameObject;
            // Any other Object that is not a ScriptableObject comes back as the very same instance
            // here, whereas Unity's Instantiate returns a new copy.
            if (source == null) return original is ScriptableObject so ? so.CloneAsset() : original;
            var copy = GameObject.CloneTree(source, parent);
            if (original is Component comp) return copy.GetComponentAt(source.IndexOf(comp));
            return copy;
        }

        public static void Destroy(Object obj) => Destroy(obj, 0f);

        public static void Destroy(Object obj, float t)
        {
            if (obj == null) return;
            EngineLoop.ScheduleDestroy(obj, Time.time + t);
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var found = new List<T>();
            foreach (var go in GameObject.SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (go is T g) found.Add(g);
                foreach (var comp in go.Components) if (comp is T t && (!(comp is Behaviour b) || b.enabled)) found.Add(t);
            }
            return found.ToArray();
        }
    }

    public class GameObject : Object
    {
        private static readonly List<GameObject> _all = new List<GameObject>();
        internal readonly List<Component> Components = new List<Component>();
        internal bool _isTemplate;
        private bool _activeSelf = true;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, false) { }

        internal GameObject(string name, bool template)
        {
            this.name = name;
            _isTemplate = template;
            _all.Add(this);
            // Every object here starts with a RectTransform as its first component, whereas in
            // Unity a new GameObject gets a plain Transform and only UI objects carry a
            // RectTransform.
            AttachComponent(new RectTransform(), false);
        }

        internal static IEnumerable<GameObject> SceneObjects() => _all.Where(g => !g._destroyed && !g.IsTemplate).ToList();

        internal static void Forget(GameObject go) => _all.RemoveAll(g => ReferenceEquals(g, go));

        internal bool IsTemplate => transform.root.gameObject._isTemplate;

        public Transform transform => (Transform)Components[0];

        public GameObject gameObject => this;

        public bool activeSelf => _activeSelf;

        public bool activeInHierarchy => _activeSelf && !_destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            bool before = activeInHierarchy;
            _activeSelf = value;
            bool after = activeInHierarchy;
            if (before != after && !IsTemplate) EngineLoop.ActivationChanged(this, after);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            foreach (var required in type.GetCustomAttributes<RequireComponent>(true))
                foreach (var t in required.Types)
                    if (t != null && GetComponent(t) == null) AddComponent(t);
            if (type == typeof(Transform) || type == typeof(RectTransform)) return transform;
            var comp = (Component)Activator.CreateInstance(type, true);
            AttachComponent(comp, true);
            return comp;
        }

        internal void AttachComponent(Component comp, bool live)
        {
            comp._gameObject = this;
            comp.name = name;
            Components.Add(comp);
            if (live && !IsTemplate) EngineLoop.ComponentAdded(comp);
        }

        internal int IndexOf(Component comp) => Components.FindIndex(c => ReferenceEquals(c, comp));

        internal Component GetComponentAt(int i) => Components[i];

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type) => Components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c._destroyed);

        public T[] GetComponents<T>() => Components.Where(c => c is T && !c._destroyed).Cast<T>().ToArray();

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);

        public T GetComponentInChildren<T>(bool includeInactive) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var found = new List<T>();
            Collect(this, includeInactive, found);
            return found.ToArray();
        }

        // The object asked is searched whatever its state; below it, only objects that are active themselves
        // (the code finds a button's label while the panel above the button is hidden).
        private static void Collect<T>(GameObject go, bool includeInactive, List<T> found)
        {
            found.AddRange(go.GetComponents<T>());
            foreach (Transform child in go.transform)
                if (includeInactive || child.gameObject.activeSelf) Collect(child.gameObject, includeInactive, found);
        }

        public T GetComponentInParent<T>()
        {
            // Inactive parents are searched here as well, whereas Unity's
            // GetComponentInParent<T>() without arguments skips components on inactive game
            // objects.
            for (var t = transform; t != null; t = t.parent)
            {
                var c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }

        internal static GameObject CloneTree(GameObject source, Transform parent)
        {
            var map = new Dictionary<object, object>();
            var copy = CopyObjects(source, parent, map);
            foreach (var pair in map)
                if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
            copy._isTemplate = false;
            if (!copy.IsTemplate) EngineLoop.TreeCreated(copy);
            return copy;
        }

        private static GameObject CopyObjects(GameObject source, Transform parent, Dictionary<object, object> map)
        {
            var copy = new GameObject(parent == null ? source.name + "(Clone)" : source.name + "(Clone)", parent == null);
            copy._activeSelf = source._activeSelf;
            map[source] = copy;
            var t = (RectTransform)copy.transform;
            var st = source.transform;
            t.CopyPlacement(st);
            map[st] = t;
            if (parent != null) t.SetParentSilently(parent);
            for (int i = 1; i < source.Components.Count; i++)
            {
                var from = source.Components[i];
                var to = (Component)Activator.CreateInstance(from.GetType(), true);
                to._gameObject = copy;
                to.name = copy.name;
                copy.Components.Add(to);
                map[from] = to;
            }
            foreach (Transform child in st) CopyObjects(child.gameObject, t, map).name = child.name;
            return copy;
        }

        // Instantiate copies what Unity serializes: the project's public and [SerializeField] fields (the
        // engine's own types keep all their state), references inside the copied tree pointing into the copy,
        // arrays, lists and [Serializable] classes copied, not shared; events start with no runtime listeners.
        private static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            for (var type = from.GetType(); type != null && type != typeof(Component) && type != typeof(Object); type = type.BaseType)
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool engine = type.Assembly == typeof(Object).Assembly;
                    if (!engine && !(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.IsDefined(typeof(NonSerializedAttribute))) continue;
                    if (Copy(f.GetValue(from), map, out var copy)) f.SetValue(to, copy);
                }
        }

        private static bool Copy(object value, Dictionary<object, object> map, out object copy)
        {
            copy = value;
            switch (value)
            {
                case null:
                case string _:
                case ValueType _:
                    return true;
                case Object o:
                    if (map.TryGetValue(o, out var mapped)) copy = mapped;
                    return true;
                case Events.UnityEventBase _:
                    copy = Activator.CreateInstance(value.GetType());
                    return true;
                case Delegate _:
                case IDictionary _:
                    return false;
                case Array array:
                    var arrayCopy = (Array)array.Clone();
                    for (int i = 0; i < arrayCopy.Length; i++) arrayCopy.SetValue(Copy(array.GetValue(i), map, out var item) ? item : null, i);
                    copy = arrayCopy;
                    return true;
                case IList list when value.GetType().IsGenericType:
                    var listCopy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var element in list) listCopy.Add(Copy(element, map, out var e) ? e : null);
                    copy = listCopy;
                    return true;
            }
            var t = value.GetType();
            if (!t.IsDefined(typeof(SerializableAttribute), false) || t.GetConstructor(Type.EmptyTypes) == null) return false;
            copy = Activator.CreateInstance(t);
            CopyFields(value, copy, map);
            return true;
        }
    }

    public class Component : Object
    {
        internal GameObject _gameObject;

        public GameObject gameObject => _gameObject;

        public Transform transform => _gameObject?.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T[] GetComponents<T>() => gameObject.GetComponents<T>();

        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();

        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();

        public T[] GetComponentsInChildren<T>(bool includeInactive) => gameObject.GetComponentsInChildren<T>(includeInactive);

        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        private bool _enabled = true;

        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (gameObject != null && gameObject.activeInHierarchy && !gameObject.IsTemplate) EngineLoop.EnabledChanged(this, value);
            }
        }

        public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> _coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                // Unity logs this and hands back no coroutine; the caller goes on
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine);
            _coroutines.Add(co);
            co.Step();
            return co;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine == null) return;
            routine.Finished = true;
            _coroutines.Remove(routine);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (var co in _coroutines.Where(c => c.Routine == routine).ToList()) StopCoroutine(co);
        }

        public void StopAllCoroutines()
        {
            foreach (var co in _coroutines.ToList()) StopCoroutine(co);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate) => EngineLoop.AddInvoke(this, methodName, time, repeatRate);
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// MemberwiseClone shares the original's lists, arrays and other referenced objects and
        /// keeps its name and _id, so the clone has the same hash code. Unity's Instantiate gives a
        /// ScriptableObject a new instance ID, copies its serialized fields and appends "(Clone)"
        /// to the name.
        /// </summary>
        internal Object CloneAsset() => (Object)MemberwiseClone();
    }
}
