// The game's two scenes as the editor held them, built in code for the host: scene 0 the menu, scene 1 the game —
// objects, components, inspector values and creation order (Awake and Start follow it) — with blank placeholder art,
// and the 50 levels made by a short rule.
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using static GameHost;

/// <summary>
/// Builds scenes through static state shared by its helpers: Common sets the canvas and audio that
/// later windows and buttons use, and the cards list outlives BuildMenu so the host's sceneLoaded
/// handler can set each card.
/// </summary>
public static class Scenes
{
    // World units per UI unit: the canvas is scaled so that one UI unit is one screen pixel.
    const float K = 2 * 4.078125f / 1080;
    /// <summary>
    /// World y of the table centre; the table, white ball, cue holder, power panel, rotation wheel
    /// and ball racks are placed from it.
    /// </summary>
    const float TableY = -0.66f;
    /// <summary>
    /// The menu's 50 cards in strip order; cleared and refilled on each menu build.
    /// </summary>
    static readonly List<MenuLevelCard> cards = new List<MenuLevelCard>();
    /// <summary>
    /// Set by Common; windows and canvas-level UI objects are parented to it, so Common must run
    /// first in each build.
    /// </summary>
    static Transform canvas;
    /// <summary>
    /// Made by BallAssets, which must run before BallObject hands it to each ball's shadow
    /// controller.
    /// </summary>
    static GameObject shadowPrefab;
    static PhysicMaterial ballMaterial, ballPotedMaterial;
    /// <summary>
    /// Set by Common; OnClick reads it to add the button click sound.
    /// </summary>
    internal static AudioManager audio;
    // Windows and controls that show only while their animator has this bool on or plays this state (the host's screen reads it).
    internal static readonly Dictionary<Animator, string> shownBy = new Dictionary<Animator, string>();

    public static LevelDataForMenu.Difficulty Difficulty(int level)
        => level <= 15 ? LevelDataForMenu.Difficulty.Easy : level <= 35 ? LevelDataForMenu.Difficulty.Medium : LevelDataForMenu.Difficulty.Hard;

    public static void SetCardProperties()
    {
        for (int i = 0; i < cards.Count; i++)
        {
            // Card i shows level i + 1, so Card1 at index 0 gets level 1's difficulty before
            // UpdateProperties is called with 0.
            cards[i].difficulty = Difficulty(i + 1);
            cards[i].UpdateProperties(i);
        }
    }

    public static void BuildMenu()
    {
        // Common goes first: the canvas, camera and audio manager must exist before any window or
        // button.
        Common(false);
        // At 450 UI units above the canvas centre the bar sits 450 × K ≈ 3.40 world units up, just
        // under the view's top edge at 4.08.
        Transform top = UI("TopBar", canvas, 0, 450).transform;
        // The returned shop button later carries the menu's exclamation mark.
        Button shopButton = Shop(top, -820);

        // The roadmap, after CueShop: its Awake fills the bar from the shop's cue list.
        Engine.prefabMode = true;
        // Roadmap rows are built without a buy button.
        GameObject cuePrefab = CueRow("RoadmapCue#", false);
        Image barStar = Img("BarStar#", null, 0, 0, "barstar_unreached", typeof(BarStar));
        Set(barStar.GetComponent<BarStar>(), "text", Txt("Price", barStar.transform, 0, -60, ""),
            "sprite_reached", Art("barstar_reached"), "sprite_unreached", Art("barstar_unreached"));
        Engine.prefabMode = false;
        ProgressWindow roadmap = Window<ProgressWindow>("RoadmapWindow");
        Transform content = UI("RoadmapContent", roadmap.transform, 0, 0).transform;
        Image bar = Img("RoadmapBar", content, -900, 0, "bar_fill"), barBG = Img("RoadmapBarBG", content, -900, 0, "bar_bg");
        // Bar and background start at the same left point with the same 0 by 40 size.
        RT(bar).sizeDelta = RT(barBG).sizeDelta = new Vector2(0, 40);
        // Fields are given in name-value pairs; the cue and star holders are created inline as
        // children of the content.
        Set(roadmap, "content", RT(content), "cuePrefab", cuePrefab, "cuesHolder", UI("RoadmapCues", content, 0, 0).transform,
            "bar", RT(bar), "barBG", RT(barBG), "barStarPrefab", barStar.gameObject, "barStarsHolder", UI("RoadmapStars", content, -300, 0).transform,
            "currentStarsText", Txt("RoadmapStarsText", roadmap.transform, 0, 420, ""));
        // Index 0 is the down variant and 1 the up one, for both windows and fades.
        roadmap.windows = new[] { Art("window_down"), Art("window_up") };
        roadmap.fades = new[] { Art("fade_down"), Art("fade_up") };
        Btn("RoadmapClose", roadmap.transform, 850, 420, "btn_close", roadmap.CloseWindow);
        Button roadmapButton = Btn("RoadmapButton", top, -680, 0, "btn_roadmap", roadmap.OpenWindow);

        // The level picker: 50 cards made from the card prefab along the scrolled strip.
        Menu menu = Make("Menu", null, 0, 0, typeof(Menu)).GetComponent<Menu>();
        // Made as children of the shop and roadmap buttons, so they move with those buttons.
        menu.shopExclamationMark = Img("ShopExclamation", shopButton.transform, 40, 40, "exclamation").gameObject;
        menu.roadmapHand = Img("RoadmapHand", roadmapButton.transform, 30, -60, "hand").gameObject;
        menu.levelColors = new LevelColors { Easy = new Color(0.4f, 0.85f, 0.4f), Medium = new Color(1, 0.7f, 0.2f), Hard = new Color(1, 0.35f, 0.35f) };
        menu.levelShadows = new LevelShadows { Easy = Art("shadow_easy"), Medium = Art("shadow_medium"), Hard = Art("shadow_hard") };
        // Cards are 400 UI units apart: Card1 at x 0, Card50 at 19600; the 1920-wide strip shows
        // under five at once.
        menu.space = 400;
        menu.star0 = Art("star_empty");
        menu.star1 = Art("star_full");
        Engine.prefabMode = true;
        menu.cardPrefab = CardPrefab();
        Engine.prefabMode = false;
        GameObject strip = UI("CardStrip", canvas, 0, -40, typeof(ScrollRect));
        RT(strip.transform).sizeDelta = new Vector2(1920, 700);
        menu.scrollContent = RT(UI("CardContent", strip.transform, 0, 0).transform);
        strip.GetComponent<ScrollRect>().content = menu.scrollContent;
        // The list is static and outlives the scene, so a second menu load would otherwise add 50
        // more cards.
        cards.Clear();
        for (int i = 0; i < 50; i++)
        {
            GameObject card = UnityEngine.Object.Instantiate(menu.cardPrefab, menu.scrollContent);
            // Cards are named directly, not with '#', so host commands address them as Card1 to
            // Card50.
            card.name = "Card" + (i + 1);
            RT(card.transform).anchoredPosition = new Vector2(menu.space * i, 0);
            cards.Add(card.GetComponent<MenuLevelCard>());
        }
        // The menu gets its own copy, so the next menu build's Clear does not empty the list it
        // holds.
        Set(menu, "cards", new List<MenuLevelCard>(cards), "clip_cardClick", Clip("card_click"));

        // The star bar toward the next cue.
        GameObject starBar = UI("StarBar", canvas, -313, 330, typeof(MenuProgressBar));
        Image fill = Img("StarBarFill", starBar.transform, 0, 0, "bar_fill", typeof(Animation));
        Image drop = Img("StarBarDrop", starBar.transform, 0, 40, "drop", typeof(Animation));
        Image star = Img("StarBarStar", starBar.transform, 680, 0, "star_full");
        // The empty and full star sprites fill the fields starSprite_0 and starSprite_2.
        Set(starBar.GetComponent<MenuProgressBar>(), "bar", RT(fill), "drop", RT(drop), "dropText", Txt("StarBarDropText", drop.transform, 0, 0, ""),
            "star", star, "starText", Txt("StarBarStarText", star.transform, 0, -50, ""), "starSprite_0", Art("star_empty"), "starSprite_2", Art("star_full"));

        // The lucky wheel and its prize window.
        PrizeWindow prize = Window<PrizeWindow>("PrizeWindow", typeof(AudioPlayer));
        // An event on the Visible state calls Event_PlayAudio with the 1-second prize clip.
        prize.GetComponent<Animator>().AddEvent("Visible", "Event_PlayAudio", Clip("prize", 1));
        Set(Img("PrizeRays", prize.transform, 0, 50, "rays", typeof(Rotate)).GetComponent<Rotate>(), "speed", 30f);
        Set(prize, "itemSprite_1", Art("prize_moveball"), "itemSprite_2", Art("prize_powershot"), "itemSprite_3", Art("prize_unlockholes"),
            "itemDescription_1", "prize_moveball", "itemDescription_2", "prize_powershot", "itemDescription_3", "prize_unlockholes",
            "itemImage", Img("PrizeImage", prize.transform, 0, 50, null), "itemText", Txt("PrizeText", prize.transform, 0, -150, "", typeof(Localize)),
            "animator", prize.GetComponent<Animator>());
        Btn("PrizeOK", prize.transform, 0, -300, "btn_ok", prize.Hide);
        LuckyWheel wheel = Window<LuckyWheel>("LuckyWheel", typeof(AudioSource));
        wheel.GetComponent<AudioSource>().clip = Clip("wheel_spin", 5);
        Transform disc = Img("Wheel", wheel.transform, 0, -20, "wheel").transform;
        LuckyWheelItem[] items = new LuckyWheelItem[6];
        for (int i = 0; i < items.Length; i++)
        {
            // Six items 60 degrees apart on a circle of radius 220, measured clockwise from the
            // top: item 1 at (0, 220), item 2 at about (190.5, 110).
            double angle = i * Math.PI / 3;
            items[i] = Img("WheelItem" + (i + 1), disc, (float)(220 * Math.Sin(angle)), (float)(220 * Math.Cos(angle)), "powerup_" + i % 3,
                typeof(Animation), typeof(LuckyWheelItem)).GetComponent<LuckyWheelItem>();
            // Types cycle 0, 1, 2 and amounts are 1 for the first three and 2 for the last three,
            // so item 4 gives two of type 0.
            items[i].powerupType = i % 3;
            items[i].amount = 1 + i / 3;
            items[i].mark = UI("Mark", items[i].transform, 0, 0).transform;
        }
        Button spin = Btn("SpinButton", wheel.transform, 0, -330, "btn_spin", wheel.Spin);
        wheel.spinButton = spin.GetComponent<Image>();
        wheel.spinButtonText = Txt("SpinButtonText", spin.transform, 0, 0, "", typeof(Localize));
        wheel.powerupSprites = new[] { Art("powerup_0"), Art("powerup_1"), Art("powerup_2") };
        // The pointer image at y 260 sits just above the top item, which is at 220 − 20 = 200 in
        // the wheel's space.
        Set(wheel, "prizeWindow", prize, "wheel", disc, "items", items, "ukazovatko", Img("WheelPointer", wheel.transform, 0, 260, "pointer").transform,
            "clip_item", Clip("item"));
        Btn("WheelClose", wheel.transform, 850, 420, "btn_close", wheel.Close);
        // The exclamation mark is a child of the wheel button that Btn returns.
        wheel.exclamationMark = Img("WheelExclamation", Btn("WheelButton", top, 680, 0, "btn_wheel", wheel.Open).transform, 40, 40, "exclamation").gameObject;

        Settings(top, 820);

        // A decoration ball that a tap pushes.
        GameObject ball = Make("MenuBall", null, -6, -3.4f, typeof(MeshRenderer), typeof(SphereCollider), typeof(Rigidbody), typeof(ImpulseOnClick));
        ball.GetComponent<MeshRenderer>().sharedMaterial = new Material("ball9");
        ball.GetComponent<SphereCollider>().radius = 0.3f;
        ball.GetComponent<Rigidbody>().mass = 50;
        ball.GetComponent<Rigidbody>().drag = 1;
        // With mass 50 and drag 1 the ball is heavy and damped; the constraint keeps it in its z
        // plane.
        ball.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionZ;

    }

    public static void BuildGame()
    {
        // true also adds CameraAdjustSize to the camera.
        Common(true);
        // Must precede every BallObject and AddBall call, which read the shadow prefab and
        // materials.
        BallAssets();

        // The table: its cloth, the cushions around it and six pots.
        GameObject table = Make("Table", null, 0, TableY, typeof(SpriteRenderer), typeof(TableGraphics));
        SpriteRenderer[] cushions = new SpriteRenderer[4];
        // Each row is x, y, width, height local to the table. Inner faces sit 2.65 − 0.2 = 2.45
        // from the centre vertically and 5.15 − 0.2 = 4.95 horizontally, the offsets the pots use.
        float[,] box = { { 0, 2.65f, 10.3f, 0.4f }, { 0, -2.65f, 10.3f, 0.4f }, { -5.15f, 0, 0.4f, 5.7f }, { 5.15f, 0, 0.4f, 5.7f } };
        for (int i = 0; i < 4; i++)
        {
            cushions[i] = Spr("Cushion" + (i + 1), table.transform, box[i, 0], box[i, 1], null, typeof(BoxCollider));
            cushions[i].tag = "bumper";
            cushions[i].GetComponent<BoxCollider>().size = new Vector3(box[i, 2], box[i, 3], 1);
        }
        // The table graphics get the four cushions and the cloth renderer.
        Set(table.GetComponent<TableGraphics>(), "tableParts", cushions, "table", table.GetComponent<SpriteRenderer>());
        // Pivot (0.5, 1) is the top centre.
        Spr("TopShade", null, 0, 0, "top_shade", typeof(AlignSprite)).GetComponent<AlignSprite>().pivot = new Vector2(0.5f, 1);
        Pot[] pots = new Pot[6];
        for (int i = 0; i < 6; i++)
        {
            // i % 3 − 1 gives −1, 0, 1 for x of −4.95, 0, 4.95; the first three sit at 1.79, which
            // is TableY + 2.45, the rest at −3.11, TableY − 2.45. Pot1 is top left, Pot6 bottom
            // right.
            GameObject pot = Make("Pot" + (i + 1), null, (i % 3 - 1) * 4.95f, i < 3 ? 1.79f : -3.11f, typeof(AudioSource), typeof(SphereCollider), typeof(Pot));
            pot.tag = "Pot";
            // Layer 2 lies outside the cue controller's mask of 1, which covers only layer 0; the
            // Wrong child and the grab template use it too.
            pot.layer = 2;
            pot.GetComponent<SphereCollider>().isTrigger = true;
            pot.GetComponent<SphereCollider>().radius = 0.25f;
            // Child names follow the pot's, e.g. Pot1Wrong, Pot1Light, Pot1Border.
            Spr(pot.name + "Wrong", pot.transform, 0, 0, null, typeof(SphereCollider)).gameObject.layer = 2;
            Spr(pot.name + "Light", pot.transform, 0, 0, "pot_light");
            Spr(pot.name + "Border", pot.transform, 0, 0, null);
            pots[i] = pot.GetComponent<Pot>();
            pots[i].colorText = Make(pot.name + "Text", pot.transform, 0, 0, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
        }

        // The top strip: the top bar's buttons and power-ups sit in the upper panel, so tapping them does not aim.
        GameObject top = UI("TopBar", canvas, 0, 430, typeof(CanvasGroup));
        // Spans the full 1920 UI units wide and 220 high.
        RT(top.transform).sizeDelta = new Vector2(1920, 220);
        Shop(top.transform, 770);

        // The aim preview that CueController.Awake finds by name, the cue and its controls.
        GameObject targetLine = Make("TargetLine", null, 0, 0);
        // The four children's names are what the lookup by name depends on.
        foreach (string line in new[] { "Line", "Line2", "Line3", "Circle" }) Make(line, targetLine.transform, 0, 0, typeof(LineRenderer));
        // Find must come after the loop above, which made "Circle"; the marker starts inactive.
        GameObject wrongBall = Spr("WrongBallMarker", GameObject.Find("Circle").transform, 0, 0, "wrong_ball").gameObject;
        wrongBall.SetActive(false);
        // The holder stands at the white ball's start point (−2.5, TableY).
        GameObject cue = Spr("Cue", Make("CueHolder", null, -2.5f, TableY).transform, 0, 0, "cue_beginner").gameObject;
        GameObject[] particles = new GameObject[3];
        // All three sit at x 2 along the cue; the shop's particleSystemIndex values 0 to 2 match
        // these three.
        for (int i = 0; i < 3; i++) particles[i] = Spr("CueParticles" + (i + 1), cue.transform, 2, 0, "particles_" + (i + 1)).gameObject;
        // The slider is a child of PowerPanel, whose animator shows it while "Show" is on, so a
        // screen command leaves it out otherwise.
        GameObject slider = Make("PowerSlider", Shown(Make("PowerPanel", null, -6.5f, TableY, typeof(Animator)).transform, "Show"), 0, 0,
            typeof(BoxCollider), typeof(AudioSource), typeof(AudioSource), typeof(AudioSource), typeof(ShotPowerScript));
        // The 0.8 by 3 box is the touch area; the wheel below uses the same.
        slider.GetComponent<BoxCollider>().size = new Vector3(0.8f, 3, 1);
        ShotPowerScript power = slider.GetComponent<ShotPowerScript>();
        power.cue = Spr("PowerCue", slider.transform, 0, 0.8f, "cue_beginner").gameObject;
        // The bottom limit is 0.2 below the slider centre and the indicator 1.4 below.
        Set(power, "bottomLimit", Make("PowerBottom", slider.transform, 0, -0.2f).transform,
            "shotColorIndicator", Spr("PowerIndicator", slider.transform, 0, -1.4f, "indicator").gameObject);
        // Mirrors the power panel at x 6.5, on the table's right.
        GameObject wheel = Make("RotationWheel", null, 6.5f, TableY, typeof(BoxCollider), typeof(Animator), typeof(AudioSource), typeof(AudioSource), typeof(SmoothCueRotation));
        wheel.GetComponent<BoxCollider>().size = new Vector3(0.8f, 3, 1);
        Shown(wheel.transform, "Show");
        Make("RotationWheelMesh", wheel.transform, 0, 0, typeof(MeshRenderer)).GetComponent<MeshRenderer>().sharedMaterial = new Material("wheel");
        Set(wheel.GetComponent<SmoothCueRotation>(), "rotateSpeed", 0.1f);
        // Five sources, three on the slider and two on the wheel, all get the 0.05-second click.
        foreach (AudioSource click in slider.GetComponents<AudioSource>().Concat(wheel.GetComponents<AudioSource>())) click.clip = Clip("click", 0.05f);

        // The white ball. Its CueController starts before GameManager, its Ball after it (Ball.Start reads GameManager).
        GameObject white = BallObject("WhiteBall", "WhiteBall", null, new Vector2(-2.5f, TableY), new Material("white"), typeof(CueController));
        white.AddComponent<AudioSource>().clip = Clip("shot");
        CueController cueController = white.GetComponent<CueController>();
        cueController.layerMask = 1;
        cueController.cue = cue;
        // The audio manager's GameObject, not the component.
        cueController.audioController = audio.gameObject;
        Set(cueController, "wrongBallIndicator", wrongBall, "cueParticles", particles);

        GameManager gm = Make("GameManager", null, 0, 0, typeof(GameManager)).GetComponent<GameManager>();
        // Ball is added only now, after GameManager in creation order.
        AddBall(white);
        Engine.prefabMode = true;
        gm.ballMoveCrossPrefab = Spr("MoveCross", null, 0, 0, "move_cross", typeof(BallMoveCross)).gameObject;
        // The template stays inactive.
        gm.ballMoveCrossPrefab.SetActive(false);
        gm.ballGrabPrefab = Make("Grab", null, 0, 0, typeof(SphereCollider), typeof(BallGrab));
        gm.ballGrabPrefab.layer = 2;
        gm.ballGrabPrefab.GetComponent<SphereCollider>().isTrigger = true;
        // A trigger twice the ball's 0.15 radius.
        gm.ballGrabPrefab.GetComponent<SphereCollider>().radius = 0.3f;
        Engine.prefabMode = false;
        gm.uiCanvas = canvas.GetComponent<Canvas>();
        gm.whiteBall = white;
        gm.upperPanelMiddlePart = RT(top.transform);
        gm.topBarCG = top.GetComponent<CanvasGroup>();
        gm.tableGraphics = table.GetComponent<TableGraphics>();
        gm.pots = pots;
        gm.incorrectPotSprite = Art("pot_wrong");
        // Range(1, 6) yields 1 to 6, so pot_border_1 to pot_border_6.
        gm.potSprites = Enumerable.Range(1, 6).Select(i => Art("pot_border_" + i)).ToArray();
        gm.ballsColors = new[] { new Color(1, 0.85f, 0.1f), new Color(0.1f, 0.3f, 0.9f), new Color(0.9f, 0.1f, 0.1f),
            new Color(0.5f, 0.1f, 0.6f), new Color(1, 0.5f, 0), new Color(0.1f, 0.6f, 0.2f) };
        // Each field name starts with "clip_", which Substring(5) drops, so field clip_pot_1 gets
        // a clip named pot_1.
        foreach (string clip in new[] { "clip_ball_ball_1", "clip_ball_ball_2", "clip_ball_bumper_1", "clip_ball_bumper_2", "clip_pot_1", "clip_pot_2", "clip_pot_3" })
            Set(gm, clip, Clip(clip.Substring(5)));

        // The top bar's score, tries, multiplier, power-ups and window buttons.
        GameObject score = UI("ProgressBar", top.transform, -450, -60, typeof(GameProgressBar));
        // The three stars start empty, all at the bar's origin.
        Set(score.GetComponent<GameProgressBar>(), "bar", RT(Img("ProgressFill", score.transform, 0, 0, "bar_fill")),
            "stars", new[] { Img("ProgressStar1", score.transform, 0, 0, "star_empty"), Img("ProgressStar2", score.transform, 0, 0, "star_empty"), Img("ProgressStar3", score.transform, 0, 0, "star_empty") },
            "filledStarSprite", Art("star_full"), "emptyStarSprite", Art("star_empty"));
        Animation flash = Img("TriesText", UI("Tries", top.transform, 560, -60).transform, 0, 0, "tries_strip", typeof(Animation), typeof(TriesText)).GetComponent<Animation>();
        flash.clip = "TriesFlash";
        // TriesText flashes the same Animation.
        Set(flash.GetComponent<TriesText>(), "flashAnimation", flash);
        gm.triesText = flash.GetComponent<TriesText>();
        Animation multiplier = Txt("MultiplierText", Img("Multiplier", top.transform, 300, -60, "multiplier_bg").transform, 0, 0, "1x", typeof(Animation), typeof(MultiplierText)).GetComponent<Animation>();
        // Each of the three flash clips calls Event_UpdateText.
        foreach (string clip in new[] { "MultiplierFlash", "MultiplierFlashLong0", "MultiplierFlashLong1" }) multiplier.AddEvent(clip, "Event_UpdateText");
        // PowerupManager's animator shows its info panel.
        PowerupManager powerups = Shown(UI("Powerups", top.transform, 0, -200, typeof(Animator), typeof(PowerupManager)).GetComponent<PowerupManager>(), "Show");
        Img("PowerInfoPanel", powerups.transform, 0, 0, "powerup_info");
        // Buttons at x −200, −80 and 40; each count text sits 40 right and 40 down from its
        // button.
        Set(powerups, "text_MoveBall", Txt("MoveBallCount", Btn("PowerMoveBall", top.transform, -200, 0, "pwrp_moveball", powerups.ClickedPowerup_MoveBall).transform, 40, -40, ""),
            "text_PowerShot", Txt("PowerShotCount", Btn("PowerShot", top.transform, -80, 0, "pwrp_powershot", powerups.ClickedPowerup_PowerShot).transform, 40, -40, ""),
            "text_UnlockHoles", Txt("UnlockCount", Btn("PowerUnlock", top.transform, 40, 0, "pwrp_unlock", () => powerups.ClickedPowerup_UnlockHoles()).transform, 40, -40, ""));
        Btn("PowerInfo", top.transform, 150, 0, "btn_info", powerups.ToggleInfo);
        PauseMenu pause = Window<PauseMenu>("PauseWindow");
        Btn("PauseClose", pause.transform, 0, 0, "btn_resume", pause.Close);
        // Made with Img and bound with OnClick because GoToScene belongs to the ResetButton
        // component that Img adds.
        GameObject reset = Img("ResetButton", pause.transform, 0, -150, "btn_home", typeof(ResetButton)).gameObject;
        OnClick(reset, reset.GetComponent<ResetButton>().GoToScene);
        // Pause, about and instructions buttons sit at x −880, −770 and −660; settings follow at
        // 880.
        Btn("PauseButton", top.transform, -880, 0, "btn_pause", pause.Open);
        AboutWindow about = Window<AboutWindow>("AboutWindow");
        Btn("AboutClose", about.transform, 850, 420, "btn_close", about.Close);
        Txt("AboutText", about.transform, 0, 0, "Pool levels: pot every ball in few tries.");
        Btn("AboutButton", top.transform, -770, 0, "btn_about", about.Open);
        InstructionsWindow instructions = Window<InstructionsWindow>("InstructionsWindow");
        Btn("InstructionsClose", instructions.transform, 850, 420, "btn_close", instructions.Close);
        Txt("InstructionsText", instructions.transform, 0, 0, "Drag on the table or turn the wheel to aim; pull the slider down and let go to shoot.");
        Btn("InstructionsButton", top.transform, -660, 0, "btn_instructions", instructions.Open);
        Settings(top.transform, 880);
        // On the canvas itself, not the top bar, at its upper left.
        Txt("FPS", canvas, -900, 520, "", typeof(FPSMeter));

        // The result window: its Visible state lets the stars animate, and each lit star plays a sound.
        ResultWindow result = Window<ResultWindow>("ResultWindow");
        result.GetComponent<Animator>().AddEvent("Visible", "Event_CanAnimateStars");
        Animator[] stars = new Animator[3];
        for (int i = 0; i < 3; i++)
        {
            // At x −200, 0 and 200; their animators are not in shownBy, so they never hide
            // anything.
            stars[i] = Img("ResultStar" + (i + 1), result.transform, (i - 1) * 200, 60, "star_big", typeof(Animator), typeof(AudioPlayer)).GetComponent<Animator>();
            // Star n plays star_n when it enters SetState1.
            stars[i].AddEvent("SetState1", "Event_PlayAudio", Clip("star_" + (i + 1)));
        }
        Button ok = Btn("ResultOK", result.transform, 0, -300, "btn_ok", result.ClickedOK);
        // The lose text is a fixed string; the other three carry Localize.
        Set(result, "messageText", Txt("ResultMessage", result.transform, 0, 330, "", typeof(Localize)),
            "messageText2", Txt("ResultMessage2", result.transform, 0, 250, "", typeof(Localize)),
            "loseText", Txt("ResultLose", result.transform, 0, 60, "No stars this time"),
            "btnText", Txt("ResultOKText", ok.transform, 0, 0, "", typeof(Localize)), "starAnimators", stars);

        // Onboarding: six windows over a fade that closes them.
        Onboarding onboarding = Shown(Window<Onboarding>("Onboarding"), "ShowFade");
        foreach (string window in new[] { "White", "Multiplier", "Cross", "Triangle", "Black", "Color" })
        {
            // The text is a lowercase key, e.g. onboarding_triangle.
            Animator animator = Shown(Txt("Onboarding" + window, onboarding.transform, 0, 100, "onboarding_" + window.ToLower(), typeof(Animator)).GetComponent<Animator>(), "Visible");
            // The field name comes from the window's: "Triangle" sets triangleAnimator.
            Set(onboarding, window.ToLower() + "Animator", animator);
        }
        Set(onboarding, "fadeButton", Btn("OnboardingClose", onboarding.transform, 0, -350, "btn_ok", onboarding.ClickedClose));

        Tutorial tutorial = UI("Tutorial", canvas, 0, 0, typeof(Tutorial)).GetComponent<Tutorial>();
        GameObject hint = Txt("TutorialHint", tutorial.transform, -600, -420, "Pull the slider down and let go to shoot").gameObject;
        hint.SetActive(false);
        Set(tutorial, "hint", hint);

        // The bonus stars: child 0 is the star that is copied for each unused try.
        Transform extra = UI("ExtraStars", top.transform, 560, -60, typeof(ExtraStarsManager)).transform;
        // Shown only during FlyIn.
        ExtraStar extraStar = Shown(Img("ExtraStar", extra, 0, 0, "star_full", typeof(Animator), typeof(ExtraStar)).GetComponent<ExtraStar>(), "FlyIn");
        GameObject sparkle = UI("StarParticles", canvas, 0, 0);
        // Starts inactive; the star is given it as its particles.
        sparkle.SetActive(false);
        Set(extraStar, "particles", sparkle);

        // The levels last: their balls start after GameManager.
        LevelEditorData editor = Make("LevelEditorData", null, 0, 0, typeof(LevelEditorData)).GetComponent<LevelEditorData>();
        // The editor gets the same white ball as GameManager.
        editor.whiteBall = white;
        Levels(editor);
        // Set last, after every level exists.
        Set(gm, "levelEditorData", editor, "cue", cueController);
    }

    // Both scenes: camera, the kept player data, sound, scene transitions and the canvas.
    static void Common(bool game)
    {
        // Animators from the previous scene are dropped, so only this scene's windows can hide.
        shownBy.Clear();
        GameObject camera = Make("Main Camera", null, 0, 0, typeof(Camera));
        camera.tag = "MainCamera";
        // z −10 puts the camera in front of the z = 0 plane.
        camera.transform.localPosition = new Vector3(0, 0, -10);
        // Half the view height: the view spans 8.15625 world units top to bottom, which K maps to
        // 1080 UI units.
        camera.GetComponent<Camera>().orthographicSize = 4.078125f;
        if (game) camera.AddComponent<CameraAdjustSize>();
        Make("PlayerData", null, 0, 0, typeof(PlayerData));
        // Two AudioSources: the first becomes the music, the second the sound effects, as the Set
        // call below assigns.
        GameObject sound = Make("AudioManager", null, 0, 0, typeof(AudioSource), typeof(AudioSource), typeof(AudioFader), typeof(AudioManager));
        AudioSource[] sources = sound.GetComponents<AudioSource>();
        // A 600-second track, playing from volume 0; the fader below gets the same source with
        // fadeOnAwake set.
        sources[0].clip = Clip(game ? "music_game" : "music_menu", 600);
        sources[0].volume = 0;
        sources[0].Play();
        audio = sound.GetComponent<AudioManager>();
        Set(audio, "source_sound", sources[1], "source_music", sources[0], "clip_button", Clip("button"));
        Set(sound.GetComponent<AudioFader>(), "audioSource", sources[0], "fadeOnAwake", true);
        Make("TransitionManager", null, 0, 0, typeof(TransitionManager));
        canvas = Make("Canvas", null, 0, 0, typeof(Canvas)).transform;
        // K ≈ 0.00755, so a UI offset of 100 is about 0.755 world units.
        canvas.localScale = Vector3.one * K;
    }

    static T Window<T>(string name, params Type[] types) where T : Component
        => Shown(UI(name, canvas, 0, 0, types.Prepend(typeof(Animator)).Append(typeof(T)).ToArray()).GetComponent<T>(), "Visible");

    static T Shown<T>(T c, string key) where T : Component
    {
        // Keyed by the object's Animator, so a later call for the same animator replaces the key;
        // returning the component lets calls chain.
        shownBy[c.GetComponent<Animator>()] = key;
        return c;
    }

    // The cue shop (both scenes) with the cue list; the last cue's price (141) fills the star bar.
    static Button Shop(Transform top, float x)
    {
        // StatBar and the row are built as templates; the row's '#' makes the host number each
        // copy CueRow1, CueRow2 and so on.
        Engine.prefabMode = true;
        GameObject bar = Img("StatBar", null, 0, 0, "stat_bar").gameObject;
        GameObject row = CueRow("CueRow#", true);
        Engine.prefabMode = false;
        CueShop shop = Window<CueShop>("ShopWindow");
        shop.statsBarPrefab = bar;
        shop.statColor0 = new Color(1, 0.8f, 0.2f);
        shop.statColor1 = new Color(0.3f, 0.3f, 0.3f);
        shop.rowPrefab = row;
        shop.content = UI("ShopContent", shop.transform, 0, 0).transform;
        // The fade lives on the canvas, not in the shop window, and the shop keeps its Animator.
        shop.shopFade = Img("ShopFade", canvas, 0, 0, "fade", typeof(CanvasGroup), typeof(HideCanvasGroupOnStart), typeof(Animator)).GetComponent<Animator>();
        string[] names = { "Beginner", "Oak", "Maple", "Carbon", "Gold", "Dragon", "Legend", "Master" };
        int[] prices = { 0, 6, 15, 30, 50, 80, 110, 141 };
        for (int i = 0; i < names.Length; i++)
        {
            // Force rises 1.5 per cue (0 to 10.5) and aim by 1 (0 to 7), only Beginner starts
            // bought, and i / 3 gives particle indices 0, 0, 0, 1, 1, 1, 2, 2.
            shop.initialCueDatas.Add(new CueData { name = names[i], sprite = Art("cue_" + names[i].ToLower()), stars = prices[i],
                force = i * 1.5f, aim = i, bought = i == 0, particleSystemIndex = i / 3 });
        }
        Btn("ShopClose", shop.transform, 850, 420, "btn_close", shop.CloseShop);
        // Returned so BuildMenu can hang the exclamation mark on it.
        return Btn("ShopButton", top, x, 0, "btn_shop", shop.OpenShop);
    }

    // A cue row: the shop's (a button that buys or selects it) and the roadmap's.
    static GameObject CueRow(string name, bool buy)
    {
        GameObject row = Img(name, null, 0, 0, "row", typeof(CanvasGroup), typeof(Animator), typeof(CueItem)).gameObject;
        CueItem item = row.GetComponent<CueItem>();
        // Only shop rows get a Button, bound to BuyClicked.
        if (buy) OnClick(row, item.BuyClicked);
        Set(item, "nameText", Txt("Name", row.transform, -250, 60, ""), "cueImage", Img("CueImage", row.transform, 0, 0, null),
            "forceBar", UI("Force", row.transform, 100, -40, typeof(ShopStat)).GetComponent<ShopStat>(),
            "aimBar", UI("Aim", row.transform, 100, -80, typeof(ShopStat)).GetComponent<ShopStat>());
        item.highlight = Img("Highlight", row.transform, 0, 0, "row_highlight").gameObject;
        item.fade = Img("Fade", row.transform, 0, 0, "row_fade", typeof(CanvasGroup)).GetComponent<CanvasGroup>();
        // At alpha 0 Hidden leaves the fade out of the screen.
        item.fade.alpha = 0;
        return row;
    }

    static GameObject CardPrefab()
    {
        Image card = Img("Card", null, 0, 0, "card", typeof(Animation), typeof(MenuLevelCard));
        MenuLevelCard c = card.GetComponent<MenuLevelCard>();
        // A card click calls its OnClicked, then the button sound.
        OnClick(card.gameObject, c.OnClicked);
        // The CardUnlock clip calls Event_Unlocked.
        card.GetComponent<Animation>().AddEvent("CardUnlock", "Event_Unlocked");
        c.stageNumberText = Txt("Stage", card.transform, 0, 120, "");
        c.difficultyText = Txt("Difficulty", card.transform, 0, 40, "", typeof(Localize));
        c.scoreText = Txt("Score", card.transform, 0, -40, "");
        // The middle star is 15 lower than the side ones, forming an arc.
        c.stars = new[] { Img("Star1", card.transform, -80, -150, "star_empty"), Img("Star2", card.transform, 0, -165, "star_empty"), Img("Star3", card.transform, 80, -150, "star_empty") };
        c.shadowImage = Img("Shadow", card.transform, 0, -280, "shadow_easy");
        // The same RectTransform as the shadow image.
        c.shadowTransform = RT(c.shadowImage);
        c.content_locked = Img("Lock", card.transform, 0, 0, "lock").gameObject;
        return card.gameObject;
    }

    // The settings window (both scenes): one flag per language of the language data.
    static void Settings(Transform top, float x)
    {
        SettingsWindow settings = Window<SettingsWindow>("SettingsWindow");
        // One flag per language, named from its lowercase form: a language "English" gives
        // flag_english.
        settings.flags = LocalizationManager.GetAllLanguages().Select(language => Art("flag_" + language.ToLower())).ToList();
        // Flag and toggle images start with no sprite; the on and off sprites are given as fields.
        Set(settings, "currentFlag", Img("Flag", settings.transform, 0, 150, null),
            "sound_btn", Btn("SoundToggle", settings.transform, -120, 0, null, settings.ToggleSound).GetComponent<Image>(),
            "music_btn", Btn("MusicToggle", settings.transform, 120, 0, null, settings.ToggleMusic).GetComponent<Image>(),
            "sound_off", Art("sound_off"), "sound_on", Art("sound_on"), "music_off", Art("music_off"), "music_on", Art("music_on"));
        Btn("LangLeft", settings.transform, -200, 150, "arrow_left", settings.OnClickedLanguageArrow_Left);
        Btn("LangRight", settings.transform, 200, 150, "arrow_right", settings.OnClickedLanguageArrow_Right);
        Btn("QuitButton", settings.transform, 0, -200, "btn_quit", settings.OnQuitButtonClicked);
        Btn("SettingsClose", settings.transform, 850, 420, "btn_close", settings.Close);
        Btn("SettingsButton", top, x, 0, "btn_settings", settings.Open);
    }

    static void BallAssets()
    {
        Engine.prefabMode = true;
        shadowPrefab = Spr("Shadow", null, 0, 0, "ball_shadow").gameObject;
        Engine.prefabMode = false;
        ballMaterial = new PhysicMaterial("ball");
        ballPotedMaterial = new PhysicMaterial("ball_poted");
    }

    // A ball without its Ball component: world radius 0.15; a full shot rolls about 4 units and rests within 3 s.
    static GameObject BallObject(string name, string tag, Transform parent, Vector2 spot, Material material, params Type[] types)
    {
        GameObject ball = Make(name, parent, spot.x, spot.y,
            types.Concat(new[] { typeof(FakeShadowController), typeof(Rigidbody), typeof(SphereCollider), typeof(MeshRenderer), typeof(AudioSource) }).ToArray());
        ball.tag = tag;
        ball.GetComponent<FakeShadowController>().prefab = shadowPrefab;
        ball.GetComponent<Rigidbody>().mass = 0.05f;
        ball.GetComponent<Rigidbody>().drag = 1.5f;
        ball.GetComponent<SphereCollider>().radius = 0.15f;
        ball.GetComponent<MeshRenderer>().sharedMaterial = material;
        return ball;
    }

    static void AddBall(GameObject ball)
    {
        // Kept apart from BallObject so the caller chooses when Ball comes in creation order.
        Ball b = ball.AddComponent<Ball>();
        b.ballMaterial = ballMaterial;
        b.ballPotedMaterial = ballPotedMaterial;
    }

    // Level n: 1 + n/8 balls (at most 7) in a wedge right of the white ball, the 8 ball from level 30, the rainbow ball
    // on every sixth, a blocked pot on every fourth from 11, a pot for one colour from 40, the triangle from 20.
    static void Levels(LevelEditorData editor)
    {
        // Materials ball1 to ball15 sit at index number − 1; number 16 takes the rainbow material
        // instead.
        editor.ballMaterials = Enumerable.Range(1, 15).Select(i => new Material("ball" + i)).ToList();
        editor.rainbowBallMaterial = new Material("rainbow");
        Sprite[] tables = { Art("table_green"), Art("table_blue"), Art("table_red") };
        Sprite[] borders = { Art("border_wood"), Art("border_dark"), Art("border_gold") };
        for (int n = 1; n <= 50; n++)
        {
            // Each level is an inactive child of the editor.
            GameObject level = Make("Level" + n, editor.transform, 0, 0, typeof(LevelData));
            level.SetActive(false);
            LevelData data = level.GetComponent<LevelData>();
            // 1 + n / 8 balls numbered from 1: levels 1 to 7 have one, 8 to 15 two, 48 to 50
            // seven.
            List<int> numbers = Enumerable.Range(1, Math.Min(1 + n / 8, 7)).ToList();
            if (n >= 30) numbers.Add(8);
            // Level 30: 1 + 30 / 8 = 4 balls, then 8, then 16 since 30 is a multiple of 6, six in
            // all.
            if (n % 6 == 0) numbers.Add(16);
            for (int j = 0; j < numbers.Count; j++)
            {
                // Racks the balls as a triangle: j = 0 is row 0, j = 1 and 2 row 1, j = 3 to 5 row
                // 2. j = 2 gives row 1, column 1, so x = 1.2 + 0.27 = 1.47 and y = TableY + (1 −
                // 0.5) × 0.31 ≈ −0.505.
                int row = (int)((Math.Sqrt(8 * j + 1) - 1) / 2), column = j - row * (row + 1) / 2;
                // Name and tag are the same, e.g. Ball8.
                string tag = "Ball" + numbers[j];
                bool rainbow = numbers[j] == 16;
                AddBall(BallObject(tag, tag, level.transform, new Vector2(1.2f + row * 0.27f, TableY + (column - row / 2f) * 0.31f),
                    rainbow ? editor.rainbowBallMaterial : editor.ballMaterials[numbers[j] - 1], rainbow ? new[] { typeof(RainbowTextureOffsetMover) } : new Type[0]));
            }
            // Levels 11, 15, 19 and so on; level 11 marks pot index 14 % 6 = 2.
            if (n % 4 == 3 && n > 10) data.potTypes[(n + 3) % 6] = 1;
            // From level 40, pot n % 6 takes 1 plus the ball number at that index: level 40 has
            // balls 1 to 6 and 8, so potTypes[4] = 6. The index differs from the one above by 3,
            // so the two rules never pick the same pot.
            if (n >= 40) data.potTypes[n % 6] = 1 + numbers[n % 6];
            // 3, 4 or 5 tries as n % 3 is 0, 1 or 2.
            data.tries = 3 + n % 3;
            int score = numbers.Count * 100;
            // 100 points per ball: six balls need 300, 600 and 900 for one, two and three stars.
            data.starsScores = new StarsScores { Star1Score = score / 2, Star2Score = score, Star3Score = score * 3 / 2 };
            // The white ball starts 0.4 below, level with, or 0.4 above the centre as n % 3 is 0,
            // 1 or 2.
            data.whiteBallPos = new Vector2(-2.5f, TableY + (n % 3 - 1) * 0.4f);
            // Cloth and border cycle through three looks with n % 3.
            data.tableTexture = tables[n % 3];
            data.tableBordersTexture = borders[n % 3];
            data.levelDataForMenu.difficulty = Difficulty(n);
            if (n >= 20)
            {
                // From level 20 on, a triangle at (−0.6, 0.9) with a 0.6 by 0.5 box, tagged
                // "Triangle".
                SpriteRenderer triangle = Spr("Triangle", level.transform, -0.6f, 0.9f, "triangle", typeof(BoxCollider));
                triangle.tag = "Triangle";
                triangle.GetComponent<BoxCollider>().size = new Vector3(0.6f, 0.5f, 1);
            }
        }
    }
}
