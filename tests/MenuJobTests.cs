/*
 * Drives the menu side of the game end to end through the GameTest host. Each test starts the game
 * through Host or Launch, sometimes seeding saved preferences first. It then issues typed commands
 * such as click, drag, key and wait through Run. Finally it checks the visible text, the logged
 * calls, the live audio sources and the values written to PlayerPrefs. Time moves only through
 * Host.Wait or the wait command, so each test's waits decide which scene, menu or popup is current
 * when its asserts run.
 */
using System;
using System.IO;
using FlippyBike;
using GameBase;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// One test a menu-side job of design.md section 6, played as a player would: the host's own scenes
// and typed commands, checked by what shows, what is logged and what is saved.
public class MenuJobTests : GameTest
{
    /// <summary>
    /// Returns the AudioSource on one of the SoundManager's named children (Music, Sound or
    /// Ambience here), so volume and clip checks read the playing source rather than the saved
    /// setting.
    /// </summary>
    static AudioSource Source(string name) => Find<SoundManager>().transform.Find(name).GetComponent<AudioSource>();
    /// <summary>
    /// Builds a time h hours in the past as a DateTime.ToBinary string, the same form that
    /// lastOpenedAppTime is parsed back from, so a launch sees the app as last opened that long
    /// ago.
    /// </summary>
    static string HoursAgo(double h) => DateTime.Now.AddHours(-h).ToBinary().ToString();

    /// <summary>
    /// Saves 250 coins before the first scene loads, so the coin label can be checked against a
    /// known value once the splash and plugin scenes have passed.
    /// </summary>
    [Fact]
    public void Launch_GoesFromSplashThroughPluginsAndGamePlayToTheMainMenu()
    {
        UserPrefs.Load();
        UserPrefs.totalCoins = 250;
        UserPrefs.Save();
        Host.LoadFirstScene();
        // The first scene is build index 0 and holds the SceneHandler. Half a second later the
        // main menu scene is active but its prompt is not shown yet. Only after two seconds in all
        // is the gameplay scene loaded, with the state set to MainMenu and the menu music playing.
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        Assert.True(Find<SceneHandler>());
        Host.Wait(0.5f);
        Assert.Equal(Constants.sceneMainMenu, SceneManager.GetActiveScene().name);
        Assert.False(Shows("Tap to ride"));
        Host.Wait(1.5f);
        Assert.Equal(Constants.sceneGamePlay, SceneManager.GetActiveScene().name);
        Assert.Equal(GameState.MainMenu, State);
        Assert.True(Shows("Tap to ride"));
        Assert.Equal("250", TextOf("Coins"));
        Assert.True(Source("Music").isPlaying);
        Assert.Equal("mainMenuBgMusic", Source("Music").clip.name);
    }

    [Fact]
    public void MainMenu_OpensTheLinksAndTheLeaderboardWithTheBestDistance()
    {
        // The best distance seeded before launch is the value the leaderboard both reports and
        // lists as the player's entry. None of the four buttons moves the game out of MainMenu.
        Launch(() => UserPrefs.BestDistance = 4321);
        Run("click Facebook", "click Twitter", "click Privacy", "click Leaderboard");
        Assert.True(Logged("OpenURL: https://www.facebook.com/ExampleStudio/"));
        Assert.True(Logged("OpenURL: https://twitter.com/ExampleStudio"));
        Assert.True(Logged("OpenURL: http://www.studio.example/privacy"));
        Assert.True(Logged("Leaderboard: reported 4321"));
        Assert.True(Logged("Leaderboard: 1. You 4321"));
        Assert.Equal(GameState.MainMenu, State);
    }

    [Fact]
    public void OfflineEarnings_ClaimPaysAndReturnsToTheMainMenu()
    {
        // Being away two and a half hours opens the offline reward popup at launch. The expected
        // 100 here and 150 for 3.2 hours in the next test both match fifty coins per whole hour
        // away.
        Launch(() => UserPrefs.lastOpenedAppTime = HoursAgo(2.5));
        Assert.Equal(GameState.OfflineRewardPopup, State);
        Assert.Equal("100", TextOf("OfflineCoins"));
        // Two taps in one frame claim once.
        Host.Click("Claim");
        // The direct Host.Click and the first Run click land in the same frame, yet the label and
        // the saved total stay at 100 rather than 200. The two-second wait lets the popup close
        // before its text is checked.
        Run("click Claim", "wait 2");
        Assert.Equal(GameState.MainMenu, State);
        Assert.Equal("100", TextOf("Coins"));
        Assert.Equal(100, UserPrefs.totalCoins);
        Assert.False(Shows("Coins earned while away"));
    }

    [Fact]
    public void OfflineEarnings_DoubleByAdPaysTwiceTheOfflineCoins()
    {
        Launch(() => UserPrefs.lastOpenedAppTime = HoursAgo(3.2));
        Assert.Equal("150", TextOf("OfflineCoins"));
        // Double offers twice the offline amount, 150 becoming 300. After the rewarded video the
        // player holds 300 in all, not 300 on top of 150.
        Assert.Equal("300", TextOf("DoubleCoins"));
        Run("wait 0.1", "click Double", "wait 0.1");
        Assert.True(Logged("Ad: rewarded video shown"));
        Assert.Equal(GameState.MainMenu, State);
        Assert.Equal("300", TextOf("Coins"));
        Assert.False(Shows("Coins earned while away"));
    }

    [Fact]
    public void Settings_TogglesSoundAndMusicShowsVersionAndPrivacyAndGoesBack()
    {
        Launch();
        Run("click Settings");
        Assert.Equal(GameState.GameSettingsPopup, State);
        Assert.Equal("Version 1.0", TextOf("Version"));
        // Each toggle drops its channel from full to zero on the AudioSource and saves it under
        // soundVolume or musicVolume. The default of 1 passed to GetFloat makes these checks fail
        // if a key was never written.
        Run("click Sound", "click Music", "wait 0.2");
        Assert.Equal(0, Source("Sound").volume);
        Assert.Equal(0, Source("Music").volume);
        Assert.Equal(0, PlayerPrefs.GetFloat("soundVolume", 1));
        Assert.Equal(0, PlayerPrefs.GetFloat("musicVolume", 1));
        // A second Music click brings music back to 1. Privacy opens from inside the settings
        // popup, and Back returns to the main menu and hides the version text.
        Run("click Music", "click Privacy", "click Back");
        Assert.Equal(1, Source("Music").volume);
        Assert.True(Logged("OpenURL: http://www.studio.example/privacy"));
        Assert.Equal(GameState.MainMenu, State);
        Assert.False(Shows("Version"));
    }

    [Fact]
    public void Vehicles_BrowseBuySelectAndBack()
    {
        Launch(() => UserPrefs.totalCoins = 800);
        // Every predefined panel is selectable whatever panCount the inspector holds.
        ((GameObject)Resources.Load("GameBase/Menus/VehicleSelectMenu")).GetComponentInChildren<SnapScrolling>().panCount = 1;
        // The Pause click does nothing while this menu is open. The state stays VehicleSelectMenu,
        // and the HUD's fuel reading of 100% is hidden until Back returns to the main menu.
        Run("click Vehicles", "click Pause");
        Assert.Equal(GameState.VehicleSelectMenu, State);
        Assert.False(Shows("100%"));
        Assert.Equal("1/6", TextOf("Index"));
        // A drag of -450 snaps the scroller one panel on, from 1/6 to 2/6. The half-second wait
        // lets the snap finish before the index, price and milestone labels are read.
        Run("drag -450", "wait 0.5");
        Assert.Equal("2/6", TextOf("Index"));
        Assert.Equal("500", TextOf("Price"));
        Assert.Equal("Pass 3 stages", TextOf("Milestone"));
        // Buying selects the vehicle at once: 800 less the 500 price leaves 300. The bike and
        // character indices both become 1, and the milestone text switches to the unlocked
        // message.
        Run("click Select");
        Assert.Equal("300", TextOf("Coins"));
        Assert.True(UserPrefs.vehiclesUnlockArray[1]);
        Assert.Equal(1, UserPrefs.CurrentBikeIndex);
        Assert.Equal(1, UserPrefs.CurrentCharacterIndex);
        Assert.Equal("Bike Unlocked!", TextOf("Milestone"));
        var bike = BikeManager.instance.currentBike.GetComponent<TextureAssigner>();
        var skin = Array.Find(bike.Textures, t => t.Index_According_To_Prefs == 1).texture;
        // The bought vehicle's skin is the texture entry whose Index_According_To_Prefs is 1. The
        // first bike's parts are hidden, and every part of the second bike carries that skin.
        Assert.All(bike.Bike1Parts, p => Assert.False(p.gameObject.activeSelf));
        Assert.All(bike.Bike2Parts, p => Assert.Same(skin, p.material.mainTexture));
        Run("click Back");
        Assert.Equal(GameState.MainMenu, State);
        Assert.True(Shows("Tap to ride"));
        Assert.True(Shows("100%"));
    }

    [Fact]
    public void Vehicles_AMilestoneReachedUnlocksItsVehicle()
    {
        Launch();
        // Stage 2 leaves the second vehicle locked, while stage 3 unlocks it. The menu then shows
        // it as unlocked, with Select in place of a price.
        Find<MilestoneManager>().CheckMileStoneCompletion(MileStoneType.STAGE_COMPLETION, 2);
        Assert.False(UserPrefs.vehiclesUnlockArray[1]);
        Find<MilestoneManager>().CheckMileStoneCompletion(MileStoneType.STAGE_COMPLETION, 3);
        Assert.True(UserPrefs.vehiclesUnlockArray[1]);
        Run("click Vehicles", "drag -450", "wait 0.5");
        Assert.Equal("Bike Unlocked!", TextOf("Milestone"));
        Assert.Equal("Select", TextOf("SelectText"));
    }

    [Fact]
    public void Characters_BrowseBuySelectTexturesTheRiderAndBack()
    {
        // With 300 coins, the second rider at 250 leaves 50. Its label turns from the price to
        // Select once it is owned, and every rider mesh takes the texture whose
        // Index_According_To_Prefs is 1.
        Launch(() => UserPrefs.totalCoins = 300);
        Run("click Characters");
        Assert.Equal(GameState.CharacterSelectMenu, State);
        Assert.Equal("Select", TextOf("SelectText"));
        Run("drag -450");
        Assert.Equal("250", TextOf("SelectText"));
        Run("click Select");
        Assert.Equal("50", TextOf("Coins"));
        Assert.True(UserPrefs.charactersUnlockArray[1]);
        Assert.Equal(1, UserPrefs.CurrentCharacterIndex);
        Assert.Equal("Select", TextOf("SelectText"));
        var rider = BikeManager.instance.Character.GetComponent<TextureAssigner>();
        var skin = Array.Find(rider.Textures, t => t.Index_According_To_Prefs == 1).texture;
        Assert.All(rider.CharacterMeshes, m => Assert.Same(skin, m.material.mainTexture));
        Run("click Back");
        Assert.Equal(GameState.MainMenu, State);
    }

    [Fact]
    public void Rating_ALevelPopupAtTheRatedLevelAsksFirstAndRateOpensTheStore()
    {
        // Opening four levels in the first episode lets level 4 be played; 'wait 1.1' covers the
        // loading menu before gameplay starts.
        Launch(() => UserPrefs.levelUnlockArray[0] = 4);
        Run("click Play", "click Episode1", "click 4", "wait 1.1");
        Assert.Equal(GameState.GamePlay, State);
        // The fail popup forced from GamePlay at level 4, while unrated, is diverted to the rating
        // popup first. Rate opens the store page, saves hasRated as 1 and then shows the held-back
        // fail popup.
        GameManager.instance.ChangeState(GameState.LevelFailPopup, SoundState.LevelFail);
        Assert.Equal(GameState.GameRatingPopup, State);
        Run("click Rate");
        Assert.True(Logged("OpenURL: market://details?id=com.example.bikeflip.tophero"));
        Assert.Equal(GameState.LevelFailPopup, State);
        Assert.True(Shows("Level Failed"));
        Assert.Equal(1, PlayerPrefs.GetInt("hasRated"));
    }

    [Fact]
    public void EpisodesAndLevels_UnlockByAdThenPlayThroughLoadingIntoGamePlay()
    {
        Launch();
        Run("click Play");
        Assert.Equal(GameState.EpisodeSelectMenu, State);
        Assert.True(Shows("Episode 1: Easy"));
        Assert.True(Shows("Episode 2: locked"));
        Run("click Episode2");
        Assert.Equal(GameState.UnlockEpisodePopup, State);
        Run("click OK", "click Episode1");
        Assert.Equal(GameState.LevelSelectMenu, State);
        // Level 3 only shows the locked popup, while level 2 offers the unlock popup. Unlocking it
        // by ad raises the first episode's open count to 2 and keeps the player on the level list.
        Run("click 3");
        Assert.Equal(GameState.LockedLevelPopup, State);
        Run("click OK", "click 2");
        Assert.Equal(GameState.UnlockLevelPopup, State);
        Run("wait 0.1", "click Unlock");
        Assert.Equal(GameState.LevelSelectMenu, State);
        Assert.Equal(2, UserPrefs.levelUnlockArray[0]);
        // Picking an open level records it as the current level at once and shows the loading
        // menu, which gameplay replaces after 1.1 seconds.
        Run("click 2");
        Assert.Equal(GameState.LoadingMenu, State);
        Assert.True(Shows("Loading..."));
        Assert.Equal(2, UserPrefs.currentLevel);
        Run("wait 1.1");
        Assert.Equal(GameState.GamePlay, State);
        Assert.False(Shows("Loading..."));
    }

    [Fact]
    public void RemoveAds_UnpaidKeepsAdsPaidRemovesThemNoAnswerIsAConnectionError()
    {
        // Three store outcomes in turn. By default the purchase answers unpaid, the loading
        // pointer comes and goes, and ads stay. With PayForTests set, it pays and saves
        // isIgnoreAds as 1. With the StoreManager disabled, no answer comes, so after 4.1 seconds
        // the pointer is gone and the connection error shows until OK.
        Launch();
        Run("click Settings", "click RemoveAds");
        Assert.True(Logged("Pointer Loading Spawned"));
        Assert.True(Logged("Store: purchase " + Constants.InApp_RemoveAds + " -> unpaid"));
        Assert.True(Logged("Pointer Loading Destroyed"));
        Assert.False(UserPrefs.isIgnoreAds);
        StoreManager.PayForTests = true;
        Run("click RemoveAds", "wait 0.1");
        Assert.True(UserPrefs.isIgnoreAds);
        Assert.Equal(1, PlayerPrefs.GetInt("isIgnoreAds"));
        StoreManager.Instance.enabled = false;
        Run("click RemoveAds", "wait 4.1");
        Assert.True(Shows("No connection"));
        Assert.False(Find<PointerInAppLoading>());
        Run("click OK");
        Assert.False(Shows("No connection"));
    }

    [Fact]
    public void RemoveAds_RestorePopupsRecordWhetherPurchasesCameBack()
    {
        Launch();
        // Forcing each restore popup writes TransactionsRestored: 1 when purchases came back and 0
        // when none did. The default of 1 in the last read makes that check fail unless 0 was
        // really written.
        GameManager.instance.ChangeGameState(GameState.RestorePopup);
        Assert.True(Shows("Purchases restored"));
        Assert.Equal(1, PlayerPrefs.GetInt("TransactionsRestored"));
        Run("click OK");
        Assert.False(Shows("Purchases restored"));
        GameManager.instance.ChangeGameState(GameState.NoPurchaseRestorePopup);
        Assert.True(Shows("No purchases to restore"));
        Assert.Equal(0, PlayerPrefs.GetInt("TransactionsRestored", 1));
    }

    [Fact]
    public void Social_ShareLogsInAndSharesTheBestTweetAndTheOtherFacebookCalls()
    {
        Launch(() => UserPrefs.BestDistance = 812);
        // The three Facebook calls log straight from the main menu. Sharing from the new best
        // score popup first logs in with the listed permissions, then posts the best distance, and
        // the tweet link carries the same distance plus-encoded in its text.
        Run("click AppRequest", "click Invite", "click Friends");
        Assert.True(Logged("FB: app request \"Awesome Game\""));
        Assert.True(Logged("FB: app invite https://play.google.com/"));
        Assert.True(Logged("FB: graph GET /me/friends"));
        GameManager.instance.ChangeGameState(GameState.NewBestScorePopup);
        Assert.Equal("812m", TextOf("BestScore"));
        Run("click Facebook", "click Twitter");
        Assert.True(Logged("FB: logged in with public_profile, email"));
        Assert.True(Logged("\"I just scored 812\""));
        Assert.True(Logged("GA design: FB:ShareLink:PostID"));
        Assert.True(Logged("OpenURL: http://twitter.com/intent/tweet?text=I+just+scored+812+in+this+game"));
    }

    [Fact]
    public void Screenshot_KeyKWritesAPng()
    {
        Launch();
        Run("key K", "wait 0.1");
        var bytes = File.ReadAllBytes(ScreenshotCreator.instance.ScreenShotPath());
        // The file's first four bytes must be the start of the PNG signature, showing the K key
        // wrote a PNG at the path ScreenshotCreator reports.
        Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, bytes[..4]);
    }

    [Fact]
    public void Sound_MenuMusicMutedWhileLoadingThenGamePlayMusicAtItsLowerVolume()
    {
        Launch(() => UserPrefs.soundVolume = 0.5f);
        // A sound volume of 0.5 reaches both the Sound and the Ambience sources at launch.
        Assert.Equal(0.5f, Source("Sound").volume);
        Assert.Equal(0.5f, Source("Ambience").volume);
        Run("click Play", "click Episode1", "click 1");
        // While loading shows, music and sound are both silenced and the menu clip is still
        // loaded. After 1.1 seconds the gameplay clip plays at the music volume divided by 1.7,
        // about 0.588 from full volume, and sound is back at 0.5.
        Assert.Equal(0, Source("Music").volume);
        Assert.Equal(0, Source("Sound").volume);
        Assert.Equal("mainMenuBgMusic", Source("Music").clip.name);
        Run("wait 1.1");
        Assert.Equal("gameplayBgMusic", Source("Music").clip.name);
        Assert.True(Source("Music").isPlaying);
        Assert.Equal(1 / 1.7f, Source("Music").volume, 3);
        Assert.Equal(0.5f, Source("Sound").volume);
        Assert.Equal(SoundState.ButtonClickSound, GameManager.instance.CurrSoundState);
    }
}
