/*
 * Plays rides through the same host, with RideTest adding shared helpers. LaunchRiding skips both
 * tutorials and taps Start. Crash replays a fixed hold-and-release sequence that ends the run.
 * Ride steers frame by frame in 0.02-second steps. The tests check the bike's speed, distance,
 * flips and position, along with the HUD text, the saved progress and the end-of-run popups, and
 * rely on exact waits to fall between timed transitions.
 */
using System;
using System.Linq;
using FlippyBike;
using GameBase;
using TPC.CameraScripts;
using UnityEngine;
using Xunit;

// What the ride tests share: the bike, a start with both tutorials done, a crash, and a ride as a
// player rides: holding on the ground up to near top speed, letting go in the air.
public abstract class RideTest : GameTest
{
    /// <summary>
    /// The bike is looked up from the camera manager on every read, so after a revive it returns
    /// the new instance, which the revive test relies on.
    /// </summary>
    protected static PlayerMove Bike => CameraManager.singleton.player;
    protected static GamePlayManager Play => GamePlayManager.instance;
    /// <summary>
    /// GameObject.Find only returns active objects, so the named object must be active when its
    /// position is read.
    /// </summary>
    protected static Vector3 At(string name) => GameObject.Find(name).transform.position;

    /// <summary>
    /// Marks both tutorials done before the optional setup runs, so a `before` action can still
    /// override them, then taps Start.
    /// </summary>
    protected void LaunchRiding(Action before = null)
    {
        Launch(() =>
        {
            UserPrefs.IsTutorial1 = UserPrefs.IsTutorial2 = true;
            before?.Invoke();
        });
        Run("click Start");
    }

    // Off the first ramp the rider spins onto his head: the run ends and, two seconds on, the revive offer.
    protected void Crash() => Run("hold 2.7", "wait 0.8", "hold 1.2", "wait 2.4");

    // Rides until `until` holds or `seconds` pass; once a jump is high, holds `spin` seconds to flip.
    protected void Ride(float seconds, Func<bool> until = null, float spin = 0)
    {
        // air counts seconds spent off the ground above y 5 and resets to 0 on landing or when the
        // bike drops below that height.
        float air = 0;
        // Runs seconds/0.02 steps, 50 per second, and checks until before each step, so a
        // condition that is already true runs none.
        for (int i = 0; i < seconds / 0.02f && !(until?.Invoke() ?? false); i++)
        {
            air = Bike.isGrounded || Bike.transform.position.y < 5 ? 0 : air + 0.02f;
            // On the ground the mouse is held only below speed 26, keeping the bike near top
            // speed. In the air it is held while air is above 0 and at most spin. With the default
            // spin of 0 that never holds, so jumps are flown hands off; a spin of 0.5 holds
            // roughly the first 25 steps of each high jump.
            Host.HoldMouse(Bike.isGrounded ? Bike.velocity < 26 : air > 0 && air <= spin);
            Host.Step();
        }
        // Releases the mouse so the next command starts with nothing held.
        Host.HoldMouse(false);
    }
}

// One test a ride-side job of design.md section 6 (4 to 8, 14, 19), played through the typed commands.
public class RideJobTests : RideTest
{
    [Fact]
    public void Ride_TapStartsAndHoldingSpeedsUpBurningFuelAndFillingDistanceAndProgress()
    {
        // Holding 2.7 seconds brings the speed to 25–31 and leaves the fuel slider at 0.865, which
        // the label shows as 86% with the fraction dropped. The progress bar is the distance over
        // 720, and the first hold hides the hint and saves IsTutorial1. Letting go for half a
        // second slows the bike but leaves the fuel label unchanged.
        Launch();
        Run("click Start");
        Assert.Equal(GameState.GamePlay, State);
        Assert.False(Shows("Tap to ride"));
        Assert.True(Shows("Hold To Speed Up"));
        Run("hold 2.7");
        Assert.InRange(Bike.velocity, 25, 31);
        Assert.Equal("86%", TextOf("FuelPercentage"));
        Assert.Equal(0.865f, Find<HUDMenu>().fuel.value, 3);
        Assert.InRange(Bike.distanceCovered, 30, 45);
        Assert.Equal((int)Bike.distanceCovered + "m", TextOf("Distance"));
        Assert.Equal(Bike.distanceCovered / 720, Find<HUDMenu>().progressBar.value, 3);
        Assert.False(Shows("Hold To Speed Up"));
        Assert.Equal(1, PlayerPrefs.GetInt("IsTutorial1"));
        float speed = Bike.velocity;
        Run("wait 0.5");
        Assert.True(Bike.velocity < speed);
        Assert.Equal("86%", TextOf("FuelPercentage"));
    }

    [Fact]
    public void Ride_ARampLaunchesAndTheFlipTutorialTeachesAPaidFlipAndAPerfectLanding()
    {
        // With the tutorials not done, the first ramp throws the bike above y 5 and freezes time
        // under the spin hint. Tapping FlipTutorial resumes time and saves IsTutorial2. Holding
        // 0.72 seconds turns exactly one flip, paying 10 coins, saving TOTALFLIPS and landing
        // perfectly, after which fuel reads 87% and praise follows 0.6 seconds on.
        Launch();
        Run("click Start", "hold 2.7", "wait 1");
        Assert.True(Bike.transform.position.y > 5);
        Assert.True(Shows("Hold To Spin"));
        Assert.Equal(0, Time.timeScale);
        Run("click FlipTutorial");
        Assert.Equal(1, Time.timeScale);
        Assert.False(Shows("Hold To Spin"));
        Assert.Equal(1, PlayerPrefs.GetInt("IsTutorial2"));
        Run("hold 0.72", "wait 0.8");
        Assert.Equal(1, Bike.TotalFlips);
        Assert.Equal("10", TextOf("Coins"));
        Assert.Equal(1, PlayerPrefs.GetInt("TOTALFLIPS"));
        Assert.True(Shows("Perfect landing"));
        Assert.Equal("87%", TextOf("FuelPercentage"));
        Run("wait 0.6");
        Assert.True(Shows("Well done!"));
    }

    [Fact]
    public void Ride_TwoFlipsInOneJumpPayTenThenTwentyAsACombo2xWithFire()
    {
        LaunchRiding();
        // Holding 1.8 seconds in the air turns two flips in one jump, paying 10 then 20 for 30 in
        // all. They light the fire burst and a Combo 2x text, both gone 1.4 seconds later with the
        // bike still alive.
        Run("hold 2.7", "wait 0.2", "hold 1.8", "wait 0.3");
        Assert.Equal(2, Bike.spins);
        Assert.True(Shows("Combo 2x"));
        Assert.True(Logged("Combo: 0"));
        Assert.True(Bike.Fire_burst.activeSelf);
        Assert.Equal("30", TextOf("Coins"));
        Run("wait 1.4");
        Assert.False(Bike.Fire_burst.activeSelf);
        Assert.False(Shows("Combo 2x"));
        Assert.False(Bike.isDead);
    }

    [Fact]
    public void Ride_TilesComeAheadUntilTheFinishLinePassesTheStageIntoALongerLevel()
    {
        // Tiles are moved ahead in steps of 171 along z. Tile 1 goes to 171, and by the time
        // patchCount reaches 4, tile 0 is at 342 and the finish patch at 513. Crossing the line
        // raises and saves level 2, gives it 8 patches, resets progress and lights the confetti.
        // About two seconds later the text and confetti are off, tile 2 sits at 684 and the finish
        // patch is hidden.
        LaunchRiding();
        Ride(1);
        Assert.Equal(171, At("Tile1").z);
        Ride(20, () => PatchManager.instance.patchCount == 4);
        Assert.Equal(342, At("Tile0").z);
        Assert.Equal(513, At("FinishPatch").z);
        var line = Find<FinishLineTrigger>();
        Ride(20, () => Shows("Stage passed!"));
        Assert.Equal("2", TextOf("Level"));
        Assert.Equal(2, PlayerPrefs.GetInt("currentLevel"));
        Assert.Equal(8, Play.levelsManager.currentNumberOfPatches);
        Assert.Equal(0, Find<HUDMenu>().progressBar.value, 2);
        Assert.All(line.confetti, c => Assert.True(c.activeSelf));
        Ride(2.1f);
        Assert.False(Shows("Stage passed!"));
        Assert.All(line.confetti, c => Assert.False(c.activeSelf));
        Assert.Equal(684, At("Tile2").z);
        Assert.False(PatchManager.instance.FinishPatch.activeSelf);
    }

    [Fact]
    public void RunEnd_ACrashOffersAReviveThenANewBestScoreThatClosesAndShares()
    {
        // Nothing seeds a best distance here, so declining the revive opens the new best score
        // popup, which saves the ride in whole metres. After Close, the out-of-time popup shows
        // that best and pays a tenth of it in coins, with no milestone logged.
        LaunchRiding();
        Crash();
        Assert.True(Bike.isDead);
        Assert.True(GameObject.Find("Explosion(Clone)").GetComponent<ParticleSystem>().isPlaying);
        Assert.Equal(GameState.ReviveMenu, State);
        Assert.True(Shows("Revive?"));
        Run("click NoThanks");
        Assert.Equal(GameState.NewBestScorePopup, State);
        Assert.False(Shows("Revive?"));
        int best = (int)Bike.TotalDistance;
        Assert.Equal(best + "m", TextOf("BestScore"));
        Assert.Equal(best, UserPrefs.BestDistance);
        Run("click Twitter", "click Facebook");
        Assert.True(Logged("OpenURL: http://twitter.com/intent/tweet?text=I+just+scored+" + best + "+in+this+game"));
        Assert.True(Logged("\"I just scored " + best + "\""));
        // The crashed bike rests on the track while the popup waits: the fall is no distance ridden.
        Run("wait 6", "click Close");
        Assert.Equal(GameState.LevelOutOfTimePopup, State);
        Assert.Equal("Best: " + best + " m", TextOf("Best"));
        Assert.True(Shows(best + " m"));
        Assert.Equal((best / 10).ToString(), TextOf("CoinsEarned"));
        Assert.InRange(Play.coveredDistance, best, best + 10);
        Assert.False(Logged("Milestone"));
        Assert.Equal(best, PlayerPrefs.GetInt("BestDistance"));
    }

    [Fact]
    public void RunEnd_OutOfFuelShowsTheOutOfGasMenuThenThePopupPaysTheDistance()
    {
        // Seeding a best of 5000 keeps the new best popup away. Once fuel is emptied, the
        // out-of-gas menu shows while the state stays GamePlay. After Continue, the out-of-time
        // popup arrives between 2.9 and 3.0 seconds later, paying a tenth of the distance, with
        // Double offering twice that.
        LaunchRiding(() => UserPrefs.BestDistance = 5000);
        Run("hold 1.5");
        Bike.fuelAmount = 0;
        Run("wait 3.3");
        Assert.True(Shows("Out of gas!"));
        Assert.Equal(GameState.GamePlay, State);
        Run("click Continue", "wait 2.9");
        Assert.False(Shows("Out of gas!"));
        Assert.Equal(GameState.GamePlay, State);
        Run("wait 0.1");
        Assert.Equal(GameState.LevelOutOfTimePopup, State);
        int metres = (int)Bike.TotalDistance;
        Assert.InRange(metres, 20, 40);
        Assert.True(Shows(metres + " m"));
        Assert.Equal("Best: 5000 m", TextOf("Best"));
        Assert.Equal(((int)(Bike.TotalDistance / 10)).ToString(), TextOf("CoinsEarned"));
        Assert.Equal(((int)(Bike.TotalDistance / 10) * 2).ToString(), TextOf("DoubleCoins"));
    }

    [Fact]
    public void Revive_TheCountdownRunsAndARewardedAdRevivesAtTheRevivePoint()
    {
        LaunchRiding();
        Crash();
        // Half a second into the revive offer, the countdown fill has drained to between 0.5 and
        // 0.95. The rewarded ad spawns a new bike at the revive point, z 95, with the distance
        // label kept and fuel at 100%. Holding one second carries it past z 98 alive.
        var countdown = Find<ReviveMenu>().FillingImage;
        Run("wait 0.5");
        Assert.InRange(countdown.fillAmount, 0.5f, 0.95f);
        var dead = Bike;
        string distance = TextOf("Distance");
        Run("click Revive");
        Assert.True(Logged("Ad: rewarded video shown"));
        Assert.Equal(GameState.GamePlay, State);
        Assert.False(Shows("Revive?"));
        Assert.NotSame(dead, Bike);
        Assert.Equal(Play.RevivePoint.transform.position, Bike.transform.position);
        Assert.Equal(95, Bike.transform.position.z);
        Assert.Equal(distance, TextOf("Distance"));
        Assert.Equal("100%", TextOf("FuelPercentage"));
        Run("hold 1");
        Assert.True(Bike.transform.position.z > 98);
        Assert.False(Bike.isDead);
    }

    [Fact]
    public void OutOfTime_SharesThenClaimFliesTheCoinsPaysAndReloadsToTheMainMenu()
    {
        LaunchRiding(() => UserPrefs.BestDistance = 5000);
        Crash();
        Run("click NoThanks");
        Assert.Equal(GameState.LevelOutOfTimePopup, State);
        // The popup's panel keeps the HUD beneath it from every tap.
        Assert.Equal(new[] { "Claim", "Double", "Restart", "Facebook", "Twitter" }, Host.Buttons().Select(b => b.name));
        Run("click Facebook", "click Twitter");
        Assert.True(Logged("FB: logged in with public_profile, email"));
        Assert.True(Logged("OpenURL: http://twitter.com/intent/tweet"));
        // The expected coins are the saved total plus the popup's earnings. Claim sends out a
        // flying coin with its own AudioSource, which sits at (-800, 480, 0) by 0.8 seconds. By
        // 1.9 seconds the game has reloaded to the main menu with the coins shown and saved, and
        // the bike back at (0, 0.7, 4).
        int coins = UserPrefs.totalCoins + int.Parse(TextOf("CoinsEarned"));
        Run("click Claim", "wait 0.2");
        var coin = Find<RectTranslate>();
        Assert.NotNull(coin);
        Run("wait 0.6");
        Assert.Equal(new Vector3(-800, 480, 0), coin.transform.position);
        Assert.True(coin.GetComponent<AudioSource>());
        Run("wait 1.1");
        Assert.Equal(GameState.MainMenu, State);
        Assert.True(Shows("Tap to ride"));
        Assert.Equal(coins.ToString(), TextOf("Coins"));
        Assert.Equal(coins, PlayerPrefs.GetInt("totalCoins"));
        Assert.Equal(new Vector3(0, 0.7f, 4), Bike.transform.position);
        Assert.False(Bike.isDead);
    }

    [Fact]
    public void OutOfTime_DoubleByAdDoublesTheCoinsAndRestartReloadsTheRideUnpaid()
    {
        LaunchRiding(() => UserPrefs.BestDistance = 5000);
        Crash();
        Run("click NoThanks", "wait 0.1");
        int earned = int.Parse(TextOf("CoinsEarned"));
        // Double doubles the earnings shown, and the Double button then offers twice the new
        // amount (four times the first) and can't be pressed again. Restart shows an interstitial
        // and reloads straight into a ride at the start with full fuel, and the coins read 10,
        // without the popup's earnings.
        Run("click Double");
        Assert.True(Logged("Ad: rewarded video shown"));
        Assert.Equal((earned * 2).ToString(), TextOf("CoinsEarned"));
        Assert.Equal((earned * 4).ToString(), TextOf("DoubleCoins"));
        Assert.False(Host.Buttons().Last(b => b.name == "Double").interactable);
        Run("click Restart", "wait 0.1");
        Assert.True(Logged("Ad: interstitial shown"));
        Assert.Equal(GameState.GamePlay, State);
        Assert.False(Shows("Out of Time"));
        Assert.Equal("10", TextOf("Coins"));
        Assert.Equal(new Vector3(0, 0.7f, 4), Bike.transform.position);
        Assert.Equal("100%", TextOf("FuelPercentage"));
    }

    [Fact]
    public void Pause_PausesResumesAndGoesHome()
    {
        LaunchRiding();
        // Pause stops gameplay and Resume restarts it. Home from the pause popup goes to the main
        // menu and logs the leave-game event for episode 1, level 1.
        Run("hold 0.5", "click Pause");
        Assert.Equal(GameState.GamePausePopup, State);
        Assert.True(Shows("Paused"));
        Assert.False(Play.isGamePlay);
        Run("click Resume");
        Assert.Equal(GameState.GamePlay, State);
        Assert.False(Shows("Paused"));
        Assert.True(Play.isGamePlay);
        Run("click Pause", "click Home");
        Assert.Equal(GameState.MainMenu, State);
        Assert.False(Shows("Paused"));
        Assert.True(Shows("Tap to ride"));
        Assert.True(Logged("GA design: LeaveGame:Episode1:Level1"));
    }

    [Fact]
    public void LevelPopups_CompleteContinuesAndFailOffersSolutionAndSkipByAd()
    {
        LaunchRiding();
        // LevelComplete keeps GamePlay for 1.9 seconds and shows its popup by 2.0; 0.02 seconds
        // later episode 1 has level 2 open. Continue loads level 2. Failing it offers a solution
        // video that logs its event and keeps the fail popup. Confirming Skip in the skip popup
        // loads level 3 and opens it.
        Play.LevelComplete();
        Run("wait 1.9");
        Assert.Equal(GameState.GamePlay, State);
        Run("wait 0.1");
        Assert.True(Shows("Level Complete"));
        Run("wait 0.02");
        Assert.Equal(2, UserPrefs.levelUnlockArray[0]);
        Run("click Continue");
        Assert.Equal(GameState.LoadingMenu, State);
        Assert.Equal(2, UserPrefs.currentLevel);
        Run("wait 1.1");
        Play.isGamePlay = true;
        Play.LevelFail();
        Assert.True(Shows("Level Failed"));
        Run("click Solution");
        Assert.True(Shows("Watch a video to see the solution"));
        Run("click Show");
        Assert.True(Logged("GA design: ShowSolutionPopup:ShowAd:Episode1:Level2"));
        Assert.Equal(GameState.LevelFailPopup, State);
        Run("click Skip");
        Assert.Equal(GameState.SkipLevelPopup, State);
        Run("click Skip");
        Assert.Equal(GameState.LoadingMenu, State);
        Assert.Equal(3, UserPrefs.currentLevel);
        Assert.Equal(3, UserPrefs.levelUnlockArray[0]);
    }

    [Fact]
    public void Components_CameraSunCullingTiresAndTheCoinBurstDoTheirPartInARide()
    {
        LaunchRiding();
        var cam = Camera.main;
        // Layer 8 is culled beyond 300.
        Assert.Equal(300, cam.layerCullDistances[8]);
        Run("hold 2.7");
        // After the 2.7-second hold, the camera sits at the bike plus (14, 0.57, 4) and the sun at
        // the camera plus (5, 5, 5). The front wheel's local y sits in -0.26..-0.2 and lies in
        // -0.295..-0.27 a second later. The flag holds the inverse of the bike's rotation.
        Assert.Equal(Bike.transform.position + new Vector3(14, 0.57f, 4), cam.transform.position);
        Assert.Equal(cam.transform.position + new Vector3(5, 5, 5), At("Sun"));
        Assert.InRange(Bike.fWheel.localPosition.y, -0.26f, -0.2f);
        Run("wait 1");
        Assert.InRange(Bike.fWheel.localPosition.y, -0.295f, -0.27f);
        Assert.Equal(Quaternion.Inverse(Bike.transform.rotation).eulerAngles, GameObject.Find("Flag").transform.rotation.eulerAngles);
        var formula = Find<FuelFormula>();
        // Setting Check fills Vals with 35, 75 and 95 within 0.02 seconds.
        formula.Check = true;
        Run("wait 0.02");
        Assert.Equal(new[] { 35f, 75, 95 }, formula.Vals.Take(3));
        var burst = GameObject.Find("HUD").transform.Find("CoinBurst").GetComponent<spawner>();
        // Turning the burst on spawns 25 coins under the HUD. Within one more second, their
        // farthest distance from the target falls below 30% of what it was.
        burst.gameObject.SetActive(true);
        Run("wait 1.2");
        var coins = burst.transform.parent.GetComponentsInChildren<GiveLerp>().ToArray();
        Assert.Equal(25, coins.Length);
        float far = coins.Max(c => Vector3.Distance(c.transform.position, burst.target.position));
        Run("wait 1");
        Assert.True(coins.Max(c => Vector3.Distance(c.transform.position, burst.target.position)) < far * 0.3f);
    }
}
