// Stand-in for the Unity engine (UnityEngine): object model and life cycle, run by Engine.Step.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public class Object
{
    static int ids;
    internal int id = ++ids;
    internal bool dead, doomed;
    string n = "";

    public virtual string name { get => n; set => n = value; }
    public int GetInstanceID() => id;
    /// <summary>
    /// Gives the bare name, whereas Unity's also names the type in parentheses, such as "Cube
    /// (UnityEngine.GameObject)".
    /// </summary>
    public override string ToString() => name ?? "";
    public override bool Equals(object other) => ReferenceEquals(this, other) || (other is null && dead);
    public override int GetHashCode() => id;

    static bool Alive(Object o) => o is not null && !o.dead;
    public static implicit operator bool(Object exists) => Alive(exists);
    // A destroyed object equals null, as in Unity.
    public static bool operator ==(Object x, Object y) => Alive(x) || Alive(y) ? ReferenceEquals(x, y) : true;
    public static bool operator !=(Object x, Object y) => !(x == y);

    public static void Destroy(Object obj) => Engine.Destroy(obj);
    public static void DontDestroyOnLoad(Object target) => Engine.GO(target).transform.root.go.keep = true;
    public static T Instantiate<T>(T original) where T : Object => (T)Engine.Clone(original);
    public static T[] FindObjectsOfType<T>() where T : Object => Engine.Find<T>().ToArray();
}

public sealed class GameObject : Object
{
    internal readonly List<Component> comps = new();
    internal bool act = true, asset, keep;
    /// <summary>
    /// Takes any string, whereas Unity throws when this is set to a tag that is not defined in the
    /// project.
    /// </summary>
    public string tag = "Untagged";
    public int layer;

    public GameObject(string name)
    {
        this.name = name;
        transform = (Transform)Attach(new Transform());
        Engine.objects.Add(this);
    }

    public Transform transform { get; }
    public GameObject gameObject => this;
    public bool activeSelf => act;
    public bool activeInHierarchy => act && (transform.par is null || transform.par.go.activeInHierarchy);

    public void SetActive(bool value)
    {
        if (act == value)
            return;
        bool was = activeInHierarchy;
        act = value;
        Changed(was);
    }

    internal void Changed(bool was)
    {
        bool now = activeInHierarchy;
        if (now && !was)
            Engine.On(this);
        else if (was && !now)
            Engine.Off(this);
    }

    internal Component Attach(Component c)
    {
        c.go = this;
        comps.Add(c);
        if (c is MonoBehaviour m)
            Engine.behaviours.Add(m);
        return c;
    }

    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

    // The missing [RequireComponent] types are added first.
    public Component AddComponent(Type componentType)
    {
        foreach (RequireComponent r in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            if (!r.type.IsAbstract && GetComponent(r.type) is null)
                AddComponent(r.type);
        var c = Attach((Component)Activator.CreateInstance(componentType));
        if (Engine.Live(this))
            Engine.Wake(c);
        return c;
    }

    public T GetComponent<T>() => comps.OfType<T>().FirstOrDefault();
    public Component GetComponent(Type type) => comps.FirstOrDefault(type.IsInstanceOfType);
    public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
    public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Tree(includeInactive).SelectMany(g => g.comps.OfType<T>()).ToArray();

    public T GetComponentInParent<T>(bool includeInactive = false)
    {
        for (var t = transform; t is not null; t = t.par)
            if (includeInactive || t.go.activeInHierarchy)
                foreach (var c in t.go.comps.OfType<T>())
                    return c;
        return default;
    }

    // This object and its descendants, parents first; inactive ones only when asked.
    internal IEnumerable<GameObject> Tree(bool inactive)
    {
        if (!inactive && !activeInHierarchy)
            yield break;
        yield return this;
        foreach (var k in transform.kids.ToArray())
            foreach (var g in k.go.Tree(inactive))
                yield return g;
    }

    /// <summary>
    /// Compares against the whole name, whereas Unity reads a name containing '/' as a path through
    /// the hierarchy.
    /// </summary>
    public static GameObject Find(string name) => Engine.Find<GameObject>().FirstOrDefault(g => g.name == name);
}

public class Component : Object
{
    internal GameObject go;
    internal bool awoken, on;
    internal virtual bool Enabled => true;
    // The engine's own components wake here; scripts get the Awake message.
    internal virtual void Awoken() { }

    public GameObject gameObject => go;
    public Transform transform => go.transform;
    public override string name { get => go?.name; set => go.name = value; }
    public string tag { get => go.tag; set => go.tag = value; }
    public bool CompareTag(string tag) => go.tag == tag;
    public T GetComponent<T>() => go.GetComponent<T>();
    public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
    public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
    public T GetComponentInParent<T>(bool includeInactive = false) => go.GetComponentInParent<T>(includeInactive);
}

public class Behaviour : Component
{
    [SerializeField] bool m_Enabled = true;
    internal override bool Enabled => m_Enabled;

    public bool enabled
    {
        get => m_Enabled;
        set
        {
            m_Enabled = value;
            if (awoken && go.activeInHierarchy)
                Engine.Toggle(this, value);
        }
    }
}

public class MonoBehaviour : Behaviour
{
    internal bool started;

    public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartRoutine(this, routine);
    public void StopAllCoroutines() => Engine.routines.ForEach(c => c.done |= c.owner == this);
    public static void print(object message) => Debug.Log(message);
}

public class YieldInstruction { }

public sealed class WaitForSeconds : YieldInstruction
{
    internal float seconds;
    public WaitForSeconds(float seconds) => this.seconds = seconds;
}

public sealed class Coroutine : YieldInstruction
{
    internal IEnumerator e;
    internal MonoBehaviour owner;
    internal double until;
    internal bool done;
}

public class AsyncOperation : YieldInstruction
{
    public bool isDone { get; internal set; }
}
