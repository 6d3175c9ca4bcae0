using System.Collections.Generic;
using Agenda.Agency;
using Agenda.AgencyWeapons;
using Agenda.Ally;
using Agenda.Aspects;
using Agenda.Gameplay;
using Agenda.Operations;
using Agenda.Simulation;
using Agenda.Views.Tutorial;
using Agenda.Warfare;
using Agenda.WorldActivity;
using UnityEngine;

/// <summary>
/// Holds the tuning of every difficulty and hands the chosen one to the gameplay managers.
/// </summary>
public class DifficultySetupInvoker : MonoBehaviour
{
    public static DifficultySetupInvoker Instance;

    /// <summary>
    /// One entry per GameplayDifficulty, in enum order.
    /// </summary>
    public List<DifficultyData> DifficultyDataList = new List<DifficultyData>();

    public DifficultyData CurrentDifficultyData
    {
        get { return DifficultyDataList[(int)GameLogic.Instance.StartingDifficulty]; }
    }

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Runs every manager's SetupDifficulty; when loading, after the save has been applied. The
    /// tutorial comes after the weapons manager, whose rebuilt points it reads. A new game also
    /// gets the starting resources; a loaded game keeps its saved ones.
    /// </summary>
    public void SetupDifficulty(bool isNewGame)
    {
        Simulation.Instance.SetupDifficulty();
        AllyManager.Instance.SetupDifficulty();
        AgencyWeaponsManager.Instance.SetupDifficulty();
        OperationManager.Instance.SetupDifficulty();
        WarfareManager.Instance.SetupDifficulty();
        ResourcePopupManager.Instance.SetupDifficulty();
        Tutorial.Instance.SetupDifficulty();

        DifficultyData data = CurrentDifficultyData;
        Agency.Instance.MaximumActiveOperationsPerRegion = data.MaximumActiveOperationsPerRegion;
        if (isNewGame)
        {
            foreach (AspectType type in AspectHelper.AspectTypes)
            {
                Agency.Instance.SetResource(type, data.InitialResourceAmount);
                Agency.Instance.SetResourceDummy(type, data.InitialResourceAmount);
            }
        }
    }
}
