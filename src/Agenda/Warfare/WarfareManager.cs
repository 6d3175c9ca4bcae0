/*
 * Runs a daily warfare cycle between neighboring regions where one is an ally and the other is
 * not. Each day tick scans neighbor pairs whose per-aspect power gaps meet every warfare condition
 * of both regions, and queues them as potential warfares. A potential state counts down its entry
 * days and then calls back to start an active warfare, which tags both regions and applies aspect
 * modifiers. An active warfare ends after a minimum duration once power, influence or allegiance
 * rules trigger. It then sits in a cooldown list, which blocks the same pair until WarfareState
 * reports the cooldown done.
 */
using System;
using System.Collections.Generic;
using Advance.Utilities;
using Agenda.Agency;
using Agenda.Aspects;
using Agenda.Map;
using Agenda.Map.Props;
using Agenda.Regions;
using Agenda.Rebellion;
using Agenda.Timing;
using UnityEngine;

namespace Agenda.Warfare
{
	/// <summary>
	/// One entry condition held by a region: the absolute gap in this aspect's power between the
	/// two regions is compared with PowerDifference, scaled by agency, rebellion and difficulty
	/// factors.
	/// </summary>
	[Serializable]
public class WarfareCondition
{
	public AspectType AspectType;

	[Range( 0, 1 )]
	public float PowerDifference;
}

public class WarfareManager : MonoBehaviour
{
	public static WarfareManager Instance;

	public string WarfareTagTextKey;

	[Header( "Current warfares" )]
	public List<WarfareState> PotentialWarfares = new List<WarfareState>();
	public List<WarfareState> ActiveWarfares    = new List<WarfareState>();
	/// <summary>
	/// Ended pairs that keep the same pair from being queued again until their cooldown runs out.
	/// </summary>
	public List<WarfareState> CooldownWarfares  = new List<WarfareState>();

	public Transform                  WarfareDisplayParent;
	public WarfareLine                WarfareLinePrefab;
	[Header( "Warfare apply data" )]
	public string                     WarfareTagId = "warfare";
	/// <summary>
	/// Cloned for each region when a warfare starts, so each region receives its own modifier
	/// instances.
	/// </summary>
	public List<AspectModifier>       Modifiers    = new List<AspectModifier>();

	[Header( "Warfare duration and effect" )]
	public int   WarfareEntryDays                           = 30;
	/// <summary>
	/// Active warfares are not checked for ending until DaysDuration reaches this.
	/// </summary>
	public int   WarfareMinimumDurationDays                 = 30;
	public int   WarfareCooldownDays                        = 200;

	/// <summary>
	/// Scales the required entry gap down when either region has the rebellion tag: with the other
	/// factors at 1, 0.8 turns a required 0.5 into 0.4.
	/// </summary>
	public float WarfareEnterPowerDifferenceMultiplierInRebellion = 0.8f;

	[Range( 0, 1 )]
	public float WarfareEndPowerThreshold                   = 0.1f;
	public bool  UseWarfareEndPowerThreshold                = true;

	[Range( 0, 1 )]
	public float WarfareEndInfluenceThreshold               = 0.1f;
	public bool  UseWarfareEndInfluenceThreshold            = true;


	public SafeEvent<WarfareState> OnWarfareStarted            = new SafeEvent<WarfareState>();
	public SafeEvent<WarfareState> OnWarfareEnded              = new SafeEvent<WarfareState>();
	public SafeEvent<WarfareState> OnWarfarePostCooldownEnded  = new SafeEvent<WarfareState>();

	/// <summary>
	/// Difficulty multiplier used only in the entry check of CheckRegionsForPotentialWarfares, not
	/// in the check that keeps potential warfares alive; it stays 1 until SetupDifficulty runs.
	/// </summary>
	public float WarfareEntryPowerDifferenceFactor = 1f;

	public void SetupDifficulty()
	{
		WarfareEntryPowerDifferenceFactor = DifficultySetupInvoker.Instance.CurrentDifficultyData.WarfareEntryPowerDifferenceFactor;
	}

	void Awake()
	{
		Instance = this;
	}

	void Start()
	{
		// All warfare progress is driven from this daily tick; the listeners below only log.
		TimeManager.Instance.OnDayTick.AddListener( OnDayTick );

		OnWarfareStarted.AddListener( ( a ) =>
		{
			Debug.Log( "Warfare started between " + a.Region1.FriendlyName + " and " + a.Region2.FriendlyName );
		} );
		OnWarfareEnded.AddListener( ( a ) =>
		{
			Debug.Log( "Warfare ended between " + a.Region1.FriendlyName + " and " + a.Region2.FriendlyName );
		} );
		OnWarfarePostCooldownEnded.AddListener( ( a ) =>
		{
			Debug.Log( "Warfare cooldown ended between " + a.Region1.FriendlyName + " and " + a.Region2.FriendlyName );
		} );
	}


	/// <summary>
	/// Order matters. New pairs are found first, then potential countdowns run and can start
	/// warfares, then active warfares are checked, then cooldowns tick. A warfare started today
	/// gets its first DayTick today, and one ended today gets its first cooldown tick today.
	/// </summary>
	void OnDayTick()
	{
		CheckRegionsForPotentialWarfares();

		CheckPotentialWarfaresForConditions();

		CheckActiveWarfaresForEnd();

		UpdateCooldownWarfares();
	}

	/// <summary>
	/// Tests each region against each neighbor. A pair is skipped if either region is already at
	/// war, both share allegiance, either region has an aspect below the power threshold, or the
	/// pair is already in any list. Each pair is visited from both sides, so the list checks stop
	/// B-A being queued after A-B.
	/// </summary>
	void CheckRegionsForPotentialWarfares()
	{
		for( int i = 0; i < WorldMap.Instance.Regions.Count; i++ )
		{
			Region region = WorldMap.Instance.Regions[i];

			if( ListContainsRegion( ActiveWarfares, region ) )
			{
				continue;
			}

			bool isAlly = region.IsAlly;

			for( int j = 0; j < region.NeighborRegions.Count; j++ )
			{
				Region neighbor = region.NeighborRegions[j];

				if( ListContainsRegion( ActiveWarfares, neighbor ) )
				{
					continue;
				}

				bool isNeighborAlly = neighbor.IsAlly;

				// same faction
				if( isAlly && isNeighborAlly )
				{
					continue;
				}
				if( !isAlly && !isNeighborAlly )
				{
					continue;
				}

				if( IsRegionPowerBelowThreshold( region ) )
				{
					continue;
				}
				if( IsRegionPowerBelowThreshold( neighbor ) )
				{
					continue;
				}

				if( ListContainsWarfareState( ActiveWarfares, region,  neighbor ) )
				{
					continue;
				}
				if( ListContainsWarfareState( PotentialWarfares, region, neighbor ) )
				{
					continue;
				}
				if( ListContainsWarfareState( CooldownWarfares, region, neighbor ) )
				{
					continue;
				}

				// Every condition of both regions must hold, and one gap below its required value
				// rejects the pair. With agency factor 1, condition 0.5 and difficulty 1, the gap
				// must be at least 0.5, or 0.4 under rebellion with the multiplier at 0.8.
				bool satisfied = true;

				for( int k = 0; k < region.WarfareConditions.Count; k++ )
				{
					WarfareCondition condition = region.WarfareConditions[k];

					float diff = Mathf.Abs( region.GetAspect( condition.AspectType ).Data.Power - neighbor.GetAspect( condition.AspectType ).Data.Power );

					if( region.HasTag(RebellionManager.Instance.RebellionTagId)
						|| neighbor.HasTag( RebellionManager.Instance.RebellionTagId ) )
					{
						if( diff < Agency.Agency.Instance.WarfarePowerDifferenceFactor * WarfareEnterPowerDifferenceMultiplierInRebellion * condition.PowerDifference * WarfareEntryPowerDifferenceFactor )
						{
							satisfied = false;
							break;
						}
					}
					else
					{
						if( diff < Agency.Agency.Instance.WarfarePowerDifferenceFactor * condition.PowerDifference * WarfareEntryPowerDifferenceFactor )
						{
							satisfied = false;
							break;
						}
					}
				}

				// The neighbor's conditions go through the same test, so conditions from either
				// side can block the pair.
				for( int k = 0; k < neighbor.WarfareConditions.Count; k++ )
				{
					WarfareCondition condition = neighbor.WarfareConditions[k];

					float diff = Mathf.Abs( region.GetAspect( condition.AspectType ).Data.Power - neighbor.GetAspect( condition.AspectType ).Data.Power );

					if( region.HasTag(RebellionManager.Instance.RebellionTagId)
						|| neighbor.HasTag( RebellionManager.Instance.RebellionTagId ) )
					{
						if( diff < Agency.Agency.Instance.WarfarePowerDifferenceFactor * WarfareEnterPowerDifferenceMultiplierInRebellion * condition.PowerDifference * WarfareEntryPowerDifferenceFactor )
						{
							satisfied = false;
							break;
						}
					}
					else
					{
						if( diff < Agency.Agency.Instance.WarfarePowerDifferenceFactor * condition.PowerDifference * WarfareEntryPowerDifferenceFactor  )
						{
							satisfied = false;
							break;
						}
					}
				}

				if( satisfied == false )
				{
					continue;
				}

				StartPotentialWarfare( region, neighbor );
			}
		}
	}

	void CheckPotentialWarfaresForConditions()
	{
		// Drops pairs where a region has since entered an active warfare, or where the allegiance
		// is no longer split. Iterating backwards keeps the indices valid across RemoveAt.
		for( int i = PotentialWarfares.Count - 1; i >= 0; i-- )
		{
			WarfareState state = PotentialWarfares[i];

			if( ListContainsRegion( ActiveWarfares, state.Region1 ) || ListContainsRegion( ActiveWarfares, state.Region2 ) )
			{
				PotentialWarfares.RemoveAt(i);
				continue;
			}

			// The empty branches are the cases that are kept: exactly one of the two regions is an
			// ally.
			if( state.Region1.IsAlly && !state.Region2.IsAlly )
			{
			}
			else if( !state.Region1.IsAlly && state.Region2.IsAlly )
			{
			}
			else
			{
				PotentialWarfares.RemoveAt(i);
				continue;
			}
		}

		// TickPotential can call ReportPotentialWarfareEnded, which removes the current state from
		// this list and may start it. Going backwards means that removal skips no entry.
		for( int i = PotentialWarfares.Count - 1; i >= 0; i-- )
		{
			PotentialWarfares[i].TickPotential();
		}


		// A pair is dropped only if no condition on either side still has a gap above its required
		// value and both regions have an aspect below the power threshold. Any other pair keeps
		// counting down. This check leaves out the difficulty factor used on entry.
		for( int i = PotentialWarfares.Count - 1; i >= 0; i-- )
		{
			WarfareState state = PotentialWarfares[i];

			bool satisfied = false;

			for( int k = 0; k < state.Region1.WarfareConditions.Count; k++ )
			{
				WarfareCondition condition = state.Region1.WarfareConditions[k];

				float diff = Mathf.Abs( state.Region1.GetAspect( condition.AspectType ).Data.Power - state.Region2.GetAspect( condition.AspectType ).Data.Power );

				if( state.Region1.HasTag(RebellionManager.Instance.RebellionTagId) || state.Region2.HasTag( RebellionManager.Instance.RebellionTagId ) )
				{
					if( diff > Agency.Agency.Instance.WarfarePowerDifferenceFactor * WarfareEnterPowerDifferenceMultiplierInRebellion * condition.PowerDifference )
					{
						satisfied = true;
						break;
					}
				}
				else
				{
					if( diff > Agency.Agency.Instance.WarfarePowerDifferenceFactor * condition.PowerDifference )
					{
						satisfied = true;
						break;
					}
				}
			}

			if( satisfied )
			{
				continue;
			}

			for( int k = 0; k < state.Region2.WarfareConditions.Count; k++ )
			{
				WarfareCondition condition = state.Region2.WarfareConditions[k];

				float diff = Mathf.Abs( state.Region1.GetAspect( condition.AspectType ).Data.Power - state.Region2.GetAspect( condition.AspectType ).Data.Power );
				
				if( state.Region1.HasTag(RebellionManager.Instance.RebellionTagId) || state.Region2.HasTag( RebellionManager.Instance.RebellionTagId ) )
				{
					if( diff > Agency.Agency.Instance.WarfarePowerDifferenceFactor * WarfareEnterPowerDifferenceMultiplierInRebellion * condition.PowerDifference )
					{
						satisfied = true;
						break;
					}
				}
				else
				{
					if( diff > Agency.Agency.Instance.WarfarePowerDifferenceFactor * condition.PowerDifference )
					{
						satisfied = true;
						break;
					}
				}
			}

			if( satisfied )
			{
				continue;
			}

			// Reached only when no gap condition holds; the pair is still kept unless both regions
			// are below the power threshold.
			if( IsRegionPowerBelowThreshold( state.Region1 ) == false )
			{
				continue;
			}

			if( IsRegionPowerBelowThreshold( state.Region2 ) == false )
			{
				continue;
			}

			PotentialWarfares.RemoveAt(i);
		}
	}

	void CheckActiveWarfaresForEnd()
	{
		// Each active warfare is aged one day before the checks, so DaysDuration counts the ticks
		// spent active. Iterating backwards keeps the indexing valid when EndWarfare removes a
		// state.
		for( int i = ActiveWarfares.Count - 1; i >= 0; i-- )
		{
			WarfareState state = ActiveWarfares[i];

			state.DayTick();

			if( state.DaysDuration < WarfareMinimumDurationDays )
			{
				continue;
			}

			// Ends the warfare when either region has any aspect power below
			// WarfareEndPowerThreshold.
			if( UseWarfareEndPowerThreshold )
			{
				if( IsRegionPowerBelowThreshold( state.Region1 ) || IsRegionPowerBelowThreshold( state.Region2 ) )
				{
					EndWarfare( state );
					continue;
				}
			}

			if( UseWarfareEndInfluenceThreshold )
			{
				if( IsRegionInfluenceBelowThreshold( state.Region1 ) || IsRegionInfluenceBelowThreshold( state.Region2 ) )
				{
					EndWarfare( state );
					continue;
				}
			}

			// Ends the warfare when both regions have become allies; a pair where neither region
			// is an ally does not end here.
			if( state.Region1.IsAlly && state.Region2.IsAlly )
			{
				EndWarfare( state );
			}
		}
	}

	void UpdateCooldownWarfares()
	{
		for( int i = CooldownWarfares.Count - 1; i >= 0; i-- )
		{
			WarfareState state = CooldownWarfares[i];

			state.TickCooldown();
		}
	}

	/// <summary>
	/// True as soon as any single aspect is below the threshold; a region with no aspects returns
	/// false.
	/// </summary>
	bool IsRegionPowerBelowThreshold( Region region )
	{
		for( int i = 0; i < region.Aspects.Count; i++ )
		{
			if( region.Aspects[i].Data.Power < WarfareEndPowerThreshold )
			{
				return true;
			}
		}
		return false;
	}

	bool IsRegionInfluenceBelowThreshold( Region region )
	{
		for( int i = 0; i < region.Aspects.Count; i++ )
		{
			if( region.Aspects[i].Data.Influence < WarfareEndInfluenceThreshold )
			{
				return true;
			}
		}
		return false;
	}


	/// <summary>
	/// The pair match ignores order, so (A, B) and (B, A) count as the same warfare.
	/// </summary>
	public bool ListContainsWarfareState( List<WarfareState> list, Region r1, Region r2 )
	{
		for( int i = 0; i < list.Count; i++ )
		{
			WarfareState state = list[i];

			if( ( state.Region1 == r1 && state.Region2 == r2 ) || ( state.Region1 == r2 && state.Region2 == r1 ) )
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// True if the region is either side of any state in the list.
	/// </summary>
	public bool ListContainsRegion( List<WarfareState> list, Region r )
	{
		for( int i = 0; i < list.Count; i++ )
		{
			if( list[i].Region1 == r || list[i].Region2 == r )
			{
				return true;
			}
		}
		return false;
	}


	/// <summary>
	/// Adds the state without checking the lists; CheckRegionsForPotentialWarfares filters out
	/// duplicates before calling it.
	/// </summary>
	public void StartPotentialWarfare( Region r1, Region r2 )
	{
		WarfareState state = new WarfareState( r1, r2 );

		state.StartTickingPotential( Mathf.RoundToInt( WarfareEntryDays * Agency.Agency.Instance.WarfareEntryTimeFactor ) );

		PotentialWarfares.Add( state );
	}

	/// <summary>
	/// Called by WarfareState when its entry countdown reaches its length. The state always leaves
	/// the potential list, but becomes active only if neither region is in an active warfare;
	/// otherwise it is dropped without a cooldown.
	/// </summary>
	public void ReportPotentialWarfareEnded( WarfareState state )
	{
		PotentialWarfares.Remove( state );

		if( !ListContainsRegion( ActiveWarfares, state.Region1 ) && !ListContainsRegion( ActiveWarfares, state.Region2 ) )
		{
			StartWarfare( state );
		}
	}

	/// <summary>
	/// Both regions are tagged and given modifiers before the state joins ActiveWarfares and
	/// OnWarfareStarted fires, so listeners see the regions already marked.
	/// </summary>
	public void StartWarfare( WarfareState state )
	{
		AddWarfareToRegion( state.Region1 );
		AddWarfareToRegion( state.Region2 );

		AddWarfareDisplay( state );

		ActiveWarfares.Add( state );

		OnWarfareStarted.Invoke( state );
	}

	public void AddWarfareDisplay( WarfareState state )
	{
		// Spawned at the first region's central point and reparented keeping its world position;
		// Setup hands the line its state.
		WarfareLine warfareDisplay = Instantiate( WarfareLinePrefab, state.Region1.RegionCentralPoint.position, Quaternion.identity );
		warfareDisplay.Setup( state );
		warfareDisplay.transform.SetParent( WarfareDisplayParent, true );
	}


	void AddWarfareToRegion( Region region )
	{
		// Each region gets its own RegionTag, built from the shared tag definition and carrying
		// the warfare text key.
		RegionTag tag = new RegionTag( RegionTagManager.Instance.GetTagByID( WarfareTagId ) );
		tag.AdditionalTextKey = WarfareTagTextKey;
		region.AddTag( tag, true );
		
		for( int i = 0; i < Modifiers.Count; i++ )
		{
			region.AddAspectModifier( Modifiers[i].Clone() );
		}
	}

	/// <summary>
	/// Finds the active state by unordered pair and ends it; logs a warning when no active warfare
	/// matches.
	/// </summary>
	public void EndWarfareBetweenRegions( Region r1, Region r2 )
	{
		int stateIndex = -1;

		for( int i = 0; i < ActiveWarfares.Count; i++ )
		{
			WarfareState state = ActiveWarfares[i];

			if( ( state.Region1 == r1 && state.Region2 == r2 ) || ( state.Region1 == r2 && state.Region2 == r1 ) )
			{
				stateIndex = i;
				break;
			}
		}

		if( stateIndex != -1 )
		{
			EndWarfare( ActiveWarfares[stateIndex] );
		}
		else
		{
			Debug.LogWarning( "Warfare state between regions " + r1.Name + " and " + r2.Name + " not found" );
		}
	}

	/// <summary>
	/// Moves the state to cooldown for WarfareCooldownDays and removes the warfare tag from both
	/// regions before OnWarfareEnded fires.
	/// </summary>
	public void EndWarfare( WarfareState state )
	{
		ActiveWarfares.Remove( state );

		CooldownWarfares.Add( state );
		state.StartTickingCooldown( WarfareCooldownDays );

		RemoveWarfareFromRegion( state.Region1 );
		RemoveWarfareFromRegion( state.Region2 );

		OnWarfareEnded.Invoke( state );
	}

	void RemoveWarfareFromRegion( Region region )
	{
		region.RemoveTag( WarfareTagId );
	}

	/// <summary>
	/// Reads the region's tag, not the lists, so it reflects whatever AddWarfareToRegion and
	/// RemoveWarfareFromRegion last did.
	/// </summary>
	public bool IsRegionInWarfare( Region region )
	{
		return region.HasTag( WarfareTagId );
	}

	/// <summary>
	/// Called by WarfareState when its cooldown ends; after this, CheckRegionsForPotentialWarfares
	/// can queue the pair again.
	/// </summary>
	public void RemoveWarfareCooldown( WarfareState state )
	{
		OnWarfarePostCooldownEnded.Invoke( state );
		CooldownWarfares.Remove( state );
	}

	/// <summary>
	/// Replaces the three lists with the loaded ones. Only the line displays for the active
	/// warfares are rebuilt here.
	/// </summary>
	public void LoadWarfareStates( List<WarfareState> potential, List<WarfareState> active, List<WarfareState> cooldown )
	{
		PotentialWarfares = potential;
		ActiveWarfares    = active;
		CooldownWarfares  = cooldown;

		for( int i = 0; i < ActiveWarfares.Count; i++ )
		{
			AddWarfareDisplay( ActiveWarfares[i] );
		}
	}
}

}
