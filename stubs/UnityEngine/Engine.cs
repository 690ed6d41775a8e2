// Stand-in for Unity's player loop: scenes, messages, frames, invokes, coroutines, destroys and Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.UI;

namespace UnityEngine
{
    internal static class Engine
    {
        internal class Inv
        {
            internal MonoBehaviour m;
            internal string name;
            internal double at;
            internal float rep;
        }

        internal static List<GameObject> roots = new List<GameObject>();
        internal static List<Object> dq = new List<Object>();
        internal static List<(Object o, double at)> later = new List<(Object, double)>();
        internal static List<Inv> invokes = new List<Inv>();
        internal static List<Coroutine> cos = new List<Coroutine>();
        internal static List<(string name, Action build)> scenes = new List<(string, Action)>();
        internal static List<AsyncOperation> ops = new List<AsyncOperation>();
        internal static HashSet<Renderer> seen = new HashSet<Renderer>();
        internal static int hold, tmpl, load = -1, active, frame;
        internal static double now, acc;
        internal static bool inFixed;
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static readonly Assembly Eng = typeof(Object).Assembly;

        // Active objects of the loaded scenes, depth first in root order.
        internal static List<GameObject> World()
        {
            var l = new List<GameObject>();
            void Add(Transform t)
            {
                if (!t.go.act)
                    return;
                l.Add(t.go);
                foreach (var k in t.kids)
                    Add(k);
            }
            foreach (var r in roots)
                Add(r.tr);
            return l;
        }

        internal static void Refresh(GameObject g)
        {
            if (hold > 0)
                return;
            foreach (var c in g.comps.ToArray())
                Sync(c);
            foreach (var k in g.tr.kids.ToArray())
                Refresh(k.go);
        }

        // Awake once the object is first live, then OnEnable/OnDisable as the script starts or stops running.
        internal static void Sync(Component c)
        {
            if (hold > 0 || c is not MonoBehaviour m || m.destroyed)
                return;
            bool live = m.go.Live;
            if (live && !m.awoken)
            {
                m.awoken = true;
                Msg(m, "Awake", null);
                live = m.go.Live;
            }
            bool run = live && m.en;
            if (run == m.running)
                return;
            m.running = run;
            Msg(m, run ? "OnEnable" : "OnDisable", null);
        }

        internal static MethodInfo Find(Type t, string n, int argc)
        {
            if (methods.TryGetValue((t, n, argc), out var r))
                return r;
            const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var b = t; r == null && b != typeof(MonoBehaviour); b = b.BaseType)
                r = Array.Find(b.GetMethods(all), x => x.Name == n && x.GetParameters().Length == argc);
            return methods[(t, n, argc)] = r;
        }

        internal static void Msg(MonoBehaviour m, string n, object[] args)
        {
            var mi = Find(m.GetType(), n, args?.Length ?? 0);
            if (mi != null)
                Guard(() => mi.Invoke(m, args));
        }

        // As in Unity, an exception in a script is logged and the frame goes on.
        internal static void Guard(Action a)
        {
            try
            {
                a();
            }
            catch (Exception e)
            {
                Host.Output((e is TargetInvocationException t ? t.InnerException : e).ToString());
            }
        }

        internal static Coroutine StartCo(MonoBehaviour m, IEnumerator e)
        {
            if (!m.go.Live)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + m.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { m = m };
            c.st.Push(e);
            Resume(c);
            if (!c.done)
                cos.Add(c);
            return c;
        }

        static void Resume(Coroutine c)
        {
            while (true)
            {
                var e = c.st.Peek();
                bool more = false;
                Guard(() => more = e.MoveNext());
                if (!more)
                {
                    c.st.Pop();
                    if (c.done = c.st.Count == 0)
                        return;
                    continue;
                }
                if (e.Current is IEnumerator n)
                {
                    c.st.Push(n);
                    continue;
                }
                c.wait = e.Current;
                c.frame = frame;
                if (c.wait is WaitForSeconds w)
                    c.until = now + w.t;
                return;
            }
        }

        /// <summary>
        /// Yield values this switch does not name, such as null or a WaitForEndOfFrame, all resume
        /// after Update on a later frame. Unity resumes WaitForEndOfFrame at the end of the same
        /// frame, after rendering, and WaitForFixedUpdate after the next physics step.
        /// </summary>
        static bool Ready(Coroutine c) => c.wait switch
        {
            WaitForSeconds => now + 1e-5 >= c.until,
            AsyncOperation a => a.isDone,
            Coroutine k => k.done,
            _ => frame > c.frame
        };

        // Start, once, for every running script that has not had it.
        internal static void Starts()
        {
            foreach (var m in Scripts())
                if (m.running && !m.started)
                {
                    m.started = true;
                    Msg(m, "Start", null);
                }
        }

        internal static void Frame()
        {
            frame++;
            Time.dt = Time.unscaledDeltaTime * Time.timeScale;
            now += Time.dt;
            acc += Time.dt;
            Starts();
            // Unity clamps a frame's delta to Time.maximumDeltaTime before stepping physics, but
            // nothing bounds this loop. A 1 s frame with a 0.02 s fixed step runs FixedUpdate and
            // Physics.Simulate 50 times. The 1e-6 slack lets an accumulator of 0.0199999 still
            // take its step.
            for (; acc >= Time.fixedDeltaTime - 1e-6; acc -= Time.fixedDeltaTime)
            {
                inFixed = true;
                Each("FixedUpdate");
                Physics.Simulate(Time.fixedDeltaTime);
                inFixed = false;
            }
            Each("Update");
            foreach (var i in invokes.ToArray())
            {
                if (!i.m || now + 1e-5 < i.at)
                {
                    if (!i.m)
                        invokes.Remove(i);
                    continue;
                }
                if (i.rep < 0)
                    invokes.Remove(i);
                else
                    i.at += i.rep;
                if (Find(i.m.GetType(), i.name, 0) == null)
                    Debug.LogError("Trying to Invoke method: " + i.m.GetType().Name + "." + i.name + " couldn't be called.");
                Msg(i.m, i.name, null);
            }
            foreach (var c in cos.ToArray())
                if (!c.m || !c.m.go.Live)
                    cos.Remove(c);
                else if (Ready(c))
                {
                    Resume(c);
                    if (c.done)
                        cos.Remove(c);
                }
            Each("LateUpdate");
            foreach (var s in Object.ActiveComponents<ScrollRect>())
                s.Tick();
            Visibility();
            foreach (var d in later.FindAll(d => now + 1e-5 >= d.at))
            {
                later.Remove(d);
                Object.Destroy(d.o);
            }
            Flush();
            if (load >= 0)
            {
                Load(load);
                Flush();
            }
            Input.down.Clear();
        }

        static List<MonoBehaviour> Scripts()
        {
            var l = new List<MonoBehaviour>();
            foreach (var g in World())
                foreach (var c in g.comps)
                    if (c is MonoBehaviour m && m.running)
                        l.Add(m);
            return l;
        }

        static void Each(string n)
        {
            foreach (var m in Scripts())
                if (m.running && m.started)
                    Msg(m, n, null);
        }

        /// <summary>
        /// Only the renderer's position is tested, and only against Camera.main. Unity tests the
        /// renderer's bounds against every camera, so a mesh whose pivot is off screen but whose
        /// body shows stays invisible here.
        /// </summary>
        static void Visibility()
        {
            var cam = Camera.main;
            var vis = new HashSet<Renderer>();
            if (cam)
                foreach (var r in Object.ActiveComponents<Renderer>())
                    if (r.enabled && cam.Sees(r.transform.position))
                        vis.Add(r);
            foreach (var r in vis)
                if (!seen.Contains(r))
                    r.go.Send("OnBecameVisible", null);
            foreach (var r in seen)
                if (r && !vis.Contains(r))
                    r.go.Send("OnBecameInvisible", null);
            seen = vis;
        }

        internal static void Flush()
        {
            while (dq.Count > 0)
            {
                var a = dq.ToArray();
                dq.Clear();
                foreach (var o in a)
                    if (o is GameObject g)
                        Kill(g, true);
                    else if (o is Component c && c is not Transform && !c.destroyed)
                    {
                        End(c);
                        c.go.comps.Remove(c);
                    }
                    else
                        o.destroyed = true;
            }
        }

        static void End(Component c)
        {
            if (c is MonoBehaviour m)
            {
                if (m.running)
                {
                    m.running = false;
                    Msg(m, "OnDisable", null);
                }
                if (m.awoken)
                    Msg(m, "OnDestroy", null);
            }
            c.destroyed = true;
        }

        internal static void Kill(GameObject g, bool messages)
        {
            if (g.destroyed)
                return;
            var all = new List<Component>();
            foreach (var t in g.GetComponentsInChildren<Transform>(true))
                all.AddRange(t.go.comps);
            foreach (var c in all)
                if (messages)
                    End(c);
            foreach (var c in all)
                c.destroyed = c.go.destroyed = true;
            var p = g.tr.par;
            if (p is null)
                roots.Remove(g);
            else
                p.kids.Remove(g.tr);
        }

        internal static void Load(int i)
        {
            load = -1;
            foreach (var r in roots.ToArray())
                if (!r.ddol)
                    Kill(r, true);
            active = i;
            hold++;
            try
            {
                scenes[i].build();
            }
            finally
            {
                hold--;
            }
            foreach (var r in roots.ToArray())
                Refresh(r);
            foreach (var op in ops)
                op.isDone = true;
            ops.Clear();
        }

        internal static Object Clone(Object o, Transform parent, bool stays, bool place, Vector3 pos, Quaternion rot)
        {
            if (!o)
                throw new ArgumentException("The Object you want to instantiate is null.");
            var src = o as GameObject ?? (o as Component)?.go;
            if (src is null)
                return o.Dup();
            var map = new Dictionary<Object, Object>();
            GameObject g;
            hold++;
            try
            {
                g = Tree(src, map);
                foreach (var (s, d) in map)
                    if (s is Component)
                        CopyFields(s, d, map);
            }
            finally
            {
                hold--;
            }
            g.nm = src.nm + "(Clone)";
            if (place)
            {
                g.tr.lp = pos;
                g.tr.lr = rot;
            }
            else if (parent is null || stays)
            {
                g.tr.lp = src.tr.position;
                g.tr.lr = src.tr.rotation;
            }
            if (parent is null)
                Refresh(g);
            else
                g.tr.SetParent(parent, stays);
            return map[o];
        }

        static GameObject Tree(GameObject s, Dictionary<Object, Object> map)
        {
            var g = new GameObject(s.nm) { tag = s.tag, layer = s.layer, act = s.act };
            if (s.tr is RectTransform)
                g.AddComponent(typeof(RectTransform));
            map[s] = g;
            foreach (var c in s.comps)
                map[c] = c is Transform ? g.tr : g.Attach((Component)Activator.CreateInstance(c.GetType(), true));
            foreach (var k in s.tr.kids)
                Tree(k.go, map).tr.Link(g.tr);
            return g;
        }

        // Engine state is copied whole; a game type copies its public and [SerializeField] fields.
        static void CopyFields(object s, object d, Dictionary<Object, Object> map)
        {
            const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var t = s.GetType(); t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(all))
                    if (!f.IsNotSerialized && (t.Assembly == Eng || !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && Ser(f.FieldType)))
                        f.SetValue(d, Copy(f.GetValue(s), map));
        }

        static bool Ser(Type t) => t.IsPrimitive || t.IsEnum || t == typeof(string) || t.Assembly == Eng || typeof(Object).IsAssignableFrom(t)
            || (t.IsArray ? Ser(t.GetElementType()) : t.IsGenericType ? t.GetGenericTypeDefinition() == typeof(List<>) && Ser(t.GetGenericArguments()[0])
            : t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly && !typeof(Delegate).IsAssignableFrom(t));

        static object Copy(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case null:
                case string:
                    return v;
                case Object o:
                    return map.TryGetValue(o, out var c) ? c : o;
                case Delegate d:
                    Delegate r = null;
                    // A listener's target (a component, or the closure of a call with arguments) is re-pointed like a persistent call's.
                    foreach (var x in d.GetInvocationList())
                    {
                        var n = Copy(x.Target, map);
                        r = Delegate.Combine(r, n == x.Target ? x : Delegate.CreateDelegate(d.GetType(), n, x.Method));
                    }
                    return r;
                case Array a:
                    var b = (Array)a.Clone();
                    if (!a.GetType().GetElementType().IsPrimitive)
                        for (int i = 0; i < a.Length; i++)
                            b.SetValue(Copy(a.GetValue(i), map), i);
                    return b;
                case IList l when v.GetType().IsGenericType:
                    var nl = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var x in l)
                        nl.Add(Copy(x, map));
                    return nl;
            }
            var ty = v.GetType();
            if (ty.IsClass && ty.IsDefined(typeof(System.Runtime.CompilerServices.CompilerGeneratedAttribute), false))
            {
                var k = Activator.CreateInstance(ty, true);
                foreach (var f in ty.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    f.SetValue(k, Copy(f.GetValue(v), map));
                return k;
            }
            if (ty.IsPrimitive || ty.IsEnum || !Ser(ty))
                return v;
            var copy = ty.IsValueType ? v : Activator.CreateInstance(ty, true);
            CopyFields(v, copy, map);
            return copy;
        }

        internal static void Reset()
        {
            foreach (var r in roots.ToArray())
                Kill(r, false);
            foreach (var p in Resources.map.Values)
                if (p is GameObject g)
                    Kill(g, false);
            Resources.map.Clear();
            roots.Clear();
            dq.Clear();
            later.Clear();
            invokes.Clear();
            cos.Clear();
            scenes.Clear();
            ops.Clear();
            seen.Clear();
            hold = tmpl = frame = active = 0;
            load = -1;
            now = acc = 0;
            Time.timeScale = 1;
            Time.dt = 0;
            Input.mouse = false;
            Input.down.Clear();
            Input.axes.Clear();
            LayerMask.Reset();
            Physics.ResetState();
            PlayerPrefs.d = null;
            Host.QuitRequested = false;
        }
    }
}
