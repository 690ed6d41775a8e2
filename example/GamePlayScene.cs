// The GamePlay scene: camera, HUD, managers, the bike and the track, as the editor's scene holds them.
using System.Linq;
using FlippyBike;
using GameBase;
using TPC.CameraScripts;
using UnityEngine;
using UnityEngine.UI;

static class GamePlayScene
{
    /// <summary>
    /// Unity layer indices, used both by the camera's culling table and by every bike and rider
    /// object.
    /// </summary>
    const int BikeLayer = 8, DriverLayer = 9;
    // The bike's root rests this high over the ground when its wheels carry it.
    const float RestY = 0.7f;

    // The track pieces: ramps as (z along the piece, length, degrees). The first two lead to each
    // other up to the finish, the finish leads to the third, and the third and fourth to each other.
    static readonly float[][] Tiles =
    {
        new[] { 45f, 8, 24, 125, 6, 20 },
        new[] { 40f, 7, 20, 115, 9, 26 },
        new[] { 50f, 9, 26, 130, 6, 18 },
        new[] { 35f, 6, 18, 105, 8, 24 },
    };

    // The finish piece's final hurdles; one of them stands in each run.
    static readonly float[][] Hurdles = { new[] { 60f, 8, 22 }, new[] { 60f, 6, 28 }, new[] { 60f, 10, 18 } };

    public static void Build()
    {
        // Stands 14 to the side of the bike's start, at its height and z, with the pivot at the
        // same x and z on the ground.
        var cam = Make.Obj("Main Camera", null, typeof(Camera), typeof(CameraManager), typeof(CameraController), typeof(LayerBaseCulling)).At(14, RestY, 4);
        cam.tag = "MainCamera";
        // Turning -90° about y points the camera along -x, so from x 14 it looks side-on at the
        // bike, which starts at x 0, z 4.
        cam.transform.rotation = Quaternion.Euler(0, -90, 0);
        var cameraManager = cam.GetComponent<CameraManager>();
        cameraManager.activeState.pivotPosition = new Vector3(14, 0, 4);
        cam.GetComponent<CameraController>().enabled = false;
        // One distance per Unity layer, 32 in all. Only the bike and driver layers get 300; every
        // other entry stays 0.
        var culling = new float[32];
        culling[BikeLayer] = culling[DriverLayer] = 300;
        cam.GetComponent<LayerBaseCulling>().layerDistances = culling;

        // The game manager and the bike come before the HUD, because Hud wires its Start, Pause
        // and Continue buttons to this GamePlayManager and puts its debug texts into the bike.
        var game = Make.Add<GamePlayManager>("GamePlayManager");
        var bike = Bike(out var rider);
        var hud = Hud(game, bike, out var outOfGas);
        var bikes = Make.Add<BikeManager>("BikeManager");
        bikes.bikes = new[] { bike };
        bikes.cameraManager = cameraManager;
        bikes.Character = rider;
        var levels = Make.Add<LevelsManager>("LevelsManager");
        // A single patch type, holding a material and two textures named Snow and Grass.
        levels.patchType = new[] { new LevelsManager.PatchType { material = new Material(), snowTexture = new Texture { name = "Snow" }, greenTexture = new Texture { name = "Grass" } } };
        var milestones = Make.Add<MilestoneManager>("MilestoneManager");
        // Bikes 1 to 5 unlock by milestone, as the vehicle menu tells.
        var goals = new[] { (MileStoneType.STAGE_COMPLETION, 3), (MileStoneType.FLIPS_IN_SINGLE_RUN, 10), (MileStoneType.TRAVEL_IN_SINGLE_RUN, 1000), (MileStoneType.PERFECT_LANDINGS_IN_ROW, 5), (MileStoneType.COINS_IN_SINGLE_RUN, 500) };
        // Milestone i unlocks bike i + 1 and uses prefs index i + 1. The first, three passed
        // stages, unlocks bike 1; the fifth, 500 coins in one run, unlocks bike 5.
        milestones.milestones = goals.Select((g, i) => new Milestone { Type = g.Item1, ThresholdToAchieve = g.Item2, Bike_to_Unlock = i + 1, Prefs_Index = i + 1 }).ToArray();

        // The track: the first piece under the bike, the others and the finish parked behind the start.
        var tiles = Tiles.Select((r, i) => Tile("Tile" + i, -200 * i, r)).ToArray();
        var patches = Make.Add<PatchManager>("PatchManager");
        // Pieces sit 200 apart along z: Tile0 at 0, Tile1 at -200, Tile2 at -400, Tile3 at -600,
        // and the finish at -1000. Each ground spans z -5 to 176 from its piece's origin, so none
        // overlap. The finish gets no ramp rows; its hurdles come from Finish.
        var finish = Tile("FinishPatch", -1000, new float[0]);
        // Tile returns the TilesPooling on the piece's Pooling trigger, so that transform's parent
        // is the piece's root. The loop below takes the roots the same way.
        patches.FinishPatch = finish.transform.parent.gameObject;
        Finish(finish);
        var pools = tiles.Append(finish).ToArray();
        // Indexed by pool: Tile0 leads to Tile1, Tile1 to Tile0, Tile2 to Tile3, Tile3 to Tile2,
        // and the finish (index 4) to Tile2.
        int[] next = { 1, 0, 3, 2, 2 };
        for (int i = 0; i < pools.Length; i++)
            pools[i].tiles = new[] { tiles[next[i]].transform.parent.gameObject };

        // One piece a pool: TilesPooling hides a pool's unpicked pieces.
        game.Set1 = new LevelSet { ThresholdLevel = 1, MaxPatches = 1 };
        game.Set2 = new LevelSet { MaxPatches = 1 };
        game.Player = rider;
        game.PlayerPhysical = bike.gameObject;
        game.UpgradeParticle = Effect("UpgradeParticle", null);
        // The bike revives at Tile0's first revive point, 5 along from the piece's start.
        game.RevivePoint = tiles[0].FirstRevivePoint;
        game.camera = cameraManager;
        game.OutOfGasMenu = outOfGas;
        game.hudCanvas = hud.GetComponent<Canvas>();
        game.hud = hud;
        game.levelsManager = levels;
        game.milestoneManager = milestones;

        // The other helpers a scene holds: the sun that keeps by the camera, the fuel table, and a
        // coin burst (off until shown) whose coins fly to the coin icon.
        Make.Obj("Sun", null, typeof(Light), typeof(LerpCameraToObject)).GetComponent<LerpCameraToObject>().Player = cam;
        Make.Obj("FuelFormula", null, typeof(FuelFormula));
        // Made under the HUD, so the burst is a UI element of that canvas with its own
        // RectTransform.
        var burst = Make.Obj("CoinBurst", hud.transform, typeof(RectTransform), typeof(spawner)).GetComponent<spawner>();
        // The coin is a prefab: clones of an inactive scene object would stay inactive and never fly.
        burst.obj = Host.Prefab("BurstCoin", () => Make.Image("BurstCoin", null).gameObject.AddComponent<GiveLerp>().gameObject);
        burst.target = Make.Image("CoinIcon", hud.transform).transform;
        // Turned off only after its coin and its target are set.
        burst.gameObject.SetActive(false);
    }

    // A particle effect, off until played.
    static GameObject Effect(string name, Transform parent)
    {
        var g = Make.Obj(name, parent, typeof(ParticleSystem));
        g.SetActive(false);
        return g;
    }

    /// <summary>
    /// Makes a child object holding a box collider, with the given tag, local position and size.
    /// The collider is solid unless trigger is true.
    /// </summary>
    static BoxCollider Box(string name, Transform parent, string tag, Vector3 size, Vector3 at, bool trigger = false)
    {
        var b = Make.Add<BoxCollider>(name, parent);
        b.gameObject.tag = tag;
        b.transform.localPosition = at;
        b.size = size;
        b.isTrigger = trigger;
        return b;
    }

    // The bike: body, wheels, rider, sounds and effects, and every reference PlayerMove reads.
    static PlayerMove Bike(out GameObject rider)
    {
        // The root starts at z 4 on Tile0, RestY above the ground's top face. That face is at y 0
        // because the ground box is 2 tall and centred at y -1.
        var go = Make.Obj("NewBike", null, typeof(Rigidbody), typeof(BoxCollider), typeof(PlayerMove), typeof(TextureAssigner), typeof(RearWheelDrive)).At(0, RestY, 4);
        go.tag = "Player";
        go.layer = BikeLayer;
        var t = go.transform;
        var rb = go.GetComponent<Rigidbody>();
        rb.mass = 200;
        rb.angularDrag = 5;
        var box = go.GetComponent<BoxCollider>();
        // The body box is 0.6 wide, 1 tall and 2 long, with its centre 0.3 above the root.
        box.center = new Vector3(0, 0.3f, 0);
        box.size = new Vector3(0.6f, 1, 2);
        var m = go.GetComponent<PlayerMove>();
        (m.maxDistance, m.suspensionStiffness, m.maxTorque, m.defaultTorque, m.downForce, m.ExtraForceForPress) = (1.3f, 0.1f, 2000, 1500, 4, 1);
        // The first bike's stats, which BikeManager sets again from PlayerDataController.
        (m.velocityThreshold, m.bikePickValue, m.actualTourque, m.maxFuelAmount, m.fuelAmount) = (30, 10, 1500, 40, 40);

        var body = Make.Obj("Body", t, typeof(TweenPosition), typeof(TweenRotation));
        // Both tweens are present but left off.
        body.GetComponent<TweenPosition>().enabled = body.GetComponent<TweenRotation>().enabled = false;
        m.bikeBody = body.transform;
        var skin = go.GetComponent<TextureAssigner>();
        skin.Bike1Parts = new[] { Make.Add<MeshRenderer>("Bike1", body.transform) };
        skin.Bike2Parts = new[] { Make.Add<MeshRenderer>("Bike2", body.transform) };
        // Six skins, Bike0 to Bike5, each with a prefs index equal to its position, one per
        // vehicle in PluginsScene.Bikes. The rider gets six the same way below.
        skin.Textures = Enumerable.Range(0, 6).Select(i => new Texture_Entity { texture = new Texture { name = "Bike" + i }, Index_According_To_Prefs = i }).ToArray();
        m.COM = Make.Obj("COM", t).At(0, 0.1f, 0);

        // Builds one wheel. The collider object also carries a trigger box, a WheelTest and a
        // particle system, and sits 0.1 under the root at z along it. A tire child's TireToWheel
        // points back at that collider.
        WheelCollider Wheel(string name, float z, out WheelTest test, out Transform tire)
        {
            var w = Make.Obj(name + "Collider", t, typeof(WheelCollider), typeof(BoxCollider), typeof(WheelTest), typeof(ParticleSystem)).At(0, -0.1f, z);
            w.layer = BikeLayer;
            var c = w.GetComponent<WheelCollider>();
            (c.radius, c.suspensionDistance) = (0.35f, 0.3f);
            // Radius 0.35 and suspension travel 0.3, sprung at 20000 with a damper of 2500.
            c.suspensionSpring = new JointSpring { spring = 20000, damper = 2500 };
            var trigger = w.GetComponent<BoxCollider>();
            (trigger.isTrigger, trigger.center, trigger.size) = (true, new Vector3(0, -0.3f, 0), new Vector3(0.3f, 0.9f, 0.9f));
            test = w.GetComponent<WheelTest>();
            tire = Make.Obj(name, w.transform, typeof(MeshRenderer), typeof(TireToWheel)).transform;
            tire.gameObject.layer = BikeLayer;
            tire.GetComponent<TireToWheel>().wheelCollider = c;
            return c;
        }
        // The front wheel is 0.75 ahead of the root and the rear 0.7 behind, 1.45 apart. The front
        // wheel's WheelTest lands in RWT and the rear's in LWT; the next line makes each the
        // other's AdjacentWheel.
        m.fWheelCollider = Wheel("FrontWheel", 0.75f, out m.RWT, out m.fWheel);
        m.rWheelCollider = Wheel("RearWheel", -0.7f, out m.LWT, out m.rWheel);
        (m.LWT.AdjacentWheel, m.RWT.AdjacentWheel) = (m.RWT, m.LWT);
        m.TwinColliders = new[] { m.fWheelCollider.gameObject, m.rWheelCollider.gameObject };
        // The fork sits at the front wheel's spot, is given its collider with allSet true, and
        // starts disabled.
        var fork = Make.Obj("FrontFork", t, typeof(WheelSuspension)).At(0, -0.1f, 0.75f).GetComponent<WheelSuspension>();
        (fork.wheelC, fork.allSet, fork.enabled) = (m.fWheelCollider, true, false);
        m.fWheelSuspension = fork;

        // The rider sits 0.5 above the bike's root and 0.1 behind it.
        rider = Make.Obj("Character", t, typeof(BikeAnimation), typeof(TextureAssigner)).At(0, 0.5f, -0.1f);
        var looks = rider.GetComponent<TextureAssigner>();
        looks.IsVehicleAssigner = false;
        looks.CharacterMeshes = new[] { Make.Add<SkinnedMeshRenderer>("RiderMesh", rider.transform) };
        looks.Textures = Enumerable.Range(0, 6).Select(i => new Texture_Entity { texture = new Texture { name = "Rider" + i }, Index_According_To_Prefs = i }).ToArray();
        // The ragdoll's bodies ride along kinematic; the head's trigger ends the run on a fall on it.
        var hips = Box("Hips", rider.transform, "Untagged", new Vector3(0.4f, 0.6f, 0.4f), new Vector3(0, 0.4f, 0));
        // The head is a trigger 1.1 above the rider's origin, while the hips box is solid.
        var head = Box("Head", rider.transform, "Untagged", new Vector3(0.3f, 0.3f, 0.3f), new Vector3(0, 1.1f, 0.1f), true);
        head.gameObject.AddComponent<ColliderDetect>().playerMove = m;
        // Every rider part, the mesh included, goes on the driver layer, so the camera's 300
        // distance for that layer covers all of them.
        foreach (var part in new Component[] { rider.transform, hips, head, looks.CharacterMeshes[0] })
            part.gameObject.layer = DriverLayer;
        // Chained assignment: both new rigidbodies are kinematic, so they are carried along with
        // the rider instead of being moved by physics.
        hips.gameObject.AddComponent<Rigidbody>().isKinematic = head.gameObject.AddComponent<Rigidbody>().isKinematic = true;
        m.player = rider;
        m.Set("P", rider);

        var sounds = Make.Obj("Sounds", t).transform;
        AudioSource Sound(string name) => Make.Add<AudioSource>(name, sounds);
        m.bikeSounds = new PlayerMove.BikeSounds
        {
            IdleEngine = Sound("IdleEngine"), LowEngine = Sound("LowEngine"), HighEngine = Sound("HighEngine"), lowCrash = Sound("LowCrash"),
            HighCrash = Sound("HighCrash"), fuelSound = Sound("Fuel"), WooshSound = Sound("Woosh")
        };
        // Each of the seven sources gets the clip named after its object; IdleEngine, for example,
        // gets Make.Clip("IdleEngine").
        foreach (var s in sounds.GetComponentsInChildren<AudioSource>())
            s.clip = Make.Clip(s.name);
        m.FlipTrailEffect = Effect("FlipTrail", t);
        m.Fire_burst = Effect("FireBurst", t);
        // The wheel trail and the dust hang under the rear tire, so they follow it. The explosion
        // and spin effect below have no parent.
        m.Wheel_Trail = Effect("WheelTrail", m.rWheel);
        m.WheelParticlePrefab = Effect("WheelDust", m.rWheel);
        m.fuelParticles = Effect("FuelParticles", t).GetComponent<ParticleSystem>();
        m.explosionPrefab = Effect("Explosion", null);
        m.spinEffectPrefab = Effect("SpinEffect", null);
        m.brakeLight = Make.Add<Light>("BrakeLight", t);
        m.flipCoins = Make.Add<TextMesh>("FlipCoins", t);
        return m;
    }

    // The HUD canvas with its texts, sliders and images, and the revive and out-of-gas menus.
    static HUDMenu Hud(GamePlayManager game, PlayerMove bike, out GameObject outOfGas)
    {
        var h = Make.Obj("HUD", null, typeof(RectTransform), typeof(Canvas), typeof(HUDMenu)).GetComponent<HUDMenu>();
        var t = h.transform;
        // Stretched to the screen size, so a tap anywhere on the HUD calls StartGame.
        Make.Button("Start", t, game.StartGame).GetComponent<RectTransform>().sizeDelta = Host.ScreenSize;
        Make.Button("Pause", t, game.PauseGame);
        h.levelNumber = Make.Text("Level", t, "1");
        h.DistanceText = Make.Text("Distance", t, "0m");
        h.progressBar = Make.Slider("Progress", t);
        h.fuel = Make.Slider("Fuel", t);
        // Starts full, matching the bike's fuelAmount, which equals its maxFuelAmount (40), and
        // the "100%" text below.
        h.fuel.value = 1;
        h.FuelPercentage = Make.Text("FuelPercentage", t, "100%");
        h.instruction = Make.Text("Instruction", t);
        h.instruction.enabled = false;
        // Deactivates a component's object and returns that object. GameObject fields can take the
        // result, while assignments written inside the call keep the component itself.
        GameObject Hidden(Component c)
        {
            c.gameObject.SetActive(false);
            return c.gameObject;
        }
        h.PerfectLandImage = Hidden(Make.Image("PerfectLanding", t));
        // The field keeps the Text; only its object is hidden.
        Hidden(h.PerfectLand_fuelText = Make.Text("PerfectLandingFuel", t, "Perfect landing! +5% fuel"));
        Hidden(h.ComboImage = Make.Image("Combo", t));
        h.ComboText = Make.Text("ComboText", h.ComboImage.transform);
        // Combo sprites for 2x up to 5x, in that order.
        h.ComboSprites = new[] { "Combo2x", "Combo3x", "Combo4x", "Combo5x" }.Select(Make.Sprite).ToArray();
        Hidden(h.CoinsText = Make.Text("FlipScore", t));
        h.Overlay = Hidden(Make.Image("Overlay", t));
        h.StagePassed = Hidden(Make.Text("StagePassed", t, "Stage passed!"));
        h.TutorialBG = Hidden(Make.Image("TutorialBG", t));
        // One Text serves both tutorialText and TutorialText.
        Hidden(h.tutorialText = h.TutorialText = Make.Text("Tutorial", t));
        h.TutorialButton = Hidden(Make.Button("FlipTutorial", t, h.HideFlipTutorial));
        h.TutorialCompletionPanel = Make.Obj("TutorialComplete", t, typeof(RectTransform));
        Make.Text("Text", h.TutorialCompletionPanel.transform, "Well done!");
        // Deactivated only after its text child is added.
        h.TutorialCompletionPanel.SetActive(false);

        var revive = Make.Obj("ReviveMenu", t, typeof(RectTransform), typeof(ReviveMenu), typeof(AudioSource));
        var menu = revive.GetComponent<ReviveMenu>();
        menu.FillingImage = Make.Image("Countdown", revive.transform);
        menu.DepletionScale = 0.2f;
        Make.Text("Title", revive.transform, "Revive?");
        Make.Button("Revive", revive.transform, menu.Revive);
        Make.Button("NoThanks", revive.transform, menu.TapOut);
        // Hidden returns the revive menu's GameObject for the HUD's field.
        h.ReviveMenu = Hidden(revive.transform);

        // The out parameter is copied to a local because a lambda can't capture an out parameter,
        // and the Continue listener needs it.
        outOfGas = Make.Obj("OutOfGasMenu", t, typeof(RectTransform));
        var oog = outOfGas;
        Make.Text("Title", oog.transform, "Out of gas!");
        // Continue runs InvokeLevelOutOfTime and also hides this menu.
        Make.Button("Continue", oog.transform, game.InvokeLevelOutOfTime).onClick.AddListener(() => oog.SetActive(false));
        oog.SetActive(false);

        // PlayerMove's tuning readouts, off screen.
        var debug = Make.Obj("Debug", t, typeof(RectTransform));
        (bike.spinsCountText, bike.torqueText, bike.bikePick, bike.maxSpeed) = (Make.Text("Spins", debug.transform), Make.Text("Torque", debug.transform), Make.Text("Pick", debug.transform), Make.Text("MaxSpeed", debug.transform));
        // The debug texts are made first, then their parent is turned off.
        debug.SetActive(false);
        return h;
    }

    // A track piece 171 long: ground, ramps tagged Jump, revive points and the pooling trigger.
    static TilesPooling Tile(string name, float z, float[] ramps)
    {
        // The piece's root stands at z; everything below is placed relative to it.
        var tile = Make.Obj(name).At(0, 0, z).transform;
        // The ground's top face is at y 0, spanning z -5 to 176 of the piece.
        Box("Ground", tile, "Ground", new Vector3(10, 2, 181), new Vector3(0, -1, 85.5f));
        // Rows are read as (z, length, degrees) triples, so a row's length must be a multiple of
        // three or the loop indexes past its end.
        for (int i = 0; i < ramps.Length; i += 3)
            Ramp(tile, ramps[i], ramps[i + 1], ramps[i + 2]);
        // A trigger wall 10 wide, 200 tall and 2 thick at z 10. Its TilesPooling is what Tile
        // returns.
        var pool = Box("Pooling", tile, "Untagged", new Vector3(10, 200, 2), new Vector3(0, 100, 10), true).gameObject.AddComponent<TilesPooling>();
        pool.tile = tile.gameObject;
        // Revive points stand at z 5 and z 95, at the bike's resting height. Only the first is
        // kept on the pool.
        pool.FirstRevivePoint = Box("RevivePoint", tile, "RevivePoint", new Vector3(10, 10, 1), new Vector3(0, RestY, 5), true).gameObject;
        Box("RevivePoint", tile, "RevivePoint", new Vector3(10, 10, 1), new Vector3(0, RestY, 95), true);
        return pool;
    }

    // A ramp: a box turned nose up, its top face rising from the ground at z.
    static GameObject Ramp(Transform tile, float z, float length, float degrees)
    {
        // h is the ramp box's thickness.
        float a = degrees * Mathf.Deg2Rad, h = 2;
        // The centre is chosen so that, after the tilt below, the top face's back edge lies at y 0
        // and z. For z 45, length 8 and 24°, the centre is at y 4·0.407 − 0.914 = 0.71 and z 45 +
        // 0.41 + 3.65 = 50.06, and the lip ends 3.25 high at z 52.31.
        var r = Box("Ramp", tile, "Jump", new Vector3(10, h, length),
            new Vector3(0, length / 2 * Mathf.Sin(a) - h / 2 * Mathf.Cos(a), z + h / 2 * Mathf.Sin(a) + length / 2 * Mathf.Cos(a)));
        // A negative x angle raises the +z end, so the ramp climbs in the direction of travel.
        r.transform.localRotation = Quaternion.Euler(-degrees, 0, 0);
        return r.gameObject;
    }

    // The finish piece's line: trigger, confetti, final hurdles, the plane that hides the piece once passed.
    static void Finish(TilesPooling piece)
    {
        // piece is the component on the Pooling trigger, so its parent is the finish piece's root.
        var t = piece.transform.parent;
        // The line is a trigger wall, 200 tall, standing at z 165 of the piece.
        var line = Box("FinishLine", t, "Untagged", new Vector3(10, 200, 2), new Vector3(0, 100, 165), true).gameObject.AddComponent<FinishLineTrigger>();
        line.confetti = new[] { Effect("ConfettiLeft", t), Effect("ConfettiRight", t) };
        // Confetti stands 4 to each side of the line, 2 up.
        line.confetti[0].At(-4, 2, 165);
        line.confetti[1].At(4, 2, 165);
        // All three hurdles are built, each starting at z 60.
        line.finalHurdles = Hurdles.Select(r => Ramp(t, r[0], r[1], r[2])).ToArray();
        // The plane at the line is linked to the line's trigger.
        Make.Obj("FinishLinePlane", t, typeof(MeshRenderer), typeof(FinishLinePlane)).At(0, 0, 165).GetComponent<FinishLinePlane>().lineTrigger = line;
        Make.Obj("Flag", t, typeof(MeshRenderer), typeof(FollowGO)).At(0, 4, 165);
    }
}
