/*
 * Is the show-solution popup, which is unlocked by a rewarded video. The OK button is hidden until
 * a rewarded ad is loaded. While enabled, the popup follows AdsManager's availability event so
 * that the button appears or disappears as ads load. Cancel returns to the saved state, and the
 * try button shows the video; both log the current episode and level.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GameBase
{
    //Script to handel game show solution popup
    public class ShowSolutionPopup : MonoBehaviour
    {
        #region Public References
        public GameObject okButton;
        #endregion

        #region Unity Life Cycle
        void Start()
        {
            AnalyticsManager.instance.LogDesignEvent("ShowSolutionPopup:Start:Episode" + UserPrefs.currentEpisode
                + ":Level" + UserPrefs.currentLevel);

            // When no rewarded ad is ready, the button is hidden and a load is requested; the
            // availability handler shows the button again once the ad arrives.
            if (!SingeltonBase<TapdaqManager>.Instance.IsRewardedAdLoaded)
            {
                okButton.SetActive(false);
                AdsManager.instance.LoadRewardedVideo();
            }
        }
        private void OnEnable()
        {
            // OnEnable runs before Start, so the handler is already registered when Start requests
            // a load and no availability change is missed.
            AdsManager.instance.OnRadAvailabilityChanged += OnRadAvailabilityChange;
        }
        private void OnDisable()
        {
            AdsManager.instance.OnRadAvailabilityChanged -= OnRadAvailabilityChange;
        }
        /// <summary>
        /// Sets the button from the current ad state rather than flipping it, so repeated events
        /// are harmless.
        /// </summary>
        public void OnRadAvailabilityChange()
        {
            okButton.SetActive(SingeltonBase<TapdaqManager>.Instance.IsRewardedAdLoaded);
        }
        #endregion

        #region OnButtonClicks
        public void OnPressCancel()
        {
            AnalyticsManager.instance.LogDesignEvent("ShowSolutionPopup:Cancel:Episode" + UserPrefs.currentEpisode
                + ":Level" + UserPrefs.currentLevel);

            GameManager.instance.ReturnToPreviousSavedState();
        }

        public void OnPressTrySkip()
        {
            AnalyticsManager.instance.LogDesignEvent("ShowSolutionPopup:ShowAd:Episode" + UserPrefs.currentEpisode
                + ":Level" + UserPrefs.currentLevel);

            AdsManager.instance.ShowRewardedVideo();
        }
        #endregion
    }
}
