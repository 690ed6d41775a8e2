/*
 * Handles the level's end. Start randomly shows one final hurdle. Crossing the trigger as the
 * player logs completion and shows the stage-complete UI. It then advances and saves the level,
 * starts the next level, checks milestones and plays confetti for two seconds. CanHide marks a
 * crossed finish, which lets FinishLinePlane switch the finish patch off once it leaves the view.
 */
using GameBase;
using UnityEngine;

namespace FlippyBike
{
    /// <summary>
    /// Each frame, sets this object's rotation to the inverse of the rotation of the object named
    /// "NewBike", which it finds in Start.
    /// </summary>
    public class FollowGO : MonoBehaviour
    {
        public GameObject wayPoint;
        Vector3 wayPointPos;

        public float speed = 100f;

        // Use this for initialization
        void Start()
        {
            wayPoint = GameObject.Find("NewBike");
        }

        // Update is called once per frame
        void Update()
        {
            transform.rotation = Quaternion.Inverse(wayPoint.transform.rotation);
        }
    }

    public class FinishLineTrigger : MonoBehaviour
    {
        public GameObject[] confetti;
        public bool CanHide;

        public GameObject[] finalHurdles;

        // Use this for initialization
        void Start()
        {
            // The index is chosen before all hurdles are switched off. The array needs at least
            // one entry, or the final SetActive goes out of range.
            int randomHurdleIndex = UnityEngine.Random.Range(0, finalHurdles.Length);

            for (int i = 0; i < finalHurdles.Length; i++)
            {
                finalHurdles[i].SetActive(false);
            }
            finalHurdles[randomHurdleIndex].SetActive(true);

        }

        void OnEnable()
        {
            // Resets on every enable, so a reused finish line can trigger again.
            CanHide = false;

        }

        void OnTriggerEnter(Collider other)
        {
            if (other.gameObject.tag == "Player")
            {
                // Once a crossing sets CanHide, later player contacts are ignored until
                // DisableFinishLine or OnEnable clears it.
                if (CanHide)
                    return;
                CanHide = true;


                // These events are logged before the increment below, so they name the level that
                // was just finished.
                AnalyticsManager.instance.LogDesignEvent("LevelComplete:Episode" + UserPrefs.currentEpisode + ":Level" + UserPrefs.currentLevel);
                AnalyticsManager.instance.LogProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Complete, "LevelComplete", "Episode" + UserPrefs.currentEpisode, "Level" + UserPrefs.currentLevel, 0);

                GamePlayManager.instance.hud.ShowStageCompletion(2f);
                GameBase.UserPrefs.currentLevel++;
                UserPrefs.Save();

                GamePlayManager.instance.levelsManager.InGameLevelIncreased = true;
                GamePlayManager.instance.levelsManager.InitializeLevel();
                // Passes currentLevel - 1, which after the increment is the completed level.
                GamePlayManager.instance.milestoneManager.CheckMileStoneCompletion(MileStoneType.STAGE_COMPLETION, UserPrefs.currentLevel - 1);

                for (int i = 0; i < confetti.Length; i++)
                {
                    confetti[i].SetActive(true);
                }

                SoundManager.instance.PlaySoundClipWithId(1);
                // Runs after the same two seconds passed to ShowStageCompletion.
                Invoke("HideConfetti", 2f);
            }
        }

        public void HideConfetti()
        {
            for (int i = 0; i < confetti.Length; i++)
            {
                confetti[i].SetActive(false);
            }
        }

        /// <summary>
        /// Clears CanHide so that a later crossing is counted again.
        /// </summary>
        public void DisableFinishLine()
        {
            CanHide = false;
            PatchManager.instance.FinishPatch.SetActive(false);
        }
    }
}
