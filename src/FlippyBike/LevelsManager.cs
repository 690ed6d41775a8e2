/*
 * Sets up a level from the saved level number. It works out how many patches the level has and
 * saves that count, then gives the current bike its target distance at 180 per patch. It also
 * resets the patch counter, the distance covered and the HUD progress bar.
 */
using System;
using UnityEngine;

namespace FlippyBike
{
    public class LevelsManager : MonoBehaviour
    {
        [Serializable]
        public struct PatchType
        {
            public Material material;
            public Texture snowTexture;
            public Texture greenTexture;
        }

        public PatchType[] patchType;
        public int currentLevel;
        public int currentNumberOfPatches;
        public bool InGameLevelIncreased;

        void Start()
        {
            InitializeLevel();
        }

        public void InitializeLevel()
        {
            int extraStep = GameBase.UserPrefs.currentLevel - 1;
            currentLevel = GameBase.UserPrefs.currentLevel;
            GameBase.GamePlayManager.instance.hud.setLevelNumer();
            // Levels 1 and 2 get 4 patches per level (4, then 8). From level 3 on the count is
            // (level - 1) * 8, so level 3 has 16 patches and a target distance of 2880.
            currentNumberOfPatches = currentLevel > 2 ? extraStep * 8 : currentLevel * 4;
            GameBase.UserPrefs.PreviousPatches = currentNumberOfPatches;
            GameBase.UserPrefs.Save();
            BikeManager.instance.currentBike.maxDistanceToCover = (currentNumberOfPatches * 180f);
            PatchManager.instance.patchCount = 1;
            BikeManager.instance.currentBike.distanceCovered = 0f;
            GameBase.GamePlayManager.instance.hud.UpdateDistanceCovered(0f, BikeManager.instance.currentBike.maxDistanceToCover);
        }
    }
}
