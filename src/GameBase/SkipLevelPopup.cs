/*
 * Is the skip-level popup, which works through a rewarded video. The OK button is hidden until a
 * rewarded ad is loaded. While enabled, the popup follows AdsManager's availability event to show
 * or hide the button. Cancel returns to the saved state, and the try button shows the video; both
 * log the current episode and level.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GameBase
{
    //Script to handel game skip level popup
    public class SkipLevelPopup : MonoBehaviour
    {
        #region Public References
        public GameObject okButton;
        #endregion

        #region Unity Life Cycle
        void Start()
        {
            AnalyticsManager.instance.LogDesignEvent("SkipLevelPopup:Start:Episode" + UserPrefs.currentEpisode
                + ":Level" + UserPrefs.currentLevel);

            // With no rewarded ad ready, the button is hidden and a load is requested;
            // OnRadAvailabilityChange reveals it after loading.
            if (!SingeltonBase<TapdaqManager>.Instance.IsRewardedAdLoaded)
            {
                okButton.SetActive(false);
                AdsManager.instance.LoadRewardedVideo();
            }
        }
        private void OnEnable()
        {
            // Registered in OnEnable, which runs before Start's load request, and removed in
            // OnDisable so a hidden popup no longer reacts.
            AdsManager.instance.OnRadAvailabilityChanged += OnRadAvailabilityChange;
        }
        private void OnDisable()
        {
            AdsManager.instance.OnRadAvailabilityChanged -= OnRadAvailabilityChange;
        }
        /// <summary>
        /// Reads the current availability instead of assuming the event means "loaded", so the
        /// button also hides if an ad becomes unavailable.
        /// </summary>
        public void OnRadAvailabilityChange()
        {
            okButton.SetActive(SingeltonBase<TapdaqManager>.Instance.IsRewardedAdLoaded);
        }
        #endregion

        #region OnButtonClicks
        public void OnPressCancel()
        {
            AnalyticsManager.instance.LogDesignEvent("SkipLevelPopup:Cancel:Episode" + UserPrefs.currentEpisode
                + ":Level" + UserPrefs.currentLevel);

            GameManager.instance.ReturnToPreviousSavedState();
        }

        public void OnPressTrySkip()
        {
            AnalyticsManager.instance.LogDesignEvent("SkipLevelPopup:ShowAd:Episode" + UserPrefs.currentEpisode
                + ":Level" + UserPrefs.currentLevel);

            AdsManager.instance.ShowRewardedVideo();
        }
        #endregion
    }
}
