/*
 * Exposes a toggle's state as ShouldStopTutorialSteps, which Tutorial.NextStep reads; each enable
 * resets the toggle to off.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Toggle))]
public class TutorialShowStandaloneToggle : MonoBehaviour
{
	public Toggle Toggle;

    private void OnEnable()
    {
        Toggle.isOn = false;
    }

    public bool ShouldStopTutorialSteps
    {
        get
        {
            return Toggle.isOn;
        }
    }
}
