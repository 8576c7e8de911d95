// Stand-in for Unity: the object model the scripts build on (objects, game objects, components,
// transforms); Player.cs drives their life cycle.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string objectName;
        internal bool destroyed;

        public virtual string name { get => objectName; set => objectName = value; }

        // As in Unity, a destroyed object compares equal to null and is false as a bool.
        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
        public static bool operator ==(Object a, Object b) => (a || b) ? ReferenceEquals(a, b) : true;
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => base.Equals(other);
        public override int GetHashCode() => base.GetHashCode();

        public static T Instantiate<T>(T original) where T : Object => Clone(original, null, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Clone(original, parent, null);
        /// <summary>
        /// The rotation is ignored, and the position is stored as the copy's local position. Unity
        /// applies the rotation as well.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => Clone(original, null, position);

        /// <summary>
        /// Only GameObjects can be destroyed here: a component fails the cast and throws. Unity
        /// removes just that component.
        /// </summary>
        public static void Destroy(Object obj) => Player.Destroy((GameObject)obj, -1f);
        public static void Destroy(Object obj, float t) => Player.Destroy((GameObject)obj, t);

        public static void DontDestroyOnLoad(Object target)
        {
            (target as GameObject ?? ((Component)target).gameObject).keep = true;
        }

        /// <summary>
        /// Deep copy of the original's GameObject hierarchy: fields copied, references into the
        /// hierarchy pointed at the copies, events left empty; returns the copy of the original.
        /// </summary>
        static T Clone<T>(T original, Transform parent, Vector3? position) where T : Object
        {
            var source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            Player.hold++;
            var copy = CopyTree(source, map);
            foreach (var pair in map)
            {
                if (!(pair.Key is Component c) || c is Transform) continue;
                if (c is Behaviour b) ((Behaviour)pair.Value).on = b.on;
                for (var t = c.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        var v = f.GetValue(c);
                        f.SetValue(pair.Value, v is Delegate ? null : v is Object o && map.TryGetValue(o, out var m) ? m : v);
                    }
            }
            copy.name = source.name + "(Clone)";
            copy.transform.SetParent(parent, false);
            if (position.HasValue) copy.transform.localPosition = position.Value;
            Player.hold--;
            Player.Sync(copy);
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            var st = source.transform;
            var go = new GameObject(source.name, st.GetType()) { active = source.active };
            var dt = go.transform;
            dt.localPosition = st.localPosition;
            dt.localRotation = st.localRotation;
            dt.localScale = st.localScale;
            if (st is RectTransform rt) ((RectTransform)dt).sizeDelta = rt.sizeDelta;
            map[source] = go;
            map[st] = dt;
            foreach (var c in source.components.Skip(1))
                map[c] = go.Add(c.GetType());
            foreach (var child in st.children)
                CopyTree(child.gameObject, map).transform.SetParent(dt, false);
            return go;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        internal bool keep;

        /// <summary>
        /// A new object stands at the root, active; with RectTransform among the types its
        /// transform is a RectTransform, as for UI objects.
        /// </summary>
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            var transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            transform.gameObject = this;
            this.components.Add(transform);
            Player.roots.Add(transform);
            foreach (var type in components)
                if (!typeof(Transform).IsAssignableFrom(type)) Add(type);
        }

        public Transform transform => (Transform)components[0];
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            active = value;
            Player.Sync(this);
        }

        public T AddComponent<T>() where T : Component => (T)Add(typeof(T));

        internal Component Add(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            Player.Sync(this);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T GetComponentInChildren<T>(bool includeInactive = false) =>
            Player.Tree(gameObject).Where(g => includeInactive || g.activeInHierarchy).Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null);

        public T GetComponentInParent<T>()
        {
            for (var t = transform; !(t is null); t = t.parent)
            {
                var c = t.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }
    }

    public class Behaviour : Component
    {
        internal bool on = true;

        public bool enabled
        {
            get => on;
            set { on = value; Player.Sync(gameObject); }
        }

        public bool isActiveAndEnabled => on && gameObject.activeInHierarchy;
    }

    /// <summary>
    /// Receives the life cycle messages by name, private ones too.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, live, started;

        internal void Send(string message) =>
            GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)
                ?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get; private set; }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        internal List<Transform> Siblings => parent is null ? Player.roots : parent.children;

        /// <summary>
        /// World position: the parent's plus the local one (rotation and scale are ignored).
        /// </summary>
        public Vector3 position
        {
            get => parent is null ? localPosition : parent.position + localPosition;
            set => localPosition = parent is null ? value : value - parent.position;
        }

        public bool IsChildOf(Transform other)
        {
            for (var t = this; !(t is null); t = t.parent)
                if (ReferenceEquals(t, other)) return true;
            return false;
        }

        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            var world = position;
            Siblings.Remove(this);
            parent = p;
            Siblings.Add(this);
            if (worldPositionStays) position = world;
            Player.Sync(gameObject);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;

        public Vector2 anchoredPosition
        {
            get => localPosition;
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }

        /// <summary>
        /// Here rect's size is always sizeDelta. In Unity that holds only when the anchors meet at
        /// one point.
        /// </summary>
        public Rect rect => new Rect { width = sizeDelta.x, height = sizeDelta.y };
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => Activator.CreateInstance<T>();
    }
}
