/*
 * Is the level-complete popup. On start it records the next level as unlocked in the current
 * episode, and it hides Continue after the last level of the last episode. Home goes to the main
 * menu, while Restart and Continue show an ad and reload through GameState.LoadingMenu. Continue
 * first advances currentLevel, or moves to the next episode and unlocks it.
 */
using UnityEngine;

namespace GameBase
{
    //Script to handel game level Complete popup
    public class LevelCompletePopup : MonoBehaviour
    {
        #region Public References
        public GameObject contButton;
        #endregion

        #region Unity Life Cycle
        void Start()
        {
            // Episodes are numbered from 1, so the array index is episode minus one. The unlock
            // never goes down and is capped at levelsPerEpisode; for example, finishing level 5
            // with 3 unlocked stores max(6,3)=6, and finishing level 30 stores min(31,30)=30.
            UserPrefs.levelUnlockArray[UserPrefs.currentEpisode - 1] =
               Mathf.Min(Mathf.Max(UserPrefs.currentLevel + 1, UserPrefs.levelUnlockArray[UserPrefs.currentEpisode - 1]), Constants.levelsPerEpisode);

            // With no following level or episode, Continue would leave the level unchanged, so the
            // button is hidden in that one case.
            if (UserPrefs.currentEpisode == UserPrefs.episodeUnlockArray.Length
                && UserPrefs.currentLevel == Constants.levelsPerEpisode)
            {
                contButton.SetActive(false);
            }
        }
        #endregion


        #region OnButtonClicks
        public void OnPressHome()
        {
            AdsManager.instance.ShowAd();

            GameManager.instance.ChangeSoundState(SoundState.ButtonClickSound);
            MenuManager.instance.SwitchToOrderedMenu(GameState.MainMenu);
        }

        public void OnPressRestart()
        {
            AdsManager.instance.ShowAd();

            GameManager.instance.ChangeState(GameState.LoadingMenu, SoundState.ButtonClickSound);
        }

        public void OnPressContinue()
        {
            AdsManager.instance.ShowAd();
            // Stays in the episode until level 30; after that it moves to level 1 of the next
            // episode, if one exists.
            if (UserPrefs.currentLevel < Constants.levelsPerEpisode)
            {
                UserPrefs.currentLevel++;
            }
            else if (UserPrefs.currentEpisode < UserPrefs.episodeUnlockArray.Length)
            {
                UserPrefs.currentEpisode++;
                UserPrefs.currentLevel = 1;
                // Runs after the increment, so the index points at the newly entered episode and
                // marks it unlocked.
                UserPrefs.episodeUnlockArray[UserPrefs.currentEpisode - 1] = true;
            }

            GameManager.instance.ChangeState(GameState.LoadingMenu, SoundState.ButtonClickSound);
        }
        #endregion

        #region Unity Life Cycle
        void OnEnable()
        {
            SoundManager.instance.UpdateMusicVolume(0);
        }

        void OnDisable()
        {
            SoundManager.instance.ResetAllVolumes();
        }
        #endregion

        void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                OnPressHome();
            }
        }
    }
}
