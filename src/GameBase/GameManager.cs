/*
 * Acts as the central state machine. Each state change is recorded and then passed to the menu,
 * popup, sound and Tapdaq listeners, which decide what to show from the state's name. A second
 * field holds one saved state, so popups can return to where they came from. Store purchases also
 * go through here.
 */
using UnityEngine;
using TPC.CameraScripts;

namespace GameBase
{
    public class GameManager : MonoBehaviour
    {
        public static GameManager instance;
        public FreeUpgradeMode freeUpgradeMode;
        [Header("Current Game State")]
        [SerializeField]
        private GameState currGameState = GameState.MainMenu;
        [Header("Previous Saved Game State")]
        [SerializeField]
        private GameState prevGameState = GameState.MainMenu;
        /// <summary>
        /// Changed only through ChangeSoundState.
        /// </summary>
        private SoundState currSoundState = SoundState.MenuMusic;
        public GameState PrevGameState { get { return prevGameState; } }
        public GameState CurrGameState { get { return currGameState; } }
        public SoundState CurrSoundState { get { return currSoundState; } }
        #region Initialization
        private void Awake()
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        //call this when core game state is changed
        public void ChangeState(GameState newGameState, SoundState newSoundState)
        {
            ChangeGameState(newGameState);
            ChangeSoundState(newSoundState);
        }
        //call this when core GameState is changed
        public void ChangeGameState(GameState newGameState)
        {
            Debug.LogWarning("GameManager.ChangeGameState (" + newGameState.ToString() + ") from " + currGameState.ToString());
            // Intercepts a move from GamePlay to any "Level…Popup" state once currentLevel reaches
            // currentLevelForRateUs and the user has not rated. The level popup is recorded as the
            // saved state and the rating popup is shown instead, so it can return there later. The
            // threshold rises by one each time: with threshold 5 at level 5, the next check needs
            // level 6.
            if (currGameState == GameState.GamePlay && newGameState.ToString().StartsWith("Level") && newGameState.ToString().EndsWith("Popup") && UserPrefs.currentLevel >= UserPrefs.currentLevelForRateUs && !UserPrefs.hasRated)
            {
                UserPrefs.currentLevelForRateUs++;
                SetGameState(newGameState);
                SaveCurrGameState();
                newGameState = GameState.GameRatingPopup;
            }
            // The state must be set before the listeners run, because they read CurrGameState to
            // choose what to display.
            SetGameState(newGameState);
            MenuManager.instance.UpdateDisplayMenu();
            PopupManager.instance.UpdatePopup();
            SoundManager.instance.PlayMusic();
            TapdaqListener.instance.GameStateChanged();
        }
        public void ChangeSoundState(SoundState newSoundState)
        {
            currSoundState = newSoundState;
            SoundManager.instance.PlaySound(newSoundState);
        }
        #endregion
        /// <summary>
        /// Holds only one state, so a second save overwrites the first.
        /// </summary>
        public void SaveCurrGameState()
        {
            prevGameState = currGameState;
        }
        public void ReturnToPreviousSavedState()
        {
            ChangeGameState(prevGameState);
        }
        #region Store
        public void PurchasePackage(string package)
        {
            PopupManager.instance.SpawnPopup(GameState.PointerLoading);
            StoreManager.Instance.PurchasePackage(package);
            AnalyticsManager.instance.LogDesignEvent("Store:IAP:PackageClicked:" + package);
        }

        public void PurchaseProductResult(string package, bool result, string receipt, string signature, bool isRestore = false)
        {
            // Removes the in-app loading object whether the purchase succeeded or failed.
            if (FindObjectOfType<PointerInAppLoading>())
            {
                Destroy(FindObjectOfType<PointerInAppLoading>().gameObject);
            }

            Debug.Log("purchase prodcut result " + result + " : " + package);
            if (result)
            {
                SoundManager.instance.PlaySound(SoundState.PopupSound);
                if (package == Constants.InApp_RemoveAds)
                {
                    Debug.Log("Package 1");
                    UserPrefs.isIgnoreAds = true;
                    UserPrefs.Save();
                }
                Debug.Log("menu purchase prodcut result " + result);
                // Sets the field only and does not notify menus or popups the way ChangeGameState
                // does.
                SetGameState(GameState.MainMenu);
            }
        }
        #endregion
        public void SetGameState(GameState newGameState)
        {
            currGameState = newGameState;
        }
    }
}
