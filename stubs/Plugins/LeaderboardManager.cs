// Stand-in for AppAdvisory's leaderboard (game service): keeps the best score reported, in memory.
using UnityEngine;

namespace AppAdvisory.social
{
    public static class LeaderboardManager
    {
        static int best;

        public static void ReportScore(int score)
        {
            best = Mathf.Max(best, score);
            Debug.Log("Leaderboard: reported " + score);
        }

        public static void ShowLeaderboardUI()
        {
            Debug.Log("Leaderboard: 1. You " + best);
        }
    }
}
