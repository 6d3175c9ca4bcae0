/*
 * A single operation instance that waits in Setup until RunOperation charges its cost and fixes
 * its durations. It then advances one day per TimeManager day tick through Planning and Execution
 * to Finished. When execution ends, it merges its own outcomes and those of its selected parameter
 * options by Identifier, picks one, and Resolve applies that outcome's rewards, aspect modifiers,
 * branch, tags and exposure to its Region. Events report execution start and end, counter changes
 * and resolution; OperationManager owns the instances, supplies global factors and removes each
 * one when OnResolveEnd fires. Saved operations are restored through OverrideInitialize followed
 * by LoadRunOperation.
 */
using System.Collections.Generic;
using Advance.Unity.Utilities;
using Advance.Utilities;
using Agenda.Agency;
using Agenda.Agency.Upgrades;
using Agenda.Aspects;
using Agenda.Localization;
using Agenda.Operations.Conditions;
using Agenda.Regions;
using Agenda.Timing;
using UnityEngine;

namespace Agenda.Operations
{
	/// <summary>
	/// An operation that moves through setup, planning, execution and finished states.
	/// It has a name, icon and other string fields for describing it on the UI.
	/// It runs through a process, from one state to the next, until it's finished and the outcome has been processed, to complete itself.
	/// </summary>
	public class Operation : MonoBehaviour
	{
		public string Name
		{
			get { return Locale.Get(NameKey); }
		}

		public string ShortDescription
		{
			get { return Locale.Get(ShortDescriptionKey); }
		}

		public string Description
		{
			get { return Locale.Get(DescriptionKey); }
		}

		public bool IsFinished
		{
			get { return State == OperationState.Finished; }
		}
		#region Setup
		[Header("Texts and images")]
		public Sprite Icon;
		public Sprite IconHighlight;
		public Sprite IconBackground;
		public Sprite Image;
		public Sprite SuccessImage;
		public Sprite FailImage;
		/// <summary>
		/// Identifies the operation: Equals, CheckConditions and the loader's template lookup all
		/// compare this key.
		/// </summary>
		public string NameKey;
		public string ShortDescriptionKey;
		public string DescriptionKey;
	    [HideInInspector]
	    public OperationState State;

        public ResourceCost Cost;
	    public int PlanningDuration;
	    public int ExecutionDuration;
	    /// <summary>
	    /// In Setup the total is recomputed from the current factor and upgrades, so a preview
	    /// follows them. After RunOperation or a load it uses the values frozen then, so later
	    /// upgrades do not change a running operation.
	    /// </summary>
	    public int TotalDuration
	    {
	        get
	        {
	            if (State == OperationState.Setup)
	                return PlanningDurationModified + ExecutionDurationModified;
	            else
	                return _planningDurationActive + _executionDurationActive;
	        }
	    }

	    /// <summary>
	    /// Share of the days elapsed across both phases, e.g. 3 of 5 days gives 0.6.
	    /// </summary>
	    public float DurationProgress
	    {
	        get { return (float)CurrentDuration / TotalDuration; }
	    }

	    [HideInInspector]
	    public int CurrentStateDuration;

	    private int _planningDurationActive;
	    private int _executionDurationActive;

	    public int PlanningDurationActive
	    {
	        get { return _planningDurationActive; }
	    }

	    public int ExecutionDurationActive
	    {
	        get { return _executionDurationActive; }
	    }

	    [HideInInspector]
	    private int _currentDuration;
	    /// <summary>
	    /// Total days elapsed since planning began. The setter raises OnCurrentStateDurationChanged
	    /// only when the value actually changes; OverrideInitialize writes the backing field
	    /// directly, so a load raises no event.
	    /// </summary>
	    public int CurrentDuration
	    {
	        get
	        {
	            return _currentDuration;
	        }
	        private set
	        {
	            if (_currentDuration == value)
	                return;

	            _currentDuration = value;
	            OnCurrentStateDurationChanged.Invoke(this);
	        }
	    }

	    /// <summary>
	    /// Planning days after applying the global time factor and the smallest upgrade modifier
	    /// for the operation's categories, rounded up. Example: factor 1, PlanningDuration 3 and
	    /// modifier 0.8 give 2.4, so 3 days.
	    /// </summary>
	    public int PlanningDurationModified
	    {
	        get
	        {
	            return Mathf.CeilToInt(
	                OperationManager.Instance.OperationExecutionTimeFactor *
	                PlanningDuration *
	                AgencyUpgradeManager.Instance.GetMinimumModifiedOperationDuration(Categories));
	        }
	    }

	    /// <summary>
	    /// Same scaling and rounding as PlanningDurationModified, applied to ExecutionDuration.
	    /// </summary>
	    public int ExecutionDurationModified
	    {
	        get
	        {
	            return Mathf.CeilToInt(
	                OperationManager.Instance.OperationExecutionTimeFactor *
	                ExecutionDuration *
                    AgencyUpgradeManager.Instance.GetMinimumModifiedOperationDuration(Categories));
	        }
	    }

	    [Header("Category")]
	    public OperationDifficultyType DifficultyType;
		public bool IsChanceOverride;
		/// <summary>
		/// Range sampled by CalculateChance when IsChanceOverride or the manager's global override
		/// is set, in place of the influence-power formula.
		/// </summary>
		public RangeFloat ChanceOverrideRange = new RangeFloat(0.8f, 0.9f);
		/// <summary>
		/// CalculateChance reads only the first category, while the upgrade duration modifier
		/// receives the whole list.
		/// </summary>
		public List<AspectType> Categories = new List<AspectType>();
		public List<string> TagKeys = new List<string>();

	    [Header("Debug-Only Region")]
		public Region Region;

		[Header("Special")]
		public bool IsAutoresolving = true;

		[Header("Conditions")]
		public bool NeedsBranch;

		[Header("Operation Parameters")]
		public List<OperationParameter> Parameters = new List<OperationParameter>();

		[Header("Operation Outcomes")]
		public List<OperationOutcome> Outcomes = new List<OperationOutcome>();

	    [HideInInspector]
		public OperationOutcome SelectedOutcome;

		public List<string> Tags
		{
			get
			{
				var result = new List<string>();
				for (var loop = 0; loop < TagKeys.Count; loop++)
					result.Add(Locale.Get(TagKeys[loop]).ToLower());

				return result;
			}
		}

		/// <summary>
		/// Built anew on every access from all OperationCondition components below this object,
		/// inactive ones included.
		/// </summary>
		public List<OperationCondition> Conditions { get { return new List<OperationCondition>(
			transform.GetComponentsInChildren<OperationCondition>(true)); } }

		public OperationDisplayImageBrightnessType BackgroundImageBrightnessType = OperationDisplayImageBrightnessType.Dark;

		[HideInInspector]
		public SafeEvent<Operation> OnExecutionStart = new SafeEvent<Operation>();
		[HideInInspector]
		public SafeEvent<Operation> OnExecutionEnd = new SafeEvent<Operation>();
		[HideInInspector]
		public SafeEvent<Operation, bool> OnResolveEnd = new SafeEvent<Operation, bool>();
		[HideInInspector]
	    public SafeEvent<Operation> OnCurrentStateDurationChanged = new SafeEvent<Operation>();

	    #endregion

		#region Methods

	    /// <summary>
	    /// Average of the first Influence modifier's change range in SelectedOutcome, or 0 when
	    /// there is none; later Influence modifiers are ignored. SelectedOutcome must be set.
	    /// </summary>
	    public float InfluenceChangeByOutcome()
	    {
	        for (var loop = 0; loop < SelectedOutcome.Modifiers.Count; loop++)
	        {
	            var current = SelectedOutcome.Modifiers[loop];
	            if (current.Data != AspectDataType.Influence)
	                continue;

	            return current.TotalChangeRange.Average;
	        }

	        return 0;
	    }

	    /// <summary>
	    /// Restores the saved counters and durations as they are; in execution the per-state counter
	    /// leaves out the planning days (at least one, as DayTick counts them). Nothing is recomputed
	    /// from current upgrades and no cost is charged again. State must be set first.
	    /// </summary>
	    public void OverrideInitialize(int expired, int planning, int execution)
	    {
	        CurrentStateDuration = State == OperationState.Execution ? expired - Mathf.Max(planning, 1) : expired;
	        _currentDuration = expired;

	        _planningDurationActive = planning;
	        _executionDurationActive = execution;
	    }

		/// <summary>
		/// Success chance used by the risk roll in SelectOutcome. The influence-power difference in
		/// the first category is divided by the difficulty's range, clamped to -1..1 and mapped to
		/// 0..1, then scaled and offset. Example: influence 0.5, power 0.35 and range 0.3 give 0.5,
		/// mapped to 0.75; with scale 0.5 and offset 0.4 that becomes 0.775, which is then
		/// multiplied by the global success factor.
		/// </summary>
		public float CalculateChance()
		{
			if (IsChanceOverride || OperationManager.Instance.IsUsingGlobalChanceOverride)
				return ChanceOverrideRange.GetRandom() * OperationManager.Instance.OperationSuccessChanceFactor;
		
			var aspectType = Categories[0];
			var aspect = Region.GetAspect(aspectType);
			var influence = aspect.Data.Influence;
			var power = aspect.Data.Power;

			// Fixed at 0, so tags add nothing to the score.
			var tagChance = 0f;
		
			// Indexed by the enum's integer value, so the manager's list must be ordered to match
			// OperationDifficultyType.
			var operationForDifficultyType = OperationManager.Instance.OperationDataPerOperationDifficultyType[(int)DifficultyType];
			var rawScore = Mathf.Clamp01((Mathf.Clamp((influence - power) / operationForDifficultyType.InfluencePowerDifferenceInterestRange, -1f, 1f) + 1f) * 0.5f)
			               * operationForDifficultyType.ChanceScale + operationForDifficultyType.ChanceOffset + tagChance;
			return rawScore * OperationManager.Instance.OperationSuccessChanceFactor;
		}

		/// <summary>
		/// Options of parameters that have a selection; parameters without one are skipped.
		/// </summary>
		public List<OperationParameterOption> SelectedOptions
		{
			get
			{
				var result = new List<OperationParameterOption>();
				for (var loop = 0; loop < Parameters.Count; loop++)
					if (Parameters[loop].SelectedOption != null)
						result.Add(Parameters[loop].SelectedOption);

				return result;
			}
		}

		/// <summary>
		/// Base Cost plus the cost of each selected option, summed into a new ResourceCost built
		/// from Cost.
		/// </summary>
		public ResourceCost TotalCost
		{
			get
			{
				var result = new ResourceCost(Cost);

				for (var loop = 0; loop < SelectedOptions.Count; loop++)
					result += SelectedOptions[loop].Cost;

				return result;
			}
		}

		/// <summary>
		/// Gives each instance new event objects, puts it in Setup and points every parameter and
		/// outcome back at it. OnExecutionEnd is wired to forward to the manager's
		/// OnOperationCompleted. LoadSpawnOperation sets State after instantiation, replacing the
		/// Setup set here.
		/// </summary>
		void Awake()
		{
			OnExecutionStart = new SafeEvent<Operation>();
			OnExecutionEnd = new SafeEvent<Operation>();
			OnResolveEnd = new SafeEvent<Operation, bool>();
		    OnCurrentStateDurationChanged = new SafeEvent<Operation>();

            State = OperationState.Setup;

			for (var loop = 0; loop < Parameters.Count; loop++)
				Parameters[loop].Operation = this;

			for (var loop = 0; loop < Outcomes.Count; loop++)
				Outcomes[loop].Operation = this;

			OnExecutionEnd.AddListener(OnOperationEnd);
		}

		/// <summary>
		/// Runs once per day after RunOperation or LoadRunOperation subscribes it. The phase switch
		/// happens on the tick that reaches the planning length. With planning 2 and execution 3,
		/// ticks 1 and 2 are planning (tick 2 switches) and ticks 3, 4 and 5 are execution,
		/// finishing at CurrentDuration 5. A planning length of 0 still uses one tick. In Setup and
		/// Finished it does nothing.
		/// </summary>
		void DayTick()
		{
			if (State == OperationState.Planning)
			{
				CurrentDuration++;
				CurrentStateDuration++;
				if (CurrentStateDuration >= _planningDurationActive)
				{
					State = OperationState.Execution;
					CurrentStateDuration = 0;
					OnExecutionStart.Invoke(this);
				}
			}
			else if (State == OperationState.Execution)
			{
				CurrentDuration++;
				CurrentStateDuration++;

				if (CurrentStateDuration >= _executionDurationActive)
				{
					// The outcome is fixed before State becomes Finished and before OnExecutionEnd
					// fires, so listeners of the end event can read it.
					SelectedOutcome = SelectOutcome();
						
					State = OperationState.Finished;
					OnExecutionEnd.Invoke(this);

					if (IsAutoresolving)
						Resolve();
				}
			}
		}

		void OnOperationEnd(Operation operation)
		{
			OperationManager.Instance.OnOperationCompleted.Invoke(operation);
		}

		/// <summary>
		/// Collects the operation's outcomes and those of every parameter's selected option,
		/// merging entries with the same Identifier through the + operator, so merged results are
		/// new objects. Every parameter must have a selected option here. With no outcomes it logs
		/// an error and continues; with one it returns that outcome without a roll. Otherwise the
		/// manager's success override, the risk roll or the power-weighted roll decides.
		/// </summary>
		OperationOutcome SelectOutcome()
		{   
			var allOutcomes = new List<OperationOutcome>();
			var indexPerIdentifier = new Dictionary<string, int>();

			for (var outcomeLoop = 0; outcomeLoop < Outcomes.Count; outcomeLoop++)
			{
				var outcome = Outcomes[outcomeLoop];
				if (indexPerIdentifier.ContainsKey(outcome.Identifier))
					allOutcomes[indexPerIdentifier[outcome.Identifier]] += outcome; //Append the outcome to the existing one.
				else
				{
					indexPerIdentifier.Add(outcome.Identifier, allOutcomes.Count);
					allOutcomes.Add(outcome);
				}
			}

			for (var parameterLoop = 0; parameterLoop < Parameters.Count; parameterLoop++)
			{
				for (var outcomeLoop = 0; outcomeLoop < Parameters[parameterLoop].SelectedOption.Outcomes.Count; outcomeLoop++)
				{
					var outcome = Parameters[parameterLoop].SelectedOption.Outcomes[outcomeLoop];
					if (indexPerIdentifier.ContainsKey(outcome.Identifier))
						allOutcomes[indexPerIdentifier[outcome.Identifier]] += outcome; //Append the outcome to the existing one.
					else
					{
						indexPerIdentifier.Add(outcome.Identifier, allOutcomes.Count);
						allOutcomes.Add(outcome);
					}
				}
			}

			if (allOutcomes.Count == 0)
				Debug.LogError("Operation " + Name + " has no outcomes!");
			else if (allOutcomes.Count == 1)
				return allOutcomes[0];

			// Debug override: takes the first outcome whose success state matches
			// ShouldOperationsSucceed, or the first outcome when none does.
			if (OperationManager.Instance.IsOverridingOperationsSuccess)
			{
				for (var loop = 0; loop < allOutcomes.Count; loop++)
					if (allOutcomes[loop].IsSuccess == OperationManager.Instance.ShouldOperationsSucceed)
						return allOutcomes[loop];

				return allOutcomes[0];
			}

		    if (OperationManager.Instance.IsUsingRiskForOutcomeChances)
		    {
		        // Two rolls. The first decides success or failure against the chance fixed when
		        // the operation started or was loaded. The second picks among outcomes of that
		        // state by Chance. Example: weights 1 and 3 sum to 4, and a roll of 2.5 picks the
		        // second. When no outcome has the rolled state, the other state is taken.
		        var rollForSuccess = Random.Range(0f, 1f);
                var foundSuccess = rollForSuccess < _chanceByRisk;
                if (!allOutcomes.Exists(outcome => outcome.IsSuccess == foundSuccess))
                    foundSuccess = !foundSuccess;

		        //Get all outcomes that have matching success state.
                var sumWeight = 0f;
		        var possibleOutcomes = new Dictionary<OperationOutcome, float>();
		        for (var loop = 0; loop < allOutcomes.Count; loop++)
		        {
		            var current = allOutcomes[loop];

		            if (current.IsSuccess != foundSuccess)
		                continue;
                    
		            possibleOutcomes.Add(current, current.Chance);
		            sumWeight += current.Chance;
		        }

		        OperationOutcome targetOutcome = null;
		        var random = Random.Range(0f, sumWeight);
		        var currentSumWeight = 0f;
		        foreach (var pair in possibleOutcomes)
		        {
		            currentSumWeight += pair.Value;
		            if (random <= currentSumWeight)
		            {
		                targetOutcome = pair.Key;
		                break;
		            }
		        }

		        return targetOutcome;
		    }
		    else
		    {
		        var chancePerOutcome = new Dictionary<OperationOutcome, float>();
		        var sumWeight = 0f;
		        for (var loop = 0; loop < allOutcomes.Count; loop++)
		        {
		            var current = allOutcomes[loop];
		            var chance = current.Chance;

		            // Each weight shrinks with the region's aspect powers. Example: Chance 0.6,
		            // Economy power 0.5 and ChanceByEconomyPower 0.4, with the other factors zero,
		            // give 0.6 × (1 − 0.2) = 0.48. The factor is clamped to 0..1, so it never
		            // raises a weight or makes it negative.
		            chance *= Mathf.Clamp01(1 - (
		                (Region.GetAspect(AspectType.Economy).Data.Power * current.ChanceByEconomyPower) +
		                (Region.GetAspect(AspectType.Politics).Data.Power * current.ChanceByPoliticsPower) +
		                (Region.GetAspect(AspectType.Military).Data.Power * current.ChanceByMilitaryPower) +
		                (Region.GetAspect(AspectType.Science).Data.Power * current.ChanceBySciencePower) +
		                (Region.GetAspect(AspectType.Media).Data.Power * current.ChanceByMediaPower)
		            ));

		            sumWeight += chance;
		            chancePerOutcome.Add(current, chance);
		        }

		        OperationOutcome result = null;
		        // Cumulative pick: the first outcome whose running sum reaches the roll wins. When
		        // every weight is 0 the roll is 0, and the first enumerated outcome is taken.
		        var random = Random.Range(0f, sumWeight);
		        var currentSumWeight = 0f;
		        foreach (var pair in chancePerOutcome)
		        {
		            currentSumWeight += pair.Value;
		            if (random <= currentSumWeight)
		            {
		                result = pair.Key;
		                break;
		            }
		        }

		        return result;
		    }
		}

		/// <summary>
		/// Applies SelectedOutcome to Region, the agency and the upgrade points, then raises
		/// OnResolveEnd last, because the manager's listener removes and destroys this operation.
		/// SelectedOutcome must be set.
		/// </summary>
		public void Resolve()
		{
			// A merged outcome has no Operation of its own, so it is linked here before its
			// effects are applied.
			SelectedOutcome.Operation = this;
			SelectedOutcome.Reward.Apply(AgencyUpgradeModifierType.ResourceGain);

			for (var loop = 0; loop < SelectedOutcome.Modifiers.Count; loop++)
			{
				// The template modifier receives the region, and the region receives a clone, so
				// the same outcome data can be applied again later.
				var modifier = SelectedOutcome.Modifiers[loop];
				modifier.Region = Region;
				Region.AddAspectModifier(modifier.Clone());
			}

		    if (SelectedOutcome.OpenBranch)
		    {
		        Views.WorldView.WorldViewInformationStack.Instance.ReportOpenBranch(Region.FriendlyName);
                Region.Branch = true;
            }

		    AgencyUpgradeManager.Instance.RemainingUpgradePoints += SelectedOutcome.UpgradePointsGained;

            for (var loop = 0; loop < SelectedOutcome.AddingRegionTags.Count; loop++)
                RegionTagManager.Instance.AddTagToRegion(SelectedOutcome.AddingRegionTags[loop], Region);

            for (var loop = 0; loop < SelectedOutcome.RemovingRegionTags.Count; loop++)
                Region.RemoveTag(SelectedOutcome.RemovingRegionTags[loop]);

            // Exposure is a random draw from the outcome's range, scaled by the upgrade exposure
            // multiplier; the same value is both added and reported.
            var exposureGain = SelectedOutcome.ExposureAmount.GetRandom() *
                               AgencyUpgradeManager.Instance.GetExposureGain();

            Agency.Agency.Instance.Exposure += exposureGain;

		    Views.WorldView.WorldViewInformationStack.Instance.ReportExposureChange(exposureGain);

            OnResolveEnd.Invoke(this, SelectedOutcome.IsSuccess);
		}

		/// <summary>
		/// Offers the operation for a region only when three things hold: the branch flag matches
		/// NeedsBranch, no operation with this NameKey is already past Setup there, and every
		/// non-null child condition passes. Setup previews do not block, because
		/// GetOperationsInRegion skips them.
		/// </summary>
		public bool CheckConditions(Region region)
		{
			if (NeedsBranch && !region.Branch || !NeedsBranch && region.Branch)
				return false;

			var operations = OperationManager.Instance.GetOperationsInRegion(region);

			for (var loop = 0; loop < operations.Count; loop++)
				if (operations[loop].NameKey == NameKey)
				{
					return false;
				}

			for (var loop = 0; loop < Conditions.Count; loop++)
				if (Conditions[loop] != null && !Conditions[loop].Check(region))
					return false;

			return true;
		}

        /// <summary>
        /// Success threshold for the risk roll in SelectOutcome. RunOperation and LoadRunOperation
        /// set it from CalculateChance when the manager uses risk; a load recomputes it from the
        /// region's current state.
        /// </summary>
        private float _chanceByRisk = 1;

		/// <summary>
		/// Starts the operation from Setup. The chance is taken before anything changes, and the
		/// total cost is charged with upgrade cost modifiers. Durations are frozen before State
		/// leaves Setup, since TotalDuration switches to the frozen values at that point.
		/// </summary>
		public void RunOperation()
		{
            if (OperationManager.Instance.IsUsingRiskForOutcomeChances)
                _chanceByRisk = CalculateChance();

            TotalCost.Apply(AgencyUpgradeModifierType.OperationCost);

		    _executionDurationActive = ExecutionDurationModified;
		    _planningDurationActive = PlanningDurationModified;

            State = OperationState.Planning;
		    OperationManager.Instance.OnOperationStart.Invoke(this);
         
			TimeManager.Instance.OnDayTick.AddListener(DayTick);
		}

	    /// <summary>
	    /// Resumes a restored operation after OverrideInitialize by re-raising events for the saved
	    /// state. Execution raises execution start; Finished raises start and end, so listeners and
	    /// the manager's completed handling see the same state as before the save. Nothing is
	    /// raised for Planning, and a finished load does not auto-resolve.
	    /// </summary>
	    public void LoadRunOperation()
	    {
	        if (OperationManager.Instance.IsUsingRiskForOutcomeChances)
	            _chanceByRisk = CalculateChance();

	        TimeManager.Instance.OnDayTick.AddListener(DayTick);

            if (State == OperationState.Execution)
	            OnExecutionStart.Invoke(this);
            else if (State == OperationState.Finished)
	        {
	            // An outcome of a parameter option, or one merged from several, is not in Outcomes and
	            // is saved as none: it is chosen again.
	            if (SelectedOutcome == null)
	                SelectedOutcome = SelectOutcome();
	            OnExecutionStart.Invoke(this);
                OnExecutionEnd.Invoke(this);
	        }
	    }

	    /// <summary>
	    /// Two operations are equal when they have the same name key.
	    /// </summary>
	    public override bool Equals(object o)
	    {
	        if (!(o is Operation))
	            return false;

	        var other = o as Operation;
	        return other.NameKey == NameKey;
	    }

        /// <summary>
        /// Two operations have the same hash when they have the same planning and execution durations.
        /// </summary>
	    public override int GetHashCode()
	    {
	        return PlanningDuration + ExecutionDuration;
	    }

	    #endregion
	}

	/// <summary>
	/// Per-difficulty tuning read by CalculateChance: InfluencePowerDifferenceInterestRange divides
	/// the influence-power difference, and ChanceScale and ChanceOffset map the result to a chance.
	/// </summary>
	[System.Serializable]
	public class DataPerOperationDifficulty
	{
		public float MinimumChanceThreshold = -0.3f;
		public float MaximumChanceThreshold = 0.3f;
		public float InfluencePowerDifferenceInterestRange = 0.3f;
		public float ChanceOffset = 0.1f;
		public float ChanceScale = 0.8f;
	}
}
