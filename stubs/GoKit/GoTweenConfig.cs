// Stand-in for the GoKit tween library: the fluent description of a tween.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>Properties to tween (by member name on the target) and the timing of the tween.</summary>
public class GoTweenConfig
{
    internal class Property
    {
        public string Name;
        public object Value;
        public bool IsRelative;
    }

    internal readonly List<Property> properties = new List<Property>();
    internal float delay;
    internal int iterations = 1;
    internal GoLoopType loopType;
    internal GoUpdateType updateType = GoUpdateType.Update;
    internal bool isFrom;
    internal Action<AbstractGoTween> onCompleteHandler;

    private GoTweenConfig Add(string name, object value, bool isRelative)
    {
        properties.Add(new Property { Name = name, Value = value, IsRelative = isRelative });
        return this;
    }

    public GoTweenConfig position(Vector3 endValue, bool isRelative = false) { return Add("position", endValue, isRelative); }

    public GoTweenConfig scale(float endValue, bool isRelative = false) { return Add("localScale", new Vector3(endValue, endValue, endValue), isRelative); }

    public GoTweenConfig scale(Vector3 endValue, bool isRelative = false) { return Add("localScale", endValue, isRelative); }

    public GoTweenConfig colorProp(string propertyName, Color endValue, bool isRelative = false) { return Add(propertyName, endValue, isRelative); }

    public GoTweenConfig floatProp(string propertyName, float endValue, bool isRelative = false) { return Add(propertyName, endValue, isRelative); }

    public GoTweenConfig vector2Prop(string propertyName, Vector2 endValue, bool isRelative = false) { return Add(propertyName, endValue, isRelative); }

    public GoTweenConfig setDelay(float seconds) { delay = seconds; return this; }

    /// <summary>Linear, the only ease the game names, is the tween's own progress.</summary>
    public GoTweenConfig setEaseType(GoEaseType type) { return this; }

    /// <summary>Number of runs through the duration; -1 (any negative) repeats forever.</summary>
    public GoTweenConfig setIterations(int count, GoLoopType type = GoLoopType.RestartFromBeginning)
    {
        iterations = count < 0 ? -1 : Math.Max(1, count);
        loopType = type;
        return this;
    }

    public GoTweenConfig setUpdateType(GoUpdateType type) { updateType = type; return this; }

    public GoTweenConfig onComplete(Action<AbstractGoTween> handler) { onCompleteHandler = handler; return this; }
}
