/*
 * Drives start-up loading across scenes. The object persists through scene loads and loads the
 * main-menu scene asynchronously, waiting until that finishes. It then logs a launch event, pauses
 * one second, loads the gameplay scene the same way, advances MenuManager to its next menu and
 * finally destroys itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace GameBase
{
    //Script to handel the loading between different scenes
    //Should be present in all scenes
    public class SceneHandler : MonoBehaviour
    {
        #region Public References

        #endregion

        #region Private Members
        private AsyncOperation asyncOperator;
        #endregion


        #region Unity Life Cycle
        void Start()
        {
            // Without this, loading the first scene would unload this object and stop the
            // coroutine partway.
            DontDestroyOnLoad(gameObject);
            StartCoroutine("GamePlaySceneLoader");
        }

        IEnumerator GamePlaySceneLoader()
        {
            asyncOperator = SceneManager.LoadSceneAsync(Constants.sceneMainMenu);
            while (!asyncOperator.isDone)
            {
                yield return null;
            }

            //new analytics event
            AnalyticsManager.instance.LogDesignEvent("GameLaunch:Splash");
            // Keeps the first scene on screen for at least one second before gameplay loading
            // starts.
            yield return new WaitForSeconds(1.0f);

            asyncOperator = SceneManager.LoadSceneAsync(Constants.sceneGamePlay);
            while (!asyncOperator.isDone)
            {
                yield return null;
            }

            // Runs only after gameplay has fully loaded, so the MenuManager reached here is the
            // one from the gameplay scene.
            MenuManager.instance.SwitchNextMenu();

            // The loader has finished, so the persisted object is removed to keep it from
            // surviving into later scenes.
            Destroy(gameObject);

        }
        #endregion
    }

}
