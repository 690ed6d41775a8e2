/*
 * Shows the level grid for the current episode and decides what a tap on a level does. Start
 * activates only the easy, medium or hard group, matching episodes 1, 2 or 3. The static instance
 * is set only while this component is enabled, and that is how level buttons reach it.
 */
using UnityEngine;

namespace GameBase
{
    public class LevelsMenu : MonoBehaviour
    {
        //==============================
        //   VARIABLES
        //==============================
        public static LevelsMenu instance;

        public GameObject easy, medium, hard;

        //==============================
        //   UNITY FUNCTIONS
        //==============================
        private void Start()
        {
            easy.SetActive(UserPrefs.currentEpisode == 1);
            medium.SetActive(UserPrefs.currentEpisode == 2);
            hard.SetActive(UserPrefs.currentEpisode == 3);
        }

        //==============================
        //   CUSTOM FUNCTIONS
        //==============================
        public void OnLevelClick(int index)
        {
            // index is zero-based and is compared with the number of unlocked levels. With 5
            // unlocked, indices 0 to 4 start levels 1 to 5, index 5 offers level 6 through the
            // unlock popup, and index 6 or more shows the locked popup.
            if (index < UserPrefs.levelUnlockArray[UserPrefs.currentEpisode - 1])
            {
                UserPrefs.currentLevel = index + 1;
                AnalyticsManager.instance.LogDesignEvent("LevelsMenu:Play:Level" + UserPrefs.currentLevel);
                GameManager.instance.ChangeSoundState(SoundState.ButtonClickSound);
                MenuManager.instance.SwitchNextMenu();
            }
            else if (index == UserPrefs.levelUnlockArray[UserPrefs.currentEpisode - 1])
            {
                // Saves the current game state before switching to the popup state.
                GameManager.instance.SaveCurrGameState();
                UserPrefs.currentLevel = index + 1;
                AnalyticsManager.instance.LogDesignEvent("LevelsMenu:Unlock:Level" + UserPrefs.currentLevel);
                GameManager.instance.ChangeState(GameState.UnlockLevelPopup, SoundState.ButtonClickSound);
            }
            else
            {
                GameManager.instance.SaveCurrGameState();
                GameManager.instance.ChangeState(GameState.LockedLevelPopup, SoundState.ButtonClickSound);
            }
        }

        public void OnBack()
        {
            AnalyticsManager.instance.LogDesignEvent("LevelsMenu:Back");
            GameManager.instance.ChangeSoundState(SoundState.ButtonClickSound);
            MenuManager.instance.SwitchPrevMenu();
        }

        private void OnEnable()
        {
            instance = this;
        }

        private void OnDisable()
        {
            // Clears the reference only if it still points to this object, so disabling an older
            // menu does not null a newer one.
            if (instance == this)
                instance = null;
        }
    }
}
