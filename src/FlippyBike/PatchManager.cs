/*
 * Keeps one static instance for the enabled PatchManager, together with a patch counter that
 * LevelsManager resets to 1. A second enabled copy only logs an error and does not replace the
 * first.
 */
using UnityEngine;

namespace FlippyBike
{
    public class PatchManager : MonoBehaviour
    {
        public static PatchManager instance;
        public GameObject FinishPatch;
        public int patchCount = 1;

        void Start()
        {

        }

        void OnEnable()
        {
            if (instance == null)
                instance = this;
            else
                Debug.LogError("PatchManager.OnEnable() instance already exists");
        }

        void OnDisable()
        {
            if (instance == this)
                instance = null;
            else
                Debug.LogError("PatchManager.OnDisable() instance is not this");
        }
    }
}
