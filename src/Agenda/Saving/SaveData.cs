/*
 * Captures the running game's state into plain serializable fields and writes it back into the
 * game later. Save pulls values out of singleton managers (time, agency, world map, warfare,
 * upgrades, operations, statistics, tutorial, game logic) into flat arrays and nested data
 * classes. GetSerializedXML and CreateFromSerializedXML turn an instance into XML text and back.
 * Load then pushes each field into the same singletons, in the same order as Save, with no step
 * for the timestamp. The per-region arrays are indexed by position in WorldMap.Instance.Regions
 * and the per-aspect arrays by position in Enum.GetValues(AspectType), so a load lines up only
 * with the region list and enum members present at save time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Agenda.Aspects;
using Agenda.Regions;
using UnityEngine;
using Assets.Solvito.Scripts.Agenda.Saving;
using Agenda.AgencyWeapons;
using Agenda.Rebellion;
using Agenda.Gameplay;
using Agenda.Warfare;
using Agenda.Map;
using Agenda.Operations;
using Agenda.Agency;
using Agenda.Agency.Upgrades;
using Agenda.Views.Tutorial;
using Agenda.Timing;

namespace Agenda.Saving
{
	/// <summary>
	/// Most lists are stored as an array plus a separate Count field, and most load loops run to
	/// that Count rather than the array's Length, so the two must agree.
	/// </summary>
	[Serializable]
	public class SaveData
	{
		/// <summary>
		/// Local wall-clock time of the last Save; Load never reads it back, so it only describes
		/// the file.
		/// </summary>
		public DateTime FileTimestamp;

		public int AgencyWeaponPointsReached;
		/// <summary>
		/// The weapons manager's activated list, copied to an array on save and turned back into a
		/// new list on load.
		/// </summary>
		public int[] ActivatedWeapons;

		public float MaxExposure;
		public int RebelionPointsReached;

		/// <summary>
		/// Date is stored whole and also split into day, month and year; TimeLoad rebuilds the date
		/// from the three integers only, so any time-of-day part of Date is not restored.
		/// </summary>
		public DateTime Date;
		public int DateDay;
		public int DateMonth;
		public int DateYear;

		/// <summary>
		/// One value per AspectType member, in Enum.GetValues order (ascending underlying value),
		/// holding the agency's resource for that aspect.
		/// </summary>
		public float[] Resources;

		/// <summary>
		/// Enum values stored as ints: CustomStartingRegion is a RegionName and Profile an
		/// AspectType, and both are cast back on load.
		/// </summary>
		public int CustomStartingRegion;
		public int Profile;

		public float Exposure;

		/// <summary>
		/// The outer index is the region's position in WorldMap.Instance.Regions; the inner index
		/// is the aspect's position in Enum.GetValues(AspectType).
		/// </summary>
		public RegionAspectData[] RegionAspectDatas;
		[Serializable]
		public class RegionAspectData
		{
			public AspectData[] AspectDatas;
			[Serializable]
			public class AspectData
			{
				public float Influence;
				public float Power;
				public float PowerTrend;
			}
		}

		/// <summary>
		/// One entry per region, indexed like RegionAspectDatas; RegionTagsLoad loops to TagsCount
		/// for each region.
		/// </summary>
		public RegionsTags[] RegionsTagsData;
		[Serializable]
		public class RegionsTags
		{
			public bool Branch;

			public int TagsCount;
			public Tag[] Tags;
			[Serializable]
			public class Tag
			{
				public string ID;
				public string AdditionalTextKey;
				public int CurrentDuration;
			}
		}

		/// <summary>
		/// One entry per region; each AspectModifier flattens a live modifier, including its three
		/// tag-name lists, so it can be rebuilt through the AspectModifier constructor on load.
		/// </summary>
		public RegionModifiers[] RegionModifiersData;
		[Serializable]
		public class RegionModifiers
		{
			public int AspectModifiersCount;
			public AspectModifier[] Data;

			[Serializable]
			public class AspectModifier
			{
				public AspectType Type;
				public AspectDataType Data;
				public int Duration;
				public int CurrentDuration;

				public float TotalChangeRangeMin;
				public float TotalChangeRangeMax;

				public int RemovedByRegionsTagsCount;
				public string[] RemovedByRegionTags;

				public int RemovedByRegionTagsPresentCount;
				public string[] RemovedByRegionTagsPresent;

				public int RemovesRegionTagsCount;
				public string[] RemovesRegionTags;
			}
		}

		/// <summary>
		/// A single object, not an array, because agency modifiers belong to the agency rather than
		/// to a region; Count bounds the load loop.
		/// </summary>
		public AgencyModifiersData AgencyModifiersDatas;
		[Serializable]
		public class AgencyModifiersData
		{
			public int Count;
			public AgencyModifierData[] Data;

			[Serializable]
			public class AgencyModifierData
			{
				public AgencyModifierType Type;
				public int Duration;
				public int CurrentDuration;
				public float TotalChangeRangeMin;
				public float TotalChangeRangeMax;
			}
		}

		/// <summary>
		/// Snapshots of WarfareManager's potential, active and cooldown lists, all in the same
		/// WarfareData shape and filled by the same helper.
		/// </summary>
		public WarfareData PotentialWarfaresData;
		public WarfareData ActiveWarfaresData;
		public WarfareData CooldowneWarfaresData;

		[Serializable]
		public class WarfareData
		{
			public int Count;
			public WarfareStateData[] Data;

			[Serializable]
			public class WarfareStateData
			{
				/// <summary>
				/// Regions are stored by their RegionName value, not by list position, and are
				/// resolved with WorldMap.GetRegion on load.
				/// </summary>
				public int Region1Name;
				public int Region2Name;
				public bool IsTickingPotential;
				public int DaysPotential;
				public int DaysPotentialCurrent;
				public int DaysDuration;
			}
		}

		public UpgradesData Upgrades;
		[Serializable]
		public class UpgradesData
		{
			public int RemainingUpgradePoints;
			public int SaveGetInfluenceUpgradePointMarksReached;
			public float MaxGlobalInfluence;
			/// <summary>
			/// The upgrade dictionary flattened into key/value objects, because XmlSerializer
			/// cannot serialize a dictionary directly.
			/// </summary>
			public UpgradesForSaveDict[] UpgradesForSave;

			[Serializable]
			public class UpgradesForSaveDict
			{
				public string Key;
				public int Value;
			}
		}

		/// <summary>
		/// Operations and OperationsCount are written together; OperationsLoad loops to
		/// OperationsCount.
		/// </summary>
		public OperationsData[] Operations;
		public int OperationsCount;
		[Serializable]
		public class OperationsData
		{
			public string NameKey;
			public int RegionName;
			public int State;
			/// <summary>
			/// Index into the operation's Outcomes list, or -1 when no outcome was selected.
			/// </summary>
			public int SelectedOutcome;
			public int CurrentDuration;
			public int PlanningDurationActive;
			public int ExecutionDurationActive;
			public int ParametersCount;
			/// <summary>
			/// Each parameter's SelectedIndex, in parameter order; ParametersCount holds the same
			/// length.
			/// </summary>
			public int[] ParametersIndex;
		}

		public StatisticsData Statistics;
		[Serializable]
		public class StatisticsData
		{
			/// <summary>
			/// Copies of the statistics lists, made with ToArray on save and turned back into new
			/// lists on load.
			/// </summary>
			public int[] OperationStartedCount;
			public int[] OperationFinishedSuccessfulCount;
			public float[] ResourcesGainedCount;

			public int WarfareCount;
			public int WarfareCurrent;
			public int WarfareMax;

			public int AlliesCount;
			public int AlliesCurrent;
			public int AlliesMax;

			public int RebellionCount;
			public int RebellionCurrent;
			public int RebellionMax;

			public int[] AgencyWeaponActivatedCount;
		}

		/// <summary>
		/// Completed tutorial entries read from Tutorial.GameplayCompletedStepSequences.
		/// </summary>
		public int[] Tutorials;

		public GameplayDifficulty StartingDifficulty;

		public bool ExposureTriggered;
		public bool BreakdownStarted;

		/// <summary>
		/// XmlSerializer requires a public parameterless constructor; every field stays at its
		/// default until Save runs or deserialization fills it.
		/// </summary>
		public SaveData()
		{

		}

		/// <summary>
		/// Gives a ready snapshot in one call: a fresh instance filled from the current game state
		/// by Save.
		/// </summary>
		public static SaveData Create()
		{
			var result = new SaveData();

			result.Save();

			return result;
		}

		/// <summary>
		/// Only fills the fields from the XML text via Serializer; Load must still be called
		/// afterwards to apply them to the game.
		/// </summary>
		public static SaveData CreateFromSerializedXML(string allData)
		{
			return Serializer.DeserializeObjectXML<SaveData>(allData);
		}

		/// <summary>
		/// Produces XML for the current field values, so Save must have run first or the text holds
		/// defaults.
		/// </summary>
		public string GetSerializedXML()
		{
			return Serializer.SerializeObjectXML<SaveData>(this);
		}

		/// <summary>
		/// Each step overwrites its own fields from the live managers, so calling Save again
		/// replaces the whole snapshot rather than merging into it.
		/// </summary>
		public void Save()
		{
			TimeStampSave();
			ExposureRebellionPointsSave();
			AgencyWeaponPointsSave();
			TimeSave();
			ResourcesSave();
			StartingRegionAndProfileSave();
			ExposureSave();
			UpgradesSave();
			RegionAspectDataSave();
			RegionTagsSave();
			RegionModifiersSave();
			AgencyModifiersSave();
			WarfareSave();
			OperationsSave();
			StatisticsSave();
			TutorialSave();
			DifficultySave();
			GameplayStatisticsSave();
		}

		/// <summary>
		/// Every field read here must already be filled by Save or by deserialization; a null array
		/// makes the ToList calls or index reads in these steps throw.
		/// </summary>
		public void Load()
		{
			ExposureRebellionPointsLoad();
			AgencyWeaponPointsLoad();
			TimeLoad();
			ResourcesLoad();
			StartingRegionAndProfileLoad();
			ExposureLoad();
			UpgradesLoad();
			RegionAspectDataLoad();
			RegionTagsLoad();
			RegionModifiersLoad();
			AgencyModifiersLoad();
			WarfareLoad();
			OperationsLoad();
			StatisticsLoad();
			TutorialLoad();
			DifficultyLoad();
			GameplayStatisticsLoad();
		}

		public void TimeStampSave()
		{
			// DateTime.Now gives the machine's local time, not the in-game date.
			FileTimestamp = DateTime.Now;
		}

		private void AgencyWeaponPointsSave()
		{
			AgencyWeaponPointsReached = AgencyWeaponsManager.Instance.SaveGetAgencyWeaponPointsReached();
			ActivatedWeapons = AgencyWeaponsManager.Instance.SaveGetActivatedWeapons().ToArray();
		}

		private void AgencyWeaponPointsLoad()
		{
			AgencyWeaponsManager.Instance.LoadSetAgencyWeaponPointsReached(AgencyWeaponPointsReached);
			// ToList builds a new list, so the manager does not share the saved array.
			AgencyWeaponsManager.Instance.LoadActivatedWeapons(ActivatedWeapons.ToList());
		}

		private void ExposureRebellionPointsSave()
		{
			MaxExposure = RebellionManager.Instance.MaxExposure;
			RebelionPointsReached = RebellionManager.Instance.SaveGetRebellionPointsReached();
		}

		private void ExposureRebellionPointsLoad()
		{
			// MaxExposure is assigned directly while the rebellion points go through the manager's
			// load setter.
			RebellionManager.Instance.MaxExposure = MaxExposure;
			RebellionManager.Instance.LoadSetRebellionPointsReached(RebelionPointsReached);
		}

		private void TimeSave()
		{
			Date = TimeManager.Instance.Date;
			DateDay = Date.Day;
			DateMonth = Date.Month;
			DateYear = Date.Year;
		}

		private void TimeLoad()
		{
			// Writes the three date parts to the Unity console before the date is rebuilt.
			Debug.Log("" + DateDay + " " + DateMonth + " " + DateYear);
			// The DateTime constructor throws ArgumentOutOfRangeException if the three integers do
			// not form a valid date, for example all zeros from XML that lacks them.
			TimeManager.Instance.SetDateTime(new DateTime(DateYear, DateMonth, DateDay));
		}

		private void ResourcesSave()
		{
			// Enum.GetValues returns members sorted by underlying value, so index i maps to the
			// same aspect on save and load while AspectType keeps the same members.
			var resources = Enum.GetValues(typeof(AspectType)) as AspectType[];
			Resources = new float[resources.Length];
			for (int i = 0; i < resources.Length; i++)
			{
				Resources[i] = Agency.Agency.Instance.GetResource(resources[i]);
			}
		}

		private void ResourcesLoad()
		{
			var resources = Enum.GetValues(typeof(AspectType)) as AspectType[];
			for (int i = 0; i < resources.Length; i++)
			{
				// Both the resource and its dummy counterpart get the saved value, so they start
				// equal after a load.
				Agency.Agency.Instance.SetResource(resources[i], Resources[i]);
				Agency.Agency.Instance.SetResourceDummy(resources[i], Resources[i]);
			}
		}

		private void StartingRegionAndProfileSave()
		{
			CustomStartingRegion = (int)Agency.Agency.Instance.CustomStartingRegion;
			Profile = (int)Agency.Agency.Instance.Profile;
		}

		private void StartingRegionAndProfileLoad()
		{
			Agency.Agency.Instance.CustomStartingRegion = (RegionName)CustomStartingRegion;
			Agency.Agency.Instance.Profile = (AspectType)Profile;
		}

		private void ExposureSave()
		{
			Exposure = Agency.Agency.Instance.Exposure;
		}

		private void ExposureLoad()
		{
			Agency.Agency.Instance.LoadExposure(Exposure);
		}

		private void RegionAspectDataSave()
		{
			var aspectTypes = (AspectType[])Enum.GetValues(typeof(AspectType));
			// The array length is taken from the live region count at save time.
			RegionAspectDatas = new RegionAspectData[WorldMap.Instance.Regions.Count];
			for (int i = 0; i < WorldMap.Instance.Regions.Count; i++)
			{
				RegionAspectDatas[i] = new RegionAspectData();
				RegionAspectDatas[i].AspectDatas = new RegionAspectData.AspectData[aspectTypes.Length];
				for (int j = 0; j < aspectTypes.Length; j++)
				{
					// For each region and aspect pair, the three numbers are copied out of the
					// aspect's Data object.
					AspectData data = WorldMap.Instance.Regions[i].GetAspect(aspectTypes[j]).Data;
					RegionAspectDatas[i].AspectDatas[j] = new RegionAspectData.AspectData();
					RegionAspectDatas[i].AspectDatas[j].Influence = data.Influence;
					RegionAspectDatas[i].AspectDatas[j].Power = data.Power;
					RegionAspectDatas[i].AspectDatas[j].PowerTrend = data.PowerTrend;
				}
			}
		}

		private void RegionAspectDataLoad()
		{
			var aspectTypes = (AspectType[])Enum.GetValues(typeof(AspectType));
			// The loop bounds come from the current world map and enum, so the saved arrays must
			// have at least as many regions and aspects or the index reads throw.
			for (int i = 0; i < WorldMap.Instance.Regions.Count; i++)
			{
				for (int j = 0; j < aspectTypes.Length; j++)
				{
					AspectData data = WorldMap.Instance.Regions[i].GetAspect(aspectTypes[j]).Data;
					// Values go through setters on the region's existing aspect Data object rather
					// than replacing that object.
					data.SetInfluence(RegionAspectDatas[i].AspectDatas[j].Influence);
					data.SetPower(RegionAspectDatas[i].AspectDatas[j].Power);
					data.SetPowerTrend(RegionAspectDatas[i].AspectDatas[j].PowerTrend);
				}
			}
		}

		private void RegionTagsSave()
		{
			RegionsTagsData = new RegionsTags[WorldMap.Instance.Regions.Count];
			for (int regionIndex = 0; regionIndex < WorldMap.Instance.Regions.Count; regionIndex++)
			{
				RegionsTagsData[regionIndex] = new RegionsTags();

				// The region's Branch flag is stored alongside its tags and restored by direct
				// assignment.
				RegionsTagsData[regionIndex].Branch = WorldMap.Instance.Regions[regionIndex].Branch;

				// TagsCount and the array length both come from the same Tags list, so they match
				// on save.
				RegionsTagsData[regionIndex].TagsCount = WorldMap.Instance.Regions[regionIndex].Tags.Count;
				RegionsTagsData[regionIndex].Tags = new RegionsTags.Tag[WorldMap.Instance.Regions[regionIndex].Tags.Count];
				for (int tagIndex = 0; tagIndex < WorldMap.Instance.Regions[regionIndex].Tags.Count; tagIndex++)
				{
					RegionsTagsData[regionIndex].Tags[tagIndex] = new RegionsTags.Tag();

					RegionTag tag = WorldMap.Instance.Regions[regionIndex].Tags[tagIndex];
					RegionsTagsData[regionIndex].Tags[tagIndex].ID = tag.ID;
					RegionsTagsData[regionIndex].Tags[tagIndex].AdditionalTextKey = tag.AdditionalTextKey;
					RegionsTagsData[regionIndex].Tags[tagIndex].CurrentDuration = tag.CurrentDuration;
				}
			}
		}

		private void RegionTagsLoad()
		{
			for (int regionIndex = 0; regionIndex < WorldMap.Instance.Regions.Count; regionIndex++)
			{
				WorldMap.Instance.Regions[regionIndex].Branch = RegionsTagsData[regionIndex].Branch;

				var tagsCount = RegionsTagsData[regionIndex].TagsCount;
				// Each saved tag is handed to RegionTagManager with its saved remaining duration,
				// together with the region object at the same index.
				for (int tagIndex = 0; tagIndex < tagsCount; tagIndex++)
				{
					var id = RegionsTagsData[regionIndex].Tags[tagIndex].ID;
					var additionalTextKey = RegionsTagsData[regionIndex].Tags[tagIndex].AdditionalTextKey;
					var currentDuration = RegionsTagsData[regionIndex].Tags[tagIndex].CurrentDuration;
					RegionTagManager.Instance.LoadRegionTagToRegion(WorldMap.Instance.Regions[regionIndex], id, additionalTextKey, currentDuration);
				}
			}
		}

		private void RegionModifiersSave()
		{
			RegionModifiersData = new RegionModifiers[WorldMap.Instance.Regions.Count];
			for (int i = 0; i < WorldMap.Instance.Regions.Count; i++)
			{
				RegionModifiersData[i] = new RegionModifiers();

				RegionModifiersData[i].AspectModifiersCount = WorldMap.Instance.Regions[i].AspectModifiers.Count;
				RegionModifiersData[i].Data = new RegionModifiers.AspectModifier[WorldMap.Instance.Regions[i].AspectModifiers.Count];
				for (int j = 0; j < WorldMap.Instance.Regions[i].AspectModifiers.Count; j++)
				{
					RegionModifiersData[i].Data[j] = new RegionModifiers.AspectModifier();

					AspectModifier modifier = WorldMap.Instance.Regions[i].AspectModifiers[j];
					RegionModifiersData[i].Data[j].Type = modifier.Type;
					RegionModifiersData[i].Data[j].Data = modifier.Data;
					RegionModifiersData[i].Data[j].Duration = modifier.Duration;
					RegionModifiersData[i].Data[j].CurrentDuration = modifier.CurrentDuration;

					// The TotalChangeRange bounds are split into two floats and passed back as
					// separate constructor arguments on load.
					RegionModifiersData[i].Data[j].TotalChangeRangeMin = modifier.TotalChangeRange.Min;
					RegionModifiersData[i].Data[j].TotalChangeRangeMax = modifier.TotalChangeRange.Max;

					RegionModifiersData[i].Data[j].RemovedByRegionsTagsCount = modifier.RemovedByRegionTags.Count;
					// ToArray copies each tag-name list, so later changes to the live modifier do
					// not alter the snapshot.
					RegionModifiersData[i].Data[j].RemovedByRegionTags = modifier.RemovedByRegionTags.ToArray();

					RegionModifiersData[i].Data[j].RemovedByRegionTagsPresentCount = modifier.RemovedByRegionTagsPresent.Count;
					RegionModifiersData[i].Data[j].RemovedByRegionTagsPresent = modifier.RemovedByRegionTagsPresent.ToArray();

					RegionModifiersData[i].Data[j].RemovesRegionTagsCount = modifier.RemovesRegionTags.Count;
					RegionModifiersData[i].Data[j].RemovesRegionTags = modifier.RemovesRegionTags.ToArray();
				}
			}
		}

		private void RegionModifiersLoad()
		{
			for (int regionIndex = 0; regionIndex < WorldMap.Instance.Regions.Count; regionIndex++)
			{
				var modifiersCount = RegionModifiersData[regionIndex].AspectModifiersCount;
				for (int modifierIndex = 0; modifierIndex < modifiersCount; modifierIndex++)
				{
					var type = RegionModifiersData[regionIndex].Data[modifierIndex].Type;
					var data = RegionModifiersData[regionIndex].Data[modifierIndex].Data;
					var duration = RegionModifiersData[regionIndex].Data[modifierIndex].Duration;
					var currentDuration = RegionModifiersData[regionIndex].Data[modifierIndex].CurrentDuration;

					var totalChangeRangeMin = RegionModifiersData[regionIndex].Data[modifierIndex].TotalChangeRangeMin;
					var totalChangeRangeMax = RegionModifiersData[regionIndex].Data[modifierIndex].TotalChangeRangeMax;

					var removedByRegionsTags = RegionModifiersData[regionIndex].Data[modifierIndex].RemovedByRegionTags.ToList();
					var removedByRegionTagsPresent = RegionModifiersData[regionIndex].Data[modifierIndex].RemovedByRegionTagsPresent.ToList();
					var removesRegionTags = RegionModifiersData[regionIndex].Data[modifierIndex].RemovesRegionTags.ToList();

					// The modifier is rebuilt with both its full Duration and its CurrentDuration,
					// so its progress resumes where it was saved.
					var modifier = new AspectModifier(type, data, duration, currentDuration, totalChangeRangeMin, totalChangeRangeMax, removedByRegionsTags, removedByRegionTagsPresent, removesRegionTags);

					// The rebuilt modifier is given to the region at the same index it was saved
					// from.
					WorldMap.Instance.Regions[regionIndex].LoadAspectModifier(modifier);
				}
			}
		}

		private void AgencyModifiersSave()
		{
			// The live list is read here; only plain values are copied out of each modifier.
			List<AgencyModifier> agencyModifiers = Agency.Agency.Instance.AgencyModifiers;
			AgencyModifiersDatas = new AgencyModifiersData();
			AgencyModifiersDatas.Count = agencyModifiers.Count;
			AgencyModifiersDatas.Data = new AgencyModifiersData.AgencyModifierData[agencyModifiers.Count];
			for (int i = 0; i < agencyModifiers.Count; i++)
			{
				AgencyModifier modifier = agencyModifiers[i];
				AgencyModifiersDatas.Data[i] = new AgencyModifiersData.AgencyModifierData();
				AgencyModifiersDatas.Data[i].Type = modifier.Type;
				AgencyModifiersDatas.Data[i].Duration = modifier.Duration;
				AgencyModifiersDatas.Data[i].CurrentDuration = modifier.CurrentDuration;
				AgencyModifiersDatas.Data[i].TotalChangeRangeMin = modifier.TotalChangeRange.Min;
				AgencyModifiersDatas.Data[i].TotalChangeRangeMax = modifier.TotalChangeRange.Max;
			}
		}

		private void AgencyModifiersLoad()
		{
			// count holds the saved count and j is the index, so the loop runs Count times.
			for (int count = AgencyModifiersDatas.Count, j = 0; j < count; j++)
			{
				AgencyModifierType type = AgencyModifiersDatas.Data[j].Type;
				int duration = AgencyModifiersDatas.Data[j].Duration;
				int currentDuration = AgencyModifiersDatas.Data[j].CurrentDuration;
				float totalChangeRangeMin = AgencyModifiersDatas.Data[j].TotalChangeRangeMin;
				float totalChangeRangeMax = AgencyModifiersDatas.Data[j].TotalChangeRangeMax;
				// The agency rebuilds each modifier from the five saved values in saved order.
				Agency.Agency.Instance.LoadAgencyModifier(type, duration, currentDuration, totalChangeRangeMin, totalChangeRangeMax);
			}
		}

		private void WarfareSave()
		{
			// The three lists are handled identically: each is sized from the live list's count
			// and filled through WarfareStateSave.
			PotentialWarfaresData = new WarfareData();
			PotentialWarfaresData.Count = WarfareManager.Instance.PotentialWarfares.Count;
			PotentialWarfaresData.Data = new WarfareData.WarfareStateData[WarfareManager.Instance.PotentialWarfares.Count];
			for (int i = 0; i < WarfareManager.Instance.PotentialWarfares.Count; i++)
			{
				var warfare = WarfareManager.Instance.PotentialWarfares[i];
				PotentialWarfaresData.Data[i] = new WarfareData.WarfareStateData();
				WarfareStateSave(PotentialWarfaresData.Data[i], warfare);
			}

			ActiveWarfaresData = new WarfareData();
			ActiveWarfaresData.Count = WarfareManager.Instance.ActiveWarfares.Count;
			ActiveWarfaresData.Data = new WarfareData.WarfareStateData[WarfareManager.Instance.ActiveWarfares.Count];
			for (int i = 0; i < WarfareManager.Instance.ActiveWarfares.Count; i++)
			{
				var warfare = WarfareManager.Instance.ActiveWarfares[i];
				ActiveWarfaresData.Data[i] = new WarfareData.WarfareStateData();
				WarfareStateSave(ActiveWarfaresData.Data[i], warfare);
			}

			CooldowneWarfaresData = new WarfareData();
			CooldowneWarfaresData.Count = WarfareManager.Instance.CooldownWarfares.Count;
			CooldowneWarfaresData.Data = new WarfareData.WarfareStateData[WarfareManager.Instance.CooldownWarfares.Count];
			for (int i = 0; i < WarfareManager.Instance.CooldownWarfares.Count; i++)
			{
				var warfare = WarfareManager.Instance.CooldownWarfares[i];
				CooldowneWarfaresData.Data[i] = new WarfareData.WarfareStateData();
				WarfareStateSave(CooldowneWarfaresData.Data[i], warfare);
			}
		}

		private void WarfareStateSave(WarfareData.WarfareStateData warfareData, WarfareState state)
		{
			// Region names are cast to int for storage and cast back to RegionName in
			// WarfareStateLoad.
			warfareData.Region1Name = (int)state.Region1.Name;
			warfareData.Region2Name = (int)state.Region2.Name;
			warfareData.IsTickingPotential = state.IsTickingPotential;
			warfareData.DaysPotential = state.DaysPotential;
			warfareData.DaysPotentialCurrent = state.DaysPotentialCurrent;
			warfareData.DaysDuration = state.DaysDuration;
		}

		private void WarfareLoad()
		{
			var potCount = PotentialWarfaresData.Count;
			var potential = new List<WarfareState>();
			for (int i = 0; i < potCount; i++)
			{
				potential.Add(WarfareStateLoad(PotentialWarfaresData.Data[i]));
			}

			var activeCount = ActiveWarfaresData.Count;
			var active = new List<WarfareState>();
			for (int i = 0; i < activeCount; i++)
			{
				active.Add(WarfareStateLoad(ActiveWarfaresData.Data[i]));
			}

			var cooldownCount = CooldowneWarfaresData.Count;
			var cooldown = new List<WarfareState>();
			for (int i = 0; i < cooldownCount; i++)
			{
				cooldown.Add(WarfareStateLoad(CooldowneWarfaresData.Data[i]));
			}

			// All three lists are built completely before being handed over in a single call.
			WarfareManager.Instance.LoadWarfareStates(potential, active, cooldown);
		}

		private WarfareState WarfareStateLoad(WarfareData.WarfareStateData warfareData)
		{
			// Regions are looked up by name, so the saved state does not depend on region list
			// order.
			var region1 = WorldMap.Instance.GetRegion((RegionName)warfareData.Region1Name);
			var region2 = WorldMap.Instance.GetRegion((RegionName)warfareData.Region2Name);
			var isTickingPotential = warfareData.IsTickingPotential;
			var daysPotential = warfareData.DaysPotential;
			var daysPotentialCurrent = warfareData.DaysPotentialCurrent;
			var daysDuration = warfareData.DaysDuration;

			return new WarfareState(region1, region2, isTickingPotential, daysPotential, daysPotentialCurrent, daysDuration);
		}

		private void UpgradesSave()
		{
			Upgrades = new UpgradesData();
			Upgrades.RemainingUpgradePoints = AgencyUpgradeManager.Instance.RemainingUpgradePoints;

			Upgrades.SaveGetInfluenceUpgradePointMarksReached = AgencyUpgradeManager.Instance.SaveGetInfluenceUpgradePointMarksReached();

			Upgrades.MaxGlobalInfluence = AgencyUpgradeManager.Instance.MaxGlobalInfluence;

			// Upgrade keys mapped to integer values, read from the upgrade manager.
			var dict = AgencyUpgradeManager.Instance.GetUpgradesForSave();
			Upgrades.UpgradesForSave = new UpgradesData.UpgradesForSaveDict[dict.Count];
			for (int i = 0; i < dict.Count; i++)
			{
				// ElementAt walks the dictionary's enumeration order, and key and value come from
				// the same pair, so each saved entry keeps its own value.
				var upgradeForSave = dict.ElementAt(i);
				Upgrades.UpgradesForSave[i] = new UpgradesData.UpgradesForSaveDict();
				Upgrades.UpgradesForSave[i].Value = upgradeForSave.Value;
				Upgrades.UpgradesForSave[i].Key = upgradeForSave.Key;
			}
		}

		private void UpgradesLoad()
		{
			AgencyUpgradeManager.Instance.RemainingUpgradePoints = Upgrades.RemainingUpgradePoints;

			AgencyUpgradeManager.Instance.LoadSetInfluenceUpgradePointMarksReached(Upgrades.SaveGetInfluenceUpgradePointMarksReached);

			AgencyUpgradeManager.Instance.MaxGlobalInfluence = Upgrades.MaxGlobalInfluence;

			Dictionary<string, int> dictionary = new Dictionary<string, int>();

			for (int i = 0; i < Upgrades.UpgradesForSave.Length; i++)
			{
				// Dictionary.Add throws ArgumentException on a duplicate key; keys saved from a
				// dictionary are unique, so only edited XML could repeat one.
				dictionary.Add(Upgrades.UpgradesForSave[i].Key, Upgrades.UpgradesForSave[i].Value);
			}

			AgencyUpgradeManager.Instance.LoadUpgrades(dictionary);
		}

		private void OperationsSave()
		{
			int count = OperationManager.Instance.Operations.Count;
			OperationsCount = count;
			Operations = new OperationsData[OperationsCount];

			for (int i = 0; i < count; i++)
			{
				Operations[i] = new OperationsData();

				Operation op = OperationManager.Instance.Operations[i];

				Operations[i].NameKey = op.NameKey;
				// The region is stored by its RegionName value and resolved again with GetRegion
				// on load.
				Operations[i].RegionName = (int)op.Region.Name;
				Operations[i].State = (int)op.State;
				// The selected outcome is saved as its position in Outcomes; for example, with
				// outcomes A, B and C and C selected, 2 is stored.
				if (op.SelectedOutcome != null)
				{
					Operations[i].SelectedOutcome = op.Outcomes.IndexOf(op.SelectedOutcome);
				}
				else
				{
					// -1 marks that no outcome was selected and is passed unchanged to
					// LoadSpawnOperation.
					Operations[i].SelectedOutcome = -1;
				}
				Operations[i].CurrentDuration = op.CurrentDuration;
				Operations[i].PlanningDurationActive = op.PlanningDurationActive;
				Operations[i].ExecutionDurationActive = op.ExecutionDurationActive;
				Operations[i].ParametersCount = op.Parameters.Count;
				Operations[i].ParametersIndex = new int[op.Parameters.Count];
				for (int j = 0; j < op.Parameters.Count; j++)
				{
					Operations[i].ParametersIndex[j] = op.Parameters[j].SelectedIndex;
				}
			}
		}

		private void OperationsLoad()
		{
			int count = OperationsCount;
			for (int i = 0; i < count; i++)
			{
				var nameKey = Operations[i].NameKey;
				var region = WorldMap.Instance.GetRegion((RegionName)Operations[i].RegionName);
				var state = (OperationState)Operations[i].State;
				var selectedOutcome = Operations[i].SelectedOutcome;
				var currentDuration = Operations[i].CurrentDuration;
				var planningDurationActive = Operations[i].PlanningDurationActive;
				var executionDurationActive = Operations[i].ExecutionDurationActive;
				var parametersIndexList = Operations[i].ParametersIndex.ToList();
				// The operation is recreated from its name key with the resolved region object,
				// restored state, durations and parameter indices.
				OperationManager.Instance.LoadSpawnOperation(nameKey, currentDuration, region, state, planningDurationActive, executionDurationActive, parametersIndexList, selectedOutcome);
			}
		}

		private void StatisticsSave()
		{
			Statistics = new StatisticsData();

			// Each ToArray call takes a copy, so the snapshot does not change as the statistics
			// keep updating.
			Statistics.OperationStartedCount = GameplayStatistics.Instance.OperationStartedCount.ToArray();
			Statistics.OperationFinishedSuccessfulCount = GameplayStatistics.Instance.OperationFinishedSuccessfulCount.ToArray();
			Statistics.ResourcesGainedCount = GameplayStatistics.Instance.ResourcesGainedCount.ToArray();

			Statistics.WarfareCount = GameplayStatistics.Instance.WarfareCount;
			Statistics.WarfareCurrent = GameplayStatistics.Instance.WarfareCurrent;
			Statistics.WarfareMax = GameplayStatistics.Instance.WarfareMax;

			Statistics.AlliesCount = GameplayStatistics.Instance.AlliesCount;
			Statistics.AlliesCurrent = GameplayStatistics.Instance.AlliesCurrent;
			Statistics.AlliesMax = GameplayStatistics.Instance.AlliesMax;

			Statistics.RebellionCount = GameplayStatistics.Instance.RebellionCount;
			Statistics.RebellionCurrent = GameplayStatistics.Instance.RebellionCurrent;
			Statistics.RebellionMax = GameplayStatistics.Instance.RebellionMax;

			Statistics.AgencyWeaponActivatedCount = GameplayStatistics.Instance.AgencyWeaponActivatedCount.ToArray();
		}

		private void StatisticsLoad()
		{
			// Each saved array becomes a new list on the statistics object.
			GameplayStatistics.Instance.OperationStartedCount = Statistics.OperationStartedCount.ToList();
			GameplayStatistics.Instance.OperationFinishedSuccessfulCount = Statistics.OperationFinishedSuccessfulCount.ToList();
			GameplayStatistics.Instance.ResourcesGainedCount = Statistics.ResourcesGainedCount.ToList();

			GameplayStatistics.Instance.WarfareCount = Statistics.WarfareCount;
			GameplayStatistics.Instance.WarfareCurrent = Statistics.WarfareCurrent;
			GameplayStatistics.Instance.WarfareMax = Statistics.WarfareMax;

			GameplayStatistics.Instance.AlliesCount = Statistics.AlliesCount;
			GameplayStatistics.Instance.AlliesCurrent = Statistics.AlliesCurrent;
			GameplayStatistics.Instance.AlliesMax = Statistics.AlliesMax;

			GameplayStatistics.Instance.RebellionCount = Statistics.RebellionCount;
			GameplayStatistics.Instance.RebellionCurrent = Statistics.RebellionCurrent;
			GameplayStatistics.Instance.RebellionMax = Statistics.RebellionMax;

			GameplayStatistics.Instance.AgencyWeaponActivatedCount = Statistics.AgencyWeaponActivatedCount.ToList();
		}

		private void TutorialSave()
		{
			// Completed tutorial entries are copied out of the Tutorial singleton.
			Tutorials = Tutorial.Instance.GameplayCompletedStepSequences.ToArray();
		}

		private void TutorialLoad()
		{
			// The saved entries are restored into GameLogic's CompletedTutorialPoints as a new
			// list.
			GameLogic.Instance.CompletedTutorialPoints = Tutorials.ToList();
		}

		private void DifficultySave()
		{
			// Only the starting difficulty chosen for the game is stored.
			StartingDifficulty = GameLogic.Instance.StartingDifficulty;

		}

		private void DifficultyLoad()
		{
			GameLogic.Instance.StartingDifficulty = StartingDifficulty;
		}

		private void GameplayStatisticsSave()
		{
			// The two flags are read from GameplayStatistics and restored there by
			// GameplayStatisticsLoad.
			BreakdownStarted = GameplayStatistics.Instance.BreakdownStarted;
			ExposureTriggered = GameplayStatistics.Instance.ExposureTriggered;
		}

		private void GameplayStatisticsLoad()
		{
			GameplayStatistics.Instance.BreakdownStarted = BreakdownStarted;
			GameplayStatistics.Instance.ExposureTriggered = ExposureTriggered;
		}
	}
}
