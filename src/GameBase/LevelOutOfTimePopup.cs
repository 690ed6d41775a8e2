/*
 * Is the run-over popup. It shows the current and best distance and the coins earned, and it also
 * shows a doubled amount offered through a rewarded video. Claiming (Home or Escape) spawns flying
 * coins along RectTranslate paths. It then waits, adds the distance coins, shows an ad, reloads
 * the active scene and switches to the main menu. Update refreshes the claim and double-coin
 * buttons every frame from whether a rewarded ad is loaded.
 */
using AppAdvisory.social;
using System.Collections;
using System.Collections.Generic;
using TPC.CameraScripts;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace GameBase
{
    //Script to handel game level out of time popup
    public class LevelOutOfTimePopup : MonoBehaviour
    {
        #region Public References
        /// <summary>
        /// Set by the first claim so that repeated taps or Escape presses cannot start a second
        /// coin animation and award the coins twice.
        /// </summary>
        public bool IsClaimed = false;
        public GameObject coinObject;
        public Button DoubleCoinButton;
        public Button ClaimButton;
        public Sprite Green;
        public Sprite Blue;
        public Sprite P_Green;
        public Sprite P_Blue;
        public Text CurrDistance, BestDistance, DoubleCoinsText, CoinsEarned;
        public GameObject StartPoint, TargetPoint;
        public GameObject shareButtons;
        /// <summary>
        /// Sets both how many coins fly (one per frame) and the wait before moving on: with 20
        /// coins, ProceedNext waits 20/15 ≈ 1.33 seconds.
        /// </summary>
        public float CoinAnimLoopLimit = 20;
        #endregion

        #region Unity Life Cycle
        void Awake()
        {
            coinObject.SetActive(false);

            // Makes the player's ragdoll kinematic 1.5 seconds after the popup appears, which
            // leaves the ragdoll that long to move first.
            Invoke("FixRB", 1.5f);
            CameraManager.singleton.player.bikeSounds.DisableAll();
        }

        IEnumerator CoinsAnimation()
        {
            yield return new WaitForSeconds(0.1f);
            // Spawns one coin per frame after a 0.1-second pause, so the coins leave in a stream
            // rather than all at once.
            for (int i = 0; i < CoinAnimLoopLimit; i++)
            {
                GameObject coin = Instantiate((GameObject)Resources.Load("FlyingCoin"));
                coin.transform.SetParent(transform);
                // Speed 2 moves RectTranslate's progress from 0 to 1 in about half a second per
                // coin.
                coin.GetComponent<RectTranslate>().StartMovement(StartPoint.transform.position, TargetPoint.transform.position, 2);

                yield return null;
            }
            StartCoroutine(ProceedNext());
        }
        void FixRB()
        {
            CameraManager.singleton.player.MakeRagdollKinematic();
        }
        #endregion


        #region OnButtonClicks
        public void OnPressHome()
        {
            // Later calls return at once after the first, so the coins are added only once for
            // this popup.
            if (IsClaimed) return;

            IsClaimed = true;
            GameManager.instance.ChangeSoundState(SoundState.ButtonClickSound);
            StartCoroutine(CoinsAnimation());

        }
        public void Revive()
        {
            GamePlayManager.instance.RevivePlayer();
        }
        IEnumerator ProceedNext()
        {
            // The wait grows with the coin count so that the last coins can finish flying before
            // the scene reloads.
            yield return new WaitForSeconds(CoinAnimLoopLimit / 15f);
            Debug.Log("in press home button");
            CoinsManager.instance.AddCoins((int)GamePlayManager.instance.DistanceCoins);
            AdsManager.instance.ShowAd();
            // Reloads the active scene, then calls SwitchToOrderedMenu on MenuManager to go to the
            // main menu.
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
            MenuManager.instance.SwitchToOrderedMenu(GameState.MainMenu);

        }
        public void DoubleCoins()
        {
            AdsManager.instance.ShowRewardedVideo();
        }
        public void OnPressRestart()
        {
            AdsManager.instance.ShowAd();
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
            GameManager.instance.ChangeState(GameState.GamePlay, SoundState.ButtonClickSound);
        }

        #endregion


        #region Unity Life Cycle
        void OnEnable()
        {
            SoundManager.instance.UpdateMusicVolume(0);
            SoundManager.instance.UpdateAmbienceVolume(0);
            GameManager.instance.ChangeSoundState(SoundState.LevelFail);
            BestDistance.text = "Best: " + UserPrefs.BestDistance.ToString() + " m";
            // Truncates the player's distance to whole metres for display.
            CurrDistance.text =((int) CameraManager.singleton.player.TotalDistance) + " m";
            UpdateCoins();
        }
        public void UpdateCoins()
        {
            CoinsEarned.text = ((int)GamePlayManager.instance.DistanceCoins).ToString();
            // The doubled value is the truncated coin count times two, so it always matches the
            // displayed amount times two; for example, 37.8 coins shows 37 and 74.
            DoubleCoinsText.text = ((int)GamePlayManager.instance.DistanceCoins * 2).ToString();
        }
        void OnDisable()
        {
            SoundManager.instance.ResetAllVolumes();
        }
        #endregion

        private void Update()
        {
            // Polls every frame, so the double-coin button becomes usable as soon as an ad
            // finishes loading. The claim button's normal and pressed sprites switch to the blue
            // pair when an ad is available and to the green pair when it is not.
            bool adLoaded = AdsManager.instance.IsRewardedAdLoaded();
            SpriteState st = new SpriteState();
            st.pressedSprite = adLoaded ? P_Blue : P_Green;
            ClaimButton.spriteState = st;
            DoubleCoinButton.interactable = adLoaded;
            ClaimButton.image.sprite = adLoaded ? Blue : Green;

            if (Input.GetKeyDown(KeyCode.Escape))
            {
                OnPressHome();
            }
        }

        public void FB()
        {
            SocialManager.instance.FacebookLogin();
        }
        public void Tweet()
        {
            SocialManager.instance.Tweet();
        }
    }
}
