// Stand-in for Unity's object model: Object, GameObject, Component, Behaviour, MonoBehaviour, Transform, attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        static int ids;
        [NonSerialized] internal int id = ++ids;
        [NonSerialized] internal bool destroyed;
        internal string nm;

        public virtual string name { get => nm; set => nm = value; }

        public static implicit operator bool(Object o) => o is not null && !o.destroyed;
        public static bool operator ==(Object a, Object b) => a is null || b is null ? !a && !b : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);

        internal Object Dup() => (Object)MemberwiseClone();

        // With a delay, at the end of the frame in which t seconds of game time have passed.
        public static void Destroy(Object obj, float t = 0)
        {
            if (obj && t > 0)
                Engine.later.Add((obj, Engine.now + t));
            else if (obj)
                Engine.dq.Add(obj);
        }

        /// <summary>
        /// Marks the root of a child object's hierarchy, whereas Unity accepts only root objects
        /// and components on them, and otherwise warns and does nothing.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            var t = (target as GameObject ?? ((Component)target).go).tr;
            while (t.par is not null)
                t = t.par;
            t.go.ddol = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (var g in Engine.World())
                foreach (var c in g.comps)
                    if (c is T t)
                        return t;
            return null;
        }

        internal static List<T> ActiveComponents<T>() where T : Component
        {
            var l = new List<T>();
            foreach (var g in Engine.World())
                l.AddRange(g.comps.OfType<T>());
            return l;
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Engine.Clone(original, null, true, false, default, default);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Engine.Clone(original, null, false, true, position, rotation);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays = false) where T : Object => (T)Engine.Clone(original, parent, worldPositionStays, false, default, default);
    }

    public sealed class GameObject : Object
    {
        internal List<Component> comps = new List<Component>();
        internal Transform tr;
        internal bool act = true, inWorld, ddol;

        /// <summary>
        /// Any string is accepted as a tag here, whereas Unity throws when a tag not defined in the
        /// Tag Manager is set.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }

        public GameObject(string name = "New Game Object", params Type[] components)
        {
            nm = name;
            inWorld = Engine.tmpl == 0;
            comps.Add(tr = new Transform { go = this });
            if (inWorld)
                Engine.roots.Add(this);
            foreach (var t in components)
                AddComponent(t);
        }

        public Transform transform => tr;
        public GameObject gameObject => this;
        public bool activeSelf => act;
        public bool activeInHierarchy => act && (tr.par is null || tr.par.go.activeInHierarchy);
        internal bool Live => inWorld && !destroyed && activeInHierarchy;

        public void SetActive(bool value)
        {
            if (act == value)
                return;
            act = value;
            Engine.Refresh(this);
        }

        public bool CompareTag(string t) => tag == t;

        /// <summary>
        /// Matches whole names only, whereas Unity's GameObject.Find treats a name containing '/'
        /// as a path through the hierarchy.
        /// </summary>
        public static GameObject Find(string name) => Engine.World().Find(g => g.nm == name);

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type t)
        {
            foreach (RequireComponent r in t.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.m_Type0) is null)
                    AddComponent(r.m_Type0);
            if (t != typeof(RectTransform))
                return Attach((Component)Activator.CreateInstance(t, true));
            if (tr is RectTransform)
                return tr;
            var n = new RectTransform { go = this, lp = tr.lp, lr = tr.lr, ls = tr.ls, par = tr.par, kids = tr.kids };
            foreach (var k in n.kids)
                k.par = n;
            if (n.par is not null)
                n.par.kids[n.par.kids.IndexOf(tr)] = n;
            tr.destroyed = true;
            return comps[0] = tr = n;
        }

        internal Component Attach(Component c)
        {
            c.go = this;
            comps.Add(c);
            Engine.Sync(c);
            return c;
        }

        public Component GetComponent(Type t) => comps.Find(t.IsInstanceOfType);
        public T GetComponent<T>() => comps.OfType<T>().FirstOrDefault();
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var l = new List<T>();
            if (includeInactive || activeInHierarchy)
                Collect(tr, l, includeInactive);
            return l.ToArray();
        }

        static void Collect<T>(Transform t, List<T> l, bool all)
        {
            l.AddRange(t.go.comps.OfType<T>());
            foreach (var k in t.kids)
                if (all || k.go.act)
                    Collect(k, l, all);
        }

        /// <summary>
        /// Searches inactive parents too, whereas Unity's GetComponentInParent without
        /// includeInactive skips inactive GameObjects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (var t = tr; t is not null; t = t.par)
                foreach (var c in t.go.comps)
                    if (c is T x)
                        return x;
            return default;
        }

        internal void SendToScripts(string message, object arg) => Send(message, new[] { arg });

        internal void Send(string message, object[] args)
        {
            foreach (var c in comps.ToArray())
                if (c is MonoBehaviour m && m.running)
                    Engine.Msg(m, message, args);
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject go;

        public GameObject gameObject => go;
        public Transform transform => go.tr;
        public string tag { get => go.tag; set => go.tag = value; }
        public override string name { get => go.nm; set => go.nm = value; }
        public bool CompareTag(string t) => go.tag == t;
        public T GetComponent<T>() => go.GetComponent<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        internal bool en = true;

        public bool enabled
        {
            get => en;
            set
            {
                if (en == value)
                    return;
                en = value;
                Engine.Sync(this);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, started, running;

        public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, -1);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.invokes.Add(new Engine.Inv { m = this, name = methodName, at = Engine.now + time, rep = repeatRate });
        public bool IsInvoking(string methodName) => Engine.invokes.Exists(i => i.m == this && i.name == methodName);
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCo(this, routine);
        public Coroutine StartCoroutine(string methodName) => StartCoroutine((IEnumerator)Engine.Find(GetType(), methodName, 0).Invoke(this, null));
        public static void print(object message) => Debug.Log(message);
    }

    public class Transform : Component
    {
        internal Vector3 lp, ls = Vector3.one;
        internal Quaternion lr = Quaternion.identity;
        [NonSerialized] internal Transform par;
        [NonSerialized] internal List<Transform> kids = new List<Transform>();

        public Vector3 localPosition { get => lp; set => lp = value; }
        public Quaternion localRotation { get => lr; set => lr = value; }
        public Vector3 localScale { get => ls; set => ls = value; }
        public Vector3 position { get => par is null ? lp : par.TransformPoint(lp); set => lp = par is null ? value : par.InverseTransformPoint(value); }
        public Quaternion rotation { get => par is null ? lr : par.rotation * lr; set => lr = par is null ? value : Quaternion.Inverse(par.rotation) * value; }
        public Vector3 lossyScale => par is null ? ls : Vector3.Scale(par.lossyScale, ls);
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 localEulerAngles { get => lr.eulerAngles; set => lr = Quaternion.Euler(value); }
        public Vector3 up => rotation * Vector3.up;
        public Vector3 forward => rotation * Vector3.forward;
        public Transform parent { get => par; set => SetParent(value); }
        public int childCount => kids.Count;
        public Transform GetChild(int index) => kids[index];

        public Transform Find(string n)
        {
            var t = this;
            foreach (var p in n.Split('/'))
                if ((t = t.kids.Find(k => k.go.nm == p)) is null)
                    return null;
            return t;
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            var v = lp + lr * Vector3.Scale(ls, p);
            return par is null ? v : par.TransformPoint(v);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var v = Quaternion.Inverse(lr) * ((par is null ? p : par.InverseTransformPoint(p)) - lp);
            return new Vector3(v.x / ls.x, v.y / ls.y, v.z / ls.z);
        }

        public void Rotate(Vector3 eulers) => lr = (lr * Quaternion.Euler(eulers)).Normalized();
        public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z));
        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 pos = position, s = lossyScale;
            var rot = rotation;
            Link(p);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                var q = p is null ? Vector3.one : p.lossyScale;
                ls = new Vector3(s.x / q.x, s.y / q.y, s.z / q.z);
            }
            Engine.Refresh(go);
        }

        internal void Link(Transform p)
        {
            if (par is not null)
                par.kids.Remove(this);
            else
                Engine.roots.Remove(go);
            par = p;
            if (p is not null)
                p.kids.Add(this);
            else if (go.inWorld && !go.destroyed)
                Engine.roots.Add(go);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100);
        /// <summary>
        /// Here this is just the local x and y, whereas in Unity anchoredPosition is the pivot
        /// measured from the anchor reference point, so it can differ from localPosition.
        /// </summary>
        public Vector2 anchoredPosition { get => lp; set => lp = new Vector3(value.x, value.y, lp.z); }
    }

    public class YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal float t;
        public WaitForSeconds(float seconds) => t = seconds;
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m;
        internal Stack<IEnumerator> st = new Stack<IEnumerator>();
        internal object wait;
        internal double until;
        internal int frame;
        internal bool done;
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }

    public class SerializeField : Attribute { }

    public class HeaderAttribute : Attribute
    {
        /// <summary>
        /// The header text is dropped, whereas Unity's HeaderAttribute keeps it in its header field
        /// for the Inspector.
        /// </summary>
        public HeaderAttribute(string header) { }
    }

    public class RangeAttribute : Attribute
    {
        /// <summary>
        /// min and max are dropped, whereas Unity's RangeAttribute keeps them in its min and max
        /// fields.
        /// </summary>
        public RangeAttribute(float min, float max) { }
    }

    public class ExecuteInEditMode : Attribute { }

    /// <summary>
    /// Takes one type only, whereas Unity's RequireComponent also has two- and three-type
    /// constructors that fill m_Type1 and m_Type2.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) => m_Type0 = requiredComponent;
    }
}
