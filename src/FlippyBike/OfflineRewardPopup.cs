/*
 * Runs the offline-earnings popup: it shows the stored offline coins and their double. Each frame
 * it switches the claim button sprites and the double button's interactable state according to
 * whether a rewarded ad is loaded. Claiming disables the claim button and spawns flying coins one
 * per frame. After a pause it adds the offline coins, restores the previous game state and
 * destroys the popup.
 */
using System.Collections;
using UnityEngine;
using GameBase;
using UnityEngine.UI;
namespace FlippyBike
{
    public class OfflineRewardPopup : MonoBehaviour
    {
        public Button ClaimButton;
        public Sprite Blue,Green,P_Blue,P_Green;
        public GameObject coinObject;
        public Text coinsText;
        public Text DoubleCoins;
        public Button DoubleButton;
        public GameObject StartPoint;
        public GameObject TargetPoint;
        /// <summary>
        /// Sets the number of coins spawned and, divided by 15, the seconds ProceedNext waits: 20
        /// gives 20 coins and a wait of about 1.33 s.
        /// </summary>
        public float CoinAnimLoopLimit = 20;

        void Awake()
        {

        }

        private IEnumerator CoinsAnimation()
        {
            yield return new WaitForSeconds(0.1f);
            for (int i = 0; i < CoinAnimLoopLimit; i++)
            {
                GameObject coin = Instantiate(Resources.Load("FlyingCoin") as GameObject);
                // Parenting each coin to the popup means the coins are destroyed along with it in
                // ProceedNext.
                coin.transform.parent = transform;
                coin.GetComponent<RectTranslate>().StartMovement(StartPoint.transform.position, TargetPoint.transform.position, 2);
                yield return null;
            }
            StartCoroutine(ProceedNext());
        }

        void Start()
        {
            int offlineCoins = GameBase.CoinsManager.instance.OfflineCoins;
            coinsText.text = CoinsManager.instance.FormatNumber(offlineCoins);
            DoubleCoins.text = (offlineCoins * 2).ToString();
            AnalyticsManager.instance.LogDesignEvent("MainMenu:OfflineReward");
        }

        void Update()
        {
            bool adLoaded = AdsManager.instance.IsRewardedAdLoaded();
            SpriteState st = new SpriteState();
            st.pressedSprite = !adLoaded ? P_Green : P_Blue;
            DoubleButton.interactable = adLoaded;
            ClaimButton.image.sprite = !adLoaded ? Green : Blue;
            ClaimButton.spriteState = st;
        }

        public void ReceiveOfflineReward()
        {
            ClaimButton.interactable = false;
            GameManager.instance.ChangeSoundState(SoundState.ButtonClickSound);
            StartCoroutine(CoinsAnimation());
        }

        private IEnumerator ProceedNext()
        {
            yield return new WaitForSeconds(CoinAnimLoopLimit / 15);
            // Adds the single offline amount, not the doubled one shown in DoubleCoins.
            CoinsManager.instance.AddCoins(CoinsManager.instance.OfflineCoins);
            GameManager.instance.ChangeSoundState(SoundState.ButtonClickSound);
            GameManager.instance.ReturnToPreviousSavedState();
            GameBase.AnalyticsManager.instance.LogDesignEvent("OfflineReward:MainMenu");
            Destroy(this.gameObject);
        }

    }
}
