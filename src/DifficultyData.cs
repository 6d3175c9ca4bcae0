/*
 * Holds the tuning values for one difficulty level; most are multipliers that default to 1.
 * AllyManager reads AllyDurationDays, and AgencyWeaponsManager turns each InfluencePoints entry
 * into one weapon threshold and reads WeaponCooldownFactor.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[Serializable]
public class DifficultyData
{
    // Allys
    public int AllyDurationDays;

    // agency Weapon
    public List<float> InfluencePoints = new List<float>();
    public float WeaponCooldownFactor = 1;

    // AgencyOperation
    public float OperationCostFactor = 1;
    public float OperationExecutionTimeFactor = 1;
    public float OperationSuccessChanceFactor = 1;
    public float OperationExposureGainFactor = 1;

    // resource unit
    public float ResourceProductionScaleFactor = 1;

    // region logic
    public float ExposureMediaAwarenessFactor = 1;
    public float BreakdownEnterThreshold = 0.01f;
    public float BreakdownExitThreshold = 0.1f;
    public float WarfareEntryPowerDifferenceFactor = 1;
    public int MaximumActiveOperationsPerRegion = 3;

    // region popups
    public float PopupSpawnChanceFactor = 1;
    public float PopupResourceRangeFactor = 1;
    public float InfluenceWinLimit = 0.85f;
    public float RegionModifierResourceGainFactor = 1;
    public float ExposureGainPerDayFactor = 1;
    public float InitialResourceAmount = 30;
}
