// Stand-in for Unity's player loop (stand-in-only Engine class): scenes, frames, messages, coroutines, hits, Instantiate, Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public static class Engine
{
    public const float FrameTime = 1f / 30f;
    static double t;
    public static float time { get => (float)t; set => t = value; }
    public static string CurrentScene { get; private set; }
    public static event Action<string> SceneLoaded;
    public static event Action Tick;
    public static IEnumerable<GameObject> SceneObjects => objects.ToArray();

    internal static readonly List<GameObject> objects = new();
    internal static int hold, prefabDepth;
    internal static string pendingLoad;
    internal static long frame;
    static readonly Dictionary<string, Action> scenes = new();
    static readonly List<Coroutine> cos = new();
    static readonly List<Object> doomed = new();
    static readonly List<(Object o, double at)> timed = new();
    static HashSet<(int, int)> touching = new(), beams = new();
    static readonly Dictionary<(Type, string), (MethodInfo m, Type p)> methods = new();
    static readonly Dictionary<Type, FieldInfo[]> fields = new();
    const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

    public static void RegisterScene(string name, Action build) => scenes[name] = build;
    public static T Prefab<T>(Func<T> make) { prefabDepth++; try { return make(); } finally { prefabDepth--; } }

    public static void LoadScene(string name)
    {
        if (!scenes.TryGetValue(name, out var build)) throw new ArgumentException("Scene '" + name + "' is not registered");
        foreach (var g in objects.ToArray()) if (g.transform.par is null && !g.kept) DestroyNow(g);
        CurrentScene = name; hold++;
        try { build(); } finally { hold--; }
        foreach (var g in objects.ToArray()) foreach (var b in g.comps.OfType<Behaviour>().ToArray()) WakeB(b);
        SceneLoaded?.Invoke(name);
    }

    public static void Reset()
    {
        foreach (var g in objects.ToArray()) DestroyNow(g);
        objects.Clear(); cos.Clear(); doomed.Clear(); timed.Clear(); touching.Clear(); beams.Clear();
        pendingLoad = null; CurrentScene = null; t = 0; frame = 0; Input.SetMouse(false, Vector3.zero);
    }

    public static void Run(float seconds) { double end = t + seconds; while (t < end - 1e-6) Frame(); }

    public static void Frame()
    {
        if (pendingLoad != null) { var n = pendingLoad; pendingLoad = null; LoadScene(n); }
        // Time advances by a fixed 1/30 s per Frame, unlike Unity, where deltaTime follows the
        // real frame length.
        frame++; t += 1.0 / 30;
        foreach (var b in Behaviours())
            if (On(b) && b.awoken && !b.started && b.enabled) { b.started = true; if (Send(b, "Start") is IEnumerator e && b is MonoBehaviour m) StartCo(m, e); }
        Hits();
        foreach (var b in Behaviours()) if (On(b) && b.started && b.enabled) Send(b, "Update");
        foreach (var c in cos.ToArray())
        {
            if (c.done) continue;
            if (!On(c.owner)) c.done = true;
            else if (c.frame < frame && (c.waitFor is null ? t + 1e-6 >= c.until : c.waitFor.done)) Step(c);
        }
        cos.RemoveAll(c => c.done);
        Tick?.Invoke();
        foreach (var d in timed.Where(d => d.at <= t + 1e-6).ToList()) { timed.Remove(d); doomed.Add(d.o); }
        while (doomed.Count > 0) { var o = doomed[0]; doomed.RemoveAt(0); DestroyNow(o); }
    }

    static bool On(Component c) => !c.dead && c.go.activeInHierarchy;
    static Behaviour[] Behaviours() => objects.SelectMany(g => g.comps.OfType<Behaviour>()).ToArray();

    // Messages by name, any visibility, any base class; exceptions are logged as Unity does.
    internal static object Send(Behaviour b, string name, object arg = null)
    {
        var key = (b.GetType(), name);
        if (!methods.TryGetValue(key, out var mp))
        {
            for (var ty = b.GetType(); ty != null && mp.m == null; ty = ty.BaseType)
                mp.m = ty.GetMethods(All).FirstOrDefault(m => m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1);
            mp.p = mp.m?.GetParameters().FirstOrDefault()?.ParameterType;
            methods[key] = mp;
        }
        if (mp.m == null) return null;
        try
        {
            object a = mp.p == null ? null : arg is null ? (mp.p.IsValueType ? Activator.CreateInstance(mp.p) : null)
                : mp.p.IsInstanceOfType(arg) ? arg : arg is IConvertible ? Convert.ChangeType(arg, mp.p, CultureInfo.InvariantCulture) : arg;
            return mp.m.Invoke(b, mp.p == null ? null : new[] { a });
        }
        catch (TargetInvocationException x) { Debug.LogException(x.InnerException); }
        catch (Exception x) { Debug.LogException(x); }
        return null;
    }

    internal static void Wake(GameObject g)
    {
        if (hold > 0 || g.dead || !g.activeInHierarchy) return;
        foreach (var b in g.comps.OfType<Behaviour>().ToArray()) WakeB(b);
        foreach (var k in g.transform.kids.ToArray()) Wake(k.go);
    }

    internal static void WakeB(Behaviour b)
    {
        if (hold > 0 || !On(b)) return;
        if (!b.awoken) { b.awoken = true; Send(b, "Awake"); }
        if (b.enabled && !b.on && On(b)) { b.on = true; Send(b, "OnEnable"); }
    }

    internal static void EnabledChanged(Behaviour b)
    {
        if (b.enabled) { if (b.awoken) WakeB(b); }
        else if (b.on) { b.on = false; Send(b, "OnDisable"); }
    }

    internal static void Deactivate(GameObject g)
    {
        foreach (var b in g.comps.OfType<Behaviour>().ToArray())
        {
            if (b is MonoBehaviour m) StopCo(m, null);
            if (b.on) { b.on = false; Send(b, "OnDisable"); }
        }
        foreach (var k in g.transform.kids.ToArray()) if (k.go.active) Deactivate(k.go);
    }

    internal static Coroutine StartCo(MonoBehaviour m, IEnumerator e)
    {
        if (e is null || !On(m)) return null;
        var c = new Coroutine { owner = m, root = e };
        c.stack.Push(e); cos.Add(c); Step(c);
        return c;
    }

    internal static void StopCo(MonoBehaviour m, IEnumerator e)
    {
        foreach (var c in cos) if (ReferenceEquals(c.owner, m) && (e is null || ReferenceEquals(c.root, e))) c.done = true;
    }

    static void Step(Coroutine c)
    {
        c.frame = frame; c.waitFor = null; c.until = 0;
        while (!c.done)
        {
            var e = c.stack.Peek(); bool more;
            try { more = e.MoveNext(); } catch (Exception x) { Debug.LogException(x); c.done = true; return; }
            if (c.done) return;
            if (!more) { c.stack.Pop(); if (c.stack.Count == 0) c.done = true; continue; }
            switch (e.Current)
            {
                case WaitForSeconds w: c.until = t + w.seconds; return;
                case Coroutine o: if (o.done) continue; c.waitFor = o; return;
                case IEnumerator n: c.stack.Push(n); continue;
                default: return;
            }
        }
    }

    internal static void Destroy(Object o, float delay)
    {
        if (o is null) return;
        if (delay <= 0) doomed.Add(o); else timed.Add((o, t + delay));
    }

    internal static void DestroyNow(Object o)
    {
        if (o is null || o.dead) return;
        if (o is GameObject g)
        {
            var all = new List<GameObject>(); Tree(g, all);
            foreach (var x in all) foreach (var b in x.comps.OfType<Behaviour>().ToArray()) Bye(b);
            foreach (var x in all) { x.dead = true; foreach (var c in x.comps) c.dead = true; objects.Remove(x); }
            g.transform.par?.kids.Remove(g.transform);
        }
        else if (o is Component c)
        {
            if (c is Transform) return;
            if (c is Behaviour b) Bye(b);
            c.dead = true; c.go?.comps.Remove(c);
        }
        else o.dead = true;
    }

    static void Tree(GameObject g, List<GameObject> all) { all.Add(g); foreach (var k in g.transform.kids) Tree(k.go, all); }

    static void Bye(Behaviour b)
    {
        if (b is MonoBehaviour m) StopCo(m, null);
        if (b.on) { b.on = false; Send(b, "OnDisable"); }
        if (b.awoken) { b.awoken = false; Send(b, "OnDestroy"); }
    }

    internal static GameObject Find(string n)
    {
        if (!n.Contains('/')) return objects.FirstOrDefault(g => g.activeInHierarchy && g.name == n);
        bool rootOnly = n.StartsWith("/"); var p = n.TrimStart('/').Split('/', 2);
        foreach (var g in objects.ToArray())
            if (g.activeInHierarchy && g.name == p[0] && (!rootOnly || g.transform.par is null))
            {
                var x = g.transform.Find(p[1]);
                if (x is not null && x.go.activeInHierarchy) return x.go;
            }
        return null;
    }

    internal static IEnumerable<Object> FindAll(Type type)
    {
        foreach (var g in objects.ToArray())
        {
            if (!g.activeInHierarchy) continue;
            if (type.IsInstanceOfType(g)) yield return g;
            foreach (var c in g.comps) if (type.IsInstanceOfType(c)) yield return c;
        }
    }

    /// <summary>
    /// Only enabled CircleCollider2D pairs are tested, and a pair counts only if at least one side
    /// has a Rigidbody2D. Each new overlap sends OnTriggerEnter2D to both objects once. Unlike
    /// Unity, there is no isTrigger check and no Stay, Exit or OnCollisionEnter2D messages.
    /// </summary>
    static void Hits()
    {
        var cols = new List<(CircleCollider2D c, Vector2 p, float r, bool body)>();
        foreach (var g in objects.ToArray())
            if (g.activeInHierarchy)
                foreach (var c in g.comps.OfType<CircleCollider2D>())
                    if (c.enabled) { var s = c.transform.lossyScale; cols.Add((c, c.transform.position, c.radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)), g.GetComponent<Rigidbody2D>() is not null)); }
        var now = new HashSet<(int, int)>(); var hits = new List<(Collider2D, Collider2D)>();
        for (int i = 0; i < cols.Count; i++)
            for (int j = i + 1; j < cols.Count; j++)
            {
                var (a, b) = (cols[i], cols[j]);
                if (ReferenceEquals(a.c.go, b.c.go) || !(a.body || b.body) || (a.p - b.p).sqrMagnitude >= (a.r + b.r) * (a.r + b.r)) continue;
                var k = (a.c.id, b.c.id); now.Add(k);
                if (!touching.Contains(k)) hits.Add((a.c, b.c));
            }
        // Particle collision is imitated by a segment from the system along its transform.right,
        // beamLength long, that hits any circle it crosses outside its own root. Unity collides
        // the actual particles instead.
        var now2 = new HashSet<(int, int)>(); var beamHits = new List<(ParticleSystem, Collider2D)>();
        foreach (var g in objects.ToArray())
            if (g.activeInHierarchy)
                foreach (var ps in g.comps.OfType<ParticleSystem>())
                {
                    if (!ps.collision) continue;
                    Vector2 s = ps.transform.position, d = ((Vector2)ps.transform.right).normalized;
                    foreach (var c in cols)
                    {
                        if (ReferenceEquals(c.c.transform.root, ps.transform.root)) continue;
                        float u = Mathf.Clamp(Vector2.Dot(c.p - s, d), 0, ps.beamLength);
                        if ((s + d * u - c.p).sqrMagnitude > c.r * c.r) continue;
                        var k = (ps.id, c.c.id); now2.Add(k);
                        if (!beams.Contains(k)) beamHits.Add((ps, c.c));
                    }
                }
        touching = now; beams = now2;
        foreach (var (a, b) in hits) { Message(a.go, "OnTriggerEnter2D", b); Message(b.go, "OnTriggerEnter2D", a); }
        // Only the hit collider's object gets OnParticleCollision, while Unity also sends it to
        // scripts on the particle system.
        foreach (var (ps, c) in beamHits) Message(c.go, "OnParticleCollision", ps.go);
    }

    static void Message(GameObject g, string name, object arg)
    {
        if (g.dead || !g.activeInHierarchy) return;
        foreach (var b in g.comps.OfType<MonoBehaviour>().ToArray()) Send(b, name, arg);
    }

    // Instantiate: deep copy of the hierarchy, references into the source remapped to the copy.
    internal static Object Clone(Object o, Vector3? pos, Quaternion rot)
    {
        var src = o as GameObject ?? (o as Component)?.go;
        if (!Object.Alive(o) || src is null) throw new ArgumentException("The Object you want to instantiate is null.");
        var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
        GameObject g;
        hold++;
        try
        {
            g = Copy(src, map);
            foreach (var kv in map) if (kv.Key is Component c) CopyFields(c, kv.Value, map);
            g.name = src.name + "(Clone)";
            if (src.transform.par is not null) { g.transform.lp = src.transform.position; g.transform.lr = src.transform.rotation; }
            if (pos.HasValue) { g.transform.position = pos.Value; g.transform.rotation = rot; }
        }
        finally { hold--; }
        Wake(g);
        return (Object)map[o];
    }

    static GameObject Copy(GameObject s, Dictionary<object, object> map)
    {
        var g = new GameObject(s.name, s.transform.GetType()) { tag = s.tag, layer = s.layer };
        g.active = s.active; map[s] = g; map[s.transform] = g.transform;
        foreach (var c in s.comps) if (c is not Transform) map[c] = g.AddComponent(c.GetType());
        foreach (var k in s.transform.kids) { var kg = Copy(k.go, map); kg.transform.par = g.transform; g.transform.kids.Add(kg.transform); }
        return g;
    }

    static void CopyFields(object from, object to, Dictionary<object, object> map)
    {
        var type = from.GetType();
        if (!fields.TryGetValue(type, out var fs))
        {
            var l = new List<FieldInfo>();
            // Copies every instance field, private ones and delegates included, unless it is
            // marked NonSerialized. Unity's Instantiate copies only serialized fields.
            for (var ty = type; ty != null && ty != typeof(Object); ty = ty.BaseType) l.AddRange(ty.GetFields(All).Where(f => !f.IsDefined(typeof(NonSerializedAttribute), false)));
            fields[type] = fs = l.ToArray();
        }
        foreach (var f in fs) f.SetValue(to, Map(f.GetValue(from), map));
    }

    static object Map(object v, Dictionary<object, object> map)
    {
        switch (v)
        {
            case null: return null;
            case Object o: return map.TryGetValue(o, out var n) ? n : o;
            case Array a when a.Rank == 1:
                var r = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) r.SetValue(Map(a.GetValue(i), map), i);
                return r;
            case IList l when v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>):
                var nl = (IList)Activator.CreateInstance(v.GetType());
                foreach (var x in l) nl.Add(Map(x, map));
                return nl;
            case Delegate d:
                return Delegate.Combine(d.GetInvocationList().Select(x => x.Target is not null && map.TryGetValue(x.Target, out var nt)
                    ? Delegate.CreateDelegate(x.GetType(), nt, x.Method) : x).ToArray());
            case Events.UnityEventBase e:
                var ne = Activator.CreateInstance(e.GetType(), true); CopyFields(e, ne, map); return ne;
            default: return v;
        }
    }
}
