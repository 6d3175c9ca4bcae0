/*
 * Plays its clip through the shared SoundManager when Play is called, logging a warning instead if
 * the scene has none.
 */
using UnityEngine;

namespace Agenda.Sound
{
    public class PlaySoundEffect : MonoBehaviour {

        public AudioClip Clip;
        #region Methods
        public void Play ()
        {
            // The check runs at each call, so a SoundManager added after this object still works.
            if(SoundManager.Instance == null)
            {
                Debug.LogWarning("Scene does not contain SoundManager");
                return;
            }

            SoundManager.Instance.PlaySoundEffect(this.Clip);
        }
        #endregion
    }
}
