/*
 * Mutes all audio, loads an ad and saves preferences. After one second it restores volumes from
 * UserPrefs, starts the game and switches to gameplay.
 */
using UnityEngine;

namespace GameBase
{
    public class LoadingMenu : MonoBehaviour
    {
        //==============================
        //   UNITY FUNCTIONS
        //==============================
        private void Start()
        {
            AdsManager.instance.LoadAd();
            UserPrefs.Save();
            SoundManager.instance.UpdateAllVolumes(0);
            // Invoke finds the method by its name, so renaming StartLevel without changing this
            // string stops the level from starting.
            Invoke("StartLevel", 1);
        }

        //==============================
        //   CUSTOM FUNCTIONS
        //==============================
        private void StartLevel()
        {
            SoundManager.instance.ResetAllVolumes();
            GamePlayManager.instance.StartGame();
            GameManager.instance.ChangeGameState(GameState.GamePlay);
        }
    }
}
