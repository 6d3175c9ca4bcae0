/*
 * Maps game events to sounds. Start subscribes to events of the time, popup, upgrade, ally,
 * rebellion, warfare, operation and interface managers, and routes each one to a clip played
 * through SoundManager. Short effects go through PlaySoundEffect and play at once, while
 * announcement clips go through AddIntoPlayingQueue so they play one after another. Awake
 * publishes the static Instance, and Start reads each manager's Instance, so those managers must
 * exist by then. Some handlers throttle by real time or by a playing flag so that bursts of events
 * do not stack the same sound.
 */
using Agenda.Sound;
using Agenda.Views;
using Agenda.WorldActivity;
using UnityEngine;
using UnityEngine.UI;

namespace Agenda.Sound
{
    public class SoundBridge : MonoBehaviour
    {
        #region Fields
        /// <summary>
        /// Assigned in Awake, so a later SoundBridge replaces the reference held by an earlier one.
        /// </summary>
        public static SoundBridge Instance;
        /// <summary>
        /// Cached from SoundManager.Instance in Start. TryPlayingSoundEffect and
        /// PlayMessageBoxSound test it for null; the other Play methods call it directly.
        /// </summary>
        [HideInInspector]
        public SoundManager SoundManagerInstance;

        public AudioClip EffectTutorialStepCompleted;
        public AudioClip Welcome;

        [Header("Time Scale Change")]
        public AudioClip TimePaused;
        public AudioClip TimeNormal;
        public AudioClip TimeFast;

        [Header("End game")]
        public AudioClip AgendaSuccessful;
        public AudioClip AgendaFailed;

        [Header("Gameplay")]
        public AudioClip AllOperationsResolved;
        public AudioClip AllyGained;
        public AudioClip AllyLost;
        public AudioClip ExposureThresholdBreached;
        public AudioClip InfluenceThresholdBreached;
        public AudioClip OperationSuccessful;
        public AudioClip OperationFailed;
        public AudioClip UpgradePointReceived;
        public AudioClip WarfareStarted;
        /// <summary>
        /// Played at once alongside the queued WarfareStarted clip.
        /// </summary>
        public AudioClip WarfareStartedSFX;
        public AudioClip WarfareEnded;

        /// <summary>
        /// Realtime seconds of the last accepted warfare start. PlayWarfareStarted ignores starts
        /// that come within WarfareStarted.length of it.
        /// </summary>
        public float WarfareLastTime;
        /// <summary>
        /// Realtime seconds of the last accepted warfare end, checked in the same way by
        /// PlayWarfareEnded.
        /// </summary>
        public float WarfareEndedLastTime;
        public AudioClip AgencyWeaponAcquired;
        public AudioClip NewBranch;
        public AudioClip OperationStart;
        public AudioClip OperationEnd;
        public AudioClip OperationUnableStart;
        public AudioClip OperationDismissSucess;
        public AudioClip OperationDismissFail;
        public AudioClip ExposureThresholdSFX;
        public AudioClip InfluenceThresholdSFX;
        public AudioClip RegionViewOpen;
        public AudioClip RegionViewClose;
        public AudioClip OperationEnabledMouseOver;
        public AudioClip OperationDisabledMouseOver;
        public AudioClip InfluenceTrendRise;
        public AudioClip PowerTrendRise;
        public AudioClip PowerTrendFall;

        [Header("Legacy")]
        public AudioClip ClipResourcePopupAppear;
        public AudioClip ClipResourcePopupCollect;
        public AudioClip ClipSkillUpgraded;
        public AudioClip ClipNotificationStack;
        /// <summary>
        /// Realtime seconds when ClipNotificationStack last played. PlayNotificationStack uses it
        /// to throttle that clip.
        /// </summary>
        public float LastNotificationTime;
        public AudioClip ClipAllyStart;
        public AudioClip ClipMessageBoxBreakdown;
        public AudioClip ClipAgencyWeaponActivated;
        public AudioClip ClipNotificationReport;

        /// <summary>
        /// Set when the first RegionViewScreen push is seen, so that screen's listeners are added a
        /// single time however often it is pushed again.
        /// </summary>
        bool _didSubscribeToRegionView;
        /// <summary>
        /// True from the start of a trend clip until TrendSFXEnd runs. While it is set,
        /// OnOperationResolved returns at once.
        /// </summary>
        bool trendSFXPlaying = false;
        #endregion

        void Awake()
        {
            Instance = this;
        }

        private void Start()
        {
            // Without SoundManager nothing here can play, so the component turns itself off and
            // returns before adding any of the listeners below.
            if (SoundManager.Instance == null)
            {
                Debug.LogWarning("Scene does not contain SoundManager");
                enabled = false;
                return;
            }

            SoundManagerInstance = SoundManager.Instance;

            Agenda.Timing.TimeManager.Instance.OnTimeScaleChange.AddListener(OnTimeScaleChange);
            ResourcePopupManager.Instance.OnResourcePopupShown.AddListener(PlayResourcePopupAppear);
            ResourcePopupManager.Instance.OnResourcePopupCollected.AddListener(PlayResourcePopupCollect);
            Agenda.Agency.Upgrades.AgencyUpgradeManager.Instance.OnUpgradeIncreasedLevel.AddListener(delegate (Agenda.Agency.Upgrades.AgencyUpgrade t)
            {
                PlaySkillUpgraded();
            });
            Agenda.Views.WorldView.WorldViewInformationStack.Instance.OnInformationStackItemAdded.AddListener(delegate (Agenda.Views.WorldView.InformationStackItem t)
            {
                PlayNotificationStack(t);
            });

            // Every screen push plays the stack-push sound. A pushed MessageBox also gets its OK
            // button wired to the button-click sound.
            Interface.Instance.OnPush.AddListener(delegate (InterfaceScreen t)
            {
                if (t is Agenda.Views.MessageBox)
                {
                    Agenda.Views.MessageBox screen = t as Agenda.Views.MessageBox;

                    screen.OkButton.onClick.AddListener(SoundManagerInstance.PlayMessageBoxButton);
                }

                SoundManagerInstance.PlayInterfaceStackPush();
            });

            // OnRegionAllyStart gets a second listener further down, so gaining an ally plays
            // ClipAllyStart at once and also queues AllyGained.
            Agenda.Ally.AllyManager.Instance.OnRegionAllyStart.AddListener(delegate (Agenda.Regions.Region r)
            {
                PlayAllyStartSound();
            });

            Agenda.Simulation.Simulation.Instance.Breakdown.OnBreakdownStarted.AddListener(delegate (Agenda.Regions.Region r)
            {
                PlayMessageBoxBreakdown();
            });

            Agenda.AgencyWeapons.AgencyWeaponsManager.Instance.OnAgencyWeaponActivated.AddListener(delegate (Agenda.AgencyWeapons.AgencyWeapon t)
            {
                PlayAgencyWeaponActivated();
            });

            Agenda.Operations.OperationManager.Instance.OnAllOperationsResolved.AddListener(PlayAllOperationsResolved);

            Agenda.Ally.AllyManager.Instance.OnRegionAllyStart.AddListener(delegate (Agenda.Regions.Region t)
            {
                PlayAllyGained();
            });

            Agenda.Ally.AllyManager.Instance.OnRegionAllyStop.AddListener(delegate (Agenda.Regions.Region t)
            {
                PlayAllyLost();
            });

            Agenda.Rebellion.RebellionManager.Instance.OnRebellionPointReached.AddListener(delegate (Agenda.Rebellion.RebellionPoint t)
            {
                PlayExpThreshold();
            });

            Agenda.AgencyWeapons.AgencyWeaponsManager.Instance.OnAgencyWeaponPointReached.AddListener(delegate (Agenda.AgencyWeapons.AgencyWeaponPoint t)
            {
                PlayInfThreshold();
            });

            // Plays only when newPoints is greater than oldPoints. An equal or lower newPoints
            // plays nothing.
            Agenda.Agency.Upgrades.AgencyUpgradeManager.Instance.OnUpgradePointsChanged.AddListener(delegate (int oldPoints, int newPoints)
            {
                if (newPoints > oldPoints)
                {
                    PlayUpgradePointReceived();
                }
            });

            Agenda.Warfare.WarfareManager.Instance.OnWarfareStarted.AddListener(delegate (Agenda.Warfare.WarfareState t)
            {
                PlayWarfareStarted();
            });

            Agenda.Warfare.WarfareManager.Instance.OnWarfareEnded.AddListener(delegate (Agenda.Warfare.WarfareState t)
            {
                PlayWarfareEnded();
            });

            // The clip is queued when an AgencyWeaponsMessageBox is popped, not when it is pushed.
            Agenda.Views.Interface.Instance.OnPop.AddListener(delegate (Agenda.Views.InterfaceScreen t)
            {
                if (t is Agenda.Views.AgencyWeaponsMessageBox)
                {
                    PlayAgencyWeaponAcquired();
                }
            });

            Agenda.Operations.OperationManager.Instance.OnOperationCompleted.AddListener(OnOperationEnd);

            // Only the first RegionViewScreen pushed is wired. Later pushes of any
            // RegionViewScreen add nothing, because the flag stays set.
            Agenda.Views.Interface.Instance.OnPush.AddListener(delegate (Agenda.Views.InterfaceScreen t)
            {
                if (
                 !_didSubscribeToRegionView &&
                 t is Agenda.Views.RegionView.RegionViewScreen)
                {
                    _didSubscribeToRegionView = true;
                    Agenda.Views.RegionView.RegionViewScreen screen = t as Agenda.Views.RegionView.RegionViewScreen;

                    // Opening the view adds the OnOperationResolved listener and closing removes
                    // it, so trend sounds play only while the region view is open.
                    screen.OnOpen.AddListener(OnRegionViewOpen);
                    screen.OnClose.AddListener(OnRegionViewClose);

                    // The operation start sound is tied to the setup screen's start button,
                    // reached through the region view's nested screens.
                    screen.OperationSelectScreen.OperationSetupScreen.StartOperationButton.onClick.AddListener(PlayStartOperation);
                    screen.OnOpen.AddListener(PlayRegionViewOpen);
                    screen.OnClose.AddListener(PlayRegionViewClose);
                }
            });
        }

        #region Untagged Methods
        private void OnRegionViewOpen(InterfaceScreen screen)
        {
            Agenda.Operations.OperationManager.Instance.OnOperationResolved.AddListener(OnOperationResolved);
        }

        private void OnRegionViewClose(InterfaceScreen screen)
        {
            Agenda.Operations.OperationManager.Instance.OnOperationResolved.RemoveListener(OnOperationResolved);
        }

        public void OnOperationEnd(Agenda.Operations.Operation operation)
        {
            // A successful operation with the branch-opening name key plays NewBranch. Any other
            // completion, including a failed branch opening, plays OperationEnd.
            if (operation.NameKey == "operations.open_branch.name" && operation.SelectedOutcome.IsSuccess == true)
            {
                SoundManagerInstance.PlaySoundEffect(NewBranch);
            }
            else
            {
                SoundManagerInstance.PlaySoundEffect(OperationEnd);
            }
        }

        /// <summary>
        /// Estimates the expected power and influence change of the resolved operation and plays
        /// matching trend sounds. The isSuccess argument is not read.
        /// </summary>
        public void OnOperationResolved(Agenda.Operations.Operation operation, bool isSuccess)
        {
            // While a trend clip is still running, further resolutions are ignored, so their trend
            // sounds never overlap.
            if (trendSFXPlaying)
            {
                return;
            }
            float infChange = 0f;
            float powerChange = 0f;

            int infOcurrences = 0;
            int powOcurrences = 0;

            Debug.LogError("On Operation Resolved");
            for (int i = 0; i < operation.Outcomes.Count; i++)
            {
                Agenda.Operations.OperationOutcome outcome = operation.Outcomes[i];

                // Outcomes flagged as not used in change calculation add nothing and count for
                // nothing.
                if (outcome.IsUsedInChangeCalculation == false)
                {
                    continue;
                }

                float chance = outcome.Chance;

                for (int m = 0; m < outcome.Modifiers.Count; m++)
                {
                    Agenda.Aspects.AspectModifier mod = outcome.Modifiers[m];

                    // Power and PowerTrend modifiers both feed powerChange. Each one adds chance
                    // times its TotalChangeRange.Average, and modifiers of other types are
                    // ignored.
                    if (mod.Data == Agenda.Aspects.AspectDataType.Power || mod.Data == Agenda.Aspects.AspectDataType.PowerTrend)
                    {
                        powerChange += (chance * mod.TotalChangeRange.Average);
                        powOcurrences++;
                    }
                    else if (mod.Data == Agenda.Aspects.AspectDataType.Influence)
                    {
                        infChange += (chance * mod.TotalChangeRange.Average);
                        infOcurrences++;
                    }
                }
            }

            // Each sum is divided by its own modifier count. Example: Power modifiers of +10 at
            // chance 0.6 and -5 at chance 0.4 give (6 - 2) / 2 = 2, which plays the rising clip.
            if (powOcurrences != 0)
            {
                powerChange /= powOcurrences;
            }
            if (infOcurrences != 0)
            {
                infChange /= infOcurrences;
            }

            // Influence can only play a rising sound. A zero or negative estimate plays nothing
            // for influence.
            if (infChange > 0f)
            {
                PlayInfuenceRaising();
            }

            // Power always plays one of two clips. Anything not above zero, including an operation
            // with no power modifiers, plays the falling clip. When both the influence and power
            // clips play, two TrendSFXEnd calls are scheduled, and the first to fire clears the
            // flag.
            if (powerChange > 0f)
            {
                PlayPowerRaising();
            }
            else
            {
                PlayPowerFalling();
            }
        }

        /// <summary>
        /// Invoke delays TrendSFXEnd by the clip length in seconds, measured in Unity's scaled
        /// time.
        /// </summary>
        public void PlayPowerRaising()
        {
            trendSFXPlaying = true;
            SoundManagerInstance.PlaySoundEffect(PowerTrendRise);
            Invoke("TrendSFXEnd", PowerTrendRise.length);
        }
        public void PlayPowerFalling()
        {
            trendSFXPlaying = true;
            SoundManagerInstance.PlaySoundEffect(PowerTrendFall);
            Invoke("TrendSFXEnd", PowerTrendFall.length);
        }
        public void PlayInfuenceRaising()
        {
            trendSFXPlaying = true;
            SoundManagerInstance.PlaySoundEffect(InfluenceTrendRise);
            Invoke("TrendSFXEnd", InfluenceTrendRise.length);
        }
        /// <summary>
        /// Reached only through Invoke by its string name, so renaming it would stop the flag from
        /// clearing.
        /// </summary>
        void TrendSFXEnd()
        {
            trendSFXPlaying = false;
        }
        public void PlayRegionViewOpen(InterfaceScreen screen)
        {
            SoundManagerInstance.PlaySoundEffect(RegionViewOpen);
        }

        public void PlayRegionViewClose(InterfaceScreen screen)
        {
            SoundManagerInstance.PlaySoundEffect(RegionViewClose);
        }

        public void PlayStartOperation()
        {
            SoundManagerInstance.PlaySoundEffect(OperationStart);
        }

        public void PlayDismissSuccess()
        {
            SoundManagerInstance.PlaySoundEffect(OperationDismissSucess);
        }

        public void PlayDismissFail()
        {
            SoundManagerInstance.PlaySoundEffect(OperationDismissFail);
        }

        public void PlayOperationUnableToStart()
        {
            SoundManagerInstance.PlaySoundEffect(OperationUnableStart);
        }

        public void PlayOperationEnabledMouseOver()
        {
            SoundManagerInstance.PlaySoundEffect(OperationEnabledMouseOver);
        }

        public void PlayOperationDisabledMouseOver()
        {
            SoundManagerInstance.PlaySoundEffect(OperationDisabledMouseOver);
        }
        //------------------ legacy sounds --------------------
        public void OnTimeScaleChange(Agenda.Timing.TimeScale scale)
        {
            // Reads SoundManager.Instance rather than the cached field. Time scales other than
            // these three play nothing.
            if (scale == Agenda.Timing.TimeScale.Paused)
            {
                SoundManager.Instance.PlaySoundEffect(TimePaused);
            }
            else if (scale == Agenda.Timing.TimeScale.Normal)
            {
                SoundManager.Instance.PlaySoundEffect(TimeNormal);
            }
            else if (scale == Agenda.Timing.TimeScale.Fast)
            {
                SoundManager.Instance.PlaySoundEffect(TimeFast);
            }
        }

        public void PlayAllyStartSound()
        {
            SoundManagerInstance.PlaySoundEffect(ClipAllyStart);
        }

        public void PlayResourcePopupAppear()
        {
            SoundManagerInstance.PlaySoundEffect(ClipResourcePopupAppear);
        }

        public void PlayResourcePopupCollect()
        {
            SoundManagerInstance.PlaySoundEffect(ClipResourcePopupCollect);
        }

        public void PlaySkillUpgraded()
        {
            SoundManagerInstance.PlaySoundEffect(ClipSkillUpgraded);
        }

        public void PlayNotificationStack(Agenda.Views.WorldView.InformationStackItem item)
        {
            // The monthly production item always plays the report clip, with no throttle.
            if (item.Key == "information_stack_monthly_resource_production")
            {
                SoundManagerInstance.PlaySoundEffect(ClipNotificationReport);

                return;
            }

            // Any other item plays only when more than that clip's length in real seconds has
            // passed. Example: with a 0.8 s clip, items at 10.0 s and 10.5 s play once, and one at
            // 10.9 s plays again.
            if (Time.realtimeSinceStartup - LastNotificationTime > this.ClipNotificationStack.length)
            {
                SoundManagerInstance.PlaySoundEffect(ClipNotificationStack);
                LastNotificationTime = Time.realtimeSinceStartup;
            }
        }

        public void PlayMessageBoxBreakdown()
        {
            SoundManagerInstance.PlaySoundEffect(ClipMessageBoxBreakdown);
        }

        public void PlayAgencyWeaponActivated()
        {
            SoundManagerInstance.PlaySoundEffect(ClipAgencyWeaponActivated);
        }
        #endregion

        #region Tagged Methods
        /// <summary>
        /// Checks the cached SoundManager and only logs when it is missing. The default volumeScale
        /// of 1 is passed through as full volume.
        /// </summary>
        public void TryPlayingSoundEffect(AudioClip clip, float volumeScale = 1)
    	{
            if (SoundManagerInstance != null)
    		{
                SoundManagerInstance.PlaySoundEffect(clip, volumeScale);
    		}
    		else
    		{
    			Debug.LogWarning("Scene does not contain SoundManager");
    		}
    	}

    	/// <summary>
    	/// Uses the same null guard as TryPlayingSoundEffect before playing the message box open
    	/// sound.
    	/// </summary>
    	public void PlayMessageBoxSound()
    	{
    		if(SoundManagerInstance != null)
    		{
    			SoundManagerInstance.PlayMessageBoxOpen();
    		}
    		else
    		{
    			Debug.LogWarning("Scene does not contain SoundManager");
    		}
    	}

    	public void PlayTutorialStepCompletedEffect()
    	{
            SoundManagerInstance.PlaySoundEffect(EffectTutorialStepCompleted);
    	}

    	/// <summary>
    	/// This method and the queued ones after it call AddIntoPlayingQueue, so each clip waits
    	/// behind any clip already queued, and a clip already waiting is not added twice.
    	/// </summary>
    	public void PlayAgendaSuccessful()
    	{
            SoundManagerInstance.AddIntoPlayingQueue(AgendaSuccessful);
    	}

    	public void PlayAgendaFailed()
    	{
            SoundManagerInstance.AddIntoPlayingQueue(AgendaFailed);
    	}

    	public void PlayAllOperationsResolved()
    	{
            SoundManagerInstance.AddIntoPlayingQueue(AllOperationsResolved);
    	}

    	public void PlayAllyGained()
    	{
            SoundManagerInstance.AddIntoPlayingQueue(AllyGained);
    	}

    	public void PlayAllyLost()
    	{
            SoundManagerInstance.AddIntoPlayingQueue(AllyLost);
    	}

    	/// <summary>
    	/// Queues the announcement and plays the effect at once. The queued clip also starts
    	/// immediately when the queue is idle.
    	/// </summary>
    	public void PlayInfThreshold()
        {
            SoundManagerInstance.AddIntoPlayingQueue(InfluenceThresholdBreached);
            SoundManagerInstance.PlaySoundEffect(InfluenceThresholdSFX);
        }

    	/// <summary>
    	/// Same pairing as PlayInfThreshold, using the exposure clips.
    	/// </summary>
    	public void PlayExpThreshold()
        {
            SoundManagerInstance.AddIntoPlayingQueue(ExposureThresholdBreached);
            SoundManagerInstance.PlaySoundEffect(ExposureThresholdSFX);
        }

    	public void PlayOperationSuccessful()
    	{
            SoundManagerInstance.AddIntoPlayingQueue(OperationSuccessful);
    	}

    	public void PlayOperationFailed()
    	{
            SoundManagerInstance.AddIntoPlayingQueue(OperationFailed);
    	}

    	public void PlayUpgradePointReceived()
    	{
            SoundManagerInstance.AddIntoPlayingQueue(UpgradePointReceived);
    	}

    	/// <summary>
    	/// Ignores a start that comes within WarfareStarted.length real seconds of the last
    	/// accepted start. Example: with a 3 s clip, starts at 100 s and 102 s give one sound, and
    	/// a start at 103.5 s plays again.
    	/// </summary>
    	public void PlayWarfareStarted()
    	{
    		if(Time.realtimeSinceStartup - WarfareLastTime > this.WarfareStarted.length)
    		{
                SoundManagerInstance.AddIntoPlayingQueue(WarfareStarted);
                SoundManagerInstance.PlaySoundEffect(WarfareStartedSFX);
                WarfareLastTime = Time.realtimeSinceStartup;
    		}
    	}

    	/// <summary>
    	/// Throttled like PlayWarfareStarted, but against its own last-end time, still using the
    	/// length of the WarfareStarted clip. A blocked end logs a warning instead of playing.
    	/// </summary>
    	public void PlayWarfareEnded()
    	{
    		// to avoid pausing during false ends
    		if(Time.realtimeSinceStartup - WarfareEndedLastTime > this.WarfareStarted.length)
    		{
                SoundManagerInstance.AddIntoPlayingQueue(WarfareEnded);
    			WarfareEndedLastTime = Time.realtimeSinceStartup;
    		}
    		else
    		{
    			Debug.LogWarning("Warfare VO not played because timeout from the start was not reached.");
    		}
    	}

    	public void PlayAgencyWeaponAcquired()
    	{
            SoundManagerInstance.AddIntoPlayingQueue(AgencyWeaponAcquired);
    	}

    	public void PlayWelcome()
    	{
            SoundManagerInstance.AddIntoPlayingQueue(Welcome);
    	}
    	#endregion
    }
}
