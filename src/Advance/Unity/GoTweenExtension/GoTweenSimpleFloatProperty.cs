using System;
using UnityEngine;

namespace Advance.Unity.GoTweenExtension
{
    /// <summary>
    /// Tweens the float member named PropertyName of Target (e.g. a CanvasGroup's "alpha") from
    /// FloatData.From to FloatData.To.
    /// </summary>
    public class GoTweenSimpleFloatProperty : GoTweenSimple
    {
        public FloatData FloatData = new FloatData();
        public Component Target;
        public string PropertyName;

        public override void StartTween(Action<AbstractGoTween> onComplete = null)
        {
            Play(Target, new GoTweenConfig().floatProp(PropertyName, FloatData.To), FloatData, () => SetMember(Target, PropertyName, FloatData.From), onComplete);
        }
    }
}
