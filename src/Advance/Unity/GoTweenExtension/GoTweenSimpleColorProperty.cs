using System;
using UnityEngine;

namespace Advance.Unity.GoTweenExtension
{
    /// <summary>
    /// Tweens RendererColor between ColorData.From and ColorData.To. Callers sample RendererColor
    /// while it runs and apply it themselves.
    /// </summary>
    public class GoTweenSimpleColorProperty : GoTweenSimple
    {
        public ColorData ColorData = new ColorData();

        public Color RendererColor { get; set; }

        public override void StartTween(Action<AbstractGoTween> onComplete = null)
        {
            StartTweenForward(onComplete);
        }

        /// <summary>
        /// From ColorData.From to ColorData.To.
        /// </summary>
        public void StartTweenForward(Action<AbstractGoTween> onComplete)
        {
            Play(this, new GoTweenConfig().colorProp("RendererColor", ColorData.To), ColorData, () => RendererColor = ColorData.From, onComplete);
        }

        /// <summary>
        /// From ColorData.To back to ColorData.From.
        /// </summary>
        public void StartTweenReversed(Action<AbstractGoTween> onComplete)
        {
            Play(this, new GoTweenConfig().colorProp("RendererColor", ColorData.From), ColorData, () => RendererColor = ColorData.To, onComplete);
        }
    }
}
