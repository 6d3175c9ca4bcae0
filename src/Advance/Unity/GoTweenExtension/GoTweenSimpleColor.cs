using System;
using UnityEngine;

namespace Advance.Unity.GoTweenExtension
{
    /// <summary>
    /// Tweens the color member named PropertyName of Target (a sprite renderer, a material...)
    /// from ColorData.From to ColorData.To.
    /// </summary>
    public class GoTweenSimpleColor : GoTweenSimple
    {
        public ColorData ColorData = new ColorData();
        public UnityEngine.Object Target;
        public string PropertyName = "color";

        public override void StartTween(Action<AbstractGoTween> onComplete = null)
        {
            Play(Target, new GoTweenConfig().colorProp(PropertyName, ColorData.To), ColorData, () => SetMember(Target, PropertyName, ColorData.From), onComplete);
        }
    }
}
