/*
 * Is the unlock-level popup. The unlock button is shown only while a rewarded ad is loaded, and a
 * load is requested if none is ready. While enabled, the popup tracks ad availability through
 * AdsManager's event. Unlock shows the rewarded video, and Cancel or Escape returns to the saved
 * state.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GameBase
{
    //Script to handel game unlock level popup
    public class UnlockLevelPopup : MonoBehaviour
    {
        #region Public References
        public GameObject unlockButton;
        #endregion

        #region Unity Life Cycle
        void Start()
        {
            // Hides the button and starts loading when no ad is ready; OnRadAvailabilityChange
            // shows it once loading completes.
            if (!SingeltonBase<TapdaqManager>.Instance.IsRewardedAdLoaded)
            {
                unlockButton.SetActive(false);
                AdsManager.instance.LoadRewardedVideo();
            }
        }
        public void OnRadAvailabilityChange()
        {
            unlockButton.SetActive(SingeltonBase<TapdaqManager>.Instance.IsRewardedAdLoaded);
        }
        #endregion

        #region OnButtonClicks
        public void OnPressCancel()
        {
            GameManager.instance.ReturnToPreviousSavedState();
        }

        public void OnPressTryUnlock()
        {
            AdsManager.instance.ShowRewardedVideo();
        }
        #endregion

        private void OnEnable()
        {
            // Subscription lasts only while the popup is enabled, so a disabled popup no longer
            // reacts to availability changes.
            AdsManager.instance.OnRadAvailabilityChanged += OnRadAvailabilityChange;
        }
        private void OnDisable()
        {
            AdsManager.instance.OnRadAvailabilityChanged -= OnRadAvailabilityChange;
        }
        void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                OnPressCancel();
            }
        }
    }
}
