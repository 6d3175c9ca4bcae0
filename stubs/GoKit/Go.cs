// Stand-in for the GoKit tween library: the Go runner that ticks every live tween once a frame.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>The ease the game names: Linear, progress as it is.</summary>
public enum GoEaseType { Linear }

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
}
