// Stand-in for the GoKit tween library (plain: reflection on a public float/Color/Vector3 member, ticked each frame). Not library code.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Only three ease types exist in this stub; GoKit's enum has many more, so code using any other
/// ease name does not compile here.
/// </summary>
public enum GoEaseType { Linear, SineOut, Punch }
/// <summary>
/// RestartFromBeginning is the only loop type here; GoKit also offers ping-pong looping.
/// </summary>
public enum GoLoopType { RestartFromBeginning }

public static class Go
{
    static readonly List<GoTween> tweens = new List<GoTween>();
    static GoTicker ticker;

    static Go() { EngineLoop.Resetting += () => { tweens.Clear(); ticker = null; }; }  // Reset empties the whole scene

    public static GoTween to(object target, float duration, GoTweenConfig config)
    {
        var t = new GoTween(target, duration, config);
        t.play();
        return t;
    }

    internal static void Add(GoTween t)
    {
        if (!tweens.Contains(t)) tweens.Add(t);
        if (!ticker)
        {
            var go = new GameObject("GoKit ticker");
            UnityEngine.Object.DontDestroyOnLoad(go);
            ticker = go.AddComponent<GoTicker>();
        }
    }

    internal static void Remove(GoTween t) { tweens.Remove(t); }

    // Stops every tween of the target where it stands, with no completion callback.
    public static void killAllTweensWithTarget(object target)
    {
        foreach (var t in tweens.ToArray()) if (t.target == target) t.Kill();
    }

    internal static void Tick(float dt) { foreach (var t in tweens.ToArray()) t.Tick(dt); }
}

// Stand-in parts get no script messages: the core's per-frame hook (after Update) ticks the tweens.
internal sealed class GoTicker : MonoBehaviour
{
    internal override void OnEngineUpdate(float dt) { Go.Tick(dt); }
}

public class GoTweenConfig
{
    internal readonly List<KeyValuePair<string, object>> props = new List<KeyValuePair<string, object>>();
    internal readonly List<bool> relative = new List<bool>();
    internal Action<GoTween> begin, update, iterationEnd, complete;
    internal int iterations = 1;
    public GoEaseType easeType = GoEaseType.Linear;
    public GoLoopType loopType = GoLoopType.RestartFromBeginning;

    GoTweenConfig Prop(string name, object end, bool isRelative)
    {
        props.Add(new KeyValuePair<string, object>(name, end));
        relative.Add(isRelative);
        return this;
    }

    public GoTweenConfig floatProp(string propertyName, float endValue, bool isRelative = false) { return Prop(propertyName, endValue, isRelative); }
    public GoTweenConfig colorProp(string propertyName, Color endValue, bool isRelative = false) { return Prop(propertyName, endValue, isRelative); }
    // The target is a Transform: its localScale is tweened.
    public GoTweenConfig scale(Vector3 endValue, bool isRelative = false) { return Prop("localScale", endValue, isRelative); }

    public GoTweenConfig setEaseType(GoEaseType ease) { easeType = ease; return this; }
    public GoTweenConfig setIterations(int count, GoLoopType loop = GoLoopType.RestartFromBeginning) { iterations = count; loopType = loop; return this; }
    public GoTweenConfig onBegin(Action<GoTween> a) { begin = a; return this; }
    public GoTweenConfig onUpdate(Action<GoTween> a) { update = a; return this; }
    public GoTweenConfig onIterationEnd(Action<GoTween> a) { iterationEnd = a; return this; }
    public GoTweenConfig onComplete(Action<GoTween> a) { complete = a; return this; }
}

public class GoTween
{
    internal readonly object target;
    readonly float duration;
    readonly GoEaseType ease;
    readonly int iterations;
    readonly Action<GoTween> onBegin, onUpdate, onIterationEnd, onComplete;
    readonly MemberInfo[] members;
    readonly object[] ends;
    readonly bool[] relative;
    object[] starts, targets;   // read when the tween first begins
    float elapsed;
    int done;
    bool playing, begun, finished;

    internal GoTween(object target, float duration, GoTweenConfig c)
    {
        this.target = target; this.duration = duration; ease = c.easeType; iterations = c.iterations;
        onBegin = c.begin; onUpdate = c.update; onIterationEnd = c.iterationEnd; onComplete = c.complete;
        int n = c.props.Count;
        members = new MemberInfo[n]; ends = new object[n]; relative = c.relative.ToArray();
        var type = target.GetType();
        for (int i = 0; i < n; i++)
        {
            string name = c.props[i].Key;
            members[i] = (MemberInfo)type.GetProperty(name) ?? type.GetField(name);
            if (members[i] == null) throw new ArgumentException("GoTween: no public member " + name + " on " + type);
            ends[i] = c.props[i].Value;
        }
    }

    public void play() { if (finished) return; playing = true; Go.Add(this); }

    public void restart()
    {
        elapsed = 0; done = 0; begun = false; finished = false;
        if (starts != null) Apply(0);
        play();
    }

    public void complete()
    {
        if (finished) return;
        Begin(false);
        Apply(1);
        Finish();
    }

    internal void Tick(float dt)
    {
        if (!playing || finished) return;
        if (target is UnityEngine.Object o && !o) { Go.Remove(this); finished = true; return; }
        Begin(true);
        elapsed += dt;
        bool end = elapsed >= duration;
        Apply(end ? 1 : elapsed / duration);
        onUpdate?.Invoke(this);
        if (!end) return;
        onIterationEnd?.Invoke(this);
        if (++done == iterations) { Finish(); return; }
        elapsed = duration > 0 ? elapsed % duration : 0;  // RestartFromBeginning
    }

    void Begin(bool raise)
    {
        if (begun) return;
        begun = true;
        if (starts == null)
        {
            int n = members.Length;
            starts = new object[n]; targets = new object[n];
            for (int i = 0; i < n; i++)
            {
                starts[i] = Get(members[i]);
                targets[i] = relative[i] ? Mix(starts[i], ends[i], 1, 1) : ends[i];
            }
        }
        if (raise) onBegin?.Invoke(this);
    }

    void Finish()
    {
        Kill();
        onComplete?.Invoke(this);
    }

    internal void Kill()
    {
        finished = true; playing = false;
        Go.Remove(this);
    }

    void Apply(float t)
    {
        float k = Ease(ease, t);
        for (int i = 0; i < members.Length; i++) Set(members[i], Mix(starts[i], targets[i], 1 - k, k));
    }

    object Get(MemberInfo m) { return m is PropertyInfo p ? p.GetValue(target, null) : ((FieldInfo)m).GetValue(target); }

    void Set(MemberInfo m, object v)
    {
        if (m is PropertyInfo p) p.SetValue(target, v, null); else ((FieldInfo)m).SetValue(target, v);
    }

    // a * x + b * y for float, Color or Vector3.
    static object Mix(object a, object b, float x, float y)
    {
        if (a is float f) return f * x + (float)b * y;
        if (a is Color c)
        {
            var d = (Color)b;
            return new Color(c.r * x + d.r * y, c.g * x + d.g * y, c.b * x + d.b * y, c.a * x + d.a * y);
        }
        return (Vector3)a * x + (Vector3)b * y;
    }

    static float Ease(GoEaseType e, float t)
    {
        switch (e)
        {
            case GoEaseType.SineOut: return (float)Math.Sin(t * Math.PI / 2);
            // Decaying oscillation: 0 at both ends, first peak 1 (the end value) at t = 0.1.
            case GoEaseType.Punch: return t >= 1 ? 0 : (float)(Math.Sin(5 * Math.PI * t) * (1 - t) * (1 - t) / 0.81);
            default: return t;
        }
    }
}
