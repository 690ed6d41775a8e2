/*
 * Each CheckMileStoneCompletion call walks all milestones. For every milestone of the given type
 * whose ThresholdToAchieve the value reaches, and whose vehiclesUnlockArray slot at Prefs_Index is
 * still false, it sets that slot and saves. One call can unlock several milestones: a value of 500
 * against thresholds 100 and 400 unlocks both.
 */
using UnityEngine;
using GameBase;

/// <summary>
/// A milestone reached unlocks its bike once: the value must reach ThresholdToAchieve.
/// </summary>
public class MilestoneManager : MonoBehaviour
{
    public Milestone[] milestones;

    public void CheckMileStoneCompletion(MileStoneType type, int value)
    {
        for (int i = 0; i < milestones.Length; i++)
        {
            Milestone m = milestones[i];
            if (m.Type == type && value >= m.ThresholdToAchieve && !UserPrefs.vehiclesUnlockArray[m.Prefs_Index])
            {
                UserPrefs.vehiclesUnlockArray[m.Prefs_Index] = true;
                UserPrefs.Save();
                Debug.Log("Milestone " + type + " " + m.ThresholdToAchieve + " reached: bike " + m.Bike_to_Unlock + " unlocked");
            }
        }
    }
}
