using System;

namespace Advance.Unity.GoTweenExtension
{
    /// <summary>
    /// Tweens the local scale of its transform from ScaleData.From to ScaleData.To.
    /// </summary>
    public class GoTweenSimpleScale : GoTweenSimple
    {
        public ScaleData ScaleData = new ScaleData();

        public override void StartTween(Action<AbstractGoTween> onComplete = null)
        {
            Play(transform, new GoTweenConfig().scale(ScaleData.To), ScaleData, () => transform.localScale = ScaleData.From, onComplete);
        }
    }
}
