/*
 * Central audio player that stays alive across scene loads and is reached through a static
 * instance. It owns three sources: music, which loops one clip at a time chosen by the current
 * game state; sound effects, played as one-shots so several can overlap; and ambience. Volumes are
 * clamped to 0 to 1. They can all be forced to one value, as the loading menu does with 0, or
 * restored from the saved music and sound settings.
 */
using UnityEngine;

namespace GameBase
{
    public class SoundManager : MonoBehaviour
    {
        //==============================
        //   VARIABLES
        //==============================
        public static SoundManager instance;

        [Header("Audio Source")]
        [SerializeField] private AudioSource musicSource;

        [SerializeField] private AudioSource soundSource, ambienceSource;

        [Header("Audio")]
        [SerializeField] private AudioClip mainMenuBgMusic;

        [SerializeField] private AudioClip gameplayBgMusic;
        [SerializeField] private AudioClip buttonClickSound;

        [SerializeField] private AudioClip popupSound;
        [SerializeField] private AudioClip levelCompleteSound;

        [SerializeField] private AudioClip levelFailSound;
        [SerializeField] private AudioClip playerMoveSound, playerBlockedSound, playerMergeSound;
        [SerializeField] private AudioClip[] clips;

        [SerializeField] private AudioClip UpgradeSound;
        [SerializeField] private AudioClip AmbienceSound;
        [SerializeField] private AudioClip PurchaseBikeSound;

         void Awake()
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }

        void Start()
        {
            ResetAllVolumes();
        }

        public void PlayUpgradeSound()
        {
            PlayOneShot(soundSource, UpgradeSound);
        }

        public void PlayPurchaseBikeSound()
        {
            PlayOneShot(soundSource, PurchaseBikeSound);
        }

        public bool IsWoohooPlayingClip()
        {
            // Sets the effect source's clip to clips[3] and returns true when that entry is
            // assigned, through Unity's object-to-bool conversion.
            var woohooClip = clips[3];
            soundSource.clip = woohooClip;
            return woohooClip;
        }

        public void Stop()
        {
            soundSource.Stop();
        }

        public void PlaySound(SoundState newSoundState)
        {
            // Any other SoundState plays nothing.
            switch (newSoundState)
            {
                case SoundState.ButtonClickSound:
                    PlayOneShot(soundSource, buttonClickSound);
                    break;
                case SoundState.PopupSound:
                    PlayOneShot(soundSource, popupSound);
                    break;
                case SoundState.LevelComplete:
                    PlayOneShot(soundSource, levelCompleteSound);
                    break;
                case SoundState.LevelFail:
                    PlayOneShot(soundSource, levelFailSound);
                    break;
                case SoundState.PlayerBlocked:
                    PlayOneShot(soundSource, playerBlockedSound);
                    break;
                case SoundState.PlayerMerged:
                    PlayOneShot(soundSource, playerMergeSound);
                    break;
                case SoundState.PlayerMove:
                    PlayOneShot(soundSource, playerMoveSound);
                    break;
            }
        }

        public void PlayMusic()
        {
            // Game states other than MainMenu and GamePlay leave the music as it is.
            switch (GameManager.instance.CurrGameState)
            {
                case GameState.MainMenu:
                    UpdateClipOnSource(musicSource, mainMenuBgMusic);
                    break;

                case GameState.GamePlay:
                    UpdateClipOnSource(musicSource, gameplayBgMusic);
                    // Divides whatever volume the source has at that moment, so a volume of 1
                    // becomes about 0.59.
                    musicSource.volume /= 1.7f;
                    break;
            }
        }

        private void UpdateClipOnSource(AudioSource onAudioSource, AudioClip newClip)
        {
            if (onAudioSource)
            {
                // When the clip already matches and is playing, neither the clip nor playback is
                // touched, so the same track continues without restarting.
                if (onAudioSource.clip != newClip)
                {
                    onAudioSource.clip = newClip;
                }
                if (!onAudioSource.isPlaying)
                {
                    onAudioSource.Play();
                }
            }
        }

        private void PlayOneShot(AudioSource onAudioSource, AudioClip newClip)
        {
            if (onAudioSource)
            {
                // PlayOneShot does not replace the source's assigned clip, so effects layer over
                // each other.
                onAudioSource.PlayOneShot(newClip);
            }
        }

        public void ResetAllVolumes()
        {
            UpdateMusicVolume(UserPrefs.musicVolume);
            UpdateSoundVolume(UserPrefs.soundVolume);
            // Ambience follows the saved sound-effect volume.
            UpdateAmbienceVolume(UserPrefs.soundVolume);
        }

        public void UpdateAllVolumes(float newValue)
        {
            UpdateMusicVolume(newValue);
            UpdateSoundVolume(newValue);
            UpdateAmbienceVolume(newValue);
        }

        public void UpdateMusicVolume(float newValue)
        {
            if (musicSource)
            {
                // Mathf.Clamp01 keeps values in 0 to 1, for example 1.4 becomes 1 and -0.2 becomes
                // 0.
                musicSource.volume = Mathf.Clamp01(newValue);
            }
        }

        public void UpdateAmbienceVolume(float volume)
        {
            if (ambienceSource)
            {
                ambienceSource.volume = Mathf.Clamp01(volume);
            }
        }

        public void UpdateSoundVolume(float newValue)
        {
            if (soundSource)
            {
                soundSource.volume = Mathf.Clamp01(newValue);
            }
        }

        public void PlaySoundClipWithId(int id)
        {
            // clips[id] throws if id is outside the array.
            PlayOneShot(soundSource, clips[id]);
        }
    }
}
