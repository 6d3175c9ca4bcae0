// Stand-in for the GoKit tween library: the Go runner that ticks every live tween once a frame.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum GoEaseType
{
    Linear,
    SineIn, SineOut, SineInOut,
    QuadIn, QuadOut, QuadInOut,
    CubicIn, CubicOut, CubicInOut,
    QuartIn, QuartOut, QuartInOut,
    QuintIn, QuintOut, QuintInOut,
    ExpoIn, ExpoOut, ExpoInOut,
    CircIn, CircOut, CircInOut,
    BackIn, BackOut, BackInOut,
    ElasticIn, ElasticOut, ElasticInOut,
    BounceIn, BounceOut, BounceInOut
}

/// <summary>Update uses Time.deltaTime, TimeScaleIndependentUpdate the unscaled frame time.</summary>
public enum GoUpdateType { Update, TimeScaleIndependentUpdate }

public enum GoLoopType { RestartFromBeginning, PingPong }

public enum GoTweenState { Running, Complete, Destroyed }

/// <summary>
/// Hidden runner created on first use (DontDestroyOnLoad). Each Update advances every tween by the
/// frame time times its timeScale; finished tweens are removed, then their handlers run.
/// </summary>
public class Go : MonoBehaviour
{
    private static Go _instance;
    private readonly List<AbstractGoTween> _tweens = new List<AbstractGoTween>();

    private static Go Instance
    {
        get
        {
            if (_instance == null)
            {
                var holder = new GameObject("GoKit");
                DontDestroyOnLoad(holder);
                _instance = holder.AddComponent<Go>();
            }
            return _instance;
        }
    }

    public static GoTween to(object target, float duration, GoTweenConfig config)
    {
        var tween = new GoTween(target, duration, config);
        addTween(tween);
        return tween;
    }

    /// <summary>Sets the config's values at once and tweens back to the current ones.</summary>
    public static GoTween from(object target, float duration, GoTweenConfig config)
    {
        config.isFrom = true;
        return to(target, duration, config);
    }

    public static void addTween(AbstractGoTween tween)
    {
        if (tween.state == GoTweenState.Running && !Instance._tweens.Contains(tween))
            Instance._tweens.Add(tween);
    }

    /// <summary>Stops the tween where it is; its completion handler never runs.</summary>
    public static bool removeTween(AbstractGoTween tween)
    {
        if (tween.state == GoTweenState.Running)
            tween.state = GoTweenState.Destroyed;
        return _instance != null && _instance._tweens.Remove(tween);
    }

    private void Update()
    {
        foreach (var tween in _tweens.ToArray())
        {
            if (tween.state != GoTweenState.Running || tween.IsTargetGone)
            {
                removeTween(tween);
                continue;
            }
            float dt = tween.updateType == GoUpdateType.TimeScaleIndependentUpdate ? Time.unscaledDeltaTime : Time.deltaTime;
            try
            {
                if (tween.Tick(dt * tween.timeScale))
                {
                    _tweens.Remove(tween);
                    tween.Complete();
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }

    /// <summary>Maps linear progress 0..1 through the ease curve.</summary>
    public static float Ease(GoEaseType type, float t)
    {
        if (type == GoEaseType.Linear)
            return t;
        int family = ((int)type - 1) / 3, mode = ((int)type - 1) % 3;
        Func<float, float> easeIn = x => EaseIn(family, x);
        if (mode == 0)
            return easeIn(t);
        if (mode == 1)
            return 1f - easeIn(1f - t);
        return t < 0.5f ? easeIn(2f * t) / 2f : 1f - easeIn(2f - 2f * t) / 2f;
    }

    private static float EaseIn(int family, float t)
    {
        switch (family)
        {
            case 0: return 1f - Mathf.Cos(t * Mathf.PI / 2f);
            case 1: return t * t;
            case 2: return t * t * t;
            case 3: return t * t * t * t;
            case 4: return t * t * t * t * t;
            case 5: return t <= 0f ? 0f : Mathf.Pow(2f, 10f * (t - 1f));
            case 6: return 1f - Mathf.Sqrt(Mathf.Max(0f, 1f - t * t));
            case 7: return t * t * (2.70158f * t - 1.70158f);
            case 8: return t <= 0f || t >= 1f ? t : -Mathf.Pow(2f, 10f * (t - 1f)) * Mathf.Sin((t - 1.075f) * 2f * Mathf.PI / 0.3f);
            default: return 1f - BounceOut(1f - t);
        }
    }

    private static float BounceOut(float t)
    {
        if (t < 1f / 2.75f) return 7.5625f * t * t;
        if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
        if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
        t -= 2.625f / 2.75f;
        return 7.5625f * t * t + 0.984375f;
    }
}
