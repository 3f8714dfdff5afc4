// Stand-in for Unity's engine core objects: Object, GameObject, Component, Behaviour, MonoBehaviour, Transform.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public class Object
{
    static int ids;
    [NonSerialized] internal int id = ++ids;
    [NonSerialized] internal bool dead;
    [NonSerialized] internal string nm = "";
    public string name
    {
        get => this is Component c && c.go is not null ? c.go.nm : nm;
        set { if (this is Component c && c.go is not null) c.go.nm = value; else nm = value; }
    }
    public int GetInstanceID() => id;
    internal static bool Alive(Object o) => o is not null && !o.dead;
    public static implicit operator bool(Object o) => Alive(o);
    public static bool operator ==(Object a, Object b) { bool x = Alive(a), y = Alive(b); return x && y ? ReferenceEquals(a, b) : x == y; }
    public static bool operator !=(Object a, Object b) => !(a == b);
    public override bool Equals(object o) => o is Object x ? this == x : o is null && dead;
    public override int GetHashCode() => id;
    public override string ToString() => name + " (" + GetType().FullName + ")";

    public static T Instantiate<T>(T original) where T : Object => (T)Engine.Clone(original, null, default);
    public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Engine.Clone(original, position, rotation);
    public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Engine.Clone(original, position, rotation);
    public static void Destroy(Object obj) => Engine.Destroy(obj, 0);
    public static void Destroy(Object obj, float t) => Engine.Destroy(obj, t);
    public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);
    public static void DontDestroyOnLoad(Object target)
    {
        var g = target as GameObject ?? (target as Component)?.go;
        // Marks the root of the hierarchy, so a child's whole tree is kept, while Unity applies
        // DontDestroyOnLoad only to root objects and warns for others.
        if (g is not null) g.transform.root.go.kept = true;
    }
    public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
    public static Object FindObjectOfType(Type type) => Engine.FindAll(type).FirstOrDefault();
}

public sealed class GameObject : Object
{
    [NonSerialized] internal List<Component> comps = new();
    [NonSerialized] internal bool active = true, prefab, kept;
    public Transform transform { get; internal set; }
    public GameObject gameObject => this;
    public int layer { get; set; }
    public string tag { get; set; } = "Untagged";

    public GameObject() : this("New Game Object") { }
    public GameObject(string name) : this(name, Type.EmptyTypes) { }
    public GameObject(string name, params Type[] components)
    {
        this.name = name; prefab = Engine.prefabDepth > 0;
        Type tt = components.FirstOrDefault(t => typeof(Transform).IsAssignableFrom(t)) ?? typeof(Transform);
        transform = (Transform)Activator.CreateInstance(tt, true); transform.go = this; comps.Add(transform);
        if (!prefab) Engine.objects.Add(this);
        foreach (var t in components) if (t != tt) AddComponent(t);
    }

    public bool activeSelf => active;
    public bool activeInHierarchy => !prefab && active && (transform.par is null || transform.par.go.activeInHierarchy);
    public void SetActive(bool value)
    {
        if (active == value) return;
        bool was = activeInHierarchy; active = value;
        if (was && !value) Engine.Deactivate(this); else if (!was && activeInHierarchy) Engine.Wake(this);
    }

    public T GetComponent<T>() { foreach (var c in comps) if (c is T t) return t; return default; }
    public Component GetComponent(Type type) => comps.FirstOrDefault(type.IsInstanceOfType);
    public T[] GetComponents<T>() => comps.OfType<T>().ToArray();
    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
    public Component AddComponent(Type componentType)
    {
        if (typeof(Transform).IsAssignableFrom(componentType)) return transform.Become(componentType);
        var c = (Component)Activator.CreateInstance(componentType, true); c.go = this; comps.Add(c);
        if (c is Behaviour b) Engine.WakeB(b);
        return c;
    }

    public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
    {
        // The options argument is ignored, so a missing receiver is silently skipped, while Unity
        // logs an error for RequireReceiver when no component has the method.
        if (!Alive(this) || !activeInHierarchy) return;
        foreach (var b in comps.OfType<MonoBehaviour>().ToArray()) Engine.Send(b, methodName, value);
    }
    public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);

    public static GameObject Find(string name) => Engine.Find(name);
    public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.objects.Where(g => g.activeInHierarchy && g.tag == tag).ToArray();
}

public class Component : Object
{
    [NonSerialized] internal GameObject go;
    public GameObject gameObject => go;
    public Transform transform => go?.transform;
    public string tag { get => go.tag; set => go.tag = value; }
    public T GetComponent<T>() => go.GetComponent<T>();
    public Component GetComponent(Type type) => go.GetComponent(type);
    public T[] GetComponents<T>() => go.GetComponents<T>();
    public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => go.SendMessage(methodName, value, options);
    public void SendMessage(string methodName, SendMessageOptions options) => go.SendMessage(methodName, null, options);
}

public class Behaviour : Component
{
    bool en = true;
    [NonSerialized] internal bool awoken, started, on;
    public bool enabled { get => en; set { if (en == value) return; en = value; Engine.EnabledChanged(this); } }
}

public class MonoBehaviour : Behaviour
{
    public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCo(this, routine);
}

public class Transform : Component
{
    internal Vector3 lp, ls = Vector3.one;
    internal Quaternion lr = Quaternion.identity;
    [NonSerialized] internal Transform par;
    [NonSerialized] internal List<Transform> kids = new();

    public Vector3 localPosition { get => lp; set => lp = value; }
    public Quaternion localRotation { get => lr; set => lr = value; }
    public Vector3 localScale { get => ls; set => ls = value; }
    public Vector3 localEulerAngles { get => lr.eulerAngles; set => lr = Quaternion.Euler(value); }
    public Vector3 lossyScale => par is null ? ls : Vector3.Scale(par.lossyScale, ls);
    public Vector3 position { get => par is null ? lp : par.TransformPoint(lp); set => lp = par is null ? value : par.InverseTransformPoint(value); }
    public Quaternion rotation { get => par is null ? lr : par.rotation * lr; set => lr = par is null ? value : Quaternion.Inverse(par.rotation) * value; }
    public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
    public Vector3 right => rotation * Vector3.right;
    public Vector3 up => rotation * Vector3.up;
    public Vector3 forward => rotation * Vector3.forward;
    public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
    public Vector3 InverseTransformPoint(Vector3 p) => Div(Quaternion.Inverse(rotation) * (p - position), lossyScale);
    static Vector3 Div(Vector3 a, Vector3 b) => new Vector3(a.x / b.x, a.y / b.y, a.z / b.z);

    public Transform parent { get => par; set => SetParent(value, true); }
    public Transform root => par is null ? this : par.root;
    public int childCount => kids.Count;
    public Transform GetChild(int index) => kids[index];
    public void SetParent(Transform p) => SetParent(p, true);
    public void SetParent(Transform p, bool worldPositionStays)
    {
        Vector3 wp = position, ws = lossyScale; Quaternion wr = rotation; bool was = go.activeInHierarchy;
        par?.kids.Remove(this); par = p; p?.kids.Add(this);
        if (worldPositionStays) { position = wp; rotation = wr; ls = p is null ? ws : Div(ws, p.lossyScale); }
        bool now = go.activeInHierarchy;
        if (was && !now) Engine.Deactivate(go); else if (!was && now) Engine.Wake(go);
    }
    public Transform Find(string n)
    {
        Transform t = this;
        foreach (var s in n.Split('/')) { t = t.kids.FirstOrDefault(k => k.name == s); if (t is null) return null; }
        return t;
    }
    public Transform FindChild(string n) => Find(n);
    public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
    {
        var q = Quaternion.Euler(eulers);
        if (relativeTo == Space.Self) lr = lr * q; else rotation = q * rotation;
    }

    internal Transform Become(Type t)
    {
        if (t.IsInstanceOfType(this)) return this;
        var n = (Transform)Activator.CreateInstance(t, true);
        n.go = go; n.lp = lp; n.lr = lr; n.ls = ls; n.par = par; n.kids = kids;
        foreach (var k in kids) k.par = n;
        if (par is not null) par.kids[par.kids.IndexOf(this)] = n;
        go.comps[go.comps.IndexOf(this)] = n; go.transform = n; dead = true;
        return n;
    }
}

public class RectTransform : Transform { }

public class YieldInstruction { }
public sealed class Coroutine : YieldInstruction
{
    internal MonoBehaviour owner; internal IEnumerator root; internal Coroutine waitFor;
    internal readonly Stack<IEnumerator> stack = new();
    internal double until; internal long frame; internal bool done;
}
public sealed class WaitForSeconds : YieldInstruction
{
    internal float seconds;
    public WaitForSeconds(float seconds) { this.seconds = seconds; }
}

public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
public enum Space { World = 0, Self = 1 }
