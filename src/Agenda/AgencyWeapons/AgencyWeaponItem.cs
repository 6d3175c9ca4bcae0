/*
 * Drives the button for one AgencyWeapon. Setup binds a weapon and leaves it ready, Apply fires it
 * and starts its cooldown, and OnDayTick counts the cooldown down and the active duration up. The
 * foreground image fills as the cooldown passes, Apply makes the button non-interactable until the
 * cooldown reaches zero again, and a color tween highlights the button while it is ready.
 * OverrideInitialize restores the counters on an item already set up.
 */
using Advance.Unity.GoTweenExtension;
using Advance.Utilities.ShowableElement;
using UnityEngine;
using UnityEngine.UI;

namespace Agenda.AgencyWeapons
{
    /// <summary>
    /// 
    /// </summary>
    public class AgencyWeaponItem : MonoBehaviour
    {
        /// <summary>
        /// 
        /// </summary>
		[Header("Display properties")]
        public Button ActivationButton;

        /// <summary>
        /// 
        /// </summary>
        public Image ButtonImageForeground;

        /// <summary>
        /// 
        /// </summary>
        public Image ButtonImageBackground;

        /// <summary>
        /// 
        /// </summary>
        public ShowableElementPositionUI ShowablePosition;


        /// <summary>
        /// 
        /// </summary>
        [Header("Runtime properties")]
        public AgencyWeapon Weapon;

        /// <summary>
        /// 
        /// </summary>
        public int CurrentCooldown;

        /// <summary>
        /// 
        /// </summary>
        public int CurrentDuration;


        /// <summary>
        /// 
        /// </summary>
		[Header("Highlight")]
        public GoTweenSimpleColorGraphic TweenGraphic;

        /// <summary>
        /// 
        /// </summary>
        public Color TweenStartColor = Color.white;

        /// <summary>
        /// 
        /// </summary>
        public Color TweenEndColor = Color.white;

        /// <summary>
        /// 
        /// </summary>
        public Color NotTweeningColor = Color.white;

        /// <summary>
        /// 
        /// </summary>
        /// <param name="currentCooldown"></param>
        /// <param name="currentDuration"></param>
        public void OverrideInitialize(int currentCooldown, int currentDuration)
        {
            CurrentCooldown = currentCooldown;
            CurrentDuration = currentDuration;

            // Follows the same rules as OnDayTick: the button is interactable and highlighted only
            // at zero cooldown. The fill is the elapsed share of the cooldown, so a cooldown of 1
            // with TotalCooldownModified 4 gives (4 - 1) / 4 = 0.75. Setup must already have
            // assigned Weapon.
            ActivationButton.interactable = CurrentCooldown == 0;
            ButtonImageForeground.fillAmount = (float)(Weapon.TotalCooldownModified - CurrentCooldown) / Weapon.TotalCooldownModified;

            // Start tweening when cooldown has expired
            if (CurrentCooldown == 0)
            {
                TweenGraphic.StartTween();
            }
            else
            {
                TweenGraphic.StopTween();
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="weapon"></param>
        public void Setup(AgencyWeapon weapon)
        {
            GetComponent<TooltipData>().TooltipKey = weapon.NameKey;

            Weapon = weapon;
            // Marks the weapon as taken, which the field's own note ties to generating possible
            // weapons.
            weapon.IsChosen = true;

            CurrentCooldown = 0;
            // Duration starts at the total, so OnDayTick treats the weapon as inactive and never
            // calls Expired before the first Apply.
            CurrentDuration = Weapon.TotalDuration;

            ButtonImageBackground.sprite = weapon.Image;

            ButtonImageForeground.sprite = weapon.Image;
            ButtonImageForeground.fillAmount = 1f;

            // Each call adds another listener to the click event.
            ActivationButton.onClick.AddListener(Apply);

            (TweenGraphic.MyGraphic as Image).sprite = weapon.Image;
            TweenGraphic.MyGraphic.color = TweenStartColor;
            TweenGraphic.ColorData.From = TweenStartColor;
            TweenGraphic.ColorData.To = TweenEndColor;
            TweenGraphic.StartTween();
        }

        /// <summary>
        /// 
        /// </summary>
        public void PointerDownOnApplyButton()
        {
            // Cancels the ready highlight as soon as the button is pressed, even if Apply then
            // refuses the press.
            TweenGraphic.StopTween();
            TweenGraphic.MyGraphic.color = NotTweeningColor;
        }

        /// <summary>
        /// 
        /// </summary>
        public void OnDayTick()
        {
            if (CurrentCooldown > 0)
            {
                CurrentCooldown--;

                // The ratio uses TotalCooldownModified at tick time, which reads the current
                // WeaponCooldownFactor. Example: TotalCooldown 10 with factor 0.75 gives
                // RoundToInt(7.5) = 8 ticks, and after Apply and one tick the fill is (8 - 7) / 8
                // = 0.125.
                ButtonImageForeground.fillAmount = (float)(Weapon.TotalCooldownModified - CurrentCooldown) / Weapon.TotalCooldownModified;
                if (CurrentCooldown == 0)
                {
                    ActivationButton.interactable = true;

                    AgencyWeaponsManager.Instance.OnAgencyWeaponCooldownExpired.Invoke(this);

                    TweenGraphic.StartTween();
                }
            }

            // The duration counts up from the 0 set by Apply and stops at TotalDuration, so
            // Expired runs once per activation. Example: with TotalDuration 3, Expired is called
            // on the third tick after Apply.
            if (CurrentDuration < Weapon.TotalDuration)
            {
                CurrentDuration++;

                if (CurrentDuration == Weapon.TotalDuration)
                {
                    Weapon.Expired();
                }
            }
        }

        /// <summary>
        /// 
        /// </summary>
        public void Apply()
        {
            Debug.Log("Apply");

            // A press during the cooldown is refused; the button is not interactable then, so this
            // check guards direct calls.
            if (CurrentCooldown > 0)
            {
                Debug.LogWarning("Agency weapon " + Weapon.Name + " is on cooldown!");
                return;
            }

            Weapon.Apply();

            // The cooldown length is fixed when the weapon is applied, and resetting the duration
            // to 0 starts the active period that OnDayTick counts toward Expired.
            CurrentCooldown = Weapon.TotalCooldownModified;
            CurrentDuration = 0;
            ActivationButton.interactable = false;
            ButtonImageForeground.fillAmount = 0f;

            TweenGraphic.StopTween();
        }
    }
}
