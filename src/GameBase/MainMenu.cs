/*
 * Is the main menu. Start shows the coin display, hides the remove-ads button and price tag, and
 * schedules the offline coin award a second later if it has not yet been granted. Each button logs
 * an analytics design event and then changes menu or game state, opens the leaderboard, or opens
 * an external link from Constants. Settings saves the current game state first so that the
 * settings popup can return to it.
 */
using GameBase;
using TPC.CameraScripts;
using UnityEngine;
using UnityEngine.UI;
using static GameBase.GamePlayManager;

namespace GameBase
{
    //Script to handel functionality in main Menu
    public class MainMenu : MonoBehaviour
    {
        #region Public References

        public GameObject priceTag;
        public GameObject removeAdsButton;

        #endregion

        #region Private Members
        private bool removeAdsButtonEnabled = true;
        #endregion

        #region Unity Life Cycle
        private void Start()
        {
            //Enable Coins to View
            CoinsManager.instance.coins.SetActive(true);

            // Both references are checked because either can be left unassigned in a scene; the
            // objects are hidden when present.
            if (removeAdsButton)
            { removeAdsButton.SetActive(false); }
            if (priceTag)
            { priceTag.SetActive(false); }

            // The award is delayed by one second and guarded by hasAwardedOfflineCoins, so
            // returning to the menu does not run it again once it has been given.
            if (!CoinsManager.instance.hasAwardedOfflineCoins)
            {
                Invoke("CheckIfOfflineReward", 1.0f);
            }
        }

        void CheckIfOfflineReward()
        {
            CoinsManager.instance.OfflineAward();
        }

       
        #endregion


        #region OnButtonClicks
        public void Characters_Button()
        {
            AnalyticsManager.instance.LogDesignEvent("MainMenu:CharacterMenu");
            GameManager.instance.ChangeSoundState(SoundState.ButtonClickSound);
            GameManager.instance.ChangeGameState(GameState.CharacterSelectMenu);
        }

        public void Vehicles_Button()
        {
            AnalyticsManager.instance.LogDesignEvent("MainMenu:VehicleMenu");
            GameManager.instance.ChangeSoundState(SoundState.ButtonClickSound);
            GameManager.instance.ChangeGameState(GameState.VehicleSelectMenu);
        }

        public void Next()
        {
            AnalyticsManager.instance.LogDesignEvent("MainMenu:Play");
            GameManager.instance.ChangeSoundState(SoundState.ButtonClickSound);
            MenuManager.instance.SwitchNextMenu();
        }

        public void ShowSettings()
        {
            AnalyticsManager.instance.LogDesignEvent("MainMenu:Settings");
            // Must run before the state change, because GameSettingsPopup's back button returns
            // with ReturnToPreviousSavedState.
            GameManager.instance.SaveCurrGameState();
            GameManager.instance.ChangeState(GameState.GameSettingsPopup, SoundState.ButtonClickSound);
        }

        public void ShowLeaderboard()
        {
            AnalyticsManager.instance.LogDesignEvent("MainMenu:Leaderboard");
            // Reports the stored best distance before opening the leaderboard, so the board shows
            // the latest score.
            AppAdvisory.social.LeaderboardManager.ReportScore(UserPrefs.BestDistance);
            AppAdvisory.social.LeaderboardManager.ShowLeaderboardUI();
        }

        public void FB()
        {
            AnalyticsManager.instance.LogDesignEvent("MainMenu:Facebook");
            // The link is resolved through Constants at click time, so it follows the build's
            // company name.
            Application.OpenURL(Constants.FACEBOOK_LINK);
        }

        public void Twitter()
        {
            AnalyticsManager.instance.LogDesignEvent("MainMenu:Twitter");
            Application.OpenURL(Constants.TWITTER_LINK);
        }

        public void PrivacyPolicy()
        {
            AnalyticsManager.instance.LogDesignEvent("MainMenu:PrivacyPolicy");
            Application.OpenURL(Constants.PRIVACY_POLICY_LINK);
        }

        public void RemoveAdsInApp()
        {
        }
        #endregion

    }

}
