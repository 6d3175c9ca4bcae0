// Stand-in for the GoKit tween library: tweens that move properties of any object over frames.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>Timing shared by tweens: delay, duration, iterations and loop type (the ease is always linear).</summary>
public abstract class AbstractGoTween
{
    /// <summary>Multiplies the frame time fed to this tween.</summary>
    public float timeScale = 1f;
    public GoTweenState state { get; internal set; }
    public GoUpdateType updateType;
    public float duration { get; protected set; }
    public float delay { get; protected set; }
    public int iterations { get; protected set; }
    public GoLoopType loopType { get; protected set; }

    protected Action<AbstractGoTween> _onComplete;
    private float _elapsed;
    private bool _started;

    public void setOnCompleteHandler(Action<AbstractGoTween> onComplete)
    {
        _onComplete = onComplete;
    }

    /// <summary>Stops and removes the tween; its completion handler never runs.</summary>
    public void destroy()
    {
        Go.removeTween(this);
    }

    internal virtual bool IsTargetGone { get { return false; } }

    protected abstract void OnStart();

    protected abstract void Apply(float easedProgress);

    /// <summary>Advances by dt; true once the last iteration has ended (the end value is set).</summary>
    internal bool Tick(float dt)
    {
        _elapsed += dt;
        float t = _elapsed - delay;
        if (t < 0f)
            return false;
        if (!_started)
        {
            _started = true;
            OnStart();
        }
        int run = duration > 0f ? Mathf.FloorToInt(t / duration) : int.MaxValue;
        if (iterations > 0 && run >= iterations)
        {
            bool backAtStart = loopType == GoLoopType.PingPong && iterations % 2 == 0;
            Apply(backAtStart ? 0f : 1f);
            return true;
        }
        float progress = (t - run * duration) / duration;
        if (loopType == GoLoopType.PingPong && run % 2 == 1)
            progress = 1f - progress;
        Apply(progress);
        return false;
    }

    internal void Complete()
    {
        state = GoTweenState.Complete;
        if (_onComplete != null)
            _onComplete(this);
    }
}

/// <summary>
/// Tweens the properties named in its config (properties or fields found by reflection on the
/// target) from their values when the tween starts, after its delay, to the config's values.
/// A from-tween sets the config's values at once and tweens to the values the target had.
/// </summary>
public class GoTween : AbstractGoTween
{
    public object target { get; private set; }

    private readonly List<GoTweenConfig.Property> _properties;
    private readonly bool _isFrom;
    private readonly List<Track> _tracks = new List<Track>();

    private class Track
    {
        public Action<object> Set;
        public object Start, End;
    }

    public GoTween(object target, float duration, GoTweenConfig config, Action<AbstractGoTween> onComplete = null)
    {
        this.target = target;
        this.duration = duration;
        delay = config.delay;
        iterations = config.iterations;
        loopType = config.loopType;
        updateType = config.updateType;
        _properties = new List<GoTweenConfig.Property>(config.properties);
        _isFrom = config.isFrom;
        _onComplete = config.onCompleteHandler + onComplete;
        if (_isFrom)
            Bind();
    }

    internal override bool IsTargetGone
    {
        get { var unityObject = target as UnityEngine.Object; return !ReferenceEquals(unityObject, null) && unityObject == null; }
    }

    protected override void OnStart()
    {
        if (!_isFrom)
            Bind();
    }

    protected override void Apply(float easedProgress)
    {
        foreach (var track in _tracks)
            track.Set(Lerp(track.Start, track.End, easedProgress));
    }

    private void Bind()
    {
        foreach (var property in _properties)
        {
            Func<object> get;
            Action<object> set;
            if (!FindMember(property.Name, out get, out set))
            {
                Debug.LogError("GoTween: " + target.GetType().Name + " has no property " + property.Name);
                continue;
            }
            object current = get();
            object value = property.IsRelative ? Add(current, property.Value) : property.Value;
            var track = new Track { Set = set, Start = _isFrom ? value : current, End = _isFrom ? current : value };
            if (_isFrom)
                set(value);
            _tracks.Add(track);
        }
    }

    private bool FindMember(string name, out Func<object> get, out Action<object> set)
    {
        const BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly;
        object obj = target;
        for (Type type = obj.GetType(); type != null; type = type.BaseType)
        {
            PropertyInfo property = type.GetProperty(name, flags);
            if (property != null && property.CanRead && property.CanWrite)
            {
                get = () => property.GetValue(obj, null);
                set = v => property.SetValue(obj, v, null);
                return true;
            }
            FieldInfo field = type.GetField(name, flags);
            if (field != null)
            {
                get = () => field.GetValue(obj);
                set = v => field.SetValue(obj, v);
                return true;
            }
        }
        get = null;
        set = null;
        return false;
    }

    private static object Add(object a, object b)
    {
        if (a is float) return (float)a + (float)b;
        if (a is Vector2) return (Vector2)a + (Vector2)b;
        if (a is Vector3) return (Vector3)a + (Vector3)b;
        if (a is Color) return (Color)a + (Color)b;
        return b;
    }

    private static object Lerp(object a, object b, float t)
    {
        if (a is float)
            return Mix((float)a, (float)b, t);
        if (a is Vector2)
        {
            Vector2 v = (Vector2)a, w = (Vector2)b;
            return new Vector2(Mix(v.x, w.x, t), Mix(v.y, w.y, t));
        }
        if (a is Vector3)
        {
            Vector3 v = (Vector3)a, w = (Vector3)b;
            return new Vector3(Mix(v.x, w.x, t), Mix(v.y, w.y, t), Mix(v.z, w.z, t));
        }
        if (a is Color)
        {
            Color c = (Color)a, d = (Color)b;
            return new Color(Mix(c.r, d.r, t), Mix(c.g, d.g, t), Mix(c.b, d.b, t), Mix(c.a, d.a, t));
        }
        return t < 1f ? a : b;
    }

    private static float Mix(float a, float b, float t)
    {
        return a + (b - a) * t;
    }
}
