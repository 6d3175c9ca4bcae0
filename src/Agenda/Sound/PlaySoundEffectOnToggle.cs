/*
 * Plays the assigned clip through the shared SoundManager each time the Toggle on the same object
 * turns on. Turning it off plays nothing, and a missing SoundManager only logs a warning.
 */
using Agenda.Sound;
using UnityEngine.UI;
using UnityEngine;

namespace Agenda.Sound
{
    [RequireComponent(typeof(Toggle))]
    public class PlaySoundEffectOnToggle : MonoBehaviour
    {
        Toggle Toggle;
        public AudioClip Clip;

        void Start()
        {
            Toggle = GetComponent<Toggle>();
            Toggle.onValueChanged.AddListener(delegate (bool t)
            {
                if (t)
                {
                    if (SoundManager.Instance == null)
                    {
                        Debug.LogWarning("Scene does not contain SoundManager");
                        return;
                    }
                    SoundManager.Instance.PlaySoundEffect(Clip);
                }
            });
        }
    }
}
