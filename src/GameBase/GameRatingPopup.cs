using UnityEngine;
using UnityEngine.UI;

namespace GameBase
{
    //Script to handel game rating popup
    public class GameRatingPopup : MonoBehaviour
    {
        #region Unity Life Cycle
        void Start()
        {
            AnalyticsManager.instance.LogDesignEvent("GameRatingPopup:Start");
        }
        #endregion

        #region OnButtonClicks
        public void Later()
        {
            AnalyticsManager.instance.LogDesignEvent("GameRatingPopup:NoClicked");
            GameManager.instance.ReturnToPreviousSavedState();
        }

        public void RateGame()
        {
            UserPrefs.hasRated = true;

            AnalyticsManager.instance.LogDesignEvent("GameRatingPopup:YesClicked");
            OpenRateGameURL();
            GameManager.instance.ReturnToPreviousSavedState();

            UserPrefs.Save();
        }

        void OpenRateGameURL()
        {
#if UNITY_ANDROID
#if amazon
            Application.OpenURL(Constants.AMAZON_RATEUS_LINK);
#else
                Application.OpenURL(Constants.ANDROID_RATEUS_LINK);
#endif
#endif
#if UNITY_IOS
            Application.OpenURL(Constants.IOS7_RATEUS_LINK);
#endif

            UserPrefs.hasRated = true;



        }
        #endregion


        void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                Later();
            }
        }
    }
}
