/*
 * Debug and cheat controls for the simulation. When UseTestInputKeys is set, Update maps keys to
 * actions such as granting branches, skipping days, tagging regions, toggling warfare and
 * reloading the scene. The public methods are also called by SimulationTestCheatBox's buttons
 * through the static Instance, and OpenSimulationTestCheatBox creates that box on the interface
 * stack.
 */
using UnityEngine;
using Agenda.Agency;
using Agenda.Regions;
using Agenda.Aspects;
using Agenda.MapOverlay;
using Agenda.WorldActivity;
using Agenda.Map;
using Agenda.Timing;
using Agenda.Warfare;
using Agenda.Agency.Upgrades;
using Agenda.Views;
using UnityEngine.UI;

namespace Agenda.Simulation
{
    public class SimulationTest : MonoBehaviour 
    {
        /// <summary>
        /// Set in Awake and read by SimulationTestCheatBox to wire its buttons.
        /// </summary>
        public static SimulationTest Instance;

        public bool UseTestInputKeys;

        [Header("Test prefabs")]
        public GameObject SimulationTestCheatBox;

        [Header("Region Control")]
        public KeyCode GetBranchInAllRegions = KeyCode.U;
        
        [Header("Time Forwarding")]
        public float DaysToAdd = 30;
        public KeyCode DaysToAddKey = KeyCode.Space;

        [Header("Custom cheats")]
        public float InfluenceToAdd = .1f;
        public float ExposureToAdd = .1f;
        public int AddResourceAmount = 100;

        #region Unity
        void Awake ()
        {
            Instance = this;
        }

        void Start ()
        {
            // Logs every change of upgrade points with the old and new values.
            AgencyUpgradeManager.Instance.OnUpgradePointsChanged.AddListener((o, n) => 
                { 
                    Debug.Log("Upgrade points changed from " + o + " to " + n); 
                 }
            );
        }

        void Update () 
        {
            // With the flag off, no key below has any effect; the public methods still work.
            if(!this.UseTestInputKeys)
            {
                return;
            }

            if(Input.GetKeyDown(KeyCode.Z))
            {
                RegionTagManager.Instance.AddTagToRegion("rebellion", WorldMap.Instance.SelectedRegion);
            }

            // H tags only when a region is selected.
            if(Input.GetKeyDown(KeyCode.H) && WorldMap.Instance.SelectedRegion != null)
            {
                RegionTagManager.Instance.AddTagToRegion("warfare", WorldMap.Instance.SelectedRegion);
            }

            // Giving every region a branch makes DayTick and MonthTick treat them all as producing
            // regions.
            if(Input.GetKeyDown(this.GetBranchInAllRegions))
            {
                foreach(Region region in WorldMap.Instance.Regions)
                {
                    region.Branch = true;
                }
            }
            
            if(Input.GetKeyDown(this.DaysToAddKey))
            {
                // Skips DaysToAdd days through the time manager.
                this.AddDays();
            }

            // Switch overlay type
            if(Input.GetKeyDown(KeyCode.Return))
            {
                // Return cycles the map overlay.
                MapOverlayManager.Instance.ChangeOverlay();
            }
            
            // Create pop up item in information stack
            if(Input.GetKeyDown(KeyCode.B))
            {
                this.CreatePopupItem();
            }

            if(Input.GetKeyDown(KeyCode.X))
            {
                // X toggles the screen block to the opposite of its current state.
                Interface.Instance.SetScreenBlock(!Interface.Instance.IsScreenBlockActive);
            }

            if(Input.GetKeyDown(KeyCode.C))
            {
                Interface.Instance.ClearStack();
            }

            if(Input.GetKeyDown(KeyCode.V))
            {
                Interface.Instance.ClearStack(false);
            }

            if(Input.GetKeyDown(KeyCode.R))
            {
                // R restarts the game by reloading the current scene.
                this.ReloadScene();
            }

            if(Input.GetKeyDown(KeyCode.W))
            {
                foreach(Region region in WorldMap.Instance.Regions)
                {
                    foreach(Aspect aspect in region.Aspects)
                    {
                        // W sets every aspect's influence to 1; with the default media threshold
                        // of 1, branch regions then stop gaining exposure from media.
                        aspect.Data.SetInfluence(1f);
                    }
                }
            }


            if(Input.GetKeyDown(KeyCode.T))
            {
                // T alone starts the test warfare; Shift+T ends all active warfares.
                if(!Input.GetKey(KeyCode.LeftShift))
                {
                    this.StartWarfare();
                }
                else
                {
                    this.EndAllWarfares();
                }
            }
        }
        #endregion

        #region Methods
        public void AddDays ()
        {
            // Forwards the float DaysToAdd to the time manager.
            TimeManager.Instance.AddDays(this.DaysToAdd);
        }   

        public void CreatePopupItem ()
        {
            ResourcePopupManager.Instance.CreatePopupItem();
        }
        
        /// <summary>
        /// Reloads the scene by the name of the level currently loaded, so every scene object
        /// starts over.
        /// </summary>
        public void ReloadScene ()
        {
            Application.LoadLevel(Application.loadedLevelName);
        }

        public void AddExposure ()
        {
            // Adds ExposureToAdd to the agency's exposure directly, bypassing upgrade multipliers.
            Agency.Agency.Instance.Exposure += this.ExposureToAdd;
        }

        public void RemoveExposure ()
        {
            Agency.Agency.Instance.Exposure -= this.ExposureToAdd;
        }

        public void AddInfluence ()
        {
            // Adds InfluenceToAdd to every aspect of every region, branch or not.
            foreach(Region region in WorldMap.Instance.Regions)
            {
                foreach(Aspect aspect in region.Aspects)
                {
                    aspect.Data.SetInfluence(aspect.Data.Influence + this.InfluenceToAdd);
                }
            }
        }

        public void RemoveInfluence ()
        {
            foreach(Region region in WorldMap.Instance.Regions)
            {
                foreach(Aspect aspect in region.Aspects)
                {
                    // Mirror of AddInfluence, subtracting the same amount from every aspect.
                    aspect.Data.SetInfluence(aspect.Data.Influence - this.InfluenceToAdd);
                }
            }
        }

        public void StartWarfare ()
        {
            // Starts the Eastern Europe versus Russia warfare only if that pair is not already
            // active, so repeated presses do not stack.
            if(!WarfareManager.Instance.ListContainsWarfareState(WarfareManager.Instance.ActiveWarfares, WorldMap.Instance.GetRegion(RegionName.EasternEurope), WorldMap.Instance.GetRegion(RegionName.Russia)))
            {
                WarfareManager.Instance.StartWarfare(new WarfareState(WorldMap.Instance.GetRegion(RegionName.EasternEurope), WorldMap.Instance.GetRegion(RegionName.Russia)));
            }
        }

        public void EndAllWarfares ()
        {
            // Walking backwards keeps indices valid if EndWarfare removes the entry from
            // ActiveWarfares.
            for (int i = WarfareManager.Instance.ActiveWarfares.Count - 1; i >= 0; i--)
            {
                var warfare = WarfareManager.Instance.ActiveWarfares[i];
                WarfareManager.Instance.EndWarfare(warfare);
            }
        }



        public void OpenSimulationTestCheatBox ()
        {
            var instance = GameObject.Instantiate(this.SimulationTestCheatBox);
            // Instantiate appends "(Clone)" to the name, so the prefab's name is restored.
            instance.name = this.SimulationTestCheatBox.name;
            // Passing false keeps the prefab's local UI layout instead of preserving its world
            // position.
            instance.transform.SetParent(Interface.Instance.transform, false);
            
            var messageBox = instance.GetComponent<MessageBox>();

            messageBox.Header.text = "Secret Agency Committee";
            messageBox.Text.text = "Those with power can cheat on Death himself.";

            // Pushing it onto the interface stack is what shows it.
            Interface.Instance.Push(messageBox);
        }

        public void GiveResources ()
        {
            // Uses every value of the AspectType enum, giving AddResourceAmount of each resource.
            foreach(AspectType type in System.Enum.GetValues(typeof(AspectType)))
            {
                Agency.Agency.Instance.AddResource(type, this.AddResourceAmount);
            }
        }
        #endregion
    }
}
