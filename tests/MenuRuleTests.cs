/*
 * Checks the rules beneath the menus one branch at a time. It often calls CoinsManager,
 * GameManager, MenuManager and SoundManager directly with chosen values instead of reaching each
 * case through taps. Button colors and sprite names are read off the live buttons, and saved
 * values off PlayerPrefs, so each rule is shown to both display and persist.
 */
using System;
using System.Linq;
using GameBase;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The rules and branches the menu jobs rest on: coins, the rating rule, the ordered menus, unlocks,
// volumes, the shops and the store's timeout.
public class MenuRuleTests : GameTest
{
    /// <summary>
    /// When several buttons share a name, Last picks the final one Host.Buttons() returns.
    /// </summary>
    static Button ButtonOf(string name) => Host.Buttons().Last(b => b.name == name);
    /// <summary>
    /// Scales each channel to 0–255 and rounds it, so colors compare as stable text such as
    /// "130,223,0" despite float noise.
    /// </summary>
    static string Rgb(Color c) => $"{Math.Round(c.r * 255)},{Math.Round(c.g * 255)},{Math.Round(c.b * 255)}";
    static AudioSource Source(string name) => Find<SoundManager>().transform.Find(name).GetComponent<AudioSource>();

    [Fact]
    public void Coins_AddAndDeductNeverGoBelowZeroAndShowFormatted()
    {
        // Negative amounts and a deduction past the balance fail and change nothing; a valid
        // change updates both the label and the saved totalCoins. The formatter keeps plain digits
        // up to 1000 and writes whole thousands as K above that, so 1999 is 1K. It switches to M
        // only above 1000000, so 1000000 is still 1000K and 2500000 is 2M.
        Launch(() => UserPrefs.totalCoins = 100);
        var coins = CoinsManager.instance;
        Assert.False(coins.AddCoins(-5));
        Assert.False(coins.DeductCoins(101));
        Assert.False(coins.DeductCoins(-1));
        Assert.Equal(100, coins.TotalCoins);
        Assert.True(coins.AddCoins(1150));
        Assert.Equal("1K", TextOf("Coins"));
        Assert.Equal(1250, PlayerPrefs.GetInt("totalCoins"));
        Assert.True(coins.DeductCoins(1250));
        Assert.Equal("0", TextOf("Coins"));
        Assert.Equal(0, UserPrefs.totalCoins);
        Assert.Equal("999", coins.FormatNumber(999));
        Assert.Equal("1000", coins.FormatNumber(1000));
        Assert.Equal("1K", coins.FormatNumber(1999));
        Assert.Equal("1000K", coins.FormatNumber(1000000));
        Assert.Equal("2M", coins.FormatNumber(2500000));
    }

    [Fact]
    public void OfflineAward_UnderAnHourOrAFirstLaunchOpensNoPopupButRecordsTheTime()
    {
        // Fifty-nine minutes away opens no popup, yet the launch still saves the current time. The
        // host is then reset and the game registered again, so a second launch with an empty saved
        // time also stays on the main menu and writes a time.
        Launch(() => UserPrefs.lastOpenedAppTime = DateTime.Now.AddMinutes(-59).ToBinary().ToString());
        Assert.Equal(GameState.MainMenu, State);
        var saved = DateTime.FromBinary(long.Parse(PlayerPrefs.GetString("lastOpenedAppTime")));
        Assert.True(DateTime.Now - saved < TimeSpan.FromMinutes(1));
        Host.Reset();
        Game.Register();
        Launch(() => UserPrefs.lastOpenedAppTime = "");
        Assert.Equal(GameState.MainMenu, State);
        Assert.NotEqual("", PlayerPrefs.GetString("lastOpenedAppTime"));
    }

    [Fact]
    public void Rating_OnlyALevelPopupFromGamePlayAtOrPastTheRatedLevelUnratedAsksAndLaterPutsItOff()
    {
        // RunEnd sets the starting state directly, asks for the target through ChangeGameState and
        // returns where the game landed. Level 3 is below the rated level, a start from MainMenu
        // does not count, and LevelSelectMenu is not a level popup. Only the fourth call therefore
        // asks, keeping LevelFailPopup as the previous state for Later to return to. After Later,
        // level 4 no longer asks, and at level 5 hasRated blocks it.
        Launch(() => UserPrefs.currentLevel = 3);
        var gm = GameManager.instance;
        GameState RunEnd(GameState from, GameState to)
        {
            gm.SetGameState(from);
            gm.ChangeGameState(to);
            return State;
        }
        Assert.Equal(GameState.LevelFailPopup, RunEnd(GameState.GamePlay, GameState.LevelFailPopup));
        UserPrefs.currentLevel = 4;
        Assert.Equal(GameState.LevelFailPopup, RunEnd(GameState.MainMenu, GameState.LevelFailPopup));
        Assert.Equal(GameState.LevelSelectMenu, RunEnd(GameState.GamePlay, GameState.LevelSelectMenu));
        Assert.Equal(GameState.GameRatingPopup, RunEnd(GameState.GamePlay, GameState.LevelFailPopup));
        Assert.Equal(GameState.LevelFailPopup, gm.PrevGameState);
        Run("click Later");
        Assert.Equal(GameState.LevelFailPopup, State);
        Assert.True(Shows("Level Failed"));
        UserPrefs.currentLevel = 4;
        Assert.Equal(GameState.LevelFailPopup, RunEnd(GameState.GamePlay, GameState.LevelFailPopup));
        UserPrefs.currentLevel = 5;
        UserPrefs.hasRated = true;
        Assert.Equal(GameState.LevelFailPopup, RunEnd(GameState.GamePlay, GameState.LevelFailPopup));
    }

    [Fact]
    public void OrderedMenus_BackKeyStepsBackButNotFromTheFirstOrLastAndPrevFromTheFirstQuits()
    {
        // Escape steps back one menu and closes the Episode2 unlock popup. It does nothing on the
        // main menu, the first ordered menu, or on the loading menu, the last. Only SwitchPrevMenu
        // called from the main menu requests a quit, and the state still stays MainMenu.
        Launch();
        Run("click Play", "click Episode1", "key Escape");
        Assert.Equal(GameState.EpisodeSelectMenu, State);
        Run("click Episode2", "key Escape");
        Assert.Equal(GameState.EpisodeSelectMenu, State);
        Run("key Escape");
        Assert.Equal(GameState.MainMenu, State);
        Run("key Escape");
        Assert.Equal(GameState.MainMenu, State);
        Assert.False(Host.QuitRequested);
        Run("click Play", "click Episode1", "click Back");
        Assert.Equal(GameState.EpisodeSelectMenu, State);
        Run("click Episode1", "click 1", "key Escape");
        Assert.Equal(GameState.LoadingMenu, State);
        MenuManager.instance.SwitchToOrderedMenu(GameState.EpisodeSelectMenu);
        Run("click Back");
        Assert.Equal(GameState.MainMenu, State);
        Assert.False(Host.QuitRequested);
        MenuManager.instance.SwitchPrevMenu();
        Assert.True(Host.QuitRequested);
        Assert.Equal(GameState.MainMenu, State);
    }

    [Fact]
    public void EpisodesAndLevels_UnlockFromTenLevelsAndLevelButtonsShowOpenLockedAndCurrent()
    {
        // levelUnlockArray holds the open levels per episode. Episode 1 has 10, so episode 2
        // opens. Episode 2 has only 9, so episode 3 stays locked despite the saved true, and the
        // saved string is rewritten to True,True,False. Entering episode 2 resets currentLevel
        // from 12 to 1.
        Launch(() =>
        {
            UserPrefs.levelUnlockArray = new[] { 10, 9, 1 };
            UserPrefs.episodeUnlockArray = new[] { true, true, true };
            UserPrefs.currentLevel = 12;
        });
        Run("click Play");
        Assert.True(Shows("Episode 2: Medium"));
        Assert.True(Shows("Episode 3: locked"));
        Assert.False(Shows("Episode 2: locked"));
        Assert.Equal("True,True,False", PlayerPrefs.GetString("episodeUnlockArray"));
        Run("click Episode3");
        Assert.Equal(GameState.UnlockEpisodePopup, State);
        Run("click OK", "click Episode2");
        Assert.Equal(GameState.LevelSelectMenu, State);
        Assert.True(Shows("Medium"));
        Assert.False(Shows("Easy"));
        Assert.Equal(1, UserPrefs.currentLevel);
        // The current level 1, the last open level 9 and the first closed level 10 each get their
        // own color. Tapping 10 offers the unlock popup and sets currentLevel to 10. Tapping 11
        // only shows the locked popup. Tapping 9 starts loading with episode 2 and level 9
        // recorded.
        Assert.Equal("0,0,51", Rgb(ButtonOf("1").colors.normalColor));
        Assert.Equal("130,223,0", Rgb(ButtonOf("9").colors.normalColor));
        Assert.Equal("186,186,186", Rgb(ButtonOf("10").colors.normalColor));
        Run("click 10");
        Assert.Equal(GameState.UnlockLevelPopup, State);
        Assert.Equal(10, UserPrefs.currentLevel);
        Run("click Cancel", "click 11");
        Assert.Equal(GameState.LockedLevelPopup, State);
        Run("key Escape", "click 9");
        Assert.Equal(GameState.LoadingMenu, State);
        Assert.Equal(2, UserPrefs.currentEpisode);
        Assert.Equal(9, UserPrefs.currentLevel);
    }

    [Fact]
    public void Volumes_TogglesCountAboveHalfAsOnWriteOnlyZeroOrOneAndClamp()
    {
        // The toggle sprites read a volume above 0.5 as on, so 0.3 shows sound off and 0.7 music
        // on. A toggle writes only 1 or 0, turning the 0.3 sound to 1 and the 0.7 music to 0.
        // Sound off also silences ambience and hides the bike's idle engine, and the Update
        // methods clamp 1.3 to 1 and -0.2 to 0.
        Launch(() =>
        {
            UserPrefs.soundVolume = 0.3f;
            UserPrefs.musicVolume = 0.7f;
        });
        Run("click Settings");
        Assert.Equal("soundOff", ButtonOf("Sound").image.sprite.name);
        Assert.Equal("musicOn", ButtonOf("Music").image.sprite.name);
        Run("click Sound", "click Music");
        Assert.Equal(1f, UserPrefs.soundVolume);
        Assert.Equal(0f, UserPrefs.musicVolume);
        Assert.Equal("soundOn", ButtonOf("Sound").image.sprite.name);
        Assert.Equal("musicOff", ButtonOf("Music").image.sprite.name);
        Assert.Equal(1f, Source("Ambience").volume);
        Run("click Sound");
        Assert.False(TPC.CameraScripts.CameraManager.singleton.player.bikeSounds.IdleEngine.gameObject.activeSelf);
        Assert.Equal(0f, Source("Ambience").volume);
        Run("key Escape");
        Assert.Equal(GameState.MainMenu, State);
        SoundManager.instance.UpdateMusicVolume(1.3f);
        SoundManager.instance.UpdateSoundVolume(-0.2f);
        Assert.Equal(1f, Source("Music").volume);
        Assert.Equal(0f, Source("Sound").volume);
    }

    [Fact]
    public void Vehicles_TheEquippedOneCannotBeReselectedTooDearCannotBeBoughtOwnedSelectsFree()
    {
        // The equipped first vehicle's Select is disabled. The second costs 500 against 400 coins,
        // so tapping Select logs no active button and buys nothing. The third, owned in advance,
        // selects for free, saving index 2 with the coins still at 400.
        Launch(() =>
        {
            UserPrefs.totalCoins = 400;
            UserPrefs.vehiclesUnlockArray[2] = true;
        });
        Run("click Vehicles");
        Assert.False(ButtonOf("Select").interactable);
        Run("drag -450", "wait 0.5", "click Select");
        Assert.Equal("500", TextOf("Price"));
        Assert.True(Logged("no active button Select"));
        Assert.False(UserPrefs.vehiclesUnlockArray[1]);
        Run("drag -450", "wait 0.5");
        Assert.Equal("3/6", TextOf("Index"));
        Assert.Equal("Select", TextOf("SelectText"));
        Run("click Select");
        Assert.Equal(2, PlayerPrefs.GetInt("CurrentBikeIndex"));
        Assert.Equal("400", TextOf("Coins"));
    }

    [Fact]
    public void Characters_OwnedSelectsFreeTooDearCannotBeBought()
    {
        // The owned rider 1 selects for free. Rider 2 at 500 against 0 coins cannot be tapped, and
        // dragging back to the owned rider makes Select active again.
        Launch(() => UserPrefs.charactersUnlockArray[1] = true);
        Run("click Characters", "drag -450");
        Assert.Equal("Select", TextOf("SelectText"));
        Run("click Select");
        Assert.Equal(1, PlayerPrefs.GetInt("CurrentCharacterIndex"));
        Run("drag -450", "click Select");
        Assert.Equal("500", TextOf("SelectText"));
        Assert.True(Logged("no active button Select"));
        Assert.False(UserPrefs.charactersUnlockArray[2]);
        Assert.Equal("0", TextOf("Coins"));
        Run("drag 450");
        Assert.True(ButtonOf("Select").interactable);
    }

    [Fact]
    public void PointerLoading_OpensTheConnectionErrorAtFourSecondsUnlessTheStoreAnswers()
    {
        // While the store answers, the error never shows, even after 5 seconds. With the store
        // disabled, the loading pointer still exists at 3.9 seconds and gives way to the
        // connection error by 4.1: a four-second timeout.
        Launch();
        Run("click Settings", "click RemoveAds", "wait 5");
        Assert.False(Shows("No connection"));
        StoreManager.Instance.enabled = false;
        Run("click RemoveAds", "wait 3.9");
        Assert.True(Find<PointerInAppLoading>());
        Assert.False(Shows("No connection"));
        Run("wait 0.2");
        Assert.False(Find<PointerInAppLoading>());
        Assert.True(Shows("No connection"));
    }
}
