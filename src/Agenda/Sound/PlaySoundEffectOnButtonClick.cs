/*
 * Plays a clip through the shared SoundManager each time the sibling Button is clicked.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Agenda.Sound
{
    [RequireComponent(typeof(Button))]
    public class PlaySoundEffectOnButtonClick : MonoBehaviour {

        private Button Button;

        public AudioClip Clip;
        #region Unity
        void Start ()
        {
            this.Button = this.GetComponent<Button>();
            // The SoundManager is looked up at click time, not at Start, so one created later is
            // still used, and a missing one only logs a warning.
            this.Button.onClick.AddListener(() => { 
                if(SoundManager.Instance == null)
                {
                    Debug.LogWarning("Scene does not contain SoundManager");
                    return;
                }

                SoundManager.Instance.PlaySoundEffect(this.Clip); 
            });
        }
        #endregion
    }
}
