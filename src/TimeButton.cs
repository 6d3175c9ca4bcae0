/*
 * Forwards a pointer click to TimeManager as the player's chosen time scale, taken from the
 * ButtonType set on this component. Any value other than the three handled ones does nothing.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Agenda.Timing;

public class TimeButton : MonoBehaviour, IPointerClickHandler
{
    public TimeScale ButtonType;

    public void OnPointerClick(PointerEventData data)
	{
		switch(ButtonType)
		{
			case TimeScale.Paused:
				TimeManager.Instance.SetPlayerChoice(TimeScale.Paused);	
				break;

			case TimeScale.Normal:
                TimeManager.Instance.SetPlayerChoice(TimeScale.Normal);
                break;

			case TimeScale.Fast:
                TimeManager.Instance.SetPlayerChoice(TimeScale.Fast);
                break;

			default:
				break;
		}
	}
}
