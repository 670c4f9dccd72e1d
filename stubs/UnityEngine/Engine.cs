// Stand-in for the Unity engine's player loop: the host side (scenes, frames, inspector) for the example and tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine;

public static class Engine
{
    const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
    internal static readonly List<GameObject> objects = new();
    internal static readonly List<MonoBehaviour> behaviours = new();
    internal static readonly List<Coroutine> routines = new();
    static readonly Dictionary<int, Action> scenes = new();
    static readonly List<(int index, AsyncOperation op)> loads = new();
    static readonly List<Action> later = new();
    static readonly List<Object> doomed = new();
    static readonly Dictionary<(Type, string), MethodInfo> messages = new();
    static readonly Dictionary<Type, FieldInfo[]> serialized = new Dictionary<Type, FieldInfo[]>();
    static string prefsPath;
    static int hold; // > 0 while a scene builder or a copy runs: nothing wakes then
    internal static double now;
    internal static int scene;

    public static List<Exception> Errors { get; } = new List<Exception>();
    public static Action<string> Output = Console.WriteLine;
    public static NetworkReachability? Reachability;
    internal static event Action Resetting;

    // Setting it loads that file into PlayerPrefs when the file exists.
    public static string PrefsPath
    {
        get => prefsPath;
        set
        {
            prefsPath = value;
            if (File.Exists(value))
                PlayerPrefs.Read(value);
        }
    }

    public static IEnumerable<GameObject> Roots => objects.Where(g => !g.dead && !g.asset && g.transform.par is null).ToList();

    public static void RegisterScene(int buildIndex, Action build) => scenes[buildIndex] = build;

    public static void LoadScene(int buildIndex)
    {
        var build = scenes[buildIndex];
        foreach (var g in Roots.Where(g => !g.keep))
            Kill(g);
        scene = buildIndex;
        hold++;
        try { build(); }
        finally { hold--; }
        foreach (var g in Roots)
            On(g);
    }

    // One frame: scene loads, Starts, Updates, coroutines, deferred destroys.
    public static void Step(float deltaTime = 1f / 60f)
    {
        Flush();
        now += Time.deltaTime = deltaTime;
        Time.frameCount++;
        foreach (var (index, op) in Take(loads))
        {
            LoadScene(index);
            op.isDone = true;
        }
        foreach (var a in Take(later))
            Try(a);
        for (int i = 0; i < behaviours.Count; i++)
            if (behaviours[i] is { started: false, on: true, dead: false } b)
            {
                b.started = true;
                Send(b, "Start");
            }
        for (int i = 0, n = behaviours.Count; i < n; i++)
            if (behaviours[i] is { started: true, on: true, dead: false } b)
                Send(b, "Update");
        for (int i = 0, n = routines.Count; i < n; i++)
        {
            var c = routines[i];
            c.done |= c.owner.dead;
            if (!c.done && now + 1e-6 >= c.until)
                Advance(c);
        }
        routines.RemoveAll(c => c.done);
        Flush();
        behaviours.RemoveAll(b => b.dead);
    }

    public static void Run(float seconds)
    {
        for (int i = (int)Math.Ceiling(seconds * 60 - 1e-3); i > 0; i--)
            Step();
    }

    // Destroys everything without messages; registered scenes stay.
    public static void Reset()
    {
        foreach (var o in objects.SelectMany(g => g.comps.Append<Object>(g)))
            o.dead = true;
        foreach (IList l in new IList[] { objects, behaviours, routines, loads, later, doomed, Errors })
            l.Clear();
        PlayerPrefs.prefs.Clear();
        Resources.cache.Clear();
        hold = scene = Time.frameCount = 0;
        now = 0;
        Time.deltaTime = 1f / 60f;
        prefsPath = null;
        Reachability = null;
        Random.InitState(0);
        Resetting?.Invoke();
    }

    // Sets a field by name, of any visibility, as the inspector would.
    public static void SetField(object target, string name, object value)
    {
        for (var t = target.GetType(); t != null; t = t.BaseType)
            if (t.GetField(name, All) is FieldInfo f)
            {
                f.SetValue(target, value);
                return;
            }
        throw new MissingMemberException(target.GetType().Name, name);
    }

    // Makes a prefab asset: outside every scene, never woken, not found by queries; Instantiate gives live copies.
    public static T Asset<T>(T go) where T : Object
    {
        var g = GO(go);
        Off(g);
        g.transform.par?.kids.Remove(g.transform);
        g.transform.par = null;
        foreach (var x in g.Tree(true))
            x.asset = true;
        return go;
    }

    public static void Pause(bool paused)
    {
        foreach (var c in Find<Component>().Where(c => c.awoken))
            Send(c, "OnApplicationPause", paused);
    }

    internal static void Print(string line) => Output?.Invoke(line);
    internal static void Later(Action a) => later.Add(a);
    internal static GameObject GO(Object o) => o as GameObject ?? (o as Component)?.go;

    static T[] Take<T>(List<T> l)
    {
        var a = l.ToArray();
        l.Clear();
        return a;
    }

    // Live, active scene objects and their components, in creation order.
    internal static IEnumerable<T> Find<T>() where T : Object
    {
        foreach (var g in objects.ToArray())
            if (!g.dead && !g.asset && g.activeInHierarchy)
                foreach (var o in g.comps.Prepend<Object>(g).OfType<T>())
                    yield return o;
    }

    static void Try(Action a)
    {
        try { a(); }
        catch (Exception e)
        {
            Errors.Add(e);
            Debug.LogException(e);
        }
    }

    // A message method found by name on the runtime type or its bases; an IEnumerator result runs as a coroutine.
    internal static void Send(Component c, string name, object arg = null)
    {
        if (c is not MonoBehaviour mb)
            return;
        var key = (c.GetType(), name);
        if (!messages.TryGetValue(key, out var m))
        {
            var types = arg == null ? Type.EmptyTypes : new[] { arg.GetType() };
            for (var t = key.Item1; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethod(name, All, null, types, null);
            messages[key] = m;
        }
        if (m != null)
            Try(() =>
            {
                if (m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, arg == null ? null : new[] { arg }, null) is IEnumerator e)
                    mb.StartCoroutine(e);
            });
    }

    internal static bool Live(GameObject g)
    {
        for (var t = g.transform; t is not null; t = t.par)
            if (t.go.doomed)
                return false;
        return hold == 0 && !g.asset && !g.dead && g.activeInHierarchy;
    }

    internal static void Wake(Component c)
    {
        if (c.dead || c.doomed)
            return;
        if (!c.awoken)
        {
            c.awoken = true;
            c.Awoken();
            Send(c, "Awake");
        }
        if (c.Enabled && !c.dead && c.go.activeInHierarchy)
            Toggle(c, true);
    }

    internal static void Toggle(Component c, bool on)
    {
        if (c.on == on)
            return;
        c.on = on;
        Send(c, on ? "OnEnable" : "OnDisable");
    }

    // Wakes what has not woken and enables what is enabled, parents before children.
    internal static void On(GameObject g)
    {
        if (!Live(g))
            return;
        foreach (var c in g.comps.ToArray())
            if (g.activeInHierarchy)
                Wake(c);
        foreach (var k in g.transform.kids.ToArray())
            On(k.go);
    }

    internal static void Off(GameObject g) => Quiet(g.Tree(true).SelectMany(x => x.comps).ToArray());

    static void Quiet(Component[] comps)
    {
        foreach (var c in comps)
        {
            Toggle(c, false);
            (c as MonoBehaviour)?.StopAllCoroutines();
        }
    }

    internal static void Destroy(Object o)
    {
        if (!o)
            return;
        doomed.Add(o);
        o.doomed = true;
    }

    static void Flush()
    {
        while (doomed.Count > 0)
            foreach (var o in Take(doomed))
                Kill(o);
    }

    internal static void Kill(Object o)
    {
        // Destroying a Transform does nothing and logs nothing, whereas Unity logs an error and
        // also leaves it in place.
        if (o is Transform || !o)
            return;
        var tree = (o as GameObject)?.Tree(true).ToArray() ?? new GameObject[0];
        var comps = o is Component c ? new[] { c } : tree.SelectMany(x => x.comps).ToArray();
        Quiet(comps);
        foreach (var x in comps.Where(x => x.awoken))
            Send(x, "OnDestroy");
        foreach (var x in comps.Concat<Object>(tree).Append(o))
            x.dead = true;
        if (o is Component k)
            k.go.comps.Remove(k);
        else if (o is GameObject g)
            g.transform.par?.kids.Remove(g.transform);
        objects.RemoveAll(x => x.dead);
    }

    internal static AsyncOperation LoadLater(int index)
    {
        var op = new AsyncOperation();
        loads.Add((index, op));
        return op;
    }

    internal static Coroutine StartRoutine(MonoBehaviour mb, IEnumerator e)
    {
        if (!mb.go.activeInHierarchy || !mb)
        {
            Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
            return null;
        }
        var co = new Coroutine { e = e, owner = mb };
        routines.Add(co);
        Advance(co);
        return co;
    }

    static void Advance(Coroutine co)
    {
        bool more = false;
        Try(() => more = co.e.MoveNext());
        if (co.done |= !more)
            return;
        // Every yield other than WaitForSeconds, a Coroutine or an AsyncOperation included,
        // resumes on the next Step. Unity would wait for that routine to end or that load to
        // finish.
        co.until = co.e.Current is WaitForSeconds s ? now + s.seconds : now;
    }

    // A deep copy of a GameObject hierarchy whose references into the copied hierarchy point at the copy.
    internal static Object Clone(Object o)
    {
        if (!o)
            throw new ArgumentException("The Object you want to instantiate is null.");
        var src = GO(o);
        var map = new Dictionary<Object, Object>();
        hold++;
        try
        {
            var t = Copy(src, map).transform;
            foreach (var (s, d) in map.Where(p => p.Key is not (Transform or GameObject)))
                CopyFields(s, d, map, 0);
            var st = src.transform;
            t.localPosition = st.position;
            t.localEulerAngles.z = st.rot;
            t.localScale = st.lossyScale;
        }
        finally { hold--; }
        map[o].name += "(Clone)";
        On(GO(map[o]));
        return map[o];
    }

    static GameObject Copy(GameObject s, Dictionary<Object, Object> map)
    {
        var g = new GameObject(s.name) { tag = s.tag, layer = s.layer, act = s.act };
        Transform st = s.transform, t = g.transform;
        map[s] = g;
        map[st] = t;
        (t.localPosition, t.localEulerAngles, t.localScale) = (st.localPosition, st.localEulerAngles, st.localScale);
        foreach (var c in s.comps.Skip(1))
            map[c] = g.Attach((Component)Activator.CreateInstance(c.GetType()));
        foreach (var k in st.kids)
        {
            var kt = Copy(k.go, map).transform;
            kt.par = t;
            t.kids.Add(kt);
        }
        return g;
    }

    // The fields Unity would serialize: public or [SerializeField], not [NonSerialized], not readonly.
    static FieldInfo[] Fields(Type type)
    {
        if (serialized.TryGetValue(type, out var l))
            return l;
        var all = new List<FieldInfo>();
        for (var t = type; t != null && t != typeof(Object); t = t.BaseType)
            all.AddRange(t.GetFields(All));
        return serialized[type] = all.Where(f => !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField)))).ToArray();
    }

    static void CopyFields(object s, object d, Dictionary<Object, Object> map, int depth)
    {
        foreach (var f in Fields(s.GetType()))
            f.SetValue(d, Value(f.GetValue(s), f.GetValue(d), map, depth));
    }

    static object Value(object v, object own, Dictionary<Object, Object> map, int depth)
    {
        var t = v?.GetType();
        switch (v)
        {
            case null or string or ValueType:
                return v;
            case Object o:
                return map.GetValueOrDefault(o, o);
            case Array a:
                var n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                    n.SetValue(Value(a.GetValue(i), null, map, depth), i);
                return n;
            case IList l when t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>):
                var nl = (IList)Activator.CreateInstance(t);
                foreach (var e in l)
                    nl.Add(Value(e, null, map, depth));
                return nl;
            // A listener calls the copy of its target, or of what its closure holds.
            case Delegate d:
                return Delegate.CreateDelegate(t, Value(d.Target, null, map, depth), d.Method);
        }
        if (t.IsDefined(typeof(CompilerGeneratedAttribute), false))
        {
            var closure = RuntimeHelpers.GetUninitializedObject(t);
            foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public))
                f.SetValue(closure, Value(f.GetValue(v), null, map, depth));
            return closure;
        }
        // A [Serializable] class (the game's own, or a button's listeners): a member-wise copy, one level deep; anything else keeps the copy's own value.
        if (depth > 0 || !t.IsDefined(typeof(SerializableAttribute), false) || (t.Namespace ?? "").StartsWith("System"))
            return own;
        var c = Activator.CreateInstance(t, true);
        CopyFields(v, c, map, 1);
        return c;
    }
}
