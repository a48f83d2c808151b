// Stand-in for the Unity engine's object model: objects, components, the scene's lifecycle and
// coroutines, and Engine, the frame loop on a simulated clock that the example and the tests drive.
// Not Unity: only what the scripts call, written from their calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        static bool Dead(Object o) => o is null || o.destroyed;
        // As in Unity, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || Dead(a) && Dead(b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => base.GetHashCode();
        internal Object Copy() => (Object)MemberwiseClone();

        /// <summary>Clones the whole hierarchy, points references between its own objects at the copies,
        /// and wakes the copy when it lands active in the scene.</summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            var source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var copy = source.Clone(map);
            foreach (var component in map.Values.OfType<Component>())
                for (var type = component.GetType(); type != typeof(Object); type = type.BaseType)
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (field.GetValue(component) is Object value && map.TryGetValue(value, out var mapped))
                            field.SetValue(component, mapped);
            copy.transform.SetParent(parent);
            if (copy.activeInHierarchy && copy.inScene) Engine.Wake(copy);
            return (T)map[original];
        }

        public static void Destroy(Object obj)
        {
            // Destruction here takes effect at once, where Unity defers it to the end of the
            // frame. A component that is not a GameObject is only marked destroyed, with no
            // OnDisable or OnDestroy, although Unity calls both on a destroyed script.
            if (obj is not GameObject go) { obj.destroyed = true; return; }
            if (go.destroyed) return;
            if (go.activeInHierarchy && go.inScene) Engine.Sleep(go);
            go.Kill();
            go.transform.SetParent(null);
        }

        public static T FindObjectOfType<T>() where T : Object =>
            Engine.Objects().Where(go => go.activeInHierarchy).SelectMany(go => go.components).OfType<T>().FirstOrDefault();
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        public Transform transform;
        public bool activeSelf { get; private set; } = true;

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            AddComponent<RectTransform>();
        }

        GameObject() { }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        internal bool inScene => !destroyed && (transform.parent == null ? Engine.IsRoot(this) : transform.parent.gameObject.inScene);

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>Like Unity's serializer, leaves no serialized List or UnityEvent field null. Scenes are
        /// built before they load, so the component is woken with the scene.</summary>
        public T AddComponent<T>() where T : Component, new()
        {
            // This call never wakes the component, even on an active object in a loaded scene.
            // Unity runs Awake and OnEnable at once in that case. Here the component wakes only
            // through Load, Instantiate or a later SetActive(true).
            var component = new T { gameObject = this };
            for (var type = typeof(T); type != typeof(Object); type = type.BaseType)
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (field.GetValue(component) == null && (field.IsPublic || field.IsDefined(typeof(SerializeField)))
                        && (field.FieldType == typeof(UnityEvent) || field.FieldType.IsGenericType && field.FieldType.GetGenericTypeDefinition() == typeof(List<>)))
                        field.SetValue(component, Activator.CreateInstance(field.FieldType));
            components.Add(component);
            if (component is Transform t) transform = t;
            return component;
        }

        public void SetActive(bool value)
        {
            if (value == activeSelf) return;
            bool wasActive = activeInHierarchy;
            activeSelf = value;
            if (!inScene) return;
            if (!wasActive && activeInHierarchy) Engine.Wake(this);
            else if (wasActive && !activeInHierarchy) Engine.Sleep(this);
        }

        internal GameObject Clone(Dictionary<Object, Object> map)
        {
            var copy = new GameObject { name = name, activeSelf = activeSelf };
            map[this] = copy;
            foreach (var component in components)
            {
                // MemberwiseClone copies field values as they are, so a List or other plain object
                // stays shared between the original and the copy. Only fields pointing into the
                // cloned tree are repointed afterwards. Unity's Instantiate gives the copy its own
                // serialized lists.
                var c = (Component)component.Copy();
                c.gameObject = copy;
                if (c is MonoBehaviour m) m.awoken = m.started = false;
                if (c is Transform t) { copy.transform = t; t.parentTransform = null; t.children = new List<Transform>(); }
                copy.components.Add(c);
                map[component] = c;
            }
            foreach (var child in transform.children) child.gameObject.Clone(map).transform.SetParent(copy.transform);
            return copy;
        }

        internal void Kill()
        {
            foreach (var component in components)
            {
                if (component is MonoBehaviour m && m.awoken) Engine.Call(m, "OnDestroy");
                component.destroyed = true;
            }
            destroyed = true;
            foreach (var child in transform.children) child.gameObject.Kill();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        internal Transform parentTransform;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;

        public Transform parent => parentTransform;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        /// <summary>Position on the screen: scale and rotation are not modelled.</summary>
        public Vector3 position => parent == null ? localPosition : parent.position + localPosition;
        public Vector3 InverseTransformPoint(Vector3 point) => point - position;

        public void SetParent(Transform newParent)
        {
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
        }

        public Transform Find(string path)
        {
            var found = this;
            foreach (var name in path.Split('/'))
                if ((found = found.children.Find(c => c.gameObject.name == name)) == null) return null;
            return found;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        public Vector2 pivot = new Vector2(.5f, .5f);
        public Vector2 anchoredPosition { get => localPosition; set => localPosition = value; }
        /// <summary>
        /// Unity computes rect from the anchors as well as sizeDelta. Here sizeDelta alone is used,
        /// which matches Unity only when the anchors coincide.
        /// </summary>
        public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
        public bool isActiveAndEnabled => enabled && !destroyed && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        /// <summary>Runs the routine up to its first yield at once, as Unity does.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine { routine = routine, owner = this };
            Engine.coroutines.Add(coroutine);
            Engine.Advance(coroutine);
            return coroutine;
        }

        public void StopCoroutine(Coroutine coroutine)
        {
            if (coroutine != null) coroutine.done = true;
        }
    }

    public class Coroutine
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal bool done, endOfFrame;
        internal int frame;
        internal long resumeAt;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForEndOfFrame { }

    /// <summary>
    /// Unity's part: loads a scene (wakes it), runs frames of FrameMilliseconds on a simulated clock
    /// (Start, Update, coroutines, then those waiting for the end of the frame) and unloads it.
    /// </summary>
    public static class Engine
    {
        public const int FrameMilliseconds = 20;
        public static long Milliseconds { get; private set; }
        static int frame;
        static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static List<Action> posted = new List<Action>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Reads PlayerPrefs back, then wakes the scene's active objects in order.</summary>
        public static void Load(params GameObject[] sceneRoots)
        {
            PlayerPrefs.Load();
            roots.AddRange(sceneRoots);
            foreach (var root in sceneRoots) Wake(root);
        }

        public static void Unload()
        {
            foreach (var root in roots.ToList()) Object.Destroy(root);
            roots.Clear();
            behaviours.Clear();
            coroutines.Clear();
            posted.Clear();
            PlayerPrefs.Save();
        }

        public static void Run(float seconds)
        {
            for (long end = Milliseconds + (long)Math.Round(seconds * 1000); Milliseconds < end;) Tick();
        }

        public static void Tick()
        {
            frame++;
            Milliseconds += FrameMilliseconds;
            var answers = posted;
            posted = new List<Action>();
            answers.ForEach(answer => answer());
            for (int i = 0; i < behaviours.Count; i++)
                if (!behaviours[i].started && behaviours[i].isActiveAndEnabled)
                {
                    behaviours[i].started = true;
                    Call(behaviours[i], "Start");
                }
            foreach (var b in behaviours.ToList()) if (b.started && b.isActiveAndEnabled) Call(b, "Update");
            foreach (var c in coroutines.ToList()) if (!c.endOfFrame && frame >= c.frame && Milliseconds >= c.resumeAt) Advance(c);
            foreach (var c in coroutines.ToList()) if (c.endOfFrame) Advance(c);
            coroutines.RemoveAll(c => c.done);
            behaviours.RemoveAll(b => b.destroyed);
        }

        /// <summary>Runs the action at the start of the next frame (an answer that comes later).</summary>
        internal static void Post(Action action) => posted.Add(action);
        internal static bool IsRoot(GameObject go) => roots.Contains(go);
        internal static IEnumerable<GameObject> Objects() => roots.SelectMany(Tree);
        static IEnumerable<GameObject> Tree(GameObject go) => go.transform.children.SelectMany(c => Tree(c.gameObject)).Prepend(go);

        /// <summary>Awake (once) and OnEnable for an active object and its active children; an inactive one waits.</summary>
        internal static void Wake(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (var m in go.components.OfType<MonoBehaviour>().ToList())
            {
                if (!m.awoken)
                {
                    m.awoken = true;
                    behaviours.Add(m);
                    Call(m, "Awake");
                }
                if (m.enabled && go.activeInHierarchy) Call(m, "OnEnable");
            }
            foreach (var child in go.transform.children.ToList()) Wake(child.gameObject);
        }

        internal static void Sleep(GameObject go)
        {
            foreach (var m in go.components.OfType<MonoBehaviour>().ToList()) if (m.awoken && m.enabled) Call(m, "OnDisable");
            foreach (var child in go.transform.children.ToList()) if (child.gameObject.activeSelf) Sleep(child.gameObject);
        }

        /// <summary>Calls a lifecycle method by name, private or not; an exception is logged, as in Unity.</summary>
        internal static void Call(MonoBehaviour m, string name)
        {
            var key = (m.GetType(), name);
            if (!methods.TryGetValue(key, out var method))
                methods[key] = method = key.Item1.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
            try { method?.Invoke(m, null); }
            catch (TargetInvocationException e) { Debug.LogError(e.InnerException); }
        }

        internal static void Advance(Coroutine c)
        {
            if (c.done) return;
            try { c.done = c.owner.destroyed || !c.owner.gameObject.activeInHierarchy || !c.routine.MoveNext(); }
            catch (Exception e) { Debug.LogError(e); c.done = true; }
            if (c.done) return;
            var yielded = c.routine.Current;
            c.endOfFrame = yielded is WaitForEndOfFrame;
            c.frame = frame + 1;
            c.resumeAt = yielded is WaitForSeconds wait ? Milliseconds + (long)Math.Round(wait.seconds * 1000) : 0;
        }
    }
}
