/*
 * Shows which episodes are open and handles taps on them. On Start it works out the unlock flags
 * of the second and third episodes from level progress in the episode before each. It then
 * refreshes the paired unlocked and locked objects and saves UserPrefs. A tap on an open episode
 * makes it the current episode and moves to the next menu, while a tap on a closed one opens the
 * unlock popup instead.
 */
using UnityEngine;

namespace GameBase
{
    public class EpisodesMenu : MonoBehaviour
    {
        //==============================
        //   VARIABLES
        //==============================
        public GameObject[] unlockedObjects, lockedObjects;

        private int countUnlocked, countLocked;

        //==============================
        //   UNITY FUNCTIONS
        //==============================
        private void Start()
        {
            // An episode opens once the episode before it has 10 or more unlocked levels:
            // levelUnlockArray[0] of 10 sets flag 1 to true, and 9 sets it to false. Flag 0 keeps
            // its stored value.
            UserPrefs.episodeUnlockArray[1] = UserPrefs.levelUnlockArray[0] >= 10;
            UserPrefs.episodeUnlockArray[2] = UserPrefs.levelUnlockArray[1] >= 10;
            UpdateEpisodesStatus();
            UserPrefs.Save();
        }

        //==============================
        //   CUSTOM FUNCTIONS
        //==============================
        public void UpdateEpisodesStatus()
        {
            countLocked = lockedObjects.Length;
            countUnlocked = unlockedObjects.Length;

            // Indices past the end of either object array, and null slots, are skipped, so arrays
            // of different lengths are handled.
            for (var i = 0; i < UserPrefs.episodeUnlockArray.Length; i++)
            {
                if (i < countUnlocked)
                {
                    if (unlockedObjects[i])
                    {
                        unlockedObjects[i].SetActive(UserPrefs.episodeUnlockArray[i]);
                    }
                }
                if (i < countLocked)
                {
                    if (lockedObjects[i])
                    {
                        lockedObjects[i].SetActive(!UserPrefs.episodeUnlockArray[i]);
                    }
                }
            }
        }

        public void OnEpisodeClick(int index)
        {
            // index is zero-based while currentEpisode is one-based, so index 0 selects episode 1.
            if (UserPrefs.episodeUnlockArray[index])
            {
                UserPrefs.currentEpisode = index + 1;
                AnalyticsManager.instance.LogDesignEvent("EpisodesMenu:Play:Episode" + UserPrefs.currentEpisode);
                GameManager.instance.ChangeSoundState(SoundState.ButtonClickSound);
                MenuManager.instance.SwitchNextMenu();
            }
            else
            {
                GameManager.instance.SaveCurrGameState();
                GameManager.instance.ChangeState(GameState.UnlockEpisodePopup, SoundState.ButtonClickSound);
            }
        }

        public void OnBack()
        {
            AnalyticsManager.instance.LogDesignEvent("EpisodesMenu:Back");
            GameManager.instance.ChangeSoundState(SoundState.ButtonClickSound);
            MenuManager.instance.SwitchPrevMenu();
        }
    }
}
