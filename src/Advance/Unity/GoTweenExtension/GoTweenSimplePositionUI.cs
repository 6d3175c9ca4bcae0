using System;
using UnityEngine;

namespace Advance.Unity.GoTweenExtension
{
    /// <summary>
    /// Tweens the anchored position of its RectTransform from PositionData.From to PositionData.To.
    /// </summary>
    public class GoTweenSimplePositionUI : GoTweenSimple
    {
        public PositionData PositionData = new PositionData();

        public override void StartTween(Action<AbstractGoTween> onComplete = null)
        {
            var rectTransform = GetComponent<RectTransform>();
            Play(rectTransform, new GoTweenConfig().vector2Prop("anchoredPosition", PositionData.To), PositionData, () => rectTransform.anchoredPosition = PositionData.From, onComplete);
        }
    }
}
