/*
 * Offers a revive behind a countdown bar. Outside the Windows editor, if no rewarded ad is ready,
 * it fails the level at once; otherwise it enters the revive state. When the bar runs out or the
 * player taps out, it fails the level and hides itself.
 */
using UnityEngine;
using UnityEngine.UI;
using GameBase;

public class ReviveMenu : MonoBehaviour
{
    public Image FillingImage;
    public float DepletionScale = 1;
    void OnEnable()
    {
        GetComponent<AudioSource>().enabled = UserPrefs.soundVolume > .5;
    }

    void Start()
    {
        // The single | operator means IsRewardedAdLoaded is evaluated even in the editor.
        if (Application.platform == RuntimePlatform.WindowsEditor | AdsManager.instance.IsRewardedAdLoaded())
        {
            GameManager.instance.SaveCurrGameState();
            GameManager.instance.ChangeGameState(GameState.ReviveMenu);
        }
        else
            Exit_To_Fail();
    }
    public void Exit_To_Fail()
    {
        GamePlayManager.instance.isGamePlay = true;
        GameManager.instance.ReturnToPreviousSavedState();
        GamePlayManager.instance.LevelOutOfTime();
        gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        if (FillingImage.fillAmount > 0)
        {
            FillingImage.fillAmount -= DepletionScale * Time.deltaTime;
            // At a DepletionScale of 1, a full bar reaches the 0.02 cut-off in about 0.98 s.
            if (FillingImage.fillAmount <= 0.02)
            {
                Exit_To_Fail();
            }
        }
    }
    public void TapOut()
    {
        Exit_To_Fail();
    }
    public void Revive()
    {
        // On other platforms this does nothing, but the menu is still hidden below.
        if (Application.platform == RuntimePlatform.WindowsEditor)
            GamePlayManager.instance.RevivePlayer();
        else if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
            AdsManager.instance.ShowRewardedVideo();
        gameObject.SetActive(false);
    }
}
