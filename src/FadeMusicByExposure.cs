/*
 * Picks the music track from the agency's exposure: exposure is matched against ascending
 * thresholds to a source index and handed to FadeAudioSourceMultiple to crossfade. An endgame
 * screen being pushed switches to the endgame source, and music volume changes reapply volumes.
 * Listeners are added in Start and removed in OnDestroy.
 */
using UnityEngine;
using Agenda.Agency;
using System.Collections.Generic;
using Agenda.Sound;
using Agenda.Views;

public class FadeMusicByExposure : MonoBehaviour 
{
    public FadeAudioSourceMultiple FadeAudioSource;

    /// <summary>
    /// Ascending thresholds splitting exposure into bands: below the first, between each pair, and
    /// above the last.
    /// </summary>
    public List<float> UpThresholds = new List<float>()
    {
        .3f, .6f
    };

    public int EndgameAudioSourceIndex = 3;

    [Header("Debug")]
    [Range(0f, 1f)]
    public bool TestOverrideExposure;
    /// <summary>
    /// Exposure value forced every frame while TestOverrideExposure is on.
    /// </summary>
    public float NewValue;

    #region Unity
    void Start ()
    {
        Agenda.Agency.Agency.Instance.OnExposureChanged.AddListener(this.OnExposureChanged);
        // Called once with the current exposure so the right track plays from the start.
        this.OnExposureChanged(0f, Agenda.Agency.Agency.Instance.Exposure);
        // Starting NewValue at the current exposure keeps turning on the override from causing a
        // jump.
        this.NewValue = Agenda.Agency.Agency.Instance.Exposure;

        SoundManager.Instance.OnMusicVolumeChanged.AddListener(this.OnMusicVolumeChanged);

        this.FadeAudioSource.UpdateSourcesVolumeByMusicVolume();

        Interface.Instance.OnPush.AddListener(this.OnPush);
    }

    private void OnPush (InterfaceScreen screen)
    {
        if(screen is EndgameScreenView)
        {
            // A later exposure change still calls ChangeSource with its own index.
            FadeAudioSource.ChangeSource(this.EndgameAudioSourceIndex);
        }
    }

    private void OnMusicVolumeChanged (float oldValue, float newValue)
    {
        this.FadeAudioSource.UpdateSourcesVolumeByMusicVolume();
    }

    void OnDestroy ()
    {
        // Removes all three listeners so none call into a destroyed object.
        SoundManager.Instance.OnMusicVolumeChanged.RemoveListener(this.OnMusicVolumeChanged);
        Agenda.Agency.Agency.Instance.OnExposureChanged.RemoveListener(this.OnExposureChanged);
        Interface.Instance.OnPush.RemoveListener(this.OnPush);
    }

    void Update ()
    {
        if(this.TestOverrideExposure)
        {
            // Overwrites any game change to exposure on every frame while enabled.
            Agenda.Agency.Agency.Instance.Exposure = this.NewValue;
        }
    }
    #endregion

    /// <summary>
    /// With thresholds 0.3 and 0.6: exposure 0.2 gives index 0, 0.45 and 0.6 give 1, and 0.7 gives
    /// 2.
    /// </summary>
    private void OnExposureChanged (float oldValue, float newValue)
    {
        int i = 0;
        bool hasFoundValidRange = false;
        for(int j = 1; j < this.UpThresholds.Count; j++)
        {
            if(newValue >= this.UpThresholds[j - 1] && newValue <= this.UpThresholds[j])
            {
                i = j;
                hasFoundValidRange = true;
                break;
            }
        }

        // Needs at least one threshold; with a single one t, exposure above t gives index 1 and
        // anything else 0.
        if(!hasFoundValidRange && newValue > this.UpThresholds[this.UpThresholds.Count - 1])
        {
            i = this.UpThresholds.Count;
        }

        if(i != this.FadeAudioSource.CurrentSourceIndex)
        {            
            // Only a different index starts a crossfade.
            this.FadeAudioSource.ChangeSource(i);
        }
    }
}
