using System;
using UnityEngine;

namespace Advance.Unity.GoTweenExtension
{
    /// <summary>
    /// Tweens the color of Target (a sprite renderer, a material...) from ColorData.From to
    /// ColorData.To.
    /// </summary>
    public class GoTweenSimpleColor : GoTweenSimple
    {
        public ColorData ColorData = new ColorData();
        public UnityEngine.Object Target;

        public override void StartTween(Action<AbstractGoTween> onComplete = null)
        {
            Play(Target, new GoTweenConfig().colorProp("color", ColorData.To), ColorData, () => SetMember(Target, "color", ColorData.From), onComplete);
        }
    }
}
