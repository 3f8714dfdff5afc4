// Stand-in for the iTween tweening library: MoveTo/RotateTo/RotateAdd/ValueTo stepped on Engine.Tick.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween
{
    public enum EaseType
    {
        easeInQuad, easeOutQuad, easeInOutQuad, easeInCubic, easeOutCubic, easeInOutCubic, easeInQuart, easeOutQuart,
        easeInOutQuart, easeInQuint, easeOutQuint, easeInOutQuint, easeInSine, easeOutSine, easeInOutSine, easeInExpo,
        easeOutExpo, easeInOutExpo, easeInCirc, easeOutCirc, easeInOutCirc, linear, spring, easeInBounce, easeOutBounce,
        easeInOutBounce, easeInBack, easeOutBack, easeInOutBack, easeInElastic, easeOutElastic, easeInOutElastic, punch
    }

    enum Kind { Move, Rotate, Value }

    class Tween
    {
        public Kind kind;
        public GameObject target;
        public Hashtable args;
        public float start, delay, time = 1f, speed, last;
        public bool started, isLocal, add;
        public EaseType ease = EaseType.easeOutExpo;
        public Vector3 from, to;
    }

    static readonly List<Tween> tweens = new List<Tween>();

    public static Hashtable Hash(params object[] args)
    {
        Hashtable h = new Hashtable(args.Length / 2);
        // This stub silently drops an unpaired last argument, unlike iTween, which logs an error
        // and returns null when Hash gets an odd number of arguments.
        for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
        return h;
    }

    public static void MoveTo(GameObject target, Hashtable args) { Add(Kind.Move, target, args, false); }
    public static void RotateTo(GameObject target, Hashtable args) { Add(Kind.Rotate, target, args, false); }
    public static void RotateAdd(GameObject target, Hashtable args) { Add(Kind.Rotate, target, args, true); }
    public static void ValueTo(GameObject target, Hashtable args) { Add(Kind.Value, target, args, false); }

    static void Add(Kind kind, GameObject target, Hashtable args, bool add)
    {
        if (target == null) return;
        Hashtable a = new Hashtable(StringComparer.OrdinalIgnoreCase);
        foreach (DictionaryEntry e in args) a[e.Key.ToString()] = e.Value;
        Tween t = new Tween { kind = kind, target = target, args = a, add = add, start = Time.time };
        if (a.Contains("time")) t.time = F(a["time"]);
        if (a.Contains("speed")) t.speed = F(a["speed"]);
        if (a.Contains("delay")) t.delay = F(a["delay"]);
        if (a.Contains("islocal")) t.isLocal = (bool)a["islocal"];
        object ease = a["easetype"];
        if (ease is EaseType et) t.ease = et;
        else if (ease is string s && Enum.TryParse(s, true, out EaseType parsed)) t.ease = parsed;
        tweens.RemoveAll(o => o.target == target && o.kind == kind);
        tweens.Add(t);
        Engine.Tick -= Step;
        Engine.Tick += Step;
    }

    static float F(object o) { return Convert.ToSingle(o); }

    static Vector3 V(Hashtable a, string key, Vector3 current)
    {
        object v = a[key];
        Vector3 r = v is Transform tr ? (key == "rotation" ? tr.eulerAngles : tr.position) : v is Vector3 v3 ? v3 : current;
        if (a.Contains("x")) r.x = F(a["x"]);
        if (a.Contains("y")) r.y = F(a["y"]);
        if (a.Contains("z")) r.z = F(a["z"]);
        return r;
    }

    // from-values are taken when the tween begins (after its delay)
    static void Begin(Tween t)
    {
        Transform tr = t.target.transform;
        Hashtable a = t.args;
        if (t.kind == Kind.Move)
        {
            t.from = t.isLocal ? tr.localPosition : tr.position;
            t.to = V(a, "position", t.from);
            if (t.speed > 0) t.time = Vector3.Distance(t.from, t.to) / t.speed;
        }
        else if (t.kind == Kind.Rotate && t.add)
        {
            t.to = a["amount"] is Vector3 amount ? amount : V(a, "", Vector3.zero);
        }
        else if (t.kind == Kind.Rotate)
        {
            t.from = t.isLocal ? tr.localEulerAngles : tr.eulerAngles;
            Vector3 to = V(a, "rotation", t.from);
            t.to = new Vector3(Near(t.from.x, to.x), Near(t.from.y, to.y), Near(t.from.z, to.z));
        }
        else
        {
            t.from = new Vector3(F(a["from"]), 0, 0);
            t.to = new Vector3(F(a["to"]), 0, 0);
        }
    }

    // the target angle taken the shortest way round from the start angle
    static float Near(float from, float to)
    {
        float d = (to - from) % 360f;
        if (d > 180f) d -= 360f;
        if (d < -180f) d += 360f;
        return from + d;
    }

    static void Step()
    {
        foreach (Tween t in tweens.ToArray())
        {
            if (!tweens.Contains(t)) continue;
            if (t.target == null) { tweens.Remove(t); continue; }
            float run = Time.time - t.start - t.delay;
            if (run < 0) continue;
            if (!t.started) { t.started = true; Begin(t); }
            bool done = t.time <= 0 || run >= t.time - 1e-4f;
            Apply(t, done ? 1f : Ease(t.ease, run / t.time));
            if (!done) continue;
            tweens.Remove(t);
            string complete = t.args["oncomplete"] as string;
            GameObject to = t.args["oncompletetarget"] as GameObject ?? t.target;
            if (complete != null && to != null) to.SendMessage(complete, t.args["oncompleteparams"], SendMessageOptions.DontRequireReceiver);
        }
    }

    static void Apply(Tween t, float e)
    {
        Transform tr = t.target.transform;
        if (t.kind == Kind.Move)
        {
            Vector3 p = t.from + (t.to - t.from) * e;
            if (t.isLocal) tr.localPosition = p; else tr.position = p;
        }
        else if (t.kind == Kind.Rotate && t.add)
        {
            tr.Rotate(t.to * (e - t.last));
            t.last = e;
        }
        else if (t.kind == Kind.Rotate)
        {
            Vector3 r = t.from + (t.to - t.from) * e;
            if (t.isLocal) tr.localEulerAngles = r; else tr.eulerAngles = r;
        }
        else
        {
            string update = t.args["onupdate"] as string;
            GameObject to = t.args["onupdatetarget"] as GameObject ?? t.target;
            float v = t.from.x + (t.to.x - t.from.x) * e;
            if (update != null && to != null) to.SendMessage(update, v, SendMessageOptions.DontRequireReceiver);
        }
    }

    // easing on 0..1; families without a formula here (spring, bounce, back, elastic, punch) run linear
    static float Ease(EaseType type, float x)
    {
        string n = type.ToString();
        int p = n.EndsWith("Quad") ? 2 : n.EndsWith("Cubic") ? 3 : n.EndsWith("Quart") ? 4 : n.EndsWith("Quint") ? 5 : 0;
        Func<float, float> f;
        if (p > 0) f = v => (float)Math.Pow(v, p);
        else if (n.EndsWith("Sine")) f = v => 1f - (float)Math.Cos(v * Math.PI / 2);
        else if (n.EndsWith("Expo")) f = v => v <= 0 ? 0 : (float)Math.Pow(2, 10 * v - 10);
        else if (n.EndsWith("Circ")) f = v => 1f - (float)Math.Sqrt(1 - v * v);
        else return x;
        if (n.StartsWith("easeInOut")) return x < 0.5f ? f(2 * x) / 2 : 1 - f(2 - 2 * x) / 2;
        if (n.StartsWith("easeOut")) return 1 - f(1 - x);
        return f(x);
    }
}
