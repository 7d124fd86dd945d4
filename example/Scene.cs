// The game's one scene, as the host builds it: every component of src/ that the game uses, named
// after its main script, with the references their public fields need and blank placeholder art
// (materials with the colours the scripts read, meshes with vertex colours). Components are
// created in the order the game needs them, as Unity's script execution order would run them.
using System;
using Facebook.Unity.Example;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Build makes the whole scene in one pass. The helpers above it return the GameObject they were
/// given, so calls nest, as in Box(Art(Make(...)), ...).
/// </summary>
public static class Scene
{
    /// <summary>
    /// Plain backs every material Mat creates. Picture and NoPicture are handed only to the userpic
    /// prefab.
    /// </summary>
    static readonly Shader Plain = new Shader("Plain"), Picture = new Shader("Userpic"), NoPicture = new Shader("Silhouette");
    /// <summary>The menus and buttons stand this far below the world, out of reach of its triggers.</summary>
    const float UI = -1000;
    /// <summary>
    /// Grey is the vertex colour of every Art quad. Locked has the same RGB as Dim but alpha 90,
    /// and is used for disabled button colours.
    /// </summary>
    static readonly Color32 Grey = new Color32(128, 128, 128, 255), Dim = new Color32(60, 60, 60, 255), Locked = new Color32(60, 60, 60, 90);

    /// <summary>
    /// The parent is set before the position, so x and y are world coordinates even for children.
    /// The z is always 0. Components are added in the order listed.
    /// </summary>
    static GameObject Make(string name, Transform parent, float x, float y, params Type[] types)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent);
        go.transform.position = new Vector3(x, y, 0);
        foreach (var t in types) go.AddComponent(t);
        return go;
    }

    static T Get<T>(GameObject go) => go.GetComponent<T>();

    /// <summary>
    /// Every material starts white, and each named colour property gets the same colour.
    /// </summary>
    static Material Mat(params string[] colorNames)
    {
        var m = new Material(Plain);
        m.color = new Color(1, 1, 1, 1);
        foreach (var n in colorNames) m.SetColor(n, new Color(0.8f, 0.4f, 0.3f, 1));
        return m;
    }

    /// <summary>A mesh renderer with its own blank material, and a quad mesh with vertex colours.</summary>
    static GameObject Art(GameObject go, params string[] colorNames)
    {
        // Each Art call makes its own material, so changing one object's colours (as the userpic
        // does) leaves the others alone.
        go.AddComponent<MeshRenderer>().sharedMaterial = Mat(colorNames);
        // The four vertices all sit at zero. Only the colours matter, and they need one entry per
        // vertex, so there are four of each.
        var mesh = new Mesh { vertices = new Vector3[4], colors32 = new[] { Grey, Grey, Grey, Grey } };
        go.AddComponent<MeshFilter>().sharedMesh = mesh;
        return go;
    }

    /// <summary>
    /// The collider type defaults to BoxCollider2D. Ground and userpic pass a polygon or circle
    /// type instead.
    /// </summary>
    static GameObject Box(GameObject go, float w, float h, bool trigger = false, Type type = null)
    {
        var c = (Collider2D)go.AddComponent(type ?? typeof(BoxCollider2D));
        c.size = new Vector2(w, h);
        c.isTrigger = trigger;
        return go;
    }

    static Text Label(string name, Transform parent, string text = "")
    {
        // A label sits at its parent's position, or at the origin if it has none.
        var t = Make(name, parent, parent == null ? 0 : parent.position.x, parent == null ? 0 : parent.position.y, typeof(Text)).GetComponent<Text>();
        t.text = text;
        return t;
    }

    /// <summary>A menu button: art, collider, animator and sound, then its script.</summary>
    static GameObject Button(string name, Transform parent, float x, float y, Type script, params string[] colorNames)
    {
        // The script goes on last, so the art, 4 by 4 collider, animator and sound it uses are
        // already there.
        var go = Art(Make(name, parent, x, y), colorNames);
        Box(go, 4, 4);
        go.AddComponent<Animator>();
        go.AddComponent<AudioSource>();
        go.AddComponent(script);
        return go;
    }

    static GameObject Ground(string name)
    {
        var go = Make(name, null, 0, 0);
        go.tag = "GROUNDTag";
        // Layer 8 with the tag "GROUNDTag" marks every ground tile.
        go.layer = 8;
        // Each tile is 140 wide. That matches the spacing of the BG_Pusher objects below.
        Box(go, 140, 20, false, typeof(PolygonCollider2D));
        go.AddComponent<BG_Pusher>();
        go.AddComponent<BagCollisionControl>();
        return Engine.MakePrefab(go);
    }

    /// <summary>
    /// Prefabs come first because later objects hold references to them: BagSpawn to bag, Controls
    /// to tapEffect, CloudSpawner to cloud, ObstacleSpawner to obstacle and FBUserpicManager to
    /// userpic.
    /// </summary>
    public static void Build()
    {
        // Prefabs.
        var bag = Make("bag", null, 0, 0, typeof(Rigidbody2D));
        bag.tag = "BagForcePoint";
        Get<Rigidbody2D>(bag).drag = 0.5f;
        // The box is 3.4 high. bagTop and bagTopPoint sit at world y 1.7, half of that, on the
        // collider's top edge.
        Box(bag, 4.5f, 3.4f);
        bag.AddComponent<WindAffector>();
        var bagVisual = Make("bagVisual", bag.transform, 0, 0, typeof(SkinnedMeshRenderer));
        bagVisual.tag = "BagVisual";
        Get<SkinnedMeshRenderer>(bagVisual).sharedMaterial = Mat();
        var bagTop = Make("bagTop", bag.transform, 0, 1.7f);
        Make("bagTopPoint", bagTop.transform, 0, 1.7f);
        // The prefab's return value is dropped. The bag variable itself is what BagSpawn gets
        // below.
        Engine.MakePrefab(bag);

        // The tap effect is kept for Controls further down.
        var tapEffect = Engine.MakePrefab(Make("tapEffect", null, 0, 0, typeof(ParticleSystem)));
        var cloud = Art(Make("cloud", null, 0, 0));
        cloud.tag = "CloudTag";
        Box(cloud, 12, 4, true);
        cloud.AddComponent<ParallaxShift>().parallaxRatio = 0.5;
        cloud.AddComponent<BG_Destroy>();
        Engine.MakePrefab(cloud);
        // Obstacles are 2 by 2 triggers, given to ObstacleSpawner as its only prefab.
        var obstacle = Engine.MakePrefab(Box(Art(Make("obstacle", null, 0, 0)), 2, 2, true));

        var userpic = Art(Make("FBUserpicInstance", null, 0, 0), "_HighlightedColor");
        // Mat first gave _HighlightedColor the shared default. It is then overwritten with blue at
        // alpha 0.
        Get<MeshRenderer>(userpic).sharedMaterial.SetColor("_HighlightedColor", new Color(0.3f, 0.6f, 1f, 0f));
        Box(userpic, 3, 3, false, typeof(CircleCollider2D));
        var upic = userpic.AddComponent<FBUserpicInstance>();
        upic.PictureShader = Picture;
        upic.NoPictureShader = NoPicture;
        upic.cacheUpdateInterval = 1;
        userpic.AddComponent<FBUserpicButton>();
        // The score label is a child of the prefab, so every copy gets its own.
        upic.scoreText = Label("score", userpic.transform);
        Engine.MakePrefab(userpic);

        // The leaderboard slots are made (in its Start) before the game manager's Start reads them.
        var userpicManager = Make("FBUserpicManager", null, -60, UI + 50, typeof(FBUserpicManager));

        // Every other script reaches the game manager through _GM.instance, set in its Awake.
        var gm = Get<_GM>(Make("_GM", null, 0, 0, typeof(_GM)));
        // The purchase manager has its own object. The game manager holds the reference.
        gm.Purchases = Get<IAPManager>(Make("IAPManager", null, 0, 0, typeof(IAPManager)));
        gm.fSecondsToCount = 3.49f;
        gm.v2DonkeySpeedAfterStart = new Vector2(5, 0);
        gm.v2CurrentWindForce = new Vector2(-0.3f, 0);
        gm.fTimeSpeed = 1;
        gm.bagsGhostMaterial = Mat();
        Make("Imp", null, 0, 0, typeof(Imp));

        // UI.
        gm.canvas = Make("Canvas", null, 0, 0);
        gm.FXcanvas = Make("FXCanvas", null, 0, 0);
        var ui = gm.canvas.transform;
        // These four labels are the ones Host.Show reads back as counter, distance, best and log.
        gm.counter = Label("counter", ui);
        gm.distance = Label("distance", ui, "0");
        gm.best = Label("best", ui, "0");
        gm.best.gameObject.AddComponent<Animator>();
        gm.LogText = Label("LogText", ui);
        gm.TopLeaderStars = Make("TopLeaderStars", ui, 0, 0);
        gm.Stars_1 = Make("Stars_1", ui, 0, 0);
        gm.Stars_2 = Make("Stars_2", ui, 0, 0);
        gm.Stars_3 = Make("Stars_3", ui, 0, 0);
        gm.DisclaimerDialogue = Make("DisclaimerDialogue", ui, 0, 0, typeof(Animator));
        gm.tapParticles = Make("tapParticles", gm.FXcanvas.transform, 0, 0, typeof(ParticleSystem));
        gm.ui_cursor = Make("ui_cursor", ui, 0, 0);

        // The world: ground tiles on layer 8 from x = 0, their tops at y = 19.
        var groundSpawner = Make("GroundSpawner", null, 0, 9, typeof(GroundSpawner));
        // The same spawner is both the local variable and the game manager's reference.
        var gs = gm.groundSpawner = Get<GroundSpawner>(groundSpawner);
        gs.startGround = Ground("startGround");
        // The easy and medium sets each hold a single tile prefab.
        gs.easyGround = new[] { Ground("easyGround") };
        gs.mediumGround = new[] { Ground("mediumGround") };

        // The donkey walks 4 above the ground, pulling the cart that holds the pile.
        var donkey = Make("DonkeyAnimated", null, -30, 23, typeof(Rigidbody2D));
        // With no gravity the donkey does not fall. Its movement comes from AddForceScript.
        Get<Rigidbody2D>(donkey).gravityScale = 0;
        Box(donkey, 8, 6, false, typeof(PolygonCollider2D));
        var walk = gm.Donkey = donkey.AddComponent<AddForceScript>();
        walk.lerpSpeed = 2;
        walk.distanceRatio = 0.4f;
        donkey.AddComponent<BagCollisionControl>();
        gm.DonkeyAnimator = donkey.AddComponent<Animator>();
        // The cart is a child of the donkey but placed in world space, at x -43, 13 behind the
        // donkey's x -30.
        var cart = Box(Art(Make("Cart", donkey.transform, -43, 24)), 10, 2);
        gm.CartRef = cart.transform;
        // The spawn point is inside the cart, at y 25, one above the cart's 24.
        var spawn = Make("BagSpawn", cart.transform, -40.3f, 25, typeof(BagSpawn));
        gm.bagSpawn = Get<BagSpawn>(spawn);
        gm.bagSpawn.bag = bag;
        // The LineRenderer goes on before DrawLine, so it exists by the time the script is added.
        var rope = Make("DrawLine", cart.transform, -38, 24, typeof(LineRenderer), typeof(DrawLine));
        Get<DrawLine>(rope).AttachPos = donkey.transform;
        Get<DrawLine>(rope).verticalOffset = 0.5f;
        // The spawner rides with the donkey, 120 ahead of it (90 minus -30), at y 34.
        var obstacles = Get<ObstacleSpawner>(Make("ObstacleSpawner", donkey.transform, 90, 34, typeof(ObstacleSpawner)));
        obstacles.easyDistance = 60;
        obstacles.obstacles = new[] { obstacle };
        var ghost = Make("GhostBagDissolve", null, -20, 60, typeof(GhostBagDissolve));
        // The ghost's renderer shares the game manager's ghost material instance, not a copy.
        Make("ghostVisual", ghost.transform, -20, 60, typeof(SkinnedMeshRenderer)).GetComponent<SkinnedMeshRenderer>().sharedMaterial = gm.bagsGhostMaterial;
        gm.GhostBag = ghost;

        // The camera follows the donkey; behind it, the background trigger and the killzone.
        var cam = Make("FollowCamScript", null, -10, 45, typeof(Camera), typeof(FollowCamScript));
        cam.tag = "MainCamera";
        // Make always sets z to 0, so the camera's z of -10 is set afterwards.
        cam.transform.position = new Vector3(-10, 45, -10);
        // An orthographic size of 30 is half the view height. Centred at y 45, the view spans y 15
        // to 75.
        Get<Camera>(cam).orthographicSize = 30;
        Get<FollowCamScript>(cam).ObjectToFollow = donkey.transform;
        gm.ParallaxRef = cam.transform;
        // The background trigger is 200 behind the camera's x of -10. The killzone is 15 further
        // back, at -225.
        Box(Make("BGTrigger", cam.transform, -210, 45), 2, 200, true).tag = "BGTag";
        Box(Make("Killzone", cam.transform, -225, 45, typeof(Killzone)), 2, 200, true);

        // The spawner gets a trigger box, then its script, and becomes the game manager's cloud
        // spawner.
        var clouds = gm.cloudSpawn = Box(Make("CloudSpawner", cam.transform, -150, 80), 10, 20, true).AddComponent<CloudSpawner>();
        clouds.cloudPrefab = cloud;
        clouds.spawnDistance = 300;
        clouds.scaleVariation = 0.5f;
        clouds.count = 4;
        // Three 140-wide pushers sit at x 0, 140 and 280. For i = 2, the name is BG_Pusher3 and x
        // is 280.
        for (int i = 0; i < 3; i++) Box(Art(Make("BG_Pusher" + (i + 1), null, 140 * i, 49, typeof(BG_Pusher))), 140, 60, true);
        Art(Make("ParallaxShift", null, 40, 70, typeof(ParallaxShift))).GetComponent<ParallaxShift>().parallaxRatio = 0.9;
        Art(Make("Mover", null, 60, 90, typeof(Mover)));

        gm.RecordSign = Make("RecordSign", null, -46, 38);
        Label("RecordSignText", gm.RecordSign.transform);
        gm.mileSign = Make("MileSignMover", null, 0, 38.6f, typeof(MileSignMover));
        Label("MileSignText", gm.mileSign.transform);
        gm.RecordCup = Art(Make("RecordCup", null, -66.7f, 31));
        Label("RecordCupText", gm.RecordCup.transform);

        // Options menu and its buttons.
        var menuGO = Art(Make("OptionsMenu", ui, 0, 60, typeof(AudioSource), typeof(OptionsMenu)));
        var menu = gm.optionsMenu = Get<OptionsMenu>(menuGO);
        // UI is -1000, so posOn is -960 and posOff is -940.
        menu.posOn = UI + 40;
        menu.posOff = UI + 60;
        var panel = menuGO.transform;
        // The options button hangs from the canvas, not the menu panel, so it is not one of the
        // menu's Buttons.
        var optionsButton = Button("OptionsButton", ui, 50, 70, typeof(OptionsButton));
        Get<OptionsButton>(optionsButton).PassiveColor = Dim;
        Get<OptionsButton>(optionsButton).PlayPauseIcon = Make("PlayPauseIcon", optionsButton.transform, 50, 70).transform;
        gm.optionsButton = Get<OptionsButton>(optionsButton);
        var sound = Button("SoundButton", panel, 30, 60, typeof(SoundButton));
        Get<AudioSource>(sound).loop = true;
        // The sound button's source loops and starts playing while the scene is built.
        Get<AudioSource>(sound).Play();
        var tilt = Button("AccelerometerButton", panel, 25, 60, typeof(AccelerometerButton));
        var pad = Button("GamepadButton", panel, 20, 60, typeof(GamepadButton));
        (Get<SoundButton>(sound).PassiveColor, Get<SoundButton>(sound).DisabledColor) = (Dim, Locked);
        (Get<AccelerometerButton>(tilt).PassiveColor, Get<AccelerometerButton>(tilt).DisabledColor) = (Dim, Locked);
        (Get<GamepadButton>(pad).PassiveColor, Get<GamepadButton>(pad).DisabledColor) = (Dim, Locked);
        var fbLogin = Button("FacebookButton", panel, 15, 60, typeof(FacebookButton), "_BG_Color1", "_BG_Color2", "_FG_Color1", "_FG_Color2");
        // The first element is cast to Color, which makes this a Color[]. The other three Color32
        // values convert to match. That gives four, one for each colour name given to the button.
        Get<FacebookButton>(fbLogin).vcDisabled = new[] { (Color)Dim, Dim, Dim, Dim };
        // The logout button is built by hand: a collider and two art children, with no animator or
        // sound. Its script is added only after the children exist.
        var fbLogout = Box(Make("FBLogoutButton", panel, 10, 60), 4, 4);
        Art(Make("FBLogoutIcon", fbLogout.transform, 10, 60));
        Art(Make("FBLogoutText", fbLogout.transform, 10, 60));
        fbLogout.AddComponent<FBLogoutButton>();
        var friend = Button("AddFriendButton", panel, 5, 60, typeof(AddFriendButton));
        Get<AddFriendButton>(friend).DisabledColor = Locked;
        var board = Button("LeaderboardButton", panel, 0, 60, typeof(LeaderboardButton));
        // The credits scroller is a root object at y -1040, 40 below UI, outside the menu panel.
        var credits = Art(Make("credits_scroller", null, 0, UI - 40, typeof(credits_scroller)));
        var creditsButton = Button("CreditsButton", panel, -5, 60, typeof(CreditsButton));
        Get<CreditsButton>(creditsButton).cs = Get<credits_scroller>(credits);
        var qr = Button("qr_code_button", panel, -10, 60, typeof(qr_code_button));
        var qrb = Get<qr_code_button>(qr);
        qrb.Fade = Art(Make("QRFade", ui, 0, 45));
        qrb.QR = Art(Make("QR", ui, 0, 45));
        // The panel is a bare RectTransform with no parent.
        qrb.uiPanel = (RectTransform)new GameObject("UIPanel", typeof(RectTransform)).transform;
        Box(Art(Make("QR_code_hide", qrb.QR.transform, 0, 45, typeof(QR_code_hide))), 20, 20).GetComponent<QR_code_hide>().qr = qrb;
        // Both are hidden only after the hide button has been made inside QR, so it starts
        // inactive along with its parent.
        qrb.Fade.SetActive(false);
        qrb.QR.SetActive(false);
        // The debug log button has a collider but no art, animator or sound.
        var debugLog = Box(Make("DebugLogButton", panel, -15, 60, typeof(DebugLogButton)), 4, 4);
        var ads = Button("AdsButton", panel, -20, 60, typeof(AdsButton));
        gm.AdsButton = ads;
        // The menu gets all eleven buttons under the panel, in this order.
        menu.Buttons = new[] { sound, tilt, pad, fbLogin, fbLogout, friend, board, creditsButton, qr, debugLog, ads };
        var cursor = Art(Make("ui_control", ui, 30, 60, typeof(AudioSource), typeof(Animator), typeof(ui_control)));
        menu.button_ui = Get<ui_control>(cursor);

        // Social network.
        var fbGO = Make("FBMan", null, 0, 0, typeof(FBMan), typeof(FBLeaderboard));
        var fb = gm.fbManager = Get<FBMan>(fbGO);
        fb.fbLoginButton = Get<FacebookButton>(fbLogin);
        fb.fbLogoutButton = Get<FBLogoutButton>(fbLogout);
        // FBMan and FBLeaderboard share one object. The leaderboard is reached through that
        // object.
        gm.Leaderboard = Get<FBLeaderboard>(fbGO);
        gm.Leaderboard.leaderboardButton = Get<LeaderboardButton>(board);
        // This is the manager made early in Build, now wired to the userpic prefab, the record cup
        // and a wreath.
        var upm = gm.UserpicManager = Get<FBUserpicManager>(userpicManager);
        upm.UserpicInstancePrefab = userpic;
        upm.LeaderCup = Get<MeshRenderer>(gm.RecordCup);
        upm.WreathMesh = Get<MeshRenderer>(Art(Make("Wreath", ui, -60, 50)));

        // Play buttons, revives and restarts.
        var controls = gm.controls = Make("Controls", null, 0, 0, typeof(AudioSource), typeof(Controls));
        var c = Get<Controls>(controls);
        // Controls gets a tap force of 6 and a constant force of 8, both along x.
        c.force2add = new Vector2(6, 0);
        c.constantForce2add = new Vector2(8, 0);
        c.tapEffect = tapEffect;
        c.leaderboardButton = Get<LeaderboardButton>(board);
        // The revive button gets art, a 4 by 4 collider and a sound before its script.
        var revive = Box(Art(Make("ResetPileButton", ui, 40, 70, typeof(AudioSource))), 4, 4).AddComponent<ResetPileButton>();
        revive.FeatherFX = Make("FeatherFX", revive.transform, 40, 70, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        c.Revive = revive;
        var earn = Box(Art(Make("AddRevives", ui, 40, 70, typeof(Animator)), "_BG_Color1", "_BG_Color2", "_FG_Color1", "_FG_Color2"), 4, 4).AddComponent<AddRevives>();
        earn.FeatherAddFX = Make("FeatherAddFX", earn.transform, 40, 70, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        earn.vcDisabled = new[] { (Color)Dim, Dim, Dim, Dim };
        c.GetRevives = earn;
        // Start and restart buttons get colliders but no art.
        Box(Make("StartButton", ui, 0, 45, typeof(StartButton)), 10, 4);
        Box(Make("RestartButton", ui, 10, 45, typeof(RestartButton)), 4, 4);
        Box(Make("RestartButtonScript", ui, 15, 45, typeof(Animator), typeof(RestartButtonScript)), 4, 4);

        // Tutorial: step 1 to 4 hints, each with its touch, TV and gamepad version.
        var tutorial = gm.tutorial = Make("Tutorial", null, 0, 0, typeof(Tutorial)).GetComponent<Tutorial>();
        tutorial.fade = Art(Make("TutorialFade", ui, 0, 45));
        tutorial.animationSpeed = 5;
        // The array has five slots so that step number i maps straight to index i. Index 0 stays
        // null.
        tutorial.step = new GameObject[5];
        for (int i = 1; i <= 4; i++)
        {
            // Each hint is a 20 by 10 box with three child versions, so TutorialReact can choose
            // one.
            var hint = Box(Make("TutorialReact" + i, ui, 0, 50), 20, 10);
            var react = hint.AddComponent<TutorialReact>();
            react.step = i;
            react.TouchVersion = Make("TouchVersion" + i, hint.transform, 0, 50);
            react.TV_Version = Make("TV_Version" + i, hint.transform, 0, 50);
            react.Gamepad_Version = Make("Gamepad_Version" + i, hint.transform, 0, 50);
            tutorial.step[i] = hint;
        }
        Make("TutorialHelperStart", null, 0, 0, typeof(TutorialHelperStart));

        // End screen.
        var end = Make("EndgameMenuManager", ui, 0, 45, typeof(Animator), typeof(EndgameMenuManager)).GetComponent<EndgameMenuManager>();
        end.anim = Get<Animator>(end.gameObject);
        end.StarsAnimatorReferences = new Animator[3];
        // Each star animator is created disabled.
        for (int i = 0; i < 3; i++) (end.StarsAnimatorReferences[i] = Make("Star" + (i + 1), end.transform, 0, 45, typeof(Animator)).GetComponent<Animator>()).enabled = false;
        end.EndscreenRays = Make("EndscreenRays", end.transform, 0, 45, typeof(Animator)).transform;
        Get<Animator>(end.EndscreenRays.gameObject).enabled = false;
        end.Fade = Make("EndgameFade", end.transform, 0, 45);
        // The fade starts inactive.
        end.Fade.SetActive(false);
        end.Wreath = Make("NewLeaderWreath", end.transform, 0, 45);
        Make("NewLeaderWreathAnimation", end.Wreath.transform, 0, 45, typeof(Animator)).GetComponent<Animator>().enabled = false;
        end.currentScore = Label("EndgameScore", end.transform);
        end.StarSound = Make("StarSound", end.transform, 0, 45, typeof(AudioSource)).GetComponent<AudioSource>();
        end.SlideSound = Make("SlideSound", end.transform, 0, 45, typeof(AudioSource)).GetComponent<AudioSource>();
        end.NoStarsEarnedSound = Make("NoStarsEarnedSound", end.transform, 0, 45, typeof(AudioSource)).GetComponent<AudioSource>();
        end.SomeStarsEarnedSound = Make("SomeStarsEarnedSound", end.transform, 0, 45, typeof(AudioSource)).GetComponent<AudioSource>();
        end.NewLeaderSound = Make("NewLeaderSound", end.transform, 0, 45, typeof(AudioSource)).GetComponent<AudioSource>();
        // The end screen hides the options and revive buttons.
        end.objectsToHide = new[] { optionsButton, revive.gameObject };
        gm.bagDropSound = Make("bagDropSound", null, 0, 0, typeof(AudioSource)).GetComponent<AudioSource>();
        gm.gameLostSound = Make("gameLostSound", null, 0, 0, typeof(AudioSource)).GetComponent<AudioSource>();

        // Debug tools, device and screen.
        Make("DebugCommands", ui, 0, 0, typeof(DebugCommands)).GetComponent<DebugCommands>().score = Label("ScoreField", ui);
        Make("FPSDisplay", null, 0, 0, typeof(FPSDisplay));
        // displaySpeed is pointed at the donkey object.
        Make("displaySpeed", null, 0, 0, typeof(displaySpeed)).GetComponent<displaySpeed>().objectToListen = donkey;
        Make("CheckAndroidTV", ui, 0, 0, typeof(Text), typeof(CheckAndroidTV));
        var icon = Make("InputSelectIcon", ui, 0, 0, typeof(InputSelectIcon)).GetComponent<InputSelectIcon>();
        icon.TouchIcon = Make("TouchIcon", icon.transform, 0, 0);
        icon.TVIcon = Make("TVIcon", icon.transform, 0, 0);
        // resolution_fit is given the canvas transform as its reference.
        Make("resolution_fit", ui, 40, 70, typeof(resolution_fit)).GetComponent<resolution_fit>().Reference = ui;
        Make("resolution_scale", ui, 0, 75, typeof(resolution_scale));
        var frame = Make("venzel_scale", ui, 0, 75);
        Make("DecorR", frame.transform, 3, 75);
        Make("DecorL", frame.transform, -3, 75);
        // The script is added after DecorR and DecorL, so its children already exist.
        var venzel = frame.AddComponent<venzel_scale>();
        venzel.textToWatch = gm.best;
        venzel.scaleRatio = 0.5f;
        // The fade image is set to opaque black before FX_FadeInOut is added.
        var fade = Make("FX_FadeInOut", gm.FXcanvas.transform, 0, 0, typeof(Image));
        Get<Image>(fade).color = new Color(0, 0, 0, 1);
        fade.AddComponent<FX_FadeInOut>();
        // The canvas moves last, taking every UI child down by 1000. The options menu made at y 60
        // ends at -940, its posOff.
        gm.canvas.transform.position = new Vector3(0, UI, 0);
    }

    /// <summary>The social network SDK's example pay menu, which is no part of the game's scene.</summary>
    public static void BuildPayMenu() => new GameObject("Pay", Type.GetType("Facebook.Unity.Example.Pay, Game"));
}
