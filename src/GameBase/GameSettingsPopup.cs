/*
 * Is the settings popup. It toggles sound and music between fully on and fully off, stores the
 * choice in UserPrefs and swaps the button sprites to match. ResetButtonStates redraws the buttons
 * and then applies the volumes through SoundManager, and a save follows shortly after each toggle.
 * Back and Escape return to the game state that was saved before the popup opened.
 */
using TPC.CameraScripts;
using UnityEngine;
using UnityEngine.UI;
namespace GameBase
{
    //Script to handel game Settings popup
    public class GameSettingsPopup : MonoBehaviour
    {
        #region Public References
        public Button soundButton;
        public Button musicButton;

        public Sprite soundOn;
        public Sprite soundOff;
        public Sprite musicOn;
        public Sprite musicOff;

        public Text buildVersionText;
        #endregion

        #region Unity Life Cycle
        void Start()
        {
            ResetButtonStates();
            buildVersionText.text = "Version " + Application.version;
        }

        void OnEnable()
        {

        }

        void OnDisable()
        {

        }


        #endregion


        #region OnButtonClicks
        public void OnPressToggleSound()
        {
            // Any volume above 0.5 counts as on, so a toggle always lands on 0 or 1; for example,
            // a stored 0.7 is treated as on and becomes 0.0.
            if (UserPrefs.soundVolume > 0.5f)
            {
                UserPrefs.soundVolume = 0.0f;
                // The player can be absent, for example in the menu, so the bike sounds are
                // switched only when one exists; the sound setting is stored either way.
                if (CameraManager.singleton.player)
                {
                    CameraManager.singleton.player.bikeSounds.Toggle_All(false);
                }
            }
            else
            {                
                UserPrefs.soundVolume = 1.0f;
                if (CameraManager.singleton.player)
                {
                    CameraManager.singleton.player.bikeSounds.Toggle_All(true);
                }
            }

            ResetButtonStates();
            // Saving is deferred by 0.1 seconds through Invoke, and each press schedules its own
            // save, so quick repeated taps each write the latest values.
            Invoke("SavePrefs", 0.1f);
        }

        public void OnPressToggleMusic()
        {
            if (UserPrefs.musicVolume > 0.5f)
            { UserPrefs.musicVolume = 0.0f; }
            else
            { UserPrefs.musicVolume = 1.0f; }

            ResetButtonStates();
            Invoke("SavePrefs", 0.1f);
        }

        /// <summary>
        /// Uses the same 0.5 threshold as the toggles, so the sprites always agree with how the
        /// volume is treated. It is called from Start as well, so the buttons are correct when the
        /// popup first opens.
        /// </summary>
        void ResetButtonStates()
        {
            if (UserPrefs.soundVolume > 0.5f)
            {
                soundButton.GetComponent<Image>().sprite = soundOn;
            }
            else
            {
                soundButton.GetComponent<Image>().sprite = soundOff;
            }

            if (UserPrefs.musicVolume > 0.5f)
            {
                musicButton.GetComponent<Image>().sprite = musicOn;
            }
            else
            {
                musicButton.GetComponent<Image>().sprite = musicOff;
            }

            // Applying the volumes here means that each toggle, and the first display, pushes the
            // stored values to SoundManager.
            SoundManager.instance.ResetAllVolumes();
        }

        void SavePrefs()
        {
            UserPrefs.Save();
        }


        public void PrivacyPolicy()
        {
            AnalyticsManager.instance.LogDesignEvent("GameSettingsPopup:PrivacyPolicy");

            Application.OpenURL(Constants.PRIVACY_POLICY_LINK);
        }

        /// <summary>
        /// Relies on the state saved before this popup opened, for example by
        /// MainMenu.ShowSettings; returning depends on that earlier save.
        /// </summary>
        public void OnBackButtonPressed()
        {
            GameManager.instance.ChangeSoundState(SoundState.ButtonClickSound);
            GameManager.instance.ReturnToPreviousSavedState();
        }

        #endregion

        void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                OnBackButtonPressed();
            }
        }
    }
}
