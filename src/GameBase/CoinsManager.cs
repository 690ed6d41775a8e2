/*
 * Keeps the player's coin balance as a persistent singleton. The balance is loaded from UserPrefs
 * when the object is enabled and written back on every change. Both additions and deductions go
 * through ForceAddCoins, which saves the total and then pulses the coin counter. OfflineAward
 * compares the stored last-open time with now; after at least an hour it works out an offline
 * reward and opens its popup through GameManager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TPC.CameraScripts;
namespace GameBase
{

    public class CoinsManager : MonoBehaviour
    {
        public static CoinsManager instance;
        [SerializeField]
        int totalCoins;
        public int OfflineCoins;
        public bool hasAwardedOfflineCoins = false;
        //cached references
        public Text coinsText;
        public GameObject coins;
        public int TotalCoins
        { get { return totalCoins; } }
        private void Awake()
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }

        // Use this for initialization
        void Start()
        {
            coinsText.text = FormatNumber(totalCoins);
        }

        /// <summary>
        /// Unity runs this before Start, so Start already displays the saved total.
        /// </summary>
        private void OnEnable()
        { UserPrefs.Load(); totalCoins = UserPrefs.totalCoins; }

        /// <summary>
        /// ForceAddCoins also calls this directly as its save step, so every balance change is
        /// written at once.
        /// </summary>
        void OnDisable()
        { UserPrefs.totalCoins = totalCoins; UserPrefs.Save(); }


        //bool functions
        public bool AddCoins(int newCoins)
        {
            if (newCoins >= 0)
            { ForceAddCoins(newCoins); return true; }
            return false;
        }

        /// <summary>
        /// Rejecting negative amounts means DeductCoins can never raise the balance. Any amount
        /// above the current total is refused.
        /// </summary>
        public bool CanDeductCoins(int coinsToDeduct)
        {
            if (coinsToDeduct < 0)
                return false;
            // avoid going into negative coins
            return coinsToDeduct <= totalCoins;
        }

        public bool DeductCoins(int coinsToDeduct)
        {
            if (CanDeductCoins(coinsToDeduct))
            { ForceAddCoins(-coinsToDeduct); return true; }
            return false;
        }

        /// <summary>
        /// Takes a signed amount: AddCoins passes a checked positive value and DeductCoins a
        /// checked, negated one.
        /// </summary>
        void ForceAddCoins(int newCoins)
        {
            totalCoins += newCoins;
            OnDisable();
            StartCoroutine(DisplayUpdatedCoins());
        }
        /// <summary>
        /// Each wait matches the tween before it, so the counter grows to 1.2 over 0.1 s, shrinks
        /// to 0.8 over 0.5 s, then returns to normal size over 0.5 s.
        /// </summary>
        public IEnumerator DisplayUpdatedCoins()
        {
            coinsText.text = FormatNumber(totalCoins);
            iTweenUGUI.ScaleTo(coins, iTween.Hash("scale", new Vector3(1.2f, 1.2f, 1.2f), "time", 0.1f, "easetype", "linear"));
            yield return new WaitForSeconds(0.1f);
            iTweenUGUI.ScaleTo(coins, iTween.Hash("scale", new Vector3(0.8f, 0.8f, 0.8f), "time", 0.5f, "easetype", "linear"));
            yield return new WaitForSeconds(0.5f);

            iTweenUGUI.ScaleTo(coins, iTween.Hash("scale", new Vector3(1f, 1f, 1f), "time", 0.5f, "easetype", "linear"));
        }
        public void OfflineAward()
        {
            try
            {
                System.DateTime currTime = System.DateTime.Now;
                System.DateTime timeFromString;

                // A missing or unparsable timestamp throws here. The catch swallows it, so no
                // reward is given, but the timestamp below is still refreshed.
                long binaryTime = long.Parse(UserPrefs.lastOpenedAppTime);
                timeFromString = System.DateTime.FromBinary(binaryTime);

                System.TimeSpan difference = currTime.Subtract(timeFromString);
                if (difference.TotalMinutes >= 60)
                {
                    // Only whole hours count, multiplied by the rate that OfflineCoinsLevel picks,
                    // wrapped to the array length. For example, 150.9 minutes becomes 150, which
                    // divides to 2, giving twice that rate. The amount is stored here but not
                    // added to totalCoins.
                    OfflineCoins = ((int)difference.TotalMinutes / 60) * UserPrefs.OfflineCoinsArray[UserPrefs.OfflineCoinsLevel % UserPrefs.OfflineCoinsArray.Length];
                    Debug.LogError("Minutes greater than 1: Giving Reward: " + OfflineCoins);
                    Debug.LogError("Reward Offline Coins: " + OfflineCoins);
                    GameManager.instance.SaveCurrGameState();
                    GameManager.instance.ChangeState(GameState.OfflineRewardPopup, SoundState.ButtonClickSound);
                    hasAwardedOfflineCoins = true;
                }
            }
            catch (System.Exception)
            { }

            // Written whether or not a reward was given, so the next check measures from this
            // call.
            UserPrefs.lastOpenedAppTime = System.DateTime.Now.ToBinary().ToString();
            UserPrefs.Save();
        }

        private void OnApplicationQuit()
        {
        }

        /// <summary>
        /// Uses integer division, so values are truncated: 2750000 gives "2M", 1500 gives "1K", and
        /// 1000 stays "1000" because both tests are strict.
        /// </summary>
        public string FormatNumber(int number)
        {
            string formatted = string.Empty;
            if (number > 1000000)
            {
                formatted = Mathf.Floor(number / 1000000).ToString() + "M";
            }
            else if (number > 1000)
            {
                formatted = Mathf.Floor(number / 1000).ToString() + "K";
            }
            else
            {
                formatted = number.ToString();
            }
            return formatted;
        }
    }
}
