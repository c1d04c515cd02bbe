// Stand-in for the Unity engine (UnityEngine): objects, game objects, components and their messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string objectName;
        internal bool destroyed;

        public virtual string name
        {
            get => objectName;
            set => objectName = value;
        }

        /// <summary>A destroyed object equals null, as in Unity.</summary>
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed;
            bool bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => o != null;
        /// <summary>
        /// Equals here is reference identity alone, so a destroyed object does not equal null
        /// through it; Unity's Equals treats a destroyed object as equal to null, as its ==
        /// operator does.
        /// </summary>
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => base.GetHashCode();

        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, go => go.transform.SetParent(parent, false));

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Instantiate((Object)original, position, rotation);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Clone(original, go =>
            {
                go.transform.position = position;
                go.transform.rotation = rotation;
            });
        }

        static Object Clone(Object original, Action<GameObject> place)
        {
            if (original is ScriptableObject)
            {
                // This copy is shallow, so arrays, lists and other referenced data stay shared
                // with the original; Unity copies a ScriptableObject through serialization, which
                // gives the copy its own serialized data.
                return (Object)original.MemberwiseClone();
            }
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = source.CopyTree(map, null);
            place?.Invoke(copy);
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component c && !(c is Transform))
                {
                    CopyFields(c, pair.Value, map);
                }
            }
            copy.Activate();
            return map[original];
        }

        /// <summary>
        /// Copies what Unity serializes (public or [SerializeField] fields of the game's scripts; all
        /// of an engine component's state), pointing references into the copied tree at the copies.
        /// </summary>
        static void CopyFields(object source, object target, Dictionary<Object, Object> map)
        {
            for (Type t = source.GetType(); t != typeof(Component); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool copy = t == typeof(Behaviour) || t == typeof(MonoBehaviour)
                        ? f.Name == "isEnabled"
                        : engine || f.IsPublic || f.IsDefined(typeof(SerializeField));
                    if (copy && !f.IsDefined(typeof(NonSerializedAttribute)))
                    {
                        f.SetValue(target, MapValue(f.GetValue(source), map));
                    }
                }
            }
        }

        static object MapValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object o:
                    return map.TryGetValue(o, out Object c) ? c : o;
                case Events.UnityEventBase e:
                    return Activator.CreateInstance(e.GetType());
                case Array a:
                    Array na = (Array)a.Clone();
                    for (int i = 0; i < na.Length; i++)
                    {
                        na.SetValue(MapValue(na.GetValue(i), map), i);
                    }
                    return na;
                case IList l when value.GetType().IsGenericType:
                    IList nl = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in l)
                    {
                        nl.Add(MapValue(item, map));
                    }
                    return nl;
                case ValueType v when !v.GetType().IsPrimitive && !v.GetType().IsEnum && v.GetType().Namespace != "UnityEngine":
                    foreach (FieldInfo f in v.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    {
                        f.SetValue(v, MapValue(f.GetValue(v), map));
                    }
                    return v;
                default:
                    return value;
            }
        }

        /// <summary>
        /// Destroy queues the object, so it still works until the engine empties the queue; Unity
        /// also waits until after the current update loop.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj != null)
            {
                Engine.destroyQueue.Add(obj);
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? ((Component)target).gameObject;
            go.transform.root.gameObject.kept = true;
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Engine.objects.Where(g => g.InScene && g.activeInHierarchy)
                .SelectMany(g => g.components).OfType<T>().ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool kept;
        internal bool asset;
        bool active = true;

        public int layer;
        public string tag = "Untagged";
        public Transform transform { get; private set; }

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            AttachTransform(new Transform());
            Engine.objects.Add(this);
        }

        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        internal bool InScene => !destroyed && !transform.root.gameObject.asset;
        internal bool Live => InScene && activeInHierarchy;

        void AttachTransform(Transform t)
        {
            t.gameObject = this;
            transform = t;
            components.Insert(0, t);
        }

        public void SetActive(bool value)
        {
            if (active == value)
            {
                return;
            }
            bool was = Live;
            active = value;
            if (Live && !was)
            {
                Activate();
            }
            else if (was && !Live)
            {
                Deactivate();
            }
        }

        /// <summary>Awake on first activation, then OnEnable, down the tree.</summary>
        internal void Activate()
        {
            if (!Live)
            {
                return;
            }
            foreach (Behaviour b in components.OfType<Behaviour>().ToList())
            {
                b.Wake();
            }
            foreach (Transform child in transform.children.ToList())
            {
                child.gameObject.Activate();
            }
        }

        internal void Deactivate()
        {
            foreach (Behaviour b in components.OfType<Behaviour>().ToList())
            {
                b.Sleep();
            }
            foreach (Transform child in transform.children.ToList())
            {
                if (child.gameObject.activeSelf)
                {
                    child.gameObject.Deactivate();
                }
            }
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            if (c is Transform t)
            {
                t.CopyFrom(transform);
                components.Remove(transform);
                AttachTransform(t);
                return c;
            }
            c.gameObject = this;
            components.Add(c);
            if (c is Behaviour b && Live)
            {
                b.Wake();
            }
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T GetComponentInParent<T>() => GetComponent<T>() is T c ? c : transform.parent == null ? default : transform.parent.gameObject.GetComponentInParent<T>();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(found, includeInactive);
            return found.ToArray();
        }

        void Collect<T>(List<T> found, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return;
            }
            found.AddRange(components.OfType<T>());
            foreach (Transform child in transform.children)
            {
                child.gameObject.Collect(found, includeInactive);
            }
        }

        public bool CompareTag(string value) => tag == value;

        /// <summary>Calls the method of that name on every script of this object.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            // A method name that no script defines is skipped silently here; Unity's SendMessage
            // by default logs an error when no component receives the message.
            foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList())
            {
                b.Call(methodName, value);
            }
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            // A tag that is not defined gives null here, unlike Unity, which throws for an
            // undefined tag.
            return Engine.objects.FirstOrDefault(g => g.Live && g.tag == tag);
        }

        internal GameObject CopyTree(Dictionary<Object, Object> map, Transform parent)
        {
            // The copy keeps the source's name; Unity names the root of an instantiated copy with
            // a "(Clone)" suffix.
            var copy = new GameObject(name) { layer = layer, tag = tag, active = active };
            map[this] = copy;
            copy.transform.CopyFrom(transform);
            map[transform] = copy.transform;
            if (parent != null)
            {
                copy.transform.SetParent(parent, false);
            }
            foreach (Component c in components.Skip(1))
            {
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.gameObject = copy;
                copy.components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in transform.children)
            {
                child.gameObject.CopyTree(map, copy.transform);
            }
            return copy;
        }

        /// <summary>Destroys this object and its children now: OnDisable, then OnDestroy.</summary>
        internal void DestroyNow()
        {
            if (destroyed)
            {
                return;
            }
            if (Live)
            {
                Deactivate();
            }
            foreach (Transform child in transform.children.ToList())
            {
                child.gameObject.DestroyNow();
            }
            foreach (Component c in components.ToList())
            {
                c.DestroyNow();
            }
            destroyed = true;
            transform.SetParent(null, false);
            Engine.objects.Remove(this);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public override string name
        {
            get => gameObject.name;
            set => gameObject.name = value;
        }

        public string tag => gameObject.tag;
        public bool CompareTag(string value) => gameObject.CompareTag(value);
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
        public void SendMessage(string methodName, object value = null) => gameObject.SendMessage(methodName, value);

        internal virtual void DestroyNow()
        {
            if (this is Behaviour b && b.awake)
            {
                if (gameObject.Live)
                {
                    b.Sleep();
                }
                (this as MonoBehaviour)?.Call("OnDestroy", null);
            }
            destroyed = true;
            gameObject.components.Remove(this);
        }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;
        internal bool awake;
        internal bool started;
        internal bool enabledCalled;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value)
                {
                    return;
                }
                isEnabled = value;
                if (gameObject != null && gameObject.Live)
                {
                    if (value)
                    {
                        Wake();
                    }
                    else
                    {
                        Sleep();
                    }
                }
            }
        }

        public bool isActiveAndEnabled => isEnabled && gameObject.Live;

        internal void Wake()
        {
            if (!awake)
            {
                awake = true;
                Engine.behaviours.Add(this);
                (this as MonoBehaviour)?.Call("Awake", null);
            }
            if (isEnabled && !enabledCalled && !destroyed && gameObject.Live)
            {
                enabledCalled = true;
                (this as MonoBehaviour)?.Call("OnEnable", null);
            }
        }

        internal void Sleep()
        {
            if (!gameObject.Live)
            {
                (this as MonoBehaviour)?.StopAllCoroutines();
            }
            if (enabledCalled)
            {
                enabledCalled = false;
                (this as MonoBehaviour)?.Call("OnDisable", null);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        internal static MethodInfo Find(Type type, string methodName)
        {
            if (!methods.TryGetValue((type, methodName), out MethodInfo m))
            {
                for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == methodName && x.GetParameters().Length <= 1);
                }
                methods[(type, methodName)] = m;
            }
            return m;
        }

        internal void Call(string methodName, object arg)
        {
            MethodInfo m = Find(GetType(), methodName);
            if (m == null)
            {
                return;
            }
            try
            {
                object result = m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { arg });
                if (result is IEnumerator routine)
                {
                    StartCoroutine(routine);
                }
            }
            catch (TargetInvocationException e)
            {
                // An exception thrown in a message ends the caller here and skips the remaining
                // scripts; Unity logs such an exception and goes on with the other scripts.
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // The coroutine starts even on an inactive object; Unity refuses to start one there
            // and logs an error.
            var c = new Coroutine(this, routine);
            coroutines.Add(c);
            c.Advance();
            return c;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
            {
                routine.done = true;
                coroutines.Remove(routine);
            }
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in coroutines)
            {
                c.done = true;
            }
            coroutines.Clear();
        }

        public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, 0);

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Engine.invokes.Add(new Engine.Pending { owner = this, method = methodName, due = Time.time + time, repeat = repeatRate });
        }

        public void CancelInvoke() => Engine.invokes.RemoveAll(i => i.owner == (object)this);
        public void CancelInvoke(string methodName) => Engine.invokes.RemoveAll(i => i.owner == (object)this && i.method == methodName);
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// Only the constructor runs here; Unity's CreateInstance also calls the new instance's
        /// Awake and OnEnable.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
    }

    public class Transform : Component
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 localPos;
        Quaternion localRot = Quaternion.identity;

        public Vector3 localScale = Vector3.one;

        public Vector3 localPosition
        {
            get => localPos;
            set => localPos = value;
        }

        public Quaternion localRotation
        {
            get => localRot;
            set => localRot = value.Normalized();
        }

        public Vector3 position
        {
            get => parentTransform == null ? localPos : parentTransform.TransformPoint(localPos);
            set => localPos = parentTransform == null ? value : parentTransform.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentTransform == null ? localRot : parentTransform.rotation * localRot;
            set => localRot = (parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value).Normalized();
        }

        /// <summary>Setting up turns the object about z so that its up axis points that way.</summary>
        public Vector3 up
        {
            get => rotation * Vector3.up;
            // The z part of the value is ignored and only a turn about z results; Unity sets the
            // rotation that carries world up onto the value, which can tilt the object out of the
            // xy plane.
            set => rotation = Quaternion.Euler(0, 0, Mathf.Atan2(-value.x, value.y) * Mathf.Rad2Deg);
        }

        public Vector3 right => rotation * Vector3.right;
        public Transform root => parentTransform == null ? this : parentTransform.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public Transform parent
        {
            get => parentTransform;
            set => SetParent(value);
        }

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            Vector3 pos = position;
            Quaternion rot = rotation;
            bool was = gameObject.Live;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
            }
            if (gameObject.Live && !was)
            {
                gameObject.Activate();
            }
            else if (was && !gameObject.Live && !gameObject.destroyed)
            {
                gameObject.Deactivate();
            }
        }

        /// <summary>Moves along the object's own axes (Space.Self).</summary>
        public void Translate(Vector3 translation) => position += rotation * translation;

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 p = localPos + localRot * Vector3.Scale(localScale, point);
            return parentTransform == null ? p : parentTransform.TransformPoint(p);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 p = parentTransform == null ? point : parentTransform.InverseTransformPoint(point);
            Vector3 q = Quaternion.Inverse(localRot) * (p - localPos);
            return new Vector3(q.x / localScale.x, q.y / localScale.y, q.z / localScale.z);
        }

        internal void CopyFrom(Transform other)
        {
            localPos = other.localPos;
            localRot = other.localRot;
            localScale = other.localScale;
        }
    }

    public class RectTransform : Transform
    {
    }

    public sealed class Coroutine
    {
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal readonly MonoBehaviour owner;
        internal bool done;
        float until;
        bool realtime;
        Coroutine waitFor;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        int frame = -1;

        /// <summary>Resumes at most once a frame, and not in the frame it last ran.</summary>
        internal bool Ready => frame != Time.frameCount && (waitFor != null ? waitFor.done : (realtime ? Time.unscaledTime : Time.time) >= until);

        internal void Advance()
        {
            frame = Time.frameCount;
            waitFor = null;
            until = 0;
            while (!done && stack.Count > 0)
            {
                IEnumerator top = stack.Peek();
                if (!top.MoveNext())
                {
                    stack.Pop();
                    continue;
                }
                switch (top.Current)
                {
                    case IEnumerator nested:
                        stack.Push(nested);
                        continue;
                    case WaitForSeconds w:
                        until = Time.time + w.seconds;
                        realtime = false;
                        break;
                    case WaitForSecondsRealtime w:
                        until = Time.unscaledTime + w.seconds;
                        realtime = true;
                        break;
                    case Coroutine c:
                        waitFor = c;
                        break;
                }
                return;
            }
            done = true;
            owner.coroutines.Remove(this);
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForSecondsRealtime
    {
        internal readonly float seconds;

        public WaitForSecondsRealtime(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class SerializeField : Attribute { }

    public sealed class HideInInspector : Attribute { }

    public sealed class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public sealed class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip) { }
    }

    public sealed class ExecuteAlways : Attribute { }

    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName) { }
    }

    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName;
        public string menuName;
    }
}

namespace UnityEngine.Serialization
{
    public sealed class FormerlySerializedAsAttribute : System.Attribute
    {
        public FormerlySerializedAsAttribute(string oldName) { }
    }
}
