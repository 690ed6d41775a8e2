/*
 * Serializable data record with four public fields and no behavior.
 */
using UnityEngine;

/// <summary>
/// Lets Unity serialize these fields.
/// </summary>
[System.Serializable]
public class Milestone
{
    public MileStoneType Type;
    public int ThresholdToAchieve;
    public int Bike_to_Unlock;
    public int Prefs_Index;
}
