/*
 * Is the unlock-episode popup; Cancel or Escape returns to the previously saved game state.
 */
using UnityEngine;

namespace GameBase
{
    //Script to handel game unlock episode popup
    public class UnlockEpisodePopup : MonoBehaviour
    {
        #region Unity Life Cycle
        void Start()
        {

        }
        #endregion

        #region OnButtonClicks
        public void OnPressCancel()
        {
            GameManager.instance.ReturnToPreviousSavedState();
        }
        #endregion


        void Update()
        {
            // Escape acts as Cancel.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                OnPressCancel();
            }
        }
    }
}
