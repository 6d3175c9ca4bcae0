using System;
using UnityEngine.UI;

namespace Advance.Unity.GoTweenExtension
{
    /// <summary>
    /// Tweens the color of MyGraphic from ColorData.From to ColorData.To.
    /// </summary>
    public class GoTweenSimpleColorGraphic : GoTweenSimple
    {
        public ColorData ColorData = new ColorData();
        public Graphic MyGraphic;

        public override void StartTween(Action<AbstractGoTween> onComplete = null)
        {
            Play(MyGraphic, new GoTweenConfig().colorProp("color", ColorData.To), ColorData, () => MyGraphic.color = ColorData.From, onComplete);
        }

        /// <summary>
        /// Stops the tween and puts the start color back.
        /// </summary>
        public void ResetTween()
        {
            StopTween();
            MyGraphic.color = ColorData.From;
        }
    }
}
