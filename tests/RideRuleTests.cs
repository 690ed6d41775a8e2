/*
 * Tests the ride's game rules through the RideTest harness. Each test launches the game, sometimes
 * seeding UserPrefs first, then drives it with scripted Run commands such as hold, wait and click.
 * It then asserts on UserPrefs, PlayerPrefs, on-screen text, the current GameState and the log.
 * State carries from step to step within a test, so the order of the steps is part of what is
 * checked, and tests that launch twice call Host.Reset and Game.Register before the second launch.
 */
using System.Linq;
using FlippyBike;
using GameBase;
using UnityEngine;
using Xunit;

// The rules and branches the ride jobs rest on: level progress and patches, flip pay, perfect
// landings, fuel, the run end's branches, the rewarded ad's reward and the milestones.
public class RideRuleTests : RideTest
{
    /// <summary>
    /// Saves the current state before switching, so a popup that hands out a reward can return to
    /// it (GamePlay in the reward test); the short wait lets the change take effect before the next
    /// click or assert.
    /// </summary>
    void Popup(GameState state)
    {
        GameManager.instance.SaveCurrGameState();
        GameManager.instance.ChangeGameState(state);
        Run("wait 0.02");
    }

    [Fact]
    public void LevelComplete_UnlocksWithoutLoweringAndContinueGoesOnToTheNextLevelOrEpisodeButNotPastTheLast()
    {
        // Level 5 with 12 already unlocked: completing must not lower the unlock to 6, and
        // Continue goes to level 6 of episode 1 through the loading menu.
        Launch(() => (UserPrefs.hasRated, UserPrefs.currentLevel, UserPrefs.levelUnlockArray[0]) = (true, 5, 12));
        Popup(GameState.LevelCompletePopup);
        Assert.Equal(12, UserPrefs.levelUnlockArray[0]);
        Run("click Continue");
        Assert.Equal(GameState.LoadingMenu, State);
        Assert.Equal((1, 6), (UserPrefs.currentEpisode, UserPrefs.currentLevel));
        Run("wait 1.1");
        // At the episode's last level the unlock reaches 30, and Continue rolls over to level 1 of
        // episode 2, saving the episode unlocks as a comma-separated list.
        UserPrefs.currentLevel = Constants.levelsPerEpisode;
        Popup(GameState.LevelCompletePopup);
        Assert.Equal(30, UserPrefs.levelUnlockArray[0]);
        Run("click Continue");
        Assert.Equal((2, 1), (UserPrefs.currentEpisode, UserPrefs.currentLevel));
        Assert.True(UserPrefs.episodeUnlockArray[1]);
        Assert.Equal("True,True,False", PlayerPrefs.GetString("episodeUnlockArray"));
        Run("wait 1.1");
        (UserPrefs.currentEpisode, UserPrefs.currentLevel) = (3, 30);
        // Episode 3, level 30 is the final level: the popup still shows but offers no Continue, so
        // Home is the only way on.
        Popup(GameState.LevelCompletePopup);
        Assert.True(Shows("Level Complete"));
        Assert.DoesNotContain(Host.Buttons(), b => b.name == "Continue");
        Run("click Home");
        Assert.Equal(GameState.MainMenu, State);
    }

    [Fact]
    public void Patches_GrowWithTheLevelAndTheFinishPatchFollowsTheLastOne()
    {
        LaunchRiding();
        var levels = Play.levelsManager;
        // Patches per level are 4, 8, 16 and 24, each adding 180 to the ride length; level 3 gives
        // 16 × 180 = 2880, and each count is saved as PreviousPatches.
        foreach (var (level, patches) in new[] { (1, 4), (2, 8), (3, 16), (4, 24) })
        {
            UserPrefs.currentLevel = level;
            levels.InitializeLevel();
            Assert.Equal(patches, levels.currentNumberOfPatches);
            Assert.Equal(patches * 180, Bike.maxDistanceToCover);
            Assert.Equal(level.ToString(), TextOf("Level"));
            Assert.Equal(patches, PlayerPrefs.GetInt("PreviousPatches"));
        }
        // With 24 patches, setting the count to 23 makes the next spawn the last, so the finish
        // patch follows at z 171, Tile1 is gone and the revive point sits at z 176.
        PatchManager.instance.patchCount = 23;
        Run("hold 1");
        Assert.Equal(24, PatchManager.instance.patchCount);
        Assert.Equal(171, At("FinishPatch").z);
        Assert.Null(GameObject.Find("Tile1"));
        Assert.Equal(new Vector3(0, 0.7f, 176), Play.RevivePoint.transform.position);
    }

    [Fact]
    public void Flips_EachJumpCountsFromOneSoASingleFlipAJumpPaysTheRateWithoutCombo()
    {
        LaunchRiding();
        Ride(14, null, 0.8f);
        Assert.False(Bike.isDead);
        // Four single-flip jumps pay 10 coins each, so 4 × 10 = 40 with no combo logged, and the
        // total is saved as TOTALFLIPS.
        Assert.Equal(4, Bike.TotalFlips);
        Assert.Equal("40", TextOf("Coins"));
        Assert.Equal(4, PlayerPrefs.GetInt("TOTALFLIPS"));
        Assert.False(Logged("Combo"));
        // Riding until grounded and a little longer must reset spins to zero, so that the next
        // jump counts its flips from one.
        Ride(4, () => Bike.isGrounded);
        Ride(0.1f);
        Assert.Equal(0, Bike.spins);
    }

    [Fact]
    public void PerfectLanding_OnlyALevelLandingFromAboveFourMetresRefuelsAndATiltedOneBreaksTheStreak()
    {
        Launch();
        // The scripted start ends in one level landing, which counts as perfect once and adds 2
        // fuel, compared to three decimals.
        Run("click Start", "hold 2.7", "wait 1", "click FlipTutorial", "hold 0.72");
        float fuel = Bike.fuelAmount;
        Run("wait 0.8");
        Assert.Equal(1, Bike.Consecutive_Perfect_Landings);
        Assert.Equal(fuel + 2, Bike.fuelAmount, 3);
        // A drop from a raised position alone does not add a second perfect landing.
        Bike.transform.position += Vector3.up * 2;
        Run("wait 1");
        Assert.Equal(1, Bike.Consecutive_Perfect_Landings);
        Ride(4, () => Bike.transform.position.z > 150);
        Assert.Equal(1, Bike.Consecutive_Perfect_Landings);
        // A landing tilted off vertical, with the up vectors' dot product below 0.98, resets the
        // streak to 0 and shows no banner.
        Ride(6, () => Bike.transform.position.z > 240 && Bike.isGrounded);
        Assert.Equal(0, Bike.Consecutive_Perfect_Landings);
        Assert.True(Vector3.Dot(Bike.transform.up, Vector3.up) < 0.98f);
        Assert.False(Shows("Perfect landing"));
    }

    [Fact]
    public void OutOfFuel_DryTheBikeCannotSpeedUpAndTheRunEndsOnceOnlyWhenStopped()
    {
        LaunchRiding();
        Run("hold 1.5");
        // With the tank empty and the throttle held, speed must fall by 4 to 6 over one second, so
        // a dry bike cannot speed up.
        Bike.fuelAmount = 0;
        float speed = Bike.velocity;
        Run("hold 1");
        Assert.InRange(Bike.velocity, speed - 6, speed - 4);
        Assert.Equal("0%", TextOf("FuelPercentage"));
        // Running out is only declared during the following wait, once stopped; after that the
        // rigidbody is frozen, holding moves nothing, and the popup shows once while the state
        // stays GamePlay.
        Assert.False(Bike.OutOfFuel);
        Assert.False(Shows("Out of gas!"));
        Run("wait 2");
        Assert.True(Bike.OutOfFuel);
        Assert.True(Shows("Out of gas!"));
        Assert.Equal(RigidbodyConstraints.FreezeAll, Bike.rb.constraints);
        float z = Bike.transform.position.z;
        Run("hold 0.5", "wait 1");
        Assert.Equal(z, Bike.transform.position.z);
        Assert.Single(Log, l => l == "Show OOG");
        Assert.Equal(GameState.GamePlay, State);
    }

    [Fact]
    public void LevelOutOfTime_ReviveIsOfferedOnceARunAndNotAtAnUnratedRatingLevel()
    {
        // A best distance of 5000 stays out of reach, so no new-best popup comes between the crash
        // and the revive offer.
        LaunchRiding(() => UserPrefs.BestDistance = 5000);
        Crash();
        Run("click Revive", "hold 0.5");
        // A second death after reviving goes straight to the out-of-time popup with no second
        // offer.
        Bike.OnDeath();
        Run("wait 2");
        Assert.Equal(GameState.LevelOutOfTimePopup, State);
        Assert.False(Shows("Revive?"));
        Host.Reset();
        Game.Register();
        // An unrated player at level 4 is sent to the rating popup without a revive, and
        // LevelOutOfTimePopup is kept as the state to return to.
        LaunchRiding(() => (UserPrefs.currentLevel, UserPrefs.hasRated) = (4, false));
        Run("hold 0.5");
        Play.LevelOutOfTime();
        Assert.False(Play.ReviveOffered);
        Assert.Equal(GameState.GameRatingPopup, State);
        Assert.Equal(GameState.LevelOutOfTimePopup, GameManager.instance.PrevGameState);
    }

    [Fact]
    public void LevelOutOfTime_ANewBestOnceThenThePopupOnceCountingThePlayOnce()
    {
        // A best of 8 is passed within 1.5 seconds, so the first call shows the new best and saves
        // the distance as a whole number; Close leads on and counts one play.
        LaunchRiding(() => UserPrefs.BestDistance = 8);
        Run("hold 1.5");
        Play.ReviveOffered = true;
        Play.LevelOutOfTime();
        Assert.Equal(GameState.NewBestScorePopup, State);
        Assert.Equal((int)Bike.TotalDistance, UserPrefs.BestDistance);
        Run("hold 0.5", "click Close");
        Assert.Equal(GameState.LevelOutOfTimePopup, State);
        Assert.Equal(1, PlayerPrefs.GetInt("TimesPlayed"));
        Log.Clear();
        // A second call while already in that popup changes no state and counts no extra play.
        Play.LevelOutOfTime();
        Run("wait 0.1");
        Assert.Equal(GameState.LevelOutOfTimePopup, State);
        Assert.Equal(1, PlayerPrefs.GetInt("TimesPlayed"));
        Assert.False(Logged("ChangeGameState"));
    }

    [Fact]
    public void Revive_WithoutALoadedAdOrOnceTheCountdownEndsTheRunGoesOn()
    {
        LaunchRiding(() => UserPrefs.BestDistance = 5000);
        Crash();
        // The revive countdown is still up at 4.6 seconds and gone by 4.9, after which the run
        // moves on.
        Run("wait 4.6");
        Assert.True(Shows("Revive?"));
        Run("wait 0.3");
        Assert.False(Shows("Revive?"));
        Assert.Equal(GameState.LevelOutOfTimePopup, State);
        Host.Reset();
        Game.Register();
        LaunchRiding(() => UserPrefs.BestDistance = 5000);
        // With that component disabled and a rewarded video already shown, no ad is loaded at the
        // crash, so revive is skipped.
        Find<TapdaqManager>().enabled = false;
        AdsManager.instance.ShowRewardedVideo();
        Crash();
        Assert.False(Shows("Revive?"));
        Assert.Equal(GameState.LevelOutOfTimePopup, State);
    }

    [Fact]
    public void Rewarded_GivesTheRewardOfTheStateThatAskedOnlyWhenAnAdIsLoaded()
    {
        LaunchRiding(() => UserPrefs.hasRated = true);
        var ads = AdsManager.instance;
        // Opens a popup, then loads and shows a rewarded ad, so the reward goes to the state that
        // asked for it.
        void Watch(GameState state)
        {
            Popup(state);
            ads.LoadRewardedVideo();
            Run("wait 0.02");
            ads.ShowRewardedVideo();
            Run("wait 0.02");
        }
        // The unlock reward at level 3 raises the first episode's unlock to 3.
        UserPrefs.currentLevel = 3;
        Watch(GameState.UnlockLevelPopup);
        Assert.Equal("3,1,1", PlayerPrefs.GetString("levelUnlockArray"));
        Assert.Equal(GameState.GamePlay, State);
        Watch(GameState.ShowSolutionPopup);
        Assert.Equal(GameState.GamePlay, State);
        // The offline reward pays double: 50 coins become 100.
        CoinsManager.instance.OfflineCoins = 50;
        Watch(GameState.OfflineRewardPopup);
        Assert.Equal("100", TextOf("Coins"));
        Assert.Equal(GameState.GamePlay, State);
        Watch(GameState.ReviveMenu);
        Assert.Equal(GameState.GamePlay, State);
        Assert.Equal(Play.RevivePoint.transform.position, Bike.transform.position);
        // The out-of-time reward doubles the distance coins: 7 becomes 14.
        Play.DistanceCoins = 7;
        Watch(GameState.LevelOutOfTimePopup);
        Assert.Equal("14", TextOf("CoinsEarned"));
        // Two shows after a single load skip the level only once, from 3 to 4 with unlock 4; five
        // Watch calls plus one skip give six logged shows, so the second show is not counted.
        Popup(GameState.SkipLevelPopup);
        ads.LoadRewardedVideo();
        Run("wait 0.02");
        ads.ShowRewardedVideo();
        ads.ShowRewardedVideo();
        Assert.Equal((4, 4), (UserPrefs.currentLevel, UserPrefs.levelUnlockArray[0]));
        Assert.Equal(GameState.LoadingMenu, State);
        Assert.Equal(6, Log.Count(l => l == "Ad: rewarded video shown"));
    }

    [Fact]
    public void Milestones_UnlockTheirVehicleOnceAndSaveIt()
    {
        LaunchRiding();
        var milestones = Play.milestoneManager;
        // Nine single-run flips and 50 total flips unlock nothing; 10 unlocks index 2, 11 does not
        // repeat it, so exactly one Milestone line is logged.
        milestones.CheckMileStoneCompletion(MileStoneType.FLIPS_IN_SINGLE_RUN, 9);
        milestones.CheckMileStoneCompletion(MileStoneType.TOTAL_FLIPS, 50);
        Assert.Equal("True,False,False,False,False,False", string.Join(",", UserPrefs.vehiclesUnlockArray));
        milestones.CheckMileStoneCompletion(MileStoneType.FLIPS_IN_SINGLE_RUN, 10);
        milestones.CheckMileStoneCompletion(MileStoneType.FLIPS_IN_SINGLE_RUN, 11);
        Assert.Equal("True,False,True,False,False,False", PlayerPrefs.GetString("vehiclesUnlockArray"));
        Assert.Single(Log, l => l.StartsWith("Milestone"));
        Assert.True(Logged("Milestone FLIPS_IN_SINGLE_RUN 10 reached: bike 2 unlocked"));
    }
}
