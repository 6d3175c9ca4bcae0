using System.Collections.Generic;
using Agenda.Timing;
using UnityEngine;

namespace Agenda.Views.Tutorial
{
	/// <summary>
	/// An ordered run of tutorial steps. Only one step is shown at a time; the tutorial records
	/// SequenceID when the run finishes, so the ID must be unique and stable.
	/// </summary>
	public class TutorialStepSequence : MonoBehaviour
	{
		public int SequenceID;
		/// <summary>
		/// Step objects in order, inactive until their turn.
		/// </summary>
		public List<TutorialStep> Steps = new List<TutorialStep>();
		/// <summary>
		/// Index of the shown step: -1 before the first, Steps.Count after the last.
		/// </summary>
		public int CurrentStep = -1;

		public void StartSteps()
		{
			Tutorial.Instance.SetNewSequence(this);
			CurrentStep = -1;
			NextStep(false);
		}

		/// <summary>
		/// Hides the shown step and moves on. Past the last step, or with stop, the tutorial
		/// finishes the sequence (stop also shuts the tutorial down). The next step is activated
		/// before its Setup, which may start coroutines, and says whether the player may change the
		/// time scale meanwhile.
		/// </summary>
		public void NextStep(bool stop)
		{
			HideCurrentStep();
			CurrentStep++;
			if (stop || CurrentStep >= Steps.Count)
			{
				TimeManager.Instance.CanPlayerChangeTimeScale = true;
				Tutorial.Instance.FinishSequence(stop);
				return;
			}
			TutorialStep step = Steps[CurrentStep];
			step.gameObject.SetActive(true);
			TimeManager.Instance.CanPlayerChangeTimeScale = step.CanPlayerChangeTimeScale;
			step.Setup();
		}

		/// <summary>
		/// Hides the shown step and resets the sequence without finishing it.
		/// </summary>
		public void CloseSteps()
		{
			HideCurrentStep();
			CurrentStep = -1;
			TimeManager.Instance.CanPlayerChangeTimeScale = true;
		}

		private void HideCurrentStep()
		{
			if (CurrentStep >= 0 && CurrentStep < Steps.Count && Steps[CurrentStep].gameObject.activeSelf)
			{
				Steps[CurrentStep].Hide();
			}
		}
	}
}
