/*
 * Is the pause popup. Music is muted while the popup is enabled and volumes are reset once it is
 * disabled. Home shows an ad and then leaves the game, while Resume plays a click sound and
 * unpauses through GamePlayManager.
 */
using TPC.CameraScripts;
using UnityEngine;

namespace GameBase
{
    //Script to handel game pause popup
    public class GamePausePopup : MonoBehaviour
    {
        #region OnButtonClicks
        public void OnPressHome()
        {
            AdsManager.instance.ShowAd();
            GamePlayManager.instance.LeaveGameToHome();
        }

        public void OnPressResume()
        {
            GameManager.instance.ChangeSoundState(SoundState.ButtonClickSound);
            GamePlayManager.instance.UnPauseGame();
        }
        #endregion

        #region Unity Life Cycle
        /// <summary>
        /// Sets music volume to zero only while the popup is visible; OnDisable calls
        /// ResetAllVolumes so the volume levels are applied again.
        /// </summary>
        void OnEnable()
        {
            SoundManager.instance.UpdateMusicVolume(0f);
        }

        void OnDisable()
        {
            SoundManager.instance.ResetAllVolumes();
        }
        #endregion

        /// <summary>
        /// The Escape (Android back) key acts as the Resume button, not as Home.
        /// </summary>
        void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                OnPressResume();
            }
        }
    }
}
