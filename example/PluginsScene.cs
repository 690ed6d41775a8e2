// The Plugins scene (the persistent managers) and the menu, popup and FlyingCoin prefabs.
using System;
using System.Linq;
using FlippyBike;
using GameBase;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

static class PluginsScene
{
    // The six vehicles (and riders), as the shop shows them; the first is the new player's own.
    static readonly string[] Bikes = { "Rookie", "Scrambler", "Enduro", "Racer", "Chopper", "Rocket" };
    /// <summary>
    /// Prices by vehicle index. A rider costs half its vehicle's price, so Racer costs 2000 and its
    /// rider 1000.
    /// </summary>
    static readonly int[] Prices = { 0, 500, 1000, 2000, 3500, 5000 };
    /// <summary>
    /// Shown per vehicle in the order of the milestones GamePlayScene builds, so vehicle 1 reads
    /// "Pass 3 stages" for the three-stage goal that unlocks it. The first vehicle has none.
    /// </summary>
    static readonly string[] Milestones = { "", "Pass 3 stages", "Do 10 flips in one run", "Ride 1000 m in one run", "Land 5 perfect landings in a row", "Earn 500 coins in one run" };

    public static void Build()
    {
        Make.Obj("AnalyticsManager", null, typeof(AnalyticsManager));
        Make.Obj("GameManager", null, typeof(GameManager));
        // The ordered menus: main, episode select, level select, then loading.
        Make.Add<MenuManager>("MenuManager").Set("allOrderedMenus", new[] { GameState.MainMenu, GameState.EpisodeSelectMenu, GameState.LevelSelectMenu, GameState.LoadingMenu });
        Make.Obj("PopupManager", null, typeof(PopupManager));

        var sound = Make.Add<SoundManager>("SoundManager");
        // Makes a child AudioSource under the sound manager with the given loop flag and, if
        // given, a clip.
        AudioSource Source(string name, bool loop, AudioClip clip = null)
        {
            var s = Make.Add<AudioSource>(name, sound.transform);
            s.loop = loop;
            s.clip = clip;
            return s;
        }
        var ambience = Make.Clip("Ambience");
        // Music and ambience loop, sounds don't. The ambience source starts with the Ambience
        // clip, which also goes to AmbienceSound.
        sound.Set("musicSource", Source("Music", true)).Set("soundSource", Source("Sound", false)).Set("ambienceSource", Source("Ambience", true, ambience)).Set("AmbienceSound", ambience);
        // Each listed field gets a clip of the same name.
        foreach (var f in new[] { "mainMenuBgMusic", "gameplayBgMusic", "buttonClickSound", "popupSound", "levelCompleteSound", "levelFailSound", "playerMoveSound", "playerBlockedSound", "playerMergeSound", "UpgradeSound", "PurchaseBikeSound" })
            sound.Set(f, Make.Clip(f));
        // By id: 0 flip coins, 1 stage passed, 2 perfect landing, 3 the woohoo at top speed.
        sound.Set("clips", new[] { "FlipCoins", "StagePassed", "PerfectLanding", "Woohoo" }.Select(Make.Clip).ToArray());

        var coins = Make.Add<CoinsManager>("CoinsManager");
        // A canvas on the manager, so its coin bar is drawn as UI.
        coins.gameObject.AddComponent<Canvas>();
        coins.coins = Make.Obj("CoinsBar", coins.transform, typeof(RectTransform));
        Make.Image("CoinIcon", coins.coins.transform);
        coins.coinsText = Make.Text("Coins", coins.coins.transform, "0");

        // Each of these services gets its own object, named after its type.
        foreach (var t in new[] { typeof(AdsManager), typeof(TapdaqManager), typeof(TapdaqListener), typeof(SocialManager), typeof(ScreenshotCreator) })
            Make.Obj(t.Name, null, t);

        // Stats per bike: better bikes pick up faster, flip faster, carry more fuel and reach a higher top speed.
        var data = Make.Add<PlayerDataController>("PlayerDataController");
        // Bike i gets pick 10 + i, flip speed 1500 + 100i, fuel 40 + 6i, top speed 30 + 2i, and
        // both upgrades priced at 200(i + 1). Racer (i 3) gets 13, 1800, 58, 36 and 800. Entry 0
        // gives the values GamePlayScene sets on the bike, and only it starts unlocked.
        for (int i = 0; i < Bikes.Length; i++)
            data.playerData.bikeList.Add(new BikeSerialized
            {
                _name = Bikes[i], _id = i, _price = Prices[i], _pick = 10 + i, _flipSpeed = 1500 + 100 * i,
                _fuel = new Fuel { level = 1, nextUpgradePrice = 200 * (i + 1), fuelAmount = 40 + 6 * i },
                _speed = new Speed { level = 1, nextUpgradePrice = 200 * (i + 1), topSpeed = 30 + 2 * i },
                state = i == 0 ? PlayerDataController.BikeState.Unlocked : PlayerDataController.BikeState.Locked
            });
        Make.Obj("StoreManager", null, typeof(StoreManager));
    }

    public static void RegisterPrefabs()
    {
        // Every menu and popup is registered as a prefab factory, then the flying coin.
        Menus();
        Popups();
        Host.Prefab("FlyingCoin", () =>
        {
            var c = Make.Image("FlyingCoin", null).gameObject.AddComponent<RectTranslate>();
            // One curve rises evenly; the other reaches 0.8 by halfway and then eases to 1.
            c.extreme1 = AnimationCurve.Linear(0, 0, 1, 1);
            c.extreme2 = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 0.8f), new Keyframe(1, 1));
            // Each flying coin carries its own AudioSource holding the Coin clip.
            c.gameObject.AddComponent<AudioSource>().clip = Make.Clip("Coin");
            return c.gameObject;
        });
    }

    static void Menus()
    {
        Screen<MainMenu>("Menus/MainMenu", "Flippy Bike", (m, t) =>
        {
            Make.Text("Hint", t, "Tap to ride");
            Buttons(t, ("Play", m.Next), ("Vehicles", m.Vehicles_Button), ("Characters", m.Characters_Button), ("Settings", m.ShowSettings),
                ("Leaderboard", m.ShowLeaderboard), ("Facebook", m.FB), ("Twitter", m.Twitter), ("Privacy", m.PrivacyPolicy),
                ("Invite", () => SocialManager.instance.FacebookInvite()), ("AppRequest", () => SocialManager.instance.FacebookGameRequest()),
                ("Friends", () => SocialManager.instance.GetFriendsPlayingThisGame()), ("Logout", () => SocialManager.instance.FacebookLogout()));
            // The remove-ads button, with its price tag as a child.
            m.removeAdsButton = Make.Button("RemoveAds", t, m.RemoveAdsInApp).gameObject;
            m.priceTag = Make.Text("PriceTag", m.removeAdsButton.transform, "$1.99").gameObject;
        });
        // T is Canvas, so Screen reuses the canvas it made as the script and adds no other.
        Screen<Canvas>("Menus/ModeSelectMenu", "Select Mode", (c, t) => Buttons(t,
            ("Play", () => MenuManager.instance.SwitchToOrderedMenu(GameState.EpisodeSelectMenu)),
            ("Back", () => MenuManager.instance.SwitchToOrderedMenu(GameState.MainMenu))));
        Screen<EpisodesMenu>("Menus/EpisodeSelectMenu", "Episodes", (m, t) =>
        {
            string[] names = { "Easy", "Medium", "Hard" };
            m.unlockedObjects = new GameObject[3];
            m.lockedObjects = new GameObject[3];
            for (int i = 0; i < 3; i++)
            {
                // n copies i because a for loop's variable is shared by every lambda in it and
                // ends at 3. Without the copy, every button would call OnEpisodeClick(3).
                int n = i;
                var b = Make.Button("Episode" + (i + 1), t, () => m.OnEpisodeClick(n)).transform;
                // Each button carries both an open and a locked label, stored by episode index.
                m.unlockedObjects[i] = Make.Text("Open", b, "Episode " + (i + 1) + ": " + names[i]).gameObject;
                m.lockedObjects[i] = Make.Text("Locked", b, "Episode " + (i + 1) + ": locked").gameObject;
            }
            Make.Button("Back", t, m.OnBack);
        });
        // One group of level buttons per episode; LevelHandler reads each button's level from its name.
        Screen<LevelsMenu>("Menus/LevelSelectMenu", "Levels", (m, t) =>
        {
            // The Easy, Medium and Hard groups are made in that order and go to easy, medium and
            // hard.
            var groups = new[] { "Easy", "Medium", "Hard" }.Select(name =>
            {
                var g = Make.Obj(name, t, typeof(RectTransform));
                Make.Text("Episode", g.transform, name);
                // Buttons are named 1 up to Constants.levelsPerEpisode.
                for (int i = 1; i <= Constants.levelsPerEpisode; i++)
                {
                    var b = Make.Button(i.ToString(), g.transform);
                    // Each button's LevelHandler gets a Number text and takes the button's clicks.
                    var h = b.gameObject.AddComponent<LevelHandler>();
                    h.levelNoText = Make.Text("Number", b.transform);
                    b.onClick.AddListener(h.OnClick);
                }
                return g;
            }).ToArray();
            (m.easy, m.medium, m.hard) = (groups[0], groups[1], groups[2]);
            Make.Button("Back", t, m.OnBack);
        });
        Screen<LoadingMenu>("Menus/LoadingMenu", "Loading...");

        // The vehicles: a carousel of panels 400 wide, 50 apart, so a drag of -450 moves to the next one.
        Screen<VehicleSelectionMenu>("Menus/VehicleSelectMenu", "Vehicles", (m, t) =>
        {
            // Fills the named sprite fields with sprites of the same names.
            Sprites(m, "Select", "Buy", "P_Select", "P_Buy", "Disabled");
            var view = Make.Add<ScrollRect>("Bikes", t);
            var snap = Make.Obj("Content", view.transform, typeof(RectTransform)).AddComponent<SnapScrolling>();
            view.content = (RectTransform)snap.transform;
            (snap.scrollRect, snap.panCount, snap.panOffset, snap.snapSpeed, snap.scaleOffset, snap.scaleSpeed) = (view, Bikes.Length, 50, 10, 2, 10);
            // One pan per vehicle (panCount is Bikes.Length, 6). The panels are made with no
            // parent and handed over as PreDefinedPrefabs.
            snap.PreDefinedPrefabs = Bikes.Select((name, i) =>
            {
                var p = Make.Image(name, null);
                p.rectTransform.sizeDelta = new Vector2(400, 300);
                // A vehicle and its rider share the index; the first vehicle's milestone text is
                // empty.
                var l = p.gameObject.AddComponent<VehicleSelectionMenuListener>();
                (l.Index, l.CorrespondingDriverIndex, l.Price, l.MilestoneText) = (i, i, Prices[i], Milestones[i]);
                return p.gameObject;
            }).ToArray();
            (m.scrollSnap, m.scrollView) = (snap, view);
            m.Indexer = Make.Text("Index", t);
            m.MilestoneText = Make.Text("Milestone", t);
            m.LockedSprite = Make.Image("Lock", t).gameObject;
            m.EventButton = Make.Button("Select", t, m.ButtonEvent);
            // ButtonText and SelecText are the same Text.
            m.ButtonText = m.SelecText = Make.Text("SelectText", m.EventButton.transform, "Select");
            m.PriceText = Make.Text("Price", m.EventButton.transform);
            m.CoinImage = Make.Image("Coin", m.EventButton.transform);
            Make.Button("Back", t, m.Back_Btn);
        });
        // The riders: one page each; any drag turns one page.
        Screen<CharacterSelectionMenu>("Menus/CharacterSelectMenu", "Characters", (m, t) =>
        {
            var view = Make.Add<ScrollRect>("Riders", t);
            view.content = (RectTransform)Make.Obj("Content", view.transform, typeof(RectTransform)).transform;
            m.Characters = Bikes.Select((name, i) =>
            {
                // Rider panels sit 450 apart along x under the content, from 0 up to 2250. Their
                // prices run 0, 250, 500, 1000, 1750 and 2500.
                var l = Make.Image(name, view.content).gameObject.At(450 * i, 0).AddComponent<CharacterSelectionMenuListener>();
                (l.Index, l.Price) = (i, Prices[i] / 2);
                return l;
            }).ToArray();
            // The snap is added only after the panels are in place under the content.
            m.scrollSnap = view.gameObject.AddComponent<HorizontalScrollSnap>();
            m.LockedSprite = Make.Image("Lock", t).gameObject;
            m.EventButton = Make.Button("Select", t, m.ButtonEvent);
            m.ButtonText = Make.Text("SelectText", m.EventButton.transform, "Select");
            m.CoinImage = Make.Image("Coin", m.EventButton.transform);
            Make.Button("Back", t, m.Back_Btn);
        });
    }

    static void Popups()
    {
        Screen<GamePausePopup>("Popup/GamePausePopup", "Paused", (p, t) => Buttons(t, ("Resume", p.OnPressResume), ("Home", p.OnPressHome)));
        // contButton is the first button made, Continue.
        Screen<LevelCompletePopup>("Popup/LevelCompletePopup", "Level Complete", (p, t) =>
            p.contButton = Buttons(t, ("Continue", p.OnPressContinue), ("Restart", p.OnPressRestart), ("Home", p.OnPressHome))[0].gameObject);
        // No script of its own: the buttons call the game's methods; Skip and Solution open their popups, which come back here.
        Screen<Canvas>("Popup/LevelFailPopup", "Level Failed", (c, t) => Buttons(t,
            ("Restart", () =>
            {
                // Both buttons reload the current scene by its build index, then pick the state or
                // menu to show.
                SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
                GameManager.instance.ChangeState(GameState.LoadingMenu, SoundState.ButtonClickSound);
            }),
            ("Home", () =>
            {
                SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
                MenuManager.instance.SwitchToOrderedMenu(GameState.MainMenu);
            }),
            ("Skip", Open(GameState.SkipLevelPopup)), ("Solution", Open(GameState.ShowSolutionPopup))));
        Screen<LevelOutOfTimePopup>("Popup/LevelOutOfTimePopup", "Out of Time", (p, t) =>
        {
            // Claim calls OnPressHome; Double and Restart call their own methods.
            p.CurrDistance = Make.Text("Distance", t);
            p.BestDistance = Make.Text("Best", t);
            p.CoinsEarned = Make.Text("CoinsEarned", t);
            p.coinObject = Make.Image("Coin", t).gameObject;
            (p.StartPoint, p.TargetPoint) = CoinPath(t);
            p.ClaimButton = Make.Button("Claim", t, p.OnPressHome);
            p.DoubleCoinButton = Make.Button("Double", t, p.DoubleCoins);
            p.DoubleCoinsText = Make.Text("DoubleCoins", p.DoubleCoinButton.transform);
            Make.Button("Restart", t, p.OnPressRestart);
            p.shareButtons = Make.Obj("Share", t, typeof(RectTransform));
            Buttons(p.shareButtons.transform, ("Facebook", p.FB), ("Twitter", p.Tweet));
            Sprites(p, "Green", "Blue", "P_Green", "P_Blue");
        });
        Screen<GameRatingPopup>("Popup/GameRatingPopup", "Enjoying the ride? Rate us!", (p, t) => Buttons(t, ("Rate", p.RateGame), ("Later", p.Later)));
        Screen<GameSettingsPopup>("Popup/GameSettingsPopup", "Settings", (p, t) =>
        {
            p.soundButton = Make.Button("Sound", t, p.OnPressToggleSound);
            p.musicButton = Make.Button("Music", t, p.OnPressToggleMusic);
            Sprites(p, "soundOn", "soundOff", "musicOn", "musicOff");
            p.buildVersionText = Make.Text("Version", t);
            Buttons(t, ("Privacy", p.PrivacyPolicy), ("RemoveAds", () => GameManager.instance.PurchasePackage(Constants.InApp_RemoveAds)), ("Back", p.OnBackButtonPressed));
        });
        Screen<UnlockEpisodePopup>("Popup/UnlockEpisodePopup", "Finish 10 levels of the previous episode first", (p, t) => Make.Button("OK", t, p.OnPressCancel));
        Screen<UnlockLevelPopup>("Popup/UnlockLevelPopup", "Watch a video to unlock this level", (p, t) =>
            p.unlockButton = Buttons(t, ("Unlock", p.OnPressTryUnlock), ("Cancel", p.OnPressCancel))[0].gameObject);
        Screen<LockedLevelPopup>("Popup/LockedLevelPopup", "Finish the levels before this one first", (p, t) => Make.Button("OK", t, p.OnPressCancel));
        Screen<SkipLevelPopup>("Popup/SkipLevelPopup", "Watch a video to skip this level", (p, t) =>
            p.okButton = Buttons(t, ("Skip", p.OnPressTrySkip), ("Cancel", p.OnPressCancel))[0].gameObject);
        // Show calls OnPressTrySkip, the same method Skip uses.
        Screen<ShowSolutionPopup>("Popup/ShowSolutionPopup", "Watch a video to see the solution", (p, t) =>
            p.okButton = Buttons(t, ("Show", p.OnPressTrySkip), ("Cancel", p.OnPressCancel))[0].gameObject);
        Screen<OfflineRewardPopup>("Popup/OfflineRewardPopup", "Coins earned while away", (p, t) =>
        {
            p.coinsText = Make.Text("OfflineCoins", t);
            p.coinObject = Make.Image("Coin", t).gameObject;
            (p.StartPoint, p.TargetPoint) = CoinPath(t);
            p.ClaimButton = Make.Button("Claim", t, p.ReceiveOfflineReward);
            // Double shows a rewarded video directly.
            p.DoubleButton = Make.Button("Double", t, () => AdsManager.instance.ShowRewardedVideo());
            p.DoubleCoins = Make.Text("DoubleCoins", p.DoubleButton.transform);
            Sprites(p, "Blue", "Green", "P_Blue", "P_Green");
        });
        Screen<NewBestScoreMenu>("Popup/NewBestScorePopup", "New Best Score!", (p, t) =>
        {
            p.bestScoreText = Make.Text("BestScore", t);
            Buttons(t, ("Close", p.CloseEvent), ("Facebook", p.FB), ("Twitter", p.Tweet));
        });
        Screen<PointerInAppLoading>("Popup/PointerLoading", "Loading...");
        Screen<RestoreMenu>("Popup/RestorePopup", "Purchases restored", (p, t) => Make.Button("OK", t, p.Event));
        // Same script as the restore popup, with IsRestoreMenu set to false.
        Screen<RestoreMenu>("Popup/NoPurchaseRestorePopup", "No purchases to restore", (p, t) =>
        {
            p.IsRestoreMenu = false;
            Make.Button("OK", t, p.Event);
        });
        // Spawned beside the popups rather than as a state: OK closes itself.
        Screen<Canvas>("Popup/ConnectionErrorPopup", "No connection. Try again later", (c, t) => Make.Button("OK", t, () => UnityEngine.Object.Destroy(t.gameObject)));
        // t is the popup's root transform, so OK destroys the whole popup.
        Screen<Canvas>("Popup/InappFailed", "Purchase failed", (c, t) => Make.Button("OK", t, () => UnityEngine.Object.Destroy(t.gameObject)));
    }

    // A menu or popup prefab under GameBase/: a canvas named after its state, with its panel, the screen's script, a title, and what `fill` adds.
    static void Screen<T>(string path, string title, Action<T, Transform> fill = null) where T : Component
    {
        // Registered under "GameBase/" plus the path, as in GameBase/Menus/MainMenu.
        Host.Prefab("GameBase/" + path, () =>
        {
            // Named after the text past the first slash, so Menus/MainMenu gives MainMenu. A path
            // without a slash would keep its whole text, since IndexOf then gives -1.
            var g = Make.Obj(path.Substring(path.IndexOf('/') + 1), null, typeof(Canvas));
            // Popups draw over menus, menus over the HUD; each but the main menu, through which the HUD's
            // full-screen Start takes the tap to ride, lays a full-screen panel under its own buttons.
            g.GetComponent<Canvas>().sortingOrder = path.StartsWith("Popup") ? 2 : 1;
            if (typeof(T) != typeof(MainMenu))
                Make.Image("Panel", g.transform).rectTransform.sizeDelta = Host.ScreenSize;
            // Reuses a component of type T already on the object, the Canvas when T is Canvas,
            // before adding a new one.
            var script = g.GetComponent<T>() ?? g.AddComponent<T>();
            Make.Text("Title", g.transform, title);
            // fill may be null, as for the two loading screens, which then get only their panel
            // and title.
            fill?.Invoke(script, g.transform);
            return g;
        });
    }

    /// <summary>
    /// Makes one button per pair in the given order, so [0] is always the first one listed.
    /// </summary>
    static Button[] Buttons(Transform parent, params (string name, UnityAction onClick)[] buttons) =>
        buttons.Select(b => Make.Button(b.name, parent, b.onClick)).ToArray();

    /// <summary>
    /// Each field name doubles as the name of its sprite.
    /// </summary>
    static void Sprites(Component script, params string[] fields)
    {
        foreach (var f in fields)
            script.Set(f, Make.Sprite(f));
    }

    // Where the claimed coins fly from (the popup) and to (the coins counter, top left).
    static (GameObject, GameObject) CoinPath(Transform t) => (Make.Obj("CoinsFrom", t, typeof(RectTransform)), Make.Obj("CoinsTo", t, typeof(RectTransform)).At(-800, 480));

    // Opens a popup over the current state, which the popup's Cancel returns to.
    static UnityAction Open(GameState popup) => () =>
    {
        // The current state is saved before ChangeState replaces it with the popup.
        GameManager.instance.SaveCurrGameState();
        GameManager.instance.ChangeState(popup, SoundState.ButtonClickSound);
    };
}
