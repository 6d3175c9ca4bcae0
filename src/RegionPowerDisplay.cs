/*
 * Holds inspector references to the power texts and their background image.
 */
using UnityEngine;
using UnityEngine.UI;

public class RegionPowerDisplay : MonoBehaviour
{
    public Text PowerAmountText;
    public Text PowerText;

    public Image PowerAmountTextBackground;
}
