/*
 * Disables the finish line once no camera can see this plane any more, but only after the finish
 * has been crossed.
 */
using FlippyBike;
using UnityEngine;

public class FinishLinePlane : MonoBehaviour
{
    public FinishLineTrigger lineTrigger;
    void OnBecameInvisible()
    {
        if (lineTrigger && lineTrigger.CanHide)
            lineTrigger.DisableFinishLine();

    }
}
