/*
 * Checks the game rules the menu jobs depend on, each at its boundary values: star rating, the
 * multiplier, which pots accept which balls, losing and retrying, the wheel cooldown, star
 * borders, shop visibility and language wrap. Each test seeds prefs and a level through Play or
 * Start, then drives shots and triggers through Run. Play takes a 1-based level number, while the
 * per-level prefs it checks, such as LevelScore, use a 0-based index.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The rules the jobs rest on, at their edges.
public class RuleTests : GameTest
{
    // With tries left, each adds 100 to the score that is rated (G7: 100 + 4 x 100 gives 3 stars); on the last try only
    // the score counts, as on the bar during play.
    [Fact]
    public void StarCount_WinOnTheLastTryRatesTheScoreAlone()
    {
        Play(3, "SeenOnboarding_MULTIPLIER", 1);
        Shoot();
        Shoot();
        // The weak third shot uses the last try, so the pot that follows is rated on its score of
        // 100 alone. That gives two stars, both on the bar and, after the wait, in the saved prefs
        // and the result animators.
        Shoot(0.1f);
        Run("trigger Ball1 Pot1");
        Assert.Equal(new[] { "star_full", "star_full", "star_empty" }, new[] { 1, 2, 3 }.Select(i => Sprite("ProgressStar" + i)));
        Run("wait 4");
        Assert.Equal((0, 2, 2), (GameManager.Instance.triesLeft, Pref("LevelScore2"), Pref("Stars")));
        Assert.Equal(new[] { "SetState1", "SetState1", "SetState0" }, new[] { 1, 2, 3 }.Select(i => Find<Animator>("ResultStar" + i).state));
    }

    [Fact]
    public void Multiplier_StepsPerPottingTurnUpToFour_NoPotOrWhitePotResets()
    {
        Play(41, "SeenOnboarding_MULTIPLIER", 1, "SeenOnboarding_WHITE", 1);
        string[][] turns = { new[] { "Ball1" }, new[] { "Ball2" }, new[] { "Ball3" }, new string[0], new[] { "Ball4", "WhiteBall" } };
        // Each turn shoots, pots the listed balls, waits for the turn to end, and records the
        // multiplier with the score. Traced: 1x adds 100 (2x, 100), 2x adds 200 (4x, 300), 4x adds
        // 400 and stays capped (4x, 700), a turn with no pot resets it (1x, 700), and at 1x Ball4
        // adds 100 while the white ball resets it again (1x, 800).
        string[] seen = turns.Select(pots =>
        {
            Shoot(0.1f);
            Run(pots.Select(b => "trigger " + b + " Pot1").Append("wait 4").ToArray());
            return Text("MultiplierText") + " " + GameProgressBar.Instance.score;
        }).ToArray();
        Assert.Equal(new[] { "2x 100", "4x 300", "4x 700", "1x 700", "1x 800" }, seen);
    }

    [Fact]
    public void Pots_ColouredTakesItsBallOnly_OpenTakesAny_RainbowAnywhere_EarlyEightLoses()
    {
        Play(42);
        Shoot(0.1f);
        // Knocking Ball2 over to the right places it near Pot1, which belongs to Ball1.
        Run("collide Ball2 WhiteBall", "wait 0.2");
        Assert.True(Obj("Ball2").transform.position.x > 1.6f);
        Run("trigger Ball2 Pot1");
        // A refused ball stays in play with its velocity cleared and is then moved to another
        // spot.
        Assert.Equal((false, true, Vector3.zero), (Find<Ball>("Ball2").poted, Find<Ball>("Ball2").ballActive, Find<Rigidbody>("Ball2").velocity));
        At("Ball2", 1.47f, -0.815f);
        // Ball1 goes into its own pot, Ball16 into a pot that is not its own, and Ball3 into the
        // open pot. Each counts for 100.
        Run("trigger Ball1 Pot1", "trigger Ball16 Pot1", "trigger Ball3 Pot2");
        Assert.True(new[] { "Ball1", "Ball16", "Ball3" }.All(b => Find<Ball>(b).poted));
        Assert.Equal(300, GameProgressBar.Instance.score);
        Assert.False(Shown("ResultWindow"));
        // The eight ball potted while other balls remain ends the level as a loss.
        Run("trigger Ball8 Pot2");
        Assert.True(Shown("ResultWindow"));
        Assert.Equal((true, "You potted the black ball too early!"), (Obj("ResultLose").activeSelf, Text("ResultMessage2")));
    }

    [Fact]
    public void Loss_NoTriesLeftFailsDespiteScore_RetryReloads_UnforcedLossWithAStarPasses()
    {
        Play(9, "SeenOnboarding_MULTIPLIER", 1);
        Shoot();
        Shoot();
        Shoot(0.1f);
        // A pot on the last try scores 100, but with no tries left the level still fails. It saves
        // no score, and ReachedLevel stays at 8.
        Run("trigger Ball1 Pot1", "wait 4");
        Assert.True(Shown("ResultWindow") && Obj("ResultLose").activeSelf);
        Assert.Equal(("Retry", false), (Text("ResultOKText"), Obj("ResultMessage2").activeSelf));
        Assert.Equal((0, 8), (Pref("LevelScore8"), Pref("ReachedLevel")));
        // Retry reloads level 9, resetting tries to 3, the score, pot flags and the multiplier,
        // and keeping LevelIndex at 8.
        Run("click ResultOK", "wait 2");
        Assert.Equal((false, 3, 0, false, 8, "1x"), (Shown("ResultWindow"), GameManager.Instance.triesLeft, GameProgressBar.Instance.score, Find<Ball>("Ball1").poted, Pref("LevelIndex"), Text("MultiplierText")));
        // A loss sent without using up the tries passes, because a star is earned. It saves 3
        // stars for the level and advances ReachedLevel to 9.
        Run("trigger Ball1 Pot1", "send GameManager OnLost", "wait 0.1");
        Assert.Equal(("Congratulations!", 100, 3, 9), (Text("ResultMessage"), GameProgressBar.Instance.score, Pref("LevelScore8"), Pref("ReachedLevel")));
    }

    [Fact]
    public void Wheel_SpinAvailableOnlyTwelveHoursAfterTheLastSpin()
    {
        // Half an hour before the twelve-hour mark, the wheel is closed and its countdown shows
        // 00:29. One minute past the mark, the spin is free.
        foreach (int minutes in new[] { 11 * 60 + 30, 12 * 60 + 1 })
        {
            DateTime last = DateTime.Now.AddMinutes(-minutes);
            Start("lastSpin.Year", last.Year, "lastSpin.Month", last.Month, "lastSpin.Day", last.Day, "lastSpin.Hour", last.Hour, "lastSpin.Minute", last.Minute, "lastSpin.Second", last.Second);
            bool open = minutes > 12 * 60;
            Assert.Equal((open, open), (Obj("WheelExclamation").activeSelf, Find<Button>("SpinButton").interactable));
            Assert.StartsWith(open ? "Free spin" : "00:29:", Text("SpinButtonText"));
        }
    }

    [Fact]
    public void PlayerData_BordersAreTheCuePricesAroundStars_NewCueFiresOncePerCrossing()
    {
        Start("Stars", 6, "LastSeenScore", 6);
        PlayerData data = PlayerData.Instance;
        int reached = 0;
        data.ReachedNewCueHandler += () => reached++;
        // Each row gives stars, the expected left and right borders, and the running event count.
        // Moving within 6 to 14 keeps the borders (6, 15). Reaching 15 moves them to (15, 30) and
        // fires once. Jumping to 200 passes several prices but fires once more, and past the top
        // price 141 both borders are 141.
        foreach ((int stars, int left, int right, int events) in new[] { (6, 6, 15, 0), (14, 6, 15, 0), (15, 15, 30, 1), (200, 141, 141, 2) })
        {
            data.Stars = stars;
            Assert.Equal((left, right, events), (data.leftScoreBorder, data.rightScoreBorder, reached));
        }
        Assert.Equal("141", Text("StarBarStarText"));
    }

    [Fact]
    public void Shop_ShowsOnlyRowsTheStarsReach()
    {
        // Fifteen stars reach the first three cue prices only.
        Start("Stars", 15, "LastSeenScore", 15);
        Run("click ShopButton", "click CueRow4");
        // Rows out of reach are hidden and not interactable, so clicking row 4 leaves the selected
        // cue at 0.
        Assert.Equal(new[] { 1f, 1, 1, 0, 0, 0, 0 }, Enumerable.Range(1, 7).Select(i => Find<CanvasGroup>("CueRow" + i).alpha));
        Assert.Equal((true, false), (Find<CanvasGroup>("CueRow3").interactable, Find<CanvasGroup>("CueRow4").interactable));
        Assert.Equal(0, Pref("SelectedCue"));
    }

    [Fact]
    public void Language_ArrowsWrapAroundBothEnds()
    {
        Start();
        // LangLeft from index 0 wraps to index 1, German.
        Run("click SettingsButton", "click LangLeft");
        Assert.Equal((1, "Leicht"), (Pref("LanguageIndex"), Text("Difficulty")));
        // The next start opens in the saved language.
        Engine.Reset();
        GameHost.Setup();
        Assert.Equal("Leicht", Text("Difficulty"));
        // LangRight from index 1 wraps back to index 0, English, and switches the flag.
        Run("click SettingsButton", "click LangRight");
        Assert.Equal((0, "Easy", "flag_english"), (Pref("LanguageIndex"), Text("Difficulty"), Sprite("Flag")));
    }
}
