/*
 * Wraps the interstitial and rewarded-video calls of the SingeltonBase<TapdaqManager> instance
 * behind one scene-persistent singleton that other code reaches as AdsManager.instance. Start
 * forwards the manager's RewardedAvailabilityChanged to OnRadAvailabilityChanged, so UI code
 * subscribes here only. ShowRewardedVideo records the current GameState and hands the ad manager a
 * closure over it. When that callback runs, GiveReward applies the effect for the recorded state
 * through UserPrefs, GamePlayManager, CoinsManager and GameManager.
 */
using UnityEngine;

namespace GameBase
{
    /// <summary>
    /// Interstitials and rewarded videos through the ad network. A watched rewarded video gives
    /// the reward of the game state that asked for it.
    /// </summary>
    public class AdsManager : MonoBehaviour
    {
        /// <summary>
        /// Set by the latest Awake, so it stays null until this object's Awake has run.
        /// </summary>
        public static AdsManager instance;

        /// <summary>
        /// Carries no value, so listeners call IsRewardedAdLoaded to learn the new availability.
        /// </summary>
        public event System.Action OnRadAvailabilityChanged;

        private void Awake()
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }

        void Start()
        {
            SingeltonBase<TapdaqManager>.Instance.RewardedAvailabilityChanged += RewardedAvailabilityChanged;
        }

        void RewardedAvailabilityChanged()
        {
            // Checked because raising an event that has no subscribers would throw
            // NullReferenceException.
            if (OnRadAvailabilityChanged != null)
            {
                OnRadAvailabilityChanged();
            }
        }

        #region Interstitial
        public void LoadAd()
        {
            SingeltonBase<TapdaqManager>.Instance.LoadInterstitial();
        }

        /// <summary>
        /// Does nothing, and tells the caller nothing, when no interstitial is loaded yet, so
        /// LoadAd must have finished loading one first.
        /// </summary>
        public void ShowAd()
        {
            // No interstitial once ads have been removed.
            if (!UserPrefs.isIgnoreAds && SingeltonBase<TapdaqManager>.Instance.IsInterstitialLoaded)
            {
                SingeltonBase<TapdaqManager>.Instance.ShowInterstitial();
            }
        }
        #endregion

        #region Rewarded Video
        public void LoadRewardedVideo()
        {
            SingeltonBase<TapdaqManager>.Instance.LoadRewardedVideo();
        }

        public bool IsRewardedAdLoaded()
        {
            return SingeltonBase<TapdaqManager>.Instance.IsRewardedAdLoaded;
        }

        public void ShowRewardedVideo()
        {
            // Read now rather than inside the callback, so the reward follows the popup that asked
            // even if the state has changed by the time the video ends.
            GameState askedBy = GameManager.instance.CurrGameState;
            SingeltonBase<TapdaqManager>.Instance.ShowRewardedVideo(() => GiveReward(askedBy));
        }

        void GiveReward(GameState askedBy)
        {
            // A state with no case here gives nothing for a watched video.
            switch (askedBy)
            {
                case GameState.UnlockLevelPopup:
                    // LevelsMenu set currentLevel to the level being unlocked.
                    UserPrefs.levelUnlockArray[UserPrefs.currentEpisode - 1] = UserPrefs.currentLevel;
                    UserPrefs.Save();
                    GameManager.instance.ReturnToPreviousSavedState();
                    break;
                case GameState.SkipLevelPopup:
                    GamePlayManager.instance.RewardUserSkipLevel();
                    break;
                case GameState.ShowSolutionPopup:
                    GamePlayManager.instance.PlayLevelSolution();
                    GameManager.instance.ReturnToPreviousSavedState();
                    break;
                case GameState.LevelOutOfTimePopup:
                    // Doubles the amount in place, so 40 coins become 80. The popup stays open and
                    // UpdateCoins redraws the amount, so no state change follows.
                    GamePlayManager.instance.DistanceCoins *= 2;
                    FindObjectOfType<LevelOutOfTimePopup>().UpdateCoins();
                    break;
                case GameState.ReviveMenu:
                    GamePlayManager.instance.RevivePlayer();
                    GameManager.instance.ReturnToPreviousSavedState();
                    break;
                case GameState.OfflineRewardPopup:
                    // Adds twice OfflineCoins, so 150 offline coins add 300.
                    CoinsManager.instance.AddCoins(CoinsManager.instance.OfflineCoins * 2);
                    GameManager.instance.ReturnToPreviousSavedState();
                    break;
            }
        }
        #endregion
    }
}
