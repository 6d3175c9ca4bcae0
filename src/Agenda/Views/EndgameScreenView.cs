/*
 * Shows the end-of-game summary: win or lose title and sound, time played, weapon use counts,
 * operation, resource, warfare, ally, rebellion, exposure and influence figures, and a localized
 * rank. Setup reads GameplayStatistics and other singletons once and writes each figure into a
 * TextTimedUpdate as its TargetValue. Update then ticks each figure every frame so the numbers
 * count up on screen. GetRank depends on Setup having filled the operation targets first, and
 * Start hides every showable child until Show reveals them.
 */
using System;
using System.Collections.Generic;
using System.Collections;

using UnityEngine;
using UnityEngine.UI;

using Agenda.Agency;
using Agenda.Agency.Upgrades;
using Agenda.AgencyWeapons;
using Agenda.Aspects;
using Agenda.Gameplay;
using Agenda.Localization;
using Agenda.Rebellion;
using Agenda.Sound;
using Agenda.Timing;
using Advance.Utilities.ShowableElement;

namespace Agenda.Views
{
	/// <summary>
	/// In percentage mode CurrentValue is a 0 to 1 progress and the text shows progress times
	/// TargetValue, so at 0.5 units per second every figure takes two seconds to complete, whatever
	/// its target.
	/// </summary>
	[System.Serializable]
	public class TextTimedUpdate
	{
		public float ValueUnitsPerSecond = 0.5f;
		public bool IsValueUpdatePercentage = true;
		/// <summary>
		/// Unscaled time ignores Time.timeScale, so the count keeps running even when that is zero.
		/// </summary>
		public bool UseUnscaledTime = true;

		public float CurrentValue;
		public float TargetValue;
		public Text UIText;

		/// <summary>
		/// Passed to float.ToString; empty gives the default number formatting.
		/// </summary>
		public string Format = string.Empty;
		public string Suffix = string.Empty;

		public void Update() {
			float delta = UseUnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime;
			delta *= ValueUnitsPerSecond;
			//Update
			if(IsValueUpdatePercentage) {
				// E.g. TargetValue 40 with CurrentValue 0.25 shows 10.
				CurrentValue = Mathf.Clamp01(CurrentValue + delta);
				UIText.text = (CurrentValue * TargetValue).ToString(Format) + Suffix;
			}
			else {
				// Absolute mode: moves ValueUnitsPerSecond units each second toward the target
				// and stops at it.
				bool increasesValue = TargetValue > CurrentValue;
				if (increasesValue) {
					CurrentValue = Mathf.Min(CurrentValue + delta, TargetValue);
				}
				else {
					CurrentValue = Mathf.Max(CurrentValue - delta, TargetValue);
				}
				UIText.text = CurrentValue.ToString(Format) + Suffix;
			}
		}
	}

	public class EndgameScreenView : InterfaceScreen
	{

		[Header("UI")]
		public Button OkButton;
		public Text OkButtonText;
		public string OkButtonKey = "endgame.ok_button";

		public Text TitleText;

		[Header("Time Played")]
		public Text TimePlayedText;
		public string TimePlayedYearsKey = "endgame.time_played.years";
		public string TimePlayedMonthsKey = "endgame.time_played.months";
		public string TimePlayedDaysKey = "endgame.time_played.days";

		[Header("Statistics")]
		public TextTimedUpdate OperationStartedTotal;
		public List<TextTimedUpdate> OperationStartedPerAspect = new List<TextTimedUpdate>();

		public TextTimedUpdate OperationSuccessfulPercentageTotal;
		public List<TextTimedUpdate> OperationSuccessfulPercentagePerAspect = new List<TextTimedUpdate>();

		public List<TextTimedUpdate> ResourcesGainedPerAspect = new List<TextTimedUpdate>();

		[Header("Warfare stats")]
		public TextTimedUpdate WarfaresTotal;
		public TextTimedUpdate WarfaresAtOnce;

		[Header("Allies stats")]
		public TextTimedUpdate AlliesTotal;
		public TextTimedUpdate AlliesAtOnce;

		[Header("Rebellions stats")]
		public TextTimedUpdate RebellionsTotal;
		public TextTimedUpdate RebellionsAtOnce;

		[Header("Exposure stats")]
		public TextTimedUpdate ExposureMax;
		public TextTimedUpdate ExposureFinal;

		[Header("Influence stats")]
		public TextTimedUpdate InfluenceMax;
		public TextTimedUpdate InfluenceFinal;


		[Header("Rank")]
		public Text RankText;
		public Text RankTitle;
		public string RankTitleKey = "endgame.rank.title";

		[Header("Agency Weapons stats")]
		public List<Text> AgencyWeaponNameText = new List<Text>();
		public List<Text> AgencyWeaponCountText = new List<Text>();
		
		public List<GameObject> AgencyWeaponParents;
		public GameObject AgencyWeaponsGroupParent;

		[Header("Interface screen settings")]
		public float ShowableElementsHideTime = 0.5f;

		[Header("Keys")]
		public string WinTextKey;
		public string LoseTextKey;
		public string RankKeyPrefix = "rank";
		
		[Header("Rank Thresholds")]
		public List<float> RankThresholds = new List<float>()
		{
			16,
			26,
			40,
			50,
			60
		};

		/// <summary>
		/// Hides every showable child instantly so Show can animate them in.
		/// </summary>
		public override void Start() {
			ShowableElement[] allElements = base.gameObject.GetComponentsInChildren<ShowableElement>();
			for (int i = 0; i < allElements.Length; i++) {
				allElements[i].HideInstant();
			}

			OkButtonText.text = Locale.Get(OkButtonKey);
		}

		/// <summary>
		/// Adds the elapsed days to 1 January of year 1 and turns the calendar parts into
		/// zero-based counts, showing a day part of 1 as 30 days of the previous month. E.g. 40
		/// days gives 10 February, which shows as 0 years, 1 month, 9 days. 31 days gives 1
		/// February, which shows as 0 years, 0 months, 30 days.
		/// </summary>
		string GetTimePlayed() {
			DateTime date = new DateTime(1, 1, 1);
			date = date.AddDays(TimeManager.Instance.DateDuration.TotalDays);
			int years = date.Year;
			int months = date.Month;
			int days = date.Day;
			days--;
			if(days == 0) {
				days = 30;
				months--;
				if(months == 0) {
					months = 12;
					years--;
				}
			}
			months--;
			years--;
			//1, 1, 1
			return years + " " + Locale.Get(TimePlayedYearsKey) + ", " + months + " " + Locale.Get(TimePlayedMonthsKey) + ", " + days + " " + Locale.Get(TimePlayedDaysKey);
		}

		/// <summary>
		/// The totals are added onto their existing TargetValue with +=, and the per-aspect lists
		/// are indexed in step with the statistics lists, so each must have at least as many
		/// entries.
		/// </summary>
		public void Setup(bool didPlayerWin)
		{
			if (didPlayerWin)
			{
				SoundBridge.Instance.PlayAgendaSuccessful();
			}
			else
			{
				SoundBridge.Instance.PlayAgendaFailed();
			}

			OkButton.onClick.AddListener(GameLogic.Instance.LoadMainMenu);


			if (didPlayerWin)
			{
				TitleText.text = Locale.Get(WinTextKey);
			}
			else
			{
				TitleText.text = Locale.Get(LoseTextKey);
			}

			GameplayStatistics stats = GameplayStatistics.Instance;

			//Time played
			TimePlayedText.text = GetTimePlayed();

			//We only change the statistics for Agency Weapons that have been used
			int agencyWeaponUsedCount = 0;
			// Counts weapons activated at least once; this is how many rows stay visible.
			for (int i = 0; i < stats.AgencyWeaponActivatedCount.Count; i++)
			{
				if (stats.AgencyWeaponActivatedCount[i] > 0)
				{
					agencyWeaponUsedCount++;
				}
			}


			//If there is no agency weapon used don't show the group
			if (agencyWeaponUsedCount == 0)
			{
				AgencyWeaponsGroupParent.SetActive(false);
			}
			else
			{
				//Set active the ones that are needed for the custom weapons and from the end disabled the ones we don't need
				for (int i = AgencyWeaponCountText.Count - 1; i >= 0; i--)
				{
					if ( (i + 1) > agencyWeaponUsedCount)
					{
						AgencyWeaponCountText[i].gameObject.SetActive(false);
						AgencyWeaponNameText[i].gameObject.SetActive(false);
					}
					else
					{
						//From this on down show all the texts.
						break;
					}
				}


				//Counting resources
				int currentIndex = 0;
				// Packs used weapons into consecutive rows; a statistics index also indexes
				// AgencyWeaponsManager's weapon list, which the name lookup depends on.
				for (int i = 0; i < stats.AgencyWeaponActivatedCount.Count; i++)
				{
					int count = stats.AgencyWeaponActivatedCount[i];
					//We only do the actions for ones we need
					if(count > 0)
					{
						AgencyWeaponNameText[currentIndex].text = AgencyWeaponsManager.Instance.AgencyWeapons[i].Name;
						AgencyWeaponCountText[currentIndex].text = count.ToString();
						currentIndex++;
					}
				}

			}

			//----
			for(int i=0; i<stats.OperationStartedCount.Count; i++) {
				int count = stats.OperationStartedCount[i];
				OperationStartedTotal.TargetValue += count;
				OperationStartedPerAspect[i].TargetValue = count;
			}
			
			for(int i=0; i<stats.OperationFinishedSuccessfulCount.Count; i++) {
				int count = stats.OperationFinishedSuccessfulCount[i];
				OperationSuccessfulPercentageTotal.TargetValue += count;
				OperationSuccessfulPercentagePerAspect[i].TargetValue = count;
			}

			// Per-aspect values become each aspect's share of all successes, while the total
			// becomes successes over operations started. The per-aspect step must run first,
			// because it divides by the raw success total. E.g. 30 started and 12 successes split
			// 9 and 3 give 75% and 25% per aspect and 40% in total.
			if (OperationSuccessfulPercentageTotal.TargetValue > 0) {
				for(int i=0; i<GameplayStatistics.Instance.OperationFinishedSuccessfulCount.Count; i++) {
					OperationSuccessfulPercentagePerAspect[i].TargetValue *= 100f / OperationSuccessfulPercentageTotal.TargetValue;
				}

				if (OperationStartedTotal.TargetValue > 0) {
					OperationSuccessfulPercentageTotal.TargetValue *= 100f / OperationStartedTotal.TargetValue;
				}
			}

			//----
			for(int i=0; i<GameplayStatistics.Instance.ResourcesGainedCount.Count; i++) {
				// The cast truncates any fractional amount.
				ResourcesGainedPerAspect[i].TargetValue = (int)GameplayStatistics.Instance.ResourcesGainedCount[i];
			}

			//----
			WarfaresTotal.TargetValue = stats.WarfareCount;
			WarfaresAtOnce.TargetValue = stats.WarfareMax;

			AlliesTotal.TargetValue = stats.AlliesCount;
			AlliesAtOnce.TargetValue = stats.AlliesMax;

			RebellionsTotal.TargetValue = stats.RebellionCount;
			RebellionsAtOnce.TargetValue = stats.RebellionMax;

			//Influenec/exposure
			InfluenceMax.TargetValue = AgencyUpgradeManager.Instance.MaxGlobalInfluence * 100;
			InfluenceFinal.TargetValue = Agency.Agency.Instance.Influence * 100;
			ExposureMax.TargetValue = RebellionManager.Instance.MaxExposure * 100;
			ExposureFinal.TargetValue = Agency.Agency.Instance.Exposure * 100;

			//----

			//Rank
			RankTitle.text = Locale.Get(RankTitleKey);
			RankText.text = GetRank().ToUpper();
		}

		/// <summary>
		/// Ties keep the lower aspect index, and all-zero counts pick index 0. The loop checks only
		/// the first Count-1 thresholds, so the rank index runs from 0 to Count-1. E.g. 50 minutes
		/// played at 40% success gives 30, which passes 16 and 26 but not 40, so the index is 2.
		/// </summary>
		public string GetRank() {
			//There are three things to consider in the rankings:
			//- Time passed
			//- Successful % of operations
			//- Most operations by aspect

			//Get the aspect of most operations
			int indexBest = 0;
			float bestValue = 0;
			for(int i=0; i<OperationStartedPerAspect.Count; i++) {
				if(OperationStartedPerAspect[i].TargetValue > bestValue) {
					bestValue = OperationStartedPerAspect[i].TargetValue;
					indexBest = i;
				}
			}
			// Relies on OperationStartedPerAspect being ordered like AspectType's values.
			AspectType bestAspect = (AspectType)indexBest;

			//Calculate time result
			float timePassed = (float)TimeManager.Instance.DateDuration.TotalDays * TimeManager.Instance.SecondsPerDay / 60f; //In minutes
			// Reads the total after Setup converted it to a percentage; with no successes it stays
			// at 0, so the full time counts.
			float timeResult = timePassed * (1f - OperationSuccessfulPercentageTotal.TargetValue / 100f);

			//Get rank index by time
			int rankTitleIndex = 0;
			for(int i=0; i<RankThresholds.Count - 1; i++) {
				if(timeResult < RankThresholds[i]) {
					break;
				}
				rankTitleIndex++;
			}
				
			return Locale.Get(RankKeyPrefix + "." + bestAspect.ToString().ToLower() + "." + rankTitleIndex);
		}

		/// <summary>
		/// Starts the element animation without waiting, so OnShow fires at once.
		/// </summary>
		public override IEnumerator Show() {
			ShowElementsTimed();

			OnShow.Invoke(this);
			yield break;
		}

		public override IEnumerator Hide() {
			HideElementsTimed();

			OnHide.Invoke(this);
			yield break;
		}

		/// <summary>
		/// Waits out the hide time before OnClose so the hide animation can finish.
		/// </summary>
		public override IEnumerator Close() {
			HideElementsTimed();
			yield return new WaitForSeconds(ShowableElementsHideTime);

			OnClose.Invoke(this);
			yield break;
		}

		/// <summary>
		/// Every animated figure is ticked each frame, including after its target is reached.
		/// </summary>
		public override void Update() {
			OperationStartedTotal.Update();
			for(int i=0; i<OperationStartedPerAspect.Count; i++) {
				OperationStartedPerAspect[i].Update();
			}

			OperationSuccessfulPercentageTotal.Update();
			for(int i=0; i<OperationSuccessfulPercentagePerAspect.Count; i++) {
				OperationSuccessfulPercentagePerAspect[i].Update();
			}

			for(int i=0; i<ResourcesGainedPerAspect.Count; i++) {
				ResourcesGainedPerAspect[i].Update();
			}

			WarfaresTotal.Update();
			WarfaresAtOnce.Update();

			AlliesTotal.Update();
			AlliesAtOnce.Update();

			RebellionsTotal.Update();
			RebellionsAtOnce.Update();

			ExposureFinal.Update();
			ExposureMax.Update();

			InfluenceFinal.Update();
			InfluenceMax.Update();
		}
	}
}
