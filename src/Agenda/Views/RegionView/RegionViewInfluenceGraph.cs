/*
 * Eases a displayed influence value toward the region's current influence and shows it on a
 * slider, a percentage text and a trend arrow. UpdateValues(Region) only sets the target and picks
 * the arrow direction. Update then moves the shown value a fixed amount per real second until it
 * reaches the target. A change of direction reaches the arrow one frame later through a coroutine,
 * or at once when the object is inactive.
 */
using System.Collections;
using Advance.Unity.Utilities;
using Agenda.Aspects;
using Agenda.Regions;
using UnityEngine;
using UnityEngine.UI;

using Advance.Unity.UI.Theme;

namespace Agenda.Views.RegionView
{
    public class RegionViewInfluenceGraph : MonoBehaviour
    {
        #region Variables

        #region Inspector Variables

        public AspectType Aspect;

        [Header("Hierarchy")]
        public Slider Bar;
        public Text Text;
        public Image TrendArrowImage;

        [Header("Values")]
        public RangeFloat ValueSmoothingRange;
        
        #endregion

        #region Private Variables

        /// <summary>
        /// influence is the value currently shown; desiredInfluence is the target read from the
        /// region.
        /// </summary>
        float influence;
        float desiredInfluence;

        /// <summary>
        /// Starts at -1 so the first Update writes the text, since a shown value of 0 rounds to 0
        /// and differs from it.
        /// </summary>
        int lastInfluenceInt = -1;

        /// <summary>
        /// Starts true to match the upward arrow that Start sets, so the first call only starts the
        /// coroutine when the sign turns negative.
        /// </summary>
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
            float result = desiredInfluence - influence;
            // Unscaled time keeps the bar moving while game time is slowed or stopped.
            float changeAmmount = Mathf.Sign(result) * Time.unscaledDeltaTime * ValueUnitPerSecond;

            // Clamping to the remaining difference stops the value from overshooting. With
            // influence 0.40 and target 0.41, a step of 0.02 is cut to 0.01 and the value lands on
            // 0.41.
            if (result < 0)
                changeAmmount = Mathf.Max(result, changeAmmount);
            else
                changeAmmount = Mathf.Min(result, changeAmmount);

            float oldInfluence = influence;
            influence += changeAmmount;
            if (oldInfluence != influence)
            {
                Bar.value = influence;
            }

            // The text shows a whole percentage, so 0.424 becomes 42, and it is rewritten only
            // when that number changes.
            int influenceInt = Mathf.RoundToInt(influence * 100);
            if (influenceInt != lastInfluenceInt)
            {
                lastInfluenceInt = influenceInt;
                Text.text = influenceInt.ToString("#0");
            }
        }

        public void UpdateValues(Region region)
        {
            desiredInfluence = region.GetAspect(Aspect).Data.Influence;
            // Compares with the shown value, not the previous target, so the arrow points the way
            // the bar is about to move.
            bool isPositive = desiredInfluence >= influence;
            if (isPositive != lastValueSign)
            {
                lastValueSign = isPositive;

                // Coroutines started by name must be stopped by the same name. Restarting means
                // only the latest flip is applied. Unity cannot start a coroutine on an inactive
                // object, so there the arrow is set at once.
                StopCoroutine("DelayedUpdateValues");

                if (gameObject.activeInHierarchy)
                    StartCoroutine("DelayedUpdateValues");
                else
                    UpdateValues(isPositive);
            }
        }

        IEnumerator DelayedUpdateValues()
        {
            // Waits one frame, then applies whichever sign is stored by then.
            yield return null;

            UpdateValues(lastValueSign);
        }

        /// <summary>
        /// Points the arrow up with the positive theme color, or turns it 180 degrees about Z with
        /// the negative color.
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
