/*
 * Crossfades music between several AudioSources so that only the current one plays at the music
 * volume and the rest are silent. ChangeSource records the previous and new index and starts one
 * fade coroutine; a change made while fading only moves the indices, and the running coroutine
 * fades toward the new pair over its remaining time. FadeAllSources fades every source to silence,
 * and the music volume is reapplied whenever UpdateSourcesVolumeByMusicVolume is called.
 */
using UnityEngine;
using System.Collections;
using Agenda.Sound;

public class FadeAudioSourceMultiple : MonoBehaviour
{
	public AudioSource [] Sources;

	/// <summary>
	/// Indices into Sources; they are not range-checked before use.
	/// </summary>
	public int CurrentSourceIndex;
	public int LastSourceIndex;
    
	/// <summary>
	/// True while FadeCoroutine runs, so ChangeSource starts no second one.
	/// </summary>
	public bool IsFading;

	public float FadeoutTime = 1f;

    void Start ()
    {
        this.UpdateSourcesVolumeByMusicVolume();
    }

    public void UpdateSourcesVolumeByMusicVolume ()
    {
        // An empty or broken array is refilled from child AudioSources.
        if (this.Sources == null || this.Sources.Length == 0 || this.Sources[0] == null)
        {
            // Reacquire components
            this.Sources = this.GetComponentsInChildren<AudioSource>();
            Debug.LogError("Reacquire components");
        }
        
        for(int i = 0; i < this.Sources.Length; i++)
        {
            // Only the current source gets the music volume; every other source is set to 0.
            this.Sources[i].volume =  i == this.CurrentSourceIndex ? SoundManager.Instance.MusicVolume : 0;
        }
    }

	public void ChangeSource (int index) 
    {       
        if(index != this.CurrentSourceIndex)
        {
            this.LastSourceIndex = this.CurrentSourceIndex;
            this.CurrentSourceIndex = index;

            // If a fade is already running it keeps its elapsed time, so a mid-fade change
            // finishes in what is left of FadeoutTime.
            if(!this.IsFading)
            {
                this.IsFading = true;
                StartCoroutine("FadeCoroutine");
            }
        }
	}
    
    private IEnumerator FadeCoroutine ()
    {
        float t = 0f;

        // With FadeoutTime 0 or less the loop is skipped and the final volumes are set at once.
        while(t < FadeoutTime) 
        {
            // Fraction of the fade done: with FadeoutTime 1 and t 0.25, the old source plays at
            // 75% and the new one at 25% of the music volume.
            float volume = t / FadeoutTime;

            // A source dropped from the pair by a change during this fade fades out along with it.
            for(int i = 0; i < this.Sources.Length; i++)
            {
                this.Sources[i].volume = Mathf.Min(this.Sources[i].volume, SoundManager.Instance.MusicVolume * (1 - volume));
            }
            this.Sources[this.LastSourceIndex].volume = SoundManager.Instance.MusicVolume * (1 - volume);
            this.Sources[this.CurrentSourceIndex].volume = SoundManager.Instance.MusicVolume * volume;

            t += Time.deltaTime;

            yield return null;
        }
         
        this.Sources[this.LastSourceIndex].volume = 0;
        this.Sources[this.CurrentSourceIndex].volume = SoundManager.Instance.MusicVolume;

        yield return null;

        // Cleared one frame after the final volumes are set, which are set once more for every
        // source: a source dropped from the pair ends silent, and a change in that frame is heard.
        this.UpdateSourcesVolumeByMusicVolume();
        this.IsFading = false;
    }

	public void FadeAllSources () 
    {
        // Does not set IsFading, so it can run alongside a crossfade.
        StartCoroutine("FadeAllCoroutine");
	}

    private IEnumerator FadeAllCoroutine ()
    {
        float t = 0f;
        
        while(t < FadeoutTime) 
        {
            float volume = t / FadeoutTime;

            for(int i = 0; i < this.Sources.Length; i++)
            {
                // Min only lowers volumes, so a source already quieter is never raised back.
                this.Sources[i].volume = Mathf.Min(this.Sources[i].volume, SoundManager.Instance.MusicVolume * (1 - volume));
            }
            
            t += Time.deltaTime;
            
            yield return null;
        }
        
        for(int i = 0; i < this.Sources.Length; i++)
        {
            this.Sources[i].volume = 0;
        }
        
        yield return null;
    }

    void OnDestroy ()
    {
        // Stops any running fade when the object is destroyed.
        StopAllCoroutines();
    }
}
