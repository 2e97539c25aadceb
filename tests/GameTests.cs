/*
 * Drives the game scene through the host's text commands and checks what they leave behind: object
 * positions, texts, sprites, animator states, saved PlayerPrefs and the game's static singletons.
 * Each test opens a level with preset prefs through Play, or through Start for the menu, then
 * issues press, move, release, click, wait, trigger, collide and send commands through Run. Shoot
 * is always the same pull of the power slider, from y 453 to 320, followed by a wait, so every
 * shot that uses it has the same strength. Numbers such as the tries left and the cue heading
 * carry from one test to the next as checks of each other.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Scene 1, the game: one test per job G1-G11, two for the screen helpers of G12.
public class GameTests : GameTest
{
    /// <summary>
    /// The cue's turn about z in degrees, read from CueHolder: it is 180 before any aiming and 270
    /// after the tap at (629, 672).
    /// </summary>
    static float Rotation => Obj("CueHolder").transform.eulerAngles.z;

    /// <summary>
    /// The far point of a line renderer; positions[0] is its start, so end minus start gives the
    /// line's direction and length.
    /// </summary>
    static Vector3 LineEnd(string line) => Find<LineRenderer>(line).positions[1];

    [Fact]
    public void G1_LoadLevelPlacesBallsTypesPotsDressesTableShowsTriesAndPowerups()
    {
        // Play(41) presets ReachedLevel and LevelIndex to 40, and pwrp_1_amount 2 shows up below
        // as MoveBallCount "2".
        Play(41, "pwrp_1_amount", 2);
        Assert.Equal(1, Scene);
        Assert.DoesNotContain(Engine.objects, g => g.name == "Level1");
        At("WhiteBall", -2.5f, -0.26f);
        At("Ball6", 1.74f, -0.35f);
        At("Ball8", 2.01f, -1.125f);
        Assert.Equal(("6", "pot_border_6"), (Text("Pot6Text"), Sprite("Pot6Border")));
        Assert.Equal(new Color(0.1f, 0.6f, 0.2f), Find<SpriteRenderer>("Pot6Light").color);
        Assert.False(Find<TMPro.TextMeshProUGUI>("Pot1Text").enabled);
        Assert.Equal(("table_red", "border_gold"), (Sprite("Table"), Sprite("Cushion1")));
        // The expected height is 5 × 53.4 = 267; in G12 the expected height after a white pot is 2
        // × 53.4 = 106.8.
        Near(5 * 53.4f, ((RectTransform)Obj("TriesText").transform).anchoredPosition.y);
        Assert.Equal(("2", "5", "star_empty"), (Text("MoveBallCount"), Text("PowerShotCount"), Sprite("ProgressStar1")));
    }

    [Fact]
    public void G2_TutorialHoldsTheTopBarUntilTheFirstShot()
    {
        Start();
        // With no presets TutorialDone is unset, so the hint shows and the top bar stays blocked
        // until Shoot(1) saves TutorialDone as 1.
        Run("click Card1", "wait 2");
        Assert.True(Obj("TutorialHint").activeSelf);
        Assert.False(Find<CanvasGroup>("TopBar").interactable);
        Shoot(1);
        Assert.Equal(1, Pref("TutorialDone"));
        Assert.False(Obj("TutorialHint").activeSelf);
        Assert.True(Find<CanvasGroup>("TopBar").interactable);
    }

    [Fact]
    public void G3_DragWheelAndTapTurnTheCue_PreviewShowsHitsAndWrongBall()
    {
        Play(32);
        // The '-' stands where an object name would go, so only the screen point counts: dragging
        // up 100 pixels at x 1300 turns the cue to 186°.
        Run("press - 1300 300", "wait 0.1", "move 1300 400", "wait 1", "release");
        Near(186, Rotation, 0.1f);
        Run("press RotationWheel 1821 453", "move 1821 1000", "release", "wait 1");
        Near(240.7f, Rotation, 0.1f);
        Assert.Equal("click", Find<AudioSource>("RotationWheel").lastPlayed.name);
        Run("press - 629 672", "release", "wait 0.05");
        Near(270, Rotation, 0.1f);
        Near(new Vector3(-2.5f, 1.64f, 0), LineEnd("Line"));
        Assert.True(Find<LineRenderer>("Line2").enabled);
        Run("press - 1190 515", "release", "wait 0.05");
        Near(Obj("Ball8").transform.position, Find<LineRenderer>("Line3").positions[0]);
        Assert.True(Obj("WrongBallMarker").activeInHierarchy);
    }

    [Fact]
    public void G4_PullAndReleaseUsesATryDrivesTheWhiteBallThenTheNextTurnAims()
    {
        Play(2);
        // At y 400 the slider holds about 13.2 steps, and the indicator red is (0.4 × 45 + 80) /
        // 255 = 98 / 255 ≈ 0.384. On release the white's x speed is (steps + 3) × 0.008 / 0.05, so
        // 16.2 × 0.16 ≈ 2.59.
        Run("press PowerSlider 99 453", "move 99 400");
        float steps = ShotPowerScript.Instance.steps;
        Near(13.2f, steps, 0.5f);
        Near((0.4f * 45 + 80) / 255, Find<SpriteRenderer>("PowerIndicator").color.r);
        Run("release");
        Assert.Equal(4, GameManager.Instance.triesLeft);
        Near(new Vector3((steps + 3) * 0.008f / 0.05f, 0, 0), Find<Rigidbody>("WhiteBall").velocity, 0.001f);
        Assert.Equal("shot", Obj("WhiteBall").GetComponents<AudioSource>().Last().lastPlayed.name);
        Assert.Equal(("Hide", false), (Find<Animator>("PowerPanel").state, Obj("CueHolder").activeSelf));
        // The target ball has turned while rolling; the aim follows its position alone.
        Obj("Ball1").transform.rotation = Quaternion.Euler(0, 90, 0);
        Run("wait 4");
        Assert.Equal(("Show", true), (Find<Animator>("PowerPanel").state, Obj("CueHolder").activeSelf));
        Vector3 white = Obj("WhiteBall").transform.position, ball = Obj("Ball1").transform.position;
        Assert.True(white.x > -1.5f);
        // The expected heading is atan2 from the white to Ball1 plus 180; with Ball1 due right of
        // the white that gives 0 + 180 = 180.
        Near(Mathf.Atan2(ball.y - white.y, ball.x - white.x) * Mathf.Rad2Deg + 180, Rotation, 0.1f);
    }

    [Fact]
    public void G5_CushionAndBallFollowThePreview_PotScores_WhitePotRespawnsForATry()
    {
        // With SeenOnboarding_WHITE preset, the white pot below costs its try at once. In G10,
        // where it is not preset, the try goes only when the window closes.
        Play(2, "SeenOnboarding_WHITE", 1);
        Shoot(0.1f);
        Run("collide WhiteBall Cushion4");
        Vector3 v = Find<Rigidbody>("WhiteBall").velocity;
        // After a shot along +x, the cushion must send the white straight back: x below -1 and y
        // nearly 0.
        Assert.True(v.x < -1 && Mathf.Abs(v.y) < 0.001f);
        Run("wait 4", "press - 1119 473", "release", "wait 0.05");
        Vector3 spot = Obj("WhiteBall").transform.position, preview = LineEnd("Line3") - Find<LineRenderer>("Line3").positions[0];
        Shoot(0.1f);
        Vector3 shot = Find<Rigidbody>("WhiteBall").velocity;
        Run("collide Ball1 WhiteBall");
        Vector3 hit = Find<Rigidbody>("Ball1").velocity;
        // Ball1 must leave along the previewed Line3 (cosine above 0.999) while the shot direction
        // differs from it (below 0.99). That way a hit that only copies the shot direction fails.
        Assert.True(Vector3.Dot(hit.normalized, preview.normalized) > 0.999f && Vector3.Dot(shot.normalized, preview.normalized) < 0.99f);
        Run("trigger WhiteBall Pot2");
        // Two shots and the white pot bring the tries to 2; after the single shot of G4 they are
        // 4.
        Assert.Equal(2, GameManager.Instance.triesLeft);
        Run("trigger Ball1 Pot1");
        Assert.Equal(100, GameProgressBar.Instance.score);
        Assert.StartsWith("pot_", Find<AudioSource>("Pot1").lastPlayed.name);
        Run("wait 4");
        At("WhiteBall", spot.x, spot.y);
        Assert.True(Find<Ball>("WhiteBall").ballActive);
    }

    [Fact]
    public void G6_TurnEndStepsMultiplierUnlocksPotsForTheEightThenWins()
    {
        Play(31, "SeenOnboarding_MULTIPLIER", 1);
        Assert.True(Find<SpriteRenderer>("Pot5Wrong").enabled);
        Shoot(0.1f);
        // Four balls potted in one turn are expected to give 4x and to turn Pot5, marked wrong at
        // start, into an open type-0 pot for Ball8.
        Run("trigger Ball1 Pot1", "trigger Ball2 Pot1", "trigger Ball3 Pot2", "trigger Ball4 Pot2", "wait 4");
        Assert.Equal("4x", Text("MultiplierText"));
        Assert.False(Find<SpriteRenderer>("Pot5Wrong").enabled);
        Assert.Equal(0, Find<Pot>("Pot5").type);
        Shoot(0.1f);
        Run("trigger Ball8 Pot5", "wait 8");
        Assert.True(Shown("ResultWindow"));
        Assert.Equal("Congratulations!", Text("ResultMessage"));
    }

    [Fact]
    public void G7_WinSavesBestStarsRaisesReachedFliesTriesInAndOkOpensTheNextLevel()
    {
        // LevelScore1 and Stars both start at the preset 1 and are expected at 3, and ReachedLevel
        // goes from 1 to 2. PlayedNewLevelAnimation is read with a fallback of 1, so the expected
        // 0 shows the key was written.
        Play(2, "LevelScore1", 1, "Stars", 1, "LastSeenScore", 1, "SeenOnboarding_MULTIPLIER", 1);
        Shoot(0.1f);
        Run("trigger Ball1 Pot1", "wait 6");
        // The four stars match the four tries left after one shot in G4, and the tries then end at
        // 0.
        Assert.Equal(4, Engine.objects.Count(g => g.name == "ExtraStar" && g.GetComponent<Animator>().state == "FlyIn"));
        Assert.Equal((500, 0), (GameProgressBar.Instance.score, GameManager.Instance.triesLeft));
        Assert.Equal((3, 3, 2, 0), (Pref("LevelScore1"), Pref("Stars"), Pref("ReachedLevel"), Pref("PlayedNewLevelAnimation", 1)));
        Assert.True(Shown("ResultWindow"));
        Assert.Equal(("Congratulations!", "Level Complete", "OK"), (Text("ResultMessage"), Text("ResultMessage2"), Text("ResultOKText")));
        Assert.All(new[] { "ResultStar1", "ResultStar2", "ResultStar3" }, s => Assert.Equal("SetState1", Find<Animator>(s).state));
        Run("click ResultOK", "wait 0.1");
        // OK goes back to scene 0 with LevelIndex 2, the card after level 2, whose index is 1.
        Assert.Equal((0, 2), (Scene, Pref("LevelIndex")));
    }

    [Fact]
    public void G8_PowerupsMoveABallLengthenTheAimUnlockPotsAndAreSpentAndSaved()
    {
        Play(11, "pwrp_1_amount", 2, "pwrp_2_amount", 1, "pwrp_3_amount", 1);
        Run("click PowerInfo");
        Assert.Equal("Show", Find<Animator>("Powerups").state);
        Run("press - 960 300", "release");
        Assert.Equal("Hide", Find<Animator>("Powerups").state);
        Assert.True(Find<Pot>("Pot3").type == 1);
        Run("click PowerUnlock", "click PowerShot", "wait 1");
        Assert.Equal((0, "0", 0, "0"), (Find<Pot>("Pot3").type, Text("UnlockCount"), Pref("pwrp_3_amount"), Text("PowerShotCount")));
        // PowerShot is checked by length alone: Line2 must be longer than 12 units.
        Assert.True((LineEnd("Line2") - Find<LineRenderer>("Line2").positions[0]).magnitude > 12);
        Run("click PowerMoveBall");
        Assert.Equal(("1", 1, "Hide"), (Text("MoveBallCount"), Pref("pwrp_1_amount"), Find<Animator>("PowerPanel").state));
        Assert.True(Obj("MoveCross", "Ball1").activeSelf);
        // Dragging the ball from screen y 453 to 1070 and holding it for 1.5 s is expected to
        // leave Ball1 at (1.2, 1.64).
        Run("press Ball1 1119 453", "move 1119 1070", "wait 1.5", "release");
        At("Ball1", 1.2f, 1.64f);
        Assert.Equal("Show", Find<Animator>("PowerPanel").state);
        Assert.False(PowerupManager.Instance.active_MoveBall);
        Shoot(0.1f);
        Run("click PowerMoveBall");
        Assert.Equal(("1", false), (Text("MoveBallCount"), PowerupManager.Instance.active_MoveBall));
    }

    [Fact]
    public void G9_PauseStopsAimingAndShooting_AboutAndInstructionsOpenAndClose()
    {
        Play(1);
        Run("click PauseButton");
        Assert.True(Shown("PauseWindow"));
        // While paused, neither the pull nor the tap may act: the tries stay at 4, the white stays
        // still and the cue stays at 180°.
        Run("press PowerSlider 99 453", "move 99 320", "release", "press - 629 672", "release");
        Assert.Equal((4, Vector3.zero), (GameManager.Instance.triesLeft, Find<Rigidbody>("WhiteBall").velocity));
        Near(180, Rotation);
        Run("click PauseClose", "press - 629 672", "release");
        Assert.False(Shown("PauseWindow"));
        Near(270, Rotation);
        foreach (string window in new[] { "About", "Instructions" })
        {
            Run("click " + window + "Button");
            Assert.True(Shown(window + "Window"));
            Run("click " + window + "Close");
            Assert.False(Shown(window + "Window"));
        }
    }

    [Fact]
    public void G10_OnboardingWindowsShowAndClosingAppliesTheirEffect()
    {
        // With no SeenOnboarding key, the white pot opens OnboardingWhite and the tries stay at 3;
        // closing the window takes them to 2 and saves the key.
        Play(10);
        Assert.True(Shown("OnboardingCross") && Shown("Onboarding", "ShowFade"));
        Run("click OnboardingClose");
        Assert.False(Shown("OnboardingCross") || Onboarding.running);
        Shoot(0.1f);
        Run("trigger WhiteBall Pot1");
        Assert.Equal((true, 3), (Shown("OnboardingWhite"), GameManager.Instance.triesLeft));
        Run("click OnboardingClose");
        Assert.Equal((false, 2, 1), (Shown("OnboardingWhite"), GameManager.Instance.triesLeft, Pref("SeenOnboarding_WHITE")));
        Run("wait 4");
        Shoot(0.1f);
        Run("trigger Ball1 Pot1", "wait 4");
        Assert.Equal(("MultiplierFlashLong0", true), (Find<Animation>("MultiplierText").playing, Shown("OnboardingMultiplier")));
        Run("click OnboardingClose");
        Assert.Equal(("MultiplierFlashLong1", 1), (Find<Animation>("MultiplierText").playing, Pref("SeenOnboarding_MULTIPLIER")));
    }

    [Fact]
    public void G11_EffectsPlayOnlyWithSoundOn_MusicFadesIn()
    {
        Start();
        Run("wait 2");
        // After two seconds the music source is expected to have faded in to a volume of 0.3.
        Near(0.3f, AudioManager.Instance.GetComponent<AudioSource>().volume, 0.01f);
        Run("click SettingsButton", "click SoundToggle", "send PrizeWindow Show");
        Assert.NotEqual("prize", AudioManager.Instance.source_sound.lastPlayed?.name);
        Run("send PrizeWindow Hide", "click SoundToggle", "send PrizeWindow Show");
        Assert.Equal("prize", AudioManager.Instance.source_sound.lastPlayed.name);
    }

    [Fact]
    public void G12_MenuHelpers_BallImpulseRaysRotateFadeHidden()
    {
        Start();
        Run("click MenuBall", "wait 1");
        Assert.True(Obj("MenuBall").transform.position.x > -5);
        // Expected near 30 + 30 / 60 × 2 = 31 degrees, within 0.6.
        Near(30 + 30 / 60f * 2, Obj("PrizeRays").transform.eulerAngles.z, 0.6f);
        Assert.Equal((0f, false), (Find<CanvasGroup>("ShopFade").alpha, Find<CanvasGroup>("ShopFade").interactable));
    }

    [Fact]
    public void G12_GameHelpers_CameraShadowRainbowFpsTriesStarsPotTypesAndHome()
    {
        Start("TutorialDone", 1, "ReachedLevel", 5, "LevelIndex", 5, "SeenOnboarding_WHITE", 1);
        // The height is set after Start, which restores 1080, so only the level opened next sees
        // 1920 × 1440.
        Screen.height = 1440;
        Run("click Card6", "wait 1");
        Assert.Equal(5.4375f, Camera.main.orthographicSize);
        At("TopShade", 0, 5.4375f);
        // The shadow should be a root object 0.04 units from the white, pushed away from the
        // table's centre.
        Vector3 white = Obj("WhiteBall").transform.position, shadow = white + (white - Obj("Table").transform.position).normalized * 0.04f;
        Assert.Contains(Engine.objects, g => g.name == "Shadow" && g.transform.parent == null && (g.transform.position - shadow).magnitude < 0.001f);
        Assert.True(Find<MeshRenderer>("Ball16").material.GetTextureOffset("_MainTex").y > 0.9f);
        Assert.Matches(@"^\d+ FPS$", Text("FPS"));
        // The stars are expected at x 550/3 ≈ 183.3, 1100/3 ≈ 366.7 and 540.
        Near(550 / 3f, ((RectTransform)Obj("ProgressStar1").transform).anchoredPosition.x);
        Near(new Vector2(1100 / 3f, 41), ((RectTransform)Obj("ProgressStar2").transform).anchoredPosition);
        Near(540, ((RectTransform)Obj("ProgressStar3").transform).anchoredPosition.x);
        Run("trigger WhiteBall Pot1", "wait 1.5");
        Assert.Equal("TriesFlash", Find<Animation>("TriesText").playing);
        Near(2 * 53.4f, ((RectTransform)Obj("TriesText").transform).anchoredPosition.y, 0.1f);
        Run("send Level6 IncrementPotType 0");
        Assert.True(Find<SpriteRenderer>("Pot1Wrong").enabled);
        // One send marks Pot1 wrong; eight sends in all should bring its type back to 0.
        for (int i = 0; i < 7; i++) Run("send Level6 IncrementPotType 0");
        Assert.Equal(0, Find<Pot>("Pot1").type);
        Run("click PauseButton", "click ResetButton", "wait 0.1");
        Assert.Equal(0, Scene);
    }
}
