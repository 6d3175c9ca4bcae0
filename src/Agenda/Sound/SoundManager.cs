/*
 * Owns the game's two audio sources, one for music and one for effects, and is reached through a
 * static Instance that is found in the scene or spawned when needed. Effects either play at once
 * through PlayOneShot or go through ClipsQueue, which a coroutine drains one clip at a time with a
 * fixed gap after each. Music and effect volumes are clamped to 0..1, loaded from PlayerPrefs in
 * Awake, written back in OnDestroy, and muted while focus is lost. Music plays outside game scenes
 * and stops inside them; this is checked on enable and after each level load.
 */
using System;
using System.Collections.Generic;
using Advance.Utilities;
using UnityEngine;
using UnityEngine.Audio;
using Agenda.Gameplay;

namespace Agenda.Sound
{
    public class SoundManager : MonoBehaviour
    {
        #region Fields
        #region PlayerPrefs Keys
        [Header("PlayerPrefs Keys")]
        public const string PPVolumeSoundEffects = "PPVolumeFX";
        public const string PPVolumeMusic = "PPVolumeMusic";
        #endregion
        private static SoundManager _instance;

        #region Audio Sources
        [Header("Audio Sources")]
        public AudioSource AudioSourceMusic;
        public AudioSource AudioSourceEffects;
        #endregion

        #region Audio Clips
        public float VolumeInterfaceStackPush;
        [Header("Audio Clips")]
        public AudioClip ClipMessageBoxButton;
        public AudioClip ClipInterfaceStackPush;
        public AudioClip ClipMessageBoxDefault;
        #endregion

        /// <summary>
        /// Invoked with the old and new clamped volume, and only when MusicVolume actually changes.
        /// </summary>
        public SafeEvent<float, float> OnMusicVolumeChanged = new SafeEvent<float, float>();

		#region AudioMixer Snapshots
		[Header("Snapshots")]
		public AudioMixer AudioMixer;
		public AudioMixerSnapshot MenuSnapshot;
		public AudioMixerSnapshot GameSnapshot;
		#endregion

		#region Master Volumes
		[SerializeField]
        [Header("Master Volumes")]
        private float _musicVolume = 1f;
        [SerializeField]
        private float _effectsVolume = 1f;
        /// <summary>
        /// Read only by PlaySoundEffect. Queued clips and the message box and stack-push sounds
        /// play even when it is false.
        /// </summary>
        public bool CanPlayAudioEffects = true;
        #endregion

        #region Queue
        [Serializable]
		public class QueueClip
		{
			public AudioClip Clip;
			public float Volume;

			public QueueClip(AudioClip clip, float volume)
			{
				this.Clip = clip;
				this.Volume = volume;
			}

			/// <summary>
			/// A volume outside (0, 1], such as the default -1, plays at full scale. For example,
			/// 0.4 plays at 0.4, while 1.5 plays at 1.
			/// </summary>
			public void Play(AudioSource AudioSourceEffects)
			{
				if(this.Volume <= 0f || this.Volume > 1f)
				{
					AudioSourceEffects.PlayOneShot(Clip);
				}
				else
				{
					AudioSourceEffects.PlayOneShot(Clip, Volume);
				}
			}

			public float GetDuration()
			{
				return this.Clip.length;
			}
		}

		[Header("Queue")]
		public float CustomDelayBetweenVoiceOvers = 0.5f;
		public List<QueueClip> ClipsQueue = new List<QueueClip>();
		/// <summary>
		/// True while a PlayFromQueue chain is running, so AddIntoPlayingQueue never starts a
		/// second chain.
		/// </summary>
		private bool _isQueuePlaying;
		private QueueClip _playingQueueClip;
		#endregion

		/// <summary>
		/// Returns the cached instance if there is one, else the first SoundManager in the scene,
		/// else a new instance of the "Sound Manager" prefab loaded from Resources.
		/// </summary>
		public static SoundManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<SoundManager>();
                    if (_instance == null)
                    {
                        GameObject SoundManagerPrefab = Resources.Load<GameObject>("Sound Manager");
                        _instance = Instantiate(SoundManagerPrefab).GetComponent<SoundManager>();
                    }
                }
                return _instance;
            }
        }
        /// <summary>
        /// Clamps to 0..1 before applying. For example, setting 1.4 while at 1 leaves 1 and raises
        /// no event.
        /// </summary>
        public float MusicVolume
        {
            get { return _musicVolume; }
            set {
                float oldValue = _musicVolume;
                _musicVolume = Mathf.Clamp01(value);
                AudioSourceMusic.volume = _musicVolume;

                if (oldValue != _musicVolume)
                {
                    OnMusicVolumeChanged.Invoke(oldValue, _musicVolume);
                }
            }
        }

        /// <summary>
        /// Reads the stored value directly with 1 as the fallback, whereas LoadSoundVolumes falls
        /// back to 0.5.
        /// </summary>
        public static float MusicVolumeSaved
        {
            get
            {
                return PlayerPrefs.GetFloat(PPVolumeMusic, 1f);
            }
        }

        public float EffectsVolume
        {
            get { return _effectsVolume; }
            set
            {
                _effectsVolume = Mathf.Clamp01(value);
                AudioSourceEffects.volume = _effectsVolume;
            }
        }
        #endregion

        private bool DoesQueueContainClip(AudioClip clip)
        {
            for(int i = 0; i < ClipsQueue.Count; i++)
            {
                if (ClipsQueue[i].Clip == clip)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Skips a clip that is already waiting or matches the clip held as playing, but still
        /// starts the drain if it is idle. The default volumeScale of -1 means full volume at play
        /// time.
        /// </summary>
        public void AddIntoPlayingQueue(AudioClip clip, float volumeScale = -1)
		{
            if (ClipsQueue == null)
            {
                ClipsQueue = new List<QueueClip>();
            }

            if (!DoesQueueContainClip(clip))
            {
                if (_playingQueueClip == null||_playingQueueClip.Clip != clip)
                {
                    ClipsQueue.Add(new QueueClip(clip, volumeScale));
                }
            }

			if (!_isQueuePlaying)
			{
				StartCoroutine(this.PlayFromQueue());
			}
		}

		/// <summary>
		/// Plays the head clip, waits its length plus the delay, then starts itself again as a new
		/// coroutine. Example: clips of 2 s and 3 s with a 0.5 s delay start at 0 s and 2.5 s, and
		/// the chain finds the queue empty at 6 s and clears _isQueuePlaying.
		/// </summary>
		private System.Collections.IEnumerator PlayFromQueue()
		{
			_isQueuePlaying = true;

			if (ClipsQueue.Count > 0)
			{
				Debug.Log("Playing");
				_playingQueueClip = this.ClipsQueue[0];
				this.ClipsQueue.RemoveAt(0);
				_playingQueueClip.Play(AudioSourceEffects);
				var duration = _playingQueueClip.GetDuration() + CustomDelayBetweenVoiceOvers;
				yield return new WaitForSeconds(duration);
				StartCoroutine(PlayFromQueue());
			}
			else
			{
                _isQueuePlaying = false;
			}

            _playingQueueClip = null;
        }

        #region AudioMixer Snapshots
        /// <summary>
        /// Blends to the game snapshot alone, at weight 1, over time seconds. FadeGameToMenu does
        /// the same toward the menu snapshot.
        /// </summary>
        public void FadeMenuToGame(float time)
        {
            AudioMixer.TransitionToSnapshots(new AudioMixerSnapshot[] { GameSnapshot }, new float[] { 1f }, time);
        }

        public void FadeGameToMenu(float time)
        {
            AudioMixer.TransitionToSnapshots(new AudioMixerSnapshot[] { MenuSnapshot }, new float[] { 1f }, time);
        }
        #endregion

        void Awake()
        {
            if (_instance != null && _instance != this)
            {
                Debug.LogError("Double sound manager, deleting copy");
                Destroy(gameObject);
            }
            _instance = this;

            // Assigning the loaded values through the properties also applies them to both audio
            // sources.
            LoadSoundVolumes();
        }

        private void OnDestroy()
        {
            Debug.LogWarning("Destroying sound manager");
            SaveSoundVolumes();
        }

        void OnEnable()
        {
            UpdateMusic();
        }

        void OnLevelWasLoaded(int level)
        {
            UpdateMusic();
        }

        void UpdateMusic()
        {
            // Music stops in game scenes and plays in every other scene.
            if (GameLogic.Instance.IsGameScene)
            {
                AudioSourceMusic.Stop();
            }
            else
            {
                AudioSourceMusic.Play();
            }
		}

        /// <summary>
        /// A missing key falls back to 0.5. Stored values are clamped by the property setters, and
        /// a music change raises OnMusicVolumeChanged.
        /// </summary>
        public void LoadSoundVolumes()
        {
            if (PlayerPrefs.HasKey(PPVolumeSoundEffects))
            {
                EffectsVolume = PlayerPrefs.GetFloat(PPVolumeSoundEffects);
            }
            else
            {
                EffectsVolume = .5f;
            }

            if (PlayerPrefs.HasKey(PPVolumeMusic))
            {
                MusicVolume = PlayerPrefs.GetFloat(PPVolumeMusic);
            }
            else
            {
                MusicVolume = .5f;
            }
        }

        public void SaveSoundVolumes()
        {
            PlayerPrefs.SetFloat(PPVolumeSoundEffects, EffectsVolume);
            PlayerPrefs.SetFloat(PPVolumeMusic, MusicVolume);
        }

        /// <summary>
        /// Writes only to PlayerPrefs. The live volumes stay as they are until LoadSoundVolumes
        /// runs, and OnDestroy saves the live values back over these.
        /// </summary>
        [ContextMenu("Reset Sound Volumes")]
        public void ResetSoundVolumes()
        {
            PlayerPrefs.SetFloat(PPVolumeSoundEffects, 0.5f);
            PlayerPrefs.SetFloat(PPVolumeMusic, 0.5f);
        }

        public void DisableSoundEffects()
        {
            CanPlayAudioEffects = false;
        }

        public void EnableSoundEffects()
        {
            CanPlayAudioEffects = true;
        }

        public void PlayMessageBoxButton()
        {
            AudioSourceEffects.PlayOneShot(ClipMessageBoxButton);
        }

        public void PlayInterfaceStackPush()
        {
            AudioSourceEffects.PlayOneShot(ClipInterfaceStackPush, VolumeInterfaceStackPush);
        }

        /// <summary>
        /// A blocked call logs clip.name, so clip must be non-null. Volume handling follows the
        /// same rule as QueueClip.Play.
        /// </summary>
        public void PlaySoundEffect(AudioClip clip, float volumeScale = -1)
        {
            if (!CanPlayAudioEffects)
            {
                Debug.LogWarning("Attempt to play effect with clip " + clip.name + " prevented");
                return;
            }

            if (volumeScale <= 0f || volumeScale > 1f)
            {
                AudioSourceEffects.PlayOneShot(clip);
            }
            else
            {
                AudioSourceEffects.PlayOneShot(clip, volumeScale);
            }
        }

        public void PlayMessageBoxOpen()
        {
            if (ClipMessageBoxDefault != null)
            {
                AudioSourceEffects.PlayOneShot(ClipMessageBoxDefault);
            }
        }

        private float _preFocusVolumeMusic;
        private float _preFocusVolumeEffects;
        private bool _didLostFocus;

        /// <summary>
        /// Losing focus stores both volumes and mutes them, and regaining focus restores the stored
        /// pair through the clamping setters.
        /// </summary>
        public void SetFocus(bool hasFocus)
        {
            if (hasFocus)
            {
                MusicVolume = _preFocusVolumeMusic;
                EffectsVolume = _preFocusVolumeEffects;
            }
            else
            {
                _didLostFocus = true;

                _preFocusVolumeMusic = MusicVolume;
                _preFocusVolumeEffects = EffectsVolume;

                MusicVolume = 0f;
                EffectsVolume = 0f;
            }
        }

        /// <summary>
        /// Restores the pre-focus volumes, so the later save in OnDestroy does not store the muted
        /// zeros.
        /// </summary>
        private void OnApplicationQuit()
        {
            if (_didLostFocus)
            {
                SetFocus(true);
            }
        }
    }
}
