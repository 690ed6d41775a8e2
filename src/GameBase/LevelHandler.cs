/*
 * Drives one level button in the levels grid. The level number comes from the GameObject's name.
 * Start caches the Image and Button and then calls UpdateStatus, which tints the button as
 * unlocked, locked or selected from the current episode's progress in UserPrefs. Clicks go to the
 * active LevelsMenu as a zero-based index.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GameBase
{
    public class LevelHandler : MonoBehaviour
    {
        //==============================
        //   VARIABLES
        //==============================
        private Image circleImage;

        private Button buttonScript;
        public Text levelNoText;

        /// <summary>
        /// One-based level number parsed from the object's name.
        /// </summary>
        private int levelIndex;

        //==============================
        //   UNITY FUNCTIONS
        //==============================
        private void Start()
        {
            circleImage = GetComponent<Image>();
            buttonScript = GetComponent<Button>();
            UpdateStatus();
        }

        //==============================
        //   CUSTOM FUNCTIONS
        //==============================
        public void OnClick()
        {
            if (LevelsMenu.instance)
            {
                // Does nothing while no LevelsMenu is enabled, because LevelsMenu clears its
                // instance on disable.
                LevelsMenu.instance.OnLevelClick(levelIndex - 1);
            }
        }

        public void UpdateStatus()
        {
            // int.Parse throws if the object's name is not a plain integer such as "7".
            levelIndex = int.Parse(gameObject.name);
            levelNoText.text = levelIndex.ToString();
            circleImage.color = Color.white;

            // The stored value is the highest open level of the episode: with 5 stored, buttons 1
            // to 5 are tinted as unlocked and buttons 6 and up are grey.
            UpdateUnlockState(levelIndex <= UserPrefs.levelUnlockArray[UserPrefs.currentEpisode - 1]);

            // A current level beyond the unlocked range falls back to level 1, so an open level is
            // the one shown as selected.
            if (UserPrefs.currentLevel > UserPrefs.levelUnlockArray[UserPrefs.currentEpisode - 1])
            {
                UserPrefs.currentLevel = 1;
            }
            // Runs after the unlock tint, so a selected button's colors replace it.
            UpdateSelectState(levelIndex == UserPrefs.currentLevel);
            // The label takes the button's final normal color.
            levelNoText.color = buttonScript.colors.normalColor;
        }

        private void UpdateUnlockState(bool isUnlocked)
        {
            var colorBlock = buttonScript.colors;
            if (isUnlocked)
            {
                // Episodes other than 1 to 3 keep the button's existing normal and highlighted
                // colors.
                switch (UserPrefs.currentEpisode)
                {
                    case 1:
                        colorBlock.normalColor = new Color32(12, 170, 255, 255);
                        colorBlock.highlightedColor = new Color32(12, 170, 255, 255);
                        break;
                    case 2:
                        colorBlock.normalColor = new Color32(130, 223, 0, 255);
                        colorBlock.highlightedColor = new Color32(130, 223, 0, 255);
                        break;
                    case 3:
                        colorBlock.normalColor = new Color32(255, 80, 121, 255);
                        colorBlock.highlightedColor = new Color32(255, 80, 121, 255);
                        break;
                }
            }
            else
            {
                colorBlock.normalColor = new Color32(186, 186, 186, 255);
                colorBlock.highlightedColor = new Color32(186, 186, 186, 255);
            }
            colorBlock.pressedColor = new Color32(0, 0, 51, 255);
            buttonScript.colors = colorBlock;
        }

        private void UpdateSelectState(bool isSelected)
        {
            if (isSelected)
            {
                var colorBlock = buttonScript.colors;

                colorBlock.normalColor = new Color32(0, 0, 51, 255);
                colorBlock.highlightedColor = new Color32(0, 0, 51, 255);

                buttonScript.colors = colorBlock;
            }
        }
    }
}
