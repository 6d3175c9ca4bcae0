/*
 * Wires each cheat box button to the matching public method on SimulationTest.Instance when the
 * box starts, so every button relies on a SimulationTest already being in the scene. The box is
 * created by SimulationTest.OpenSimulationTestCheatBox, whose Awake has set Instance by then.
 */
using UnityEngine;
using UnityEngine.UI;
using Agenda.Simulation;

namespace Agenda.Simulation
{
    public class SimulationTestCheatBox : MonoBehaviour 
    {
        public Button RestartGameButton;
        public Button GiveResourcesButton;
        public Button CreatePopupButton;
        public Button AddDaysButton;
        public Button StartWarfareButton;
        public Button EndWarfareButton;
        public Button AddInfluenceButton;
        public Button TakeInfluenceButton;	
        public Button AddExposureButton;
        public Button TakeExposureButton;

        #region Unity
        void Start ()
        {
            // Each handler is bound to the instance that exists at Start; a SimulationTest created
            // later is not picked up.
            this.RestartGameButton.onClick.AddListener(new UnityEngine.Events.UnityAction(SimulationTest.Instance.ReloadScene));
            this.GiveResourcesButton.onClick.AddListener(new UnityEngine.Events.UnityAction(SimulationTest.Instance.GiveResources));
            this.CreatePopupButton.onClick.AddListener(new UnityEngine.Events.UnityAction(SimulationTest.Instance.CreatePopupItem));
            this.AddDaysButton.onClick.AddListener(new UnityEngine.Events.UnityAction(SimulationTest.Instance.AddDays));
            // This button starts the one fixed test warfare; the next ends every active warfare.
            this.StartWarfareButton.onClick.AddListener(new UnityEngine.Events.UnityAction(SimulationTest.Instance.StartWarfare));
            this.EndWarfareButton.onClick.AddListener(new UnityEngine.Events.UnityAction(SimulationTest.Instance.EndAllWarfares));
            this.AddInfluenceButton.onClick.AddListener(new UnityEngine.Events.UnityAction(SimulationTest.Instance.AddInfluence));
            this.TakeInfluenceButton.onClick.AddListener(new UnityEngine.Events.UnityAction(SimulationTest.Instance.RemoveInfluence));
            // These exposure buttons move exposure by ExposureToAdd each press.
            this.AddExposureButton.onClick.AddListener(new UnityEngine.Events.UnityAction(SimulationTest.Instance.AddExposure));
            this.TakeExposureButton.onClick.AddListener(new UnityEngine.Events.UnityAction(SimulationTest.Instance.RemoveExposure));
        }
        #endregion


    }
}
