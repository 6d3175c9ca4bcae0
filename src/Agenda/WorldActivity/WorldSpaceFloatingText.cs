/*
 * Shows a signed number that moves and scales in world space, then destroys itself when its
 * position tween completes.
 */
using Advance.Unity.GoTweenExtension;
using Agenda.Aspects;
using UnityEngine;
using UnityEngine.UI;

namespace Agenda.WorldActivity
{
    public class WorldSpaceFloatingText : MonoBehaviour
    {
        [Header("Tweens")]
        public GoTweenSimpleColorGraphic ColorTween;
        public GoTweenSimplePositionUI PositionTween;
        public GoTweenSimpleScale ScaleTween;

        public Text Text;
        
        [Header("Tween Settings")]
        public float Duration = 1f;

        public void Setup(AspectType aspectType, int amount)
        {
            // The colour and position tweens share Duration, while the scale tween keeps its own.
            ColorTween.ColorData.Duration = Duration;
            PositionTween.PositionData.Duration = Duration;

            // Only positive amounts get a plus sign: 5 shows as "+5", while 0 and -3 show as "0"
            // and "-3".
            Text.text = amount > 0 ? $"+{amount}" : $"{amount}";

            ScaleTween.StartTween();
            PositionTween.StartTween(t =>
            {
                Destroy(gameObject);
            });
        }
    }
}
