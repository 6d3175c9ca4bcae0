using System;
using System.Reflection;
using UnityEngine;

namespace Advance.Unity.GoTweenExtension
{
    /// <summary>
    /// Timing of an inspector-configured tween.
    /// </summary>
    [Serializable]
    public class GoTweenSimpleData
    {
        public float Duration = 1f;
        /// <summary>
        /// Runs through the duration; -1 repeats until stopped.
        /// </summary>
        public int Iterations = 1;
        public GoLoopType LoopType = GoLoopType.RestartFromBeginning;
    }

    [Serializable]
    public class ScaleData : GoTweenSimpleData
    {
        public Vector3 From = Vector3.zero;
        public Vector3 To = Vector3.one;
    }

    [Serializable]
    public class ColorData : GoTweenSimpleData
    {
        public Color From = Color.white;
        public Color To = Color.white;
    }

    [Serializable]
    public class FloatData : GoTweenSimpleData
    {
        public float From;
        public float To = 1f;
    }

    [Serializable]
    public class PositionData : GoTweenSimpleData
    {
        public Vector2 From;
        public Vector2 To;
    }

    /// <summary>
    /// Base of the components that each run one inspector-configured tween from a From value to a
    /// To value. Starting again restarts it; a destroyed target ends it silently.
    /// </summary>
    public abstract class GoTweenSimple : MonoBehaviour
    {
        private GoTween _tween;

        public bool IsPlaying
        {
            get { return _tween != null && _tween.state == GoTweenState.Running; }
        }

        public abstract void StartTween(Action<AbstractGoTween> onComplete = null);

        /// <summary>
        /// Stops where it is; the completion callback is not called.
        /// </summary>
        public void StopTween()
        {
            if (_tween != null)
                _tween.destroy();
            _tween = null;
        }

        /// <summary>
        /// Sets the start value at once and tweens to the end value.
        /// </summary>
        protected void Play(object target, GoTweenConfig config, GoTweenSimpleData data, Action setStart, Action<AbstractGoTween> onComplete)
        {
            StopTween();
            setStart();
            config.setIterations(data.Iterations, data.LoopType);
            _tween = new GoTween(target, data.Duration, config, onComplete);
            Go.addTween(_tween);
        }

        /// <summary>
        /// Sets a public property or field of target by name, as the tween does.
        /// </summary>
        protected static void SetMember(object target, string name, object value)
        {
            const BindingFlags flags = BindingFlags.Public | BindingFlags.Instance;
            PropertyInfo property = target.GetType().GetProperty(name, flags);
            if (property != null)
                property.SetValue(target, value, null);
            else
                target.GetType().GetField(name, flags).SetValue(target, value);
        }
    }
}
