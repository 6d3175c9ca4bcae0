/*
 * A tutorial step that unlocks its OK button once the player has viewed every aspect tab in the
 * operation select screen. The tab that is current at setup counts as viewed, and each tab switch
 * adds an aspect that has not been seen yet.
 */
using Agenda.Views.OperationSelect;
using Agenda.Sound;
using System;
using Agenda.Aspects;
using UnityEngine.UI;

namespace Agenda.Views.Tutorial
{
	using System.Collections.Generic;

	public class TutorialOperationAspectTabSwitch : TutorialStep
	{
		public List<AspectType> AspectsSelected = new List<AspectType>();

		public override void Setup()
		{
			base.Setup();
			Interface.Instance.RegionViewScreenInstance.gameObject.GetComponent<OperationSelectScreen>().OnTabSwitched.AddListener(OnTabSwitched);
			AspectsSelected.Add(Interface.Instance.RegionViewScreenInstance.OperationSelectScreen.CurrentTab);
			Show();
		}
		
		private void OnTabSwitched(AspectType aspectType)
		{
			if (!AspectsSelected.Contains(aspectType))
			{
				AspectsSelected.Add(aspectType);
				// If AspectType had three values, starting on one and switching to the other two
				// would bring the count to 3 and reveal the button; repeated switches add nothing.
				if (AspectsSelected.Count == Enum.GetValues(typeof(AspectType)).Length)
				{//Player clicked all aspect tabs, show next button
					if(OkButtonTween != null) OkButtonTween.ShowTimed();
					OkButton.interactable = true;
					ButtonFlashingImage.SetActive(true);
					SoundBridge.Instance.PlayTutorialStepCompletedEffect();
				}
			}
		}

		protected override void OnDisable()
		{
			base.OnDisable();
			Interface.Instance.RegionViewScreenInstance.gameObject.GetComponent<OperationSelectScreen>().OnTabSwitched.RemoveListener(OnTabSwitched);
		}
	}
}
