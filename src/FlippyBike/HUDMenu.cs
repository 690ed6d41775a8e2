/*
 * Drives the in-game HUD: it maps fuel and distance values onto sliders, and briefly shows
 * tutorial, combo, coin, perfect-landing, instruction and stage-passed elements that it hides
 * again after a fixed delay. Timed hides use either Invoke by method name or coroutines with
 * WaitForSeconds, and both run on scaled time. While the flip tutorial holds Time.timeScale at 0,
 * neither kind advances. The flip tutorial path runs Toggle_Tutorial, then ShowCompletion two
 * seconds after the tutorial closes, then HideCompletionBox.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using GameBase;
using TPC.CameraScripts;
namespace FlippyBike
{
    public class HUDMenu : MonoBehaviour
    {
        public Slider progressBar;
        public Text PerfectLand_fuelText;
        public GameObject PerfectLandImage;
        public Slider fuel;

        public Text levelNumber;
        public Text instruction;
        public Text TutorialText;
        public Image ComboImage;
        public Sprite[] ComboSprites;
        public Text DistanceText;
        public GameObject Overlay;
        public GameObject ReviveMenu;
        public GameObject StagePassed;
        public Vector3 ScreenOffset = new Vector3(0, 0.3f, 0);

        [Header("TutorialStuff")]
        public GameObject TutorialBG;
        public Text tutorialText;
        public GameObject TutorialButton;
        public GameObject TutorialCompletionPanel;
        public Text ComboText;
        public Text CoinsText;
        public Text FuelPercentage;
        /// <summary>
        /// Seconds the coin text from Show_Coins_Score stays visible before Hide_Text runs.
        /// </summary>
        public float ShowTime = 0.4f;
        void Start()
        {
        }
        public void Toggle_Tutorial(bool b, string Text = "", bool IsFlipTutorial = false)
        {
            tutorialText.text = Text;
            tutorialText.gameObject.SetActive(b);
            if (IsFlipTutorial)
            {
                TutorialBG.SetActive(b);
                TutorialButton.SetActive(b);
                // Showing the flip tutorial pauses the game and hiding it restores normal speed,
                // which is what lets the two-second completion Invoke below run.
                Time.timeScale = b ? 0f : 1f;
                if (!b)
                {
                    Invoke("ShowCompletion", 2f); 
                }
            }

        }
        public void ShowCompletion()
        {
            if (!CameraManager.singleton.player.isDead)
            {
                TutorialCompletionPanel.SetActive(true);
                // The guard keeps only one pending hide when ShowCompletion runs again before the
                // previous hide fires.
                if (!IsInvoking("HideCompletionBox")) 
                {
                    Invoke("HideCompletionBox", 1.5f); 
                }
            } 
        }
        public void HideCompletionBox()
        {
            TutorialCompletionPanel.SetActive(false);
        }
        public void HideFlipTutorial()
        {
            Toggle_Tutorial(false, string.Empty, true);
            // Marks this tutorial as seen in saved preferences and writes them out at once.
            GameBase.UserPrefs.IsTutorial2 = true;
            GameBase.UserPrefs.Save();
        }
        public void Show_Tutorial_Text(string Text, bool HideAutomatic = false)
        {
        }

        public void Hide_TutorialText()
        {
        }
        public void UpdateFuelPercentage()
        {
            // The cast to int truncates the ratio: a value of 0.257 out of 1 shows as 25%.
            FuelPercentage.text = (int)((fuel.value / fuel.maxValue) * 100) + "%";
        }
        public void Show_Coins_Score(string score)
        {
            // WorldToScreenPoint returns pixel coordinates, so ScreenOffset is added in screen
            // units to place the text over the current bike.
            Vector3 pos = Camera.main.WorldToScreenPoint(BikeManager.instance.currentBike.transform.position) + ScreenOffset;
            CoinsText.rectTransform.position = pos;
            CoinsText.text = score;
            CoinsText.gameObject.SetActive(true);

            // Each call schedules its own hide, so a hide still pending from an earlier call can
            // also hide text shown by a later one.
            Invoke("Hide_Text", ShowTime);
        }
        private void Hide_Text()
        {
            CoinsText.gameObject.SetActive(false);
        }

        public void Show_Combo_Text(bool b, int ComboCount)
        {
            Debug.LogError("Combo: " + ComboCount);
            // The modulo wraps the count onto the sprite list: with 5 sprites, a combo of 7 uses
            // sprite 2.
            ComboImage.sprite = ComboSprites[ComboCount % ComboSprites.Length];
            ComboImage.gameObject.SetActive(true);
            // Invoked by name, so renaming HideComboImage breaks the hide without any error.
            Invoke("HideComboImage", .7f);
        }
        void HideComboImage()
        {
            ComboImage.gameObject.SetActive(false);
        }

        public void ShowFuelText()
        {
            PerfectLandImage.SetActive(true);
            PerfectLand_fuelText.gameObject.SetActive(true);
            Invoke("DisableFuelText", 1.5f);
        }

        void DisableFuelText()
        {
            PerfectLandImage.SetActive(false);
            PerfectLand_fuelText.gameObject.SetActive(false);
        }

        public void UpdateFuel(float fuelLeft, float maxFuel)
        {
            // This equals fuelLeft / maxFuel: with 25 left of 100, 1 - 75/100 puts 0.25 on the
            // slider, and the percentage label is then refreshed from it.
            fuel.value = 1 - (maxFuel - fuelLeft) / maxFuel;
            UpdateFuelPercentage();
        }

        public void setLevelNumer()
        {
            levelNumber.text = GameBase.UserPrefs.currentLevel.ToString();
        }

        public void ShowInstruction(string text, float timeToDeactive)
        {
            // Uses a coroutine so the text hides itself after timeToDeactive seconds.
            StartCoroutine(ShowInstructionCoroutine(text, timeToDeactive));
        }

        public void ShowStageCompletion(float timeToDeactive)
        {
            StartCoroutine(ShowStageCompleted(timeToDeactive));
        }

        public IEnumerator ShowStageCompleted(float timeToDeactive)
        {
            StagePassed.gameObject.SetActive(true);
            yield return new WaitForSeconds(timeToDeactive);
            StagePassed.gameObject.SetActive(false);
        }
        public IEnumerator ShowInstructionCoroutine(string text, float timeToDeactive)
        {
            instruction.text = text;
            instruction.enabled = true;
            yield return new WaitForSeconds(timeToDeactive);
            instruction.enabled = false;
        }

        public void UpdateDistanceCovered(float distanceCovered, float maxDistance)
        {
            // Uses the same ratio as UpdateFuel: 360 covered of 1440 gives 0.25.
            progressBar.value = 1 - (maxDistance - distanceCovered) / maxDistance;
        }

    }
}
