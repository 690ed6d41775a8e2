/*
 * Shows the saved best distance in metres, muting music while the menu is open and restoring all
 * volumes when it closes. Closing marks gameplay active, returns to the previous saved state and
 * then ends the level through LevelOutOfTime. The other two buttons hand off to Facebook login and
 * a tweet.
 */
using UnityEngine;
using UnityEngine.UI;
using GameBase;

public class NewBestScoreMenu : MonoBehaviour
{
    public Text bestScoreText;

    void OnEnable()
    {
        bestScoreText.text = GameBase.UserPrefs.BestDistance + "m";
        GameBase.SoundManager.instance.UpdateMusicVolume(0f);
    }

    void OnDisable()
    {
        GameBase.SoundManager.instance.ResetAllVolumes();
    }

    public void CloseEvent()
    {
        Exit_To_Fail();
    }

    private void Exit_To_Fail()
    {
        GameBase.GamePlayManager.instance.isGamePlay = true;
        GameBase.GameManager.instance.ReturnToPreviousSavedState();
        GameBase.GamePlayManager.instance.LevelOutOfTime();
    }

    public void FB()
    {
        SocialManager.instance.FacebookLogin();
    }

    public void Tweet()
    {
        GameBase.AnalyticsManager.instance.LogDesignEvent("Twitter:Clicked");
        SocialManager.instance.Tweet();
    }
}
