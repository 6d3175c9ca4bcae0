/*
 * Eases a region's power toward its current value on a slider and text. It also eases a second
 * slider marking the minimum power that an ally condition requires for this aspect.
 * UpdateValues(Region) sets both targets and the arrow direction, and Update moves each shown
 * value a fixed amount per real second without overshooting. The marker snaps to zero when the
 * region has no matching ally condition. A change of direction reaches the trend arrow a frame
 * later through a coroutine, or at once when the object is inactive.
 */
using Advance.Unity.GoTweenExtension;
using Advance.Unity.UI.Theme;
using Advance.Unity.Utilities;
using Agenda.Aspects;
using Agenda.Regions;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

namespace Agenda.Views.RegionView
{
    public class RegionViewPowerGraph : MonoBehaviour
    {
        #region Variables

        #region Inspector Variables

        public AspectType Aspect;

        [Header("Hierarchy")]
        public Slider Bar;
        public Text Text;
        public Image TrendArrowImage;

        public Slider BarAllyCondition;

        [Header("Values")]
        public RangeFloat ValueSmoothingRange;

        #endregion

        #region Private Variables

        /// <summary>
        /// Target and shown value for the ally marker, as a fraction of BarAllyCondition's range.
        /// </summary>
        float allyDesiredPower;
        float allyPower;

        /// <summary>
        /// Target and shown value for the main bar, in the bar's own value units.
        /// </summary>
        float power;
        float desiredPower;

        [Header("Desired Power Tween")]
        public GoTweenSimpleColorGraphic DesiredPowerTweenColor;

        int lastValueInt = -1;

        bool lastValueSign = true;

        #endregion

        #endregion

        #region Public Variables

        public float ValueUnitPerSecond = 1f;

        #endregion

        #region Methods

        void Start()
        {
            Bar.value = 0;
            UpdateValues(true);
        }

        void Update()
        {
            float result = desiredPower - power;
            float changeAmmount = Mathf.Sign(result) * Time.unscaledDeltaTime * ValueUnitPerSecond;

            // Clamped to the remaining gap so power lands exactly on the target. With power 0.70
            // and target 0.69, a step of -0.02 is cut by Max to -0.01.
            if (result < 0)
                changeAmmount = Mathf.Max(result, changeAmmount);
            else
                changeAmmount = Mathf.Min(result, changeAmmount);

            float oldPower = power;
            power += changeAmmount;
            if (oldPower != power)
            {
                Bar.value = power;
            }

            // The ally value eases the same way and at the same rate as power.
            float allyResult = allyDesiredPower - allyPower;
            float allyChangeAmmount = Mathf.Sign(allyResult) * Time.unscaledDeltaTime * ValueUnitPerSecond;

            if (allyResult < 0)
                allyChangeAmmount = Mathf.Max(allyResult, allyChangeAmmount);
            else
                allyChangeAmmount = Mathf.Min(allyResult, allyChangeAmmount);

            float oldAllyPower = allyPower;
            allyPower += allyChangeAmmount;
            if (allyPower != oldAllyPower)
            {
                // normalizedValue maps 0 to 1 onto the slider's min and max, so MinValue is read
                // as a fraction of the range.
                BarAllyCondition.normalizedValue = allyPower;
            }

            // Rounds to a whole percentage, so 0.657 gives 66, and rewrites the text only when
            // that number changes; the starting -1 forces the first write.
            int roundedPower = Mathf.RoundToInt(power * 100);
            if (roundedPower != lastValueInt)
            {
                lastValueInt = roundedPower;
                Text.text = roundedPower.ToString();
            }
        }

        public void UpdateValues(Region region)
        {
            bool hasAllyCondition = false;

            // Only the first power condition for this aspect is used; break ignores any later
            // ones.
            for (int i = 0; i < region.AllyConditions.Count; i++)
            {
                var allyCondition = region.AllyConditions[i];
                if (allyCondition.IsPower && allyCondition.AspectType == Aspect)
                {
                    // A marker already within 0.01 of MinValue keeps its current target. For
                    // example, a marker at 0.495 with a MinValue of 0.5 is left alone.
                    if (Mathf.Abs(BarAllyCondition.normalizedValue - allyCondition.MinValue) > 0.01f)
                    {
                        this.allyDesiredPower = allyCondition.MinValue;
                    }
                    hasAllyCondition = true;
                    break;
                }
            }

            if (!hasAllyCondition)
            {
                // Snaps the marker to zero without easing, and the eased ally values with it, so
                // a condition that comes back eases the marker in again.
                BarAllyCondition.normalizedValue = 0f;
                allyPower = allyDesiredPower = 0f;
            }

            desiredPower = region.GetAspect(Aspect).Data.Power;
            // Compares with the shown power, so the arrow points the way the bar is about to move.
            bool isPositive = desiredPower >= power;

            if (isPositive != lastValueSign)
            {
                lastValueSign = isPositive;

                // Stop and start use the same name, so only the latest flip is applied. Coroutines
                // cannot start on an inactive object, so there the arrow is set at once.
                StopCoroutine("DelayedUpdateValues");

                if (gameObject.activeInHierarchy)
                    StartCoroutine("DelayedUpdateValues");
                else
                    UpdateValues(isPositive);
            }
        }

        IEnumerator DelayedUpdateValues()
        {
            yield return null;

            UpdateValues(lastValueSign);
        }

        /// <summary>
        /// Points the arrow up with the positive theme color, or rotates it 180 degrees about Z
        /// with the negative color.
        /// </summary>
        void UpdateValues(bool isPositive)
        {
            if (isPositive)
            {
                TrendArrowImage.rectTransform.localEulerAngles = Vector3.zero;
                TrendArrowImage.color = UIThemeManager.Instance.GetColor(UIColorElementType.DataPositiveChange);
            }
            else
            {
                TrendArrowImage.rectTransform.localEulerAngles = new Vector3(0, 0, 180);
                TrendArrowImage.color = UIThemeManager.Instance.GetColor(UIColorElementType.DataNegativeChange);
            }
        }

        #endregion
    }
}
