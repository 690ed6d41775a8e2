/*
 * Keeps one instance across scene loads, reachable as AnalyticsManager.instance, whose two methods
 * pass their arguments unchanged to the static GameAnalytics calls, with no checks or batching.
 */
using UnityEngine;
using GameAnalyticsSDK;

namespace GameBase
{
    // Hands design and progression events to GameAnalytics.
    public class AnalyticsManager : MonoBehaviour
    {
        public static AnalyticsManager instance;

        private void Awake()
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }

        public void LogDesignEvent(string eventName)
        {
            GameAnalytics.NewDesignEvent(eventName);
        }

        public void LogProgressionEvent(GAProgressionStatus status, string progression01, string progression02, string progression03, int score)
        {
            GameAnalytics.NewProgressionEvent(status, progression01, progression02, progression03, score);
        }
    }
}
