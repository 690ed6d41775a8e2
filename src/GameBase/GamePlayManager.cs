/*
 * Runs one play session in the gameplay scene. It starts a run from the main menu, tracks the
 * player bike and its start and end positions, and turns completion, failure and running out of
 * time into analytics events, saved progress and GameManager state changes. An inactive copy of
 * the player made in Start is swapped in to revive a run, and the distance values are carried over
 * so the run continues. The isGamePlay flag gates the end-of-run handlers, so each acts at most
 * once per run and never while paused.
 */
using UnityEngine;
using System.Collections;
using FlippyBike;
using System.Collections.Generic;
using TPC.CameraScripts;
using GameBase;

/// <summary>
/// Serializable so that Set1 and Set2 can be edited in the Unity inspector.
/// </summary>
[System.Serializable]
public class LevelSet
{
    public int ThresholdLevel;
    public int MaxPatches;
}

namespace GameBase
{

    public class GamePlayManager : MonoBehaviour
    {
        public LevelSet Set1;
        public LevelSet Set2;
        public GameObject Player;
        public GameObject PlayerPhysical;
        public GameObject PlayerPrefab;
        public GameObject UpgradeParticle;
        public bool HasInput;
        public GameObject RevivePoint;
        public CameraManager camera;
        #region Player Distance
        /// <summary>
        /// X is the camera pivot height once a run starts; Y is the height used in the menu from
        /// Start.
        /// </summary>
        [Header("Y Values if Angle for Pos")]
        public Vector2 YAngleLimits = new Vector2(0.57f, -1.4f);
        #endregion
        #region OOG
        public void OutOfGasState()
        {
            Debug.LogError("Show OOG");
            OutOfGasMenu.SetActive(true);
        }
        #endregion
        #region ReviveHandling
        public void RevivePlayer()
        {

            Destroy(PlayerPhysical);
            Destroy(Player);
            // The distance values are saved to locals so they can be written back onto the revived
            // bike after SetupStartBike.
            float distanceCovered = CameraManager.singleton.player.distanceCovered;
            float maxDistanceToCover = CameraManager.singleton.player.maxDistanceToCover;
            isGamePlay = true;
            camera.target = PlayerPrefab.transform;
            PlayerPrefab.transform.position = RevivePoint.transform.position;
            // The spare copy becomes the live player and is registered as bike 0 and as the
            // current bike before it is activated and set up.
            PlayerPhysical = PlayerPrefab;
            camera.player = PlayerPrefab.GetComponent<PlayerMove>();
            BikeManager.instance.bikes[0] = camera.player;
            BikeManager.instance.currentBike = camera.player;
            AnalyticsManager.instance.LogDesignEvent("Player:Revive");
            PlayerPrefab.SetActive(true);
            BikeManager.instance.SetupStartBike();
            CameraManager.singleton.player.distanceCovered = distanceCovered;
            CameraManager.singleton.player.maxDistanceToCover = maxDistanceToCover;
            // Hands control back to CameraManager and locks X position plus Y and Z rotation, so
            // the revived bike stays in its plane.
            CameraManager.singleton.GetComponent<CameraController>().enabled = false;
            CameraManager.singleton.enabled = true;
            CameraManager.singleton.player.rb.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
            // Refreshes the fuel bar from the revived bike's values.
            instance.hud.UpdateFuel(CameraManager.singleton.player.fuelAmount, CameraManager.singleton.player.maxFuelAmount);
        }
        #endregion
        #region UpgradeParticles 
        public void ShowUpgradeParticles(float duration)
        {
            StartCoroutine(ShowUpgradeParticle(duration));
        }
        /// <summary>
        /// Keeps the particle object active for duration seconds, then hides it.
        /// </summary>
        IEnumerator ShowUpgradeParticle(float duration)
        {
            UpgradeParticle.SetActive(true);
            yield return new WaitForSeconds(duration);
            UpgradeParticle.SetActive(false);
        }

        #endregion

        #region Camera Pivot
        /// <summary>
        /// Changes only the Y of the active camera state's pivot; X and Z are kept.
        /// </summary>
        public void SetCameraPivotY(float y)
        {
            Vector3 prevPivotPosition = CameraManager.singleton.activeState.pivotPosition;
            CameraManager.singleton.activeState.pivotPosition = new Vector3(prevPivotPosition.x, y, prevPivotPosition.z);
        }
        #endregion

        /// <summary>
        /// Static, and reset in Start, so the new-best popup can appear once per scene load.
        /// </summary>
        public static bool IsHighScore = false;
        public static GamePlayManager instance;

        public bool OutOfGasShown;
        public bool ReviveOffered;
        public GameObject OutOfGasMenu;
        public Canvas hudCanvas;


        // game state
        public bool isGameStarted = false;
        public bool inGamplayScene;

        public HUDMenu hud;
        public LevelsManager levelsManager;

        public MilestoneManager milestoneManager;

        public Vector3 PlayerStartPosition;
        public Vector3 PlayerEndPosition;
        public float coveredDistance;
        public float DistanceCoins;
        public bool isGamePlay = false;


        private void Start()
        {
            SetCameraPivotY(YAngleLimits.y);
            AdsManager.instance.LoadAd();
            IsHighScore = false;
            PlayerStartPosition = BikeManager.instance.currentBike.transform.position;
            // The copy is made from the unmodified player, placed at the origin and kept inactive
            // as the spare that RevivePlayer uses.
            PlayerPrefab = Instantiate(PlayerPhysical, Vector3.zero, Quaternion.identity);
            PlayerPrefab.SetActive(false);
            // Invoke finds the method by name, so FixCollision must keep its name.
            Invoke("FixCollision", 0.1f);
        }

        void FixCollision()
        {
            PlayerPhysical.GetComponent<PlayerMove>().Toggle_Driver_BikeCollision(true);
        }

        public void AssignDistance()
        {
            // Truncates the distance: 123.9 m shows as "123m".
            hud.DistanceText.text = ((int)CoveredDistance()).ToString() + "m";
        }

        public float CoveredDistance()
        {
            // Measures the straight-line distance between the two points, not the length of the
            // path.
            return Vector3.Distance(PlayerEndPosition, PlayerStartPosition);
        }
        public void SpeedTutorialHandling()
        {
            if (!UserPrefs.IsTutorial1)
            {
                hud.Toggle_Tutorial(true, "Hold To Speed Up");
            }
        }
        public void StartGame()
        {
            SocialManager.instance.shouldShare = false;
            if (!instance.inGamplayScene)
            {
                SpeedTutorialHandling();
                // Starts only once, only from the main menu state, and only when not flagged as in
                // the gameplay scene.
                if (!isGameStarted & GameManager.instance.CurrGameState == GameState.MainMenu)
                {
                    SetCameraPivotY(YAngleLimits.x);
                    isGameStarted = true;
                    CameraManager.singleton.player.RestoreSprings(true);
                    CameraManager.singleton.player.bikeSounds.LowEngine.volume = 0.45f;
                    GameManager.instance.ChangeGameState(GameState.GamePlay);
                    isGamePlay = true;
                    AnalyticsManager.instance.LogDesignEvent("LevelStart:Episode" + UserPrefs.currentEpisode + ":Level" + UserPrefs.currentLevel);
                    AnalyticsManager.instance.LogProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Start, "LevelStart", "Episode" + UserPrefs.currentEpisode, "Level" + UserPrefs.currentLevel, CoinsManager.instance.TotalCoins);
                    // Saved after switching to GamePlay, so popups shown during the run return to
                    // gameplay.
                    GameManager.instance.SaveCurrGameState();
                    EnableHUD();

                }
            }
        }

        public void PauseGame()
        {
            // Clearing isGamePlay also makes LevelComplete, LevelFail and the last out-of-time
            // step ignore calls while paused.
            isGamePlay = false;
            GameManager.instance.ChangeGameState(GameState.GamePausePopup);
        }

        public void UnPauseGame()
        {
            isGamePlay = true;
            GameManager.instance.ChangeGameState(GameState.GamePlay);
        }

        public void EnableHUD()
        {
            hudCanvas.enabled = true;
        }

        public void DisableHUD()
        {
            hudCanvas.enabled = false;
        }

        public void Toggle_Tutorial(bool b)
        {
        }

        public void RewardUserSkipLevel()
        {
            AnalyticsManager.instance.LogDesignEvent("LevelSkip:Episode" + UserPrefs.currentEpisode + ":Level" + UserPrefs.currentLevel);
            AnalyticsManager.instance.LogProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Complete, "LevelSkip", "Episode" + UserPrefs.currentEpisode, "Level" + UserPrefs.currentLevel, CoinsManager.instance.TotalCoins);
            // currentEpisode is treated as 1-based here, so episode 1 updates index 0.
            UserPrefs.levelUnlockArray[UserPrefs.currentEpisode - 1]++;
            UserPrefs.currentLevel++;
            GameManager.instance.ChangeGameState(GameState.LoadingMenu);
        }
        public void PlayLevelSolution()
        {
        }

        public void LevelComplete()
        {
            // Guard: only the first call during an active run goes on.
            if (isGamePlay)
            {
                isGamePlay = false;
            }
            else
                return;
            AnalyticsManager.instance.LogDesignEvent("LevelComplete:Episode" + UserPrefs.currentEpisode + ":Level" + UserPrefs.currentLevel);
            AnalyticsManager.instance.LogProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Complete, "LevelComplete", "Episode" + UserPrefs.currentEpisode, "Level" + UserPrefs.currentLevel, CoinsManager.instance.TotalCoins);
            SoundManager.instance.UpdateMusicVolume(0);
            GameManager.instance.ChangeSoundState(SoundState.LevelComplete);
            // Mutes the music and plays the completion sound now, then shows the popup two seconds
            // later. LevelCompleteReal is called by name.
            Invoke("LevelCompleteReal", 2);
        }
        void LevelCompleteReal()
        {
            GameManager.instance.ChangeGameState(GameState.LevelCompletePopup);
        }

        public void LevelFail()
        {
            if (isGamePlay)
            {
                isGamePlay = false;
            }
            else
                return;
            AnalyticsManager.instance.LogDesignEvent("LevelFail:Episode" + UserPrefs.currentEpisode + ":Level" + UserPrefs.currentLevel);
            AnalyticsManager.instance.LogProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Fail, "LevelFail", "Episode" + UserPrefs.currentEpisode, "Level" + UserPrefs.currentLevel, CoinsManager.instance.TotalCoins);
            GameManager.instance.ChangeState(GameState.LevelFailPopup, SoundState.LevelFail);
        }

        public void OfferRevive()
        {
            hud.ReviveMenu.SetActive(true);
        }

        public void LevelOutOfTime()
        {
            CameraManager.singleton.player.bikeSounds.HighCrash.gameObject.SetActive(false);
            CameraManager.singleton.player.bikeSounds.lowCrash.gameObject.SetActive(false);
            CameraManager.singleton.player.bikeSounds.IdleEngine.gameObject.SetActive(false);
            CameraManager.singleton.player.bikeSounds.WooshSound.gameObject.SetActive(false);
            // Each call runs only the first branch that applies. The order is: the out-of-gas menu
            // once; then a revive offer once, unless the bike is out of fuel or the level is a
            // multiple of 4 while unrated (level 8 unrated skips it); then a new best distance
            // once; and only after that the final out-of-time result.
            if (CameraManager.singleton.player.OutOfFuel & !OutOfGasShown)
            {
                Debug.LogError("OOG");
                OutOfGasState();
                OutOfGasShown = true;
            }
            else if (!ReviveOffered & !CameraManager.singleton.player.OutOfFuel && !(UserPrefs.currentLevel % 4 == 0 && !UserPrefs.hasRated))
            {
                OfferRevive();
                ReviveOffered = true;
            }
            else if (CameraManager.singleton.player.TotalDistance > UserPrefs.BestDistance & !IsHighScore)
            {
                IsHighScore = true;
                UserPrefs.BestDistance = (int)CameraManager.singleton.player.TotalDistance;
                SocialManager.instance.shouldShare = true;
                GameManager.instance.ChangeState(GameState.NewBestScorePopup, SoundState.LevelComplete);
            }
            else {
                AdsManager.instance.LoadRewardedVideo();
                // The same once-per-run guard as LevelFail. It comes after the rewarded video
                // request, which is made on every call that reaches this branch.
                if (isGamePlay)
                {
                    isGamePlay = false;
                }
                else
                    return;
                try
                {
                    // Falls back to PlayerPhysical if reading the current bike throws.
                    PlayerEndPosition = BikeManager.instance.currentBike.transform.position;
                }
                catch (System.Exception)
                {
                    PlayerEndPosition = PlayerPhysical.transform.position;
                }
                coveredDistance = CoveredDistance();
                UserPrefs.Save();
                // Coins earned by distance: for example, a total distance of 500 with a factor of
                // 10 gives 50. This is added to the run's coin count before the milestone check.
                DistanceCoins = CameraManager.singleton.player.TotalDistance / UserPrefs.CoinsPerDistanceFactor;
                CameraManager.singleton.player.CoinsInSingleRun += DistanceCoins;
                milestoneManager.CheckMileStoneCompletion(MileStoneType.COINS_IN_SINGLE_RUN, (int)CameraManager.singleton.player.CoinsInSingleRun);
                instance.milestoneManager.CheckMileStoneCompletion(MileStoneType.TRAVEL_IN_SINGLE_RUN, (int)coveredDistance);
                UserPrefs.TimesPlayed++;
                UserPrefs.Save();
                AnalyticsManager.instance.LogDesignEvent("LevelFail:Episode" + UserPrefs.currentEpisode + ":Level" + UserPrefs.currentLevel);
                AnalyticsManager.instance.LogProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Fail, "LevelFail", "Episode" + UserPrefs.currentEpisode, "Level" + UserPrefs.currentLevel, CoinsManager.instance.TotalCoins);
                GameManager.instance.ChangeState(GameState.LevelOutOfTimePopup, SoundState.LevelFail);
            }

        }
        #region Invokes
        public void InvokeLevelOutOfTime()
        {
            // Each call schedules another LevelOutOfTime run three seconds later.
            Invoke("LevelOutOfTime", 3);
        }
        #endregion
        // player selects to leave game and return home
        public void LeaveGameToHome()
        {
            isGamePlay = false;
            AnalyticsManager.instance.LogDesignEvent("LeaveGame:Episode" + UserPrefs.currentEpisode + ":Level" + UserPrefs.currentLevel);
            AnalyticsManager.instance.LogProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Fail, "LeaveGame", "Episode" + UserPrefs.currentEpisode, "Level" + UserPrefs.currentLevel, CoinsManager.instance.TotalCoins);
            GameManager.instance.ChangeSoundState(SoundState.ButtonClickSound);
            // Goes through MenuManager so that its ordered-menu index also points at the main
            // menu.
            MenuManager.instance.SwitchToOrderedMenu(GameState.MainMenu);
        }
        #region set singleton
        private void OnEnable()
        {
            // The first instance to enable becomes the singleton; later ones only log an error.
            if (instance == null)
            {
                instance = this;
            }
            else
            {
                Debug.LogError("GamePlayManager.OnEnable() instance already exists");
            }
        }

        private void OnDisable()
        {
            // Clears the singleton only when this object owns it.
            if (instance == this)
            {
                instance = null;
            }
            else
            {
                Debug.LogError("GamePlayManager.OnDisable() instance is not this");
            }
        }
        #endregion
    }
}
