/*
 * Drives the menu scene through scripted input and checks the results one job at a time: level
 * cards, card tapping, the star bar, the cue shop, the roadmap, the lucky wheel, settings and
 * level saving. Each test seeds player prefs through Start, acts through Run commands, then reads
 * back UI objects, singletons and prefs. Later steps in a test depend on state that earlier steps
 * leave in prefs, in the scene or in the singletons.
 */
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// Scene 0, the menu: one test per job M1-M8.
public class MenuTests : GameTest
{
    [Fact]
    public void M1_CardsShowLevelStarsAndLocks_HoldingSelectsTheCentredCard()
    {
        // With ReachedLevel 2, cards 1 to 3 are open and card 4 is locked. LevelScore0 of 2 gives
        // card 1 two full stars and one empty star.
        Start("ReachedLevel", 2, "LevelScore0", 2);
        Assert.Equal(("1", "Easy", "Medium", "Hard"), (Text("Stage"), Text("Difficulty"), Text("Difficulty", "Card20"), Text("Difficulty", "Card40")));
        Assert.Equal(new[] { "star_full", "star_full", "star_empty" }, new[] { "Star1", "Star2", "Star3" }.Select(s => Obj(s, "Card1").GetComponent<Image>().sprite.name));
        Assert.Equal(new[] { false, false, false, true }, Enumerable.Range(1, 4).Select(i => Obj("Lock", "Card" + i).activeSelf));
        // Card 3 plays the unlock animation once and sets PlayedNewLevelAnimation, so the reload
        // at the end of the test must not play it again.
        Assert.Equal("CardUnlock", Find<Animation>("Card3").playing);
        Assert.Equal(1, Pref("PlayedNewLevelAnimation"));

        // Dragging 300 px left from the centre moves the strip one card along, so index 1 is
        // selected and a click sound plays before release. After release the strip settles at x =
        // -400.
        Run("press CardStrip 960 540", "move 660 540", "wait 0.1");
        Assert.Equal(1, Menu.Instance.SelectedCardIndex);
        Assert.Equal("card_click", AudioManager.Instance.source_sound.lastPlayed.name);
        Run("release", "wait 2");
        Near(-400, Menu.Instance.scrollContent.anchoredPosition.x, 1);

        SceneManager.LoadScene(0);
        Run("wait 0.1");
        Assert.Null(Find<Animation>("Card3").playing);
    }

    [Fact]
    public void M2_TappingTheSelectedStillCardStartsIt_LockedOrUnplayedIsRefused()
    {
        Start("ReachedLevel", 2, "LevelIndex", 3);
        // A tap on the locked card 4 must leave the menu open. The first tap on card 3 only
        // selects it, and the wait lets the strip come to rest.
        Run("click Card4");
        Assert.Equal(0, Scene);
        Run("click Card3", "wait 2");
        // While the unlock animation is still marked unplayed, a tap on the selected, still card
        // is refused.
        PlayerPrefs.SetInt("PlayedNewLevelAnimation", 0);
        Run("click Card3");
        Assert.Equal(0, Scene);
        PlayerPrefs.SetInt("PlayedNewLevelAnimation", 1);
        AudioSource music = AudioManager.Instance.GetComponent<AudioSource>();
        float volume = music.volume;
        // The accepted tap lowers the music volume and loads scene 1. LevelIndex, seeded as 3, is
        // overwritten with the tapped card's zero-based index, 2.
        Run("click Card3");
        Assert.True(music.volume < volume);
        Assert.Equal((1, 2), (Scene, Pref("LevelIndex")));
    }

    [Fact]
    public void M3_StarBarAnimatesFromLastSeenAndPassingACuePriceMarksNewCue()
    {
        // The bar opens at the last seen score, 4, under the border 6. It then animates up to 8,
        // whose next border is 15.
        Start("Stars", 8, "LastSeenScore", 4, "ReviewedNewCueInShop", 1);
        Assert.Equal(("4", "6"), (Text("StarBarDropText"), Text("StarBarStarText")));
        Assert.False(Obj("ShopExclamation").activeSelf);
        Run("wait 1.2");
        Assert.Equal(("8", "15"), (Text("StarBarDropText"), Text("StarBarStarText")));
        // Passing the price 6 unlocks cue 1 and shows the shop mark again, even though
        // ReviewedNewCueInShop was seeded. Cue 2 stays locked, and LastSeenScore catches up to 8.
        Assert.Equal((1, 0, 8), (Pref("CueUnlocked_1"), Pref("CueUnlocked_2"), Pref("LastSeenScore")));
        Assert.True(Obj("ShopExclamation").activeSelf);
        Run("wait 3");
        Assert.Equal("Blink", Find<Animation>("StarBarFill").playing);
        // Between borders 6 and 15, a score of 8 lies 2 of 9 steps along, so the fill sits at 2/9
        // of 626.
        Near(626 * 2 / 9f, ((RectTransform)Obj("StarBarFill").transform).anchoredPosition.x, 1);
    }

    [Fact]
    public void M4_ShopClearsMarkSavesChoiceAndDressesTheCueInGame()
    {
        Start("Stars", 60, "LastSeenScore", 60, "TutorialDone", 1);
        // With 60 stars, opening the shop must clear the new-cue mark.
        Assert.True(Obj("ShopExclamation").activeSelf);
        Run("click ShopButton");
        Assert.True(Shown("ShopWindow"));
        Assert.False(Obj("ShopExclamation").activeSelf);
        Assert.Equal(("Gold", "Master"), (Text("Name", "CueRow5"), Text("Name", "CueRow8")));
        Assert.Equal((6, 4), (Stat("CueRow5", "Force"), Stat("CueRow5", "Aim")));
        // Choosing row 2 selects cue index 1 and marks the first two cues bought in CuesBought.
        Run("click CueRow2", "click ShopClose");
        Assert.Equal(1, Pref("SelectedCue"));
        Assert.Equal("11000000", PlayerPrefs.GetString("CuesBought"));
        Assert.False(Shown("ShopWindow"));

        Run("click Card1", "wait 1");
        Assert.Equal("cue_oak", Sprite("Cue"));
        Run("click ShopButton");
        // Opening the shop during play hides the power panel. Closing it after a new choice shows
        // the panel again.
        Assert.Equal("Hide", Find<Animator>("PowerPanel").state);
        Run("click CueRow5", "click ShopClose");
        // Row 5 is cue index 4. It swaps both cue sprites, turns on the second particle set
        // instead of the first, and sets the controller's aim to 1.8.
        Assert.Equal((4, "cue_gold", "cue_gold"), (Pref("SelectedCue"), Sprite("Cue"), Sprite("PowerCue")));
        Assert.Equal((false, true), (Obj("CueParticles1").activeSelf, Obj("CueParticles2").activeSelf));
        Near(1.8f, CueController.Instance.aim);
        Assert.Equal("Show", Find<Animator>("PowerPanel").state);
    }

    /// <summary>
    /// Scores a stat as the number of bars drawn in statColor0. Force 6 on the gold row therefore
    /// means six bars in that colour.
    /// </summary>
    static int Stat(string row, string bar) => Obj(bar, row).GetComponent<ShopStat>().bars.Count(b => b.color.Equals(CueShop.Instance.statColor0));

    [Fact]
    public void M5_RoadmapLightsReachedCuesFillsTheBarAndHidesTheHand()
    {
        Start("Stars", 20, "LastSeenScore", 20, "ReachedLevel", 2);
        // The roadmap hand shows until the roadmap is opened once, which records ClickedRoadmap.
        Assert.True(Obj("RoadmapHand").activeSelf);
        Run("click RoadmapButton");
        Assert.True(Shown("RoadmapWindow"));
        Assert.Equal((false, 1), (Obj("RoadmapHand").activeSelf, Pref("ClickedRoadmap")));
        // With 20 stars, the first three roadmap cues are lit and the fourth is not. Bar stars
        // follow the same split.
        Assert.Equal(new[] { true, true, true, false }, Enumerable.Range(1, 4).Select(i => Obj("Highlight", "RoadmapCue" + i).activeSelf));
        Assert.Equal(new[] { "barstar_reached", "barstar_reached", "barstar_reached", "barstar_unreached" }, Enumerable.Range(1, 4).Select(i => Sprite("BarStar" + i)));
        Assert.Equal(("6", "20"), (Text("Price", "BarStar2"), Text("RoadmapStarsText")));
        Near(2000, ((RectTransform)Obj("RoadmapBar").transform).sizeDelta.x);
    }

    [Fact]
    public void M6_WheelSpinsAwardsTheItemAtThePointerThenCountsDown()
    {
        LuckyWheelItem won = null;
        // A wrong pick would fall on the first item, where the search starts: spin afresh (up to 3 times) until another wins.
        for (int spin = 0; spin < 3 && (won == null || won.name == "WheelItem1"); spin++)
        {
            Start();
            Assert.True(Obj("WheelExclamation").activeSelf);
            Run("click WheelButton", "click SpinButton", "wait 1", "click WheelClose");
            Assert.True(Shown("LuckyWheel"));
            Run("wait 11");
            Vector3 pointer = Obj("WheelPointer").transform.position;
            // The winner is the item whose mark lies nearest the pointer after the wheel has
            // stopped, and it must be the item playing the suck animation.
            won = Enumerable.Range(1, 6).Select(i => Find<LuckyWheelItem>("WheelItem" + i)).OrderBy(i => Vector2.Distance(pointer, i.mark.position)).First();
            Assert.Equal("LuckyWheelSuckItem", won.GetComponent<Animation>().playing);
        }
        // The prize adds the item's amount to the default stock. The pref key uses powerupType +
        // 1, while the prize sprite list is indexed from 0.
        Assert.Equal(PowerupManager.DEFAULT_AMOUNT + won.amount, Pref("pwrp_" + (won.powerupType + 1) + "_amount"));
        Assert.True(Shown("PrizeWindow"));
        Assert.Equal(new[] { "prize_moveball", "prize_powershot", "prize_unlockholes" }[won.powerupType], Sprite("PrizeImage"));
        // A spin starts the twelve-hour countdown, so right after a spin the button reads 11:59
        // and the mark is gone.
        Assert.Matches(@"^11:59:\d\d$", Text("SpinButtonText"));
        Assert.False(Obj("WheelExclamation").activeSelf);
        // A second spin during the countdown must not start the wheel.
        Run("click PrizeOK", "click SpinButton");
        Assert.False(LuckyWheel.Instance.spinning);
        Run("click WheelClose");
        Assert.False(Shown("LuckyWheel"));
    }

    [Fact]
    public void M7_SettingsToggleSoundMusicLanguageAndQuit()
    {
        Start("TutorialDone", 1);
        // Quit during a level returns to the menu instead of quitting. The two toggles clear their
        // prefs, switch their sprites and mute the music source.
        Run("click Card1", "wait 1", "click SettingsButton", "click SoundToggle", "click MusicToggle", "click QuitButton", "wait 0.1");
        Assert.Equal((0, 0, 0), (Scene, Pref("SoundEnabled", 1), Pref("MusicEnabled", 1)));
        Assert.Equal(("sound_off", "music_off"), (Sprite("SoundToggle"), Sprite("MusicToggle")));
        Assert.True(AudioManager.Instance.GetComponent<AudioSource>().mute);
        Run("click SettingsButton", "click LangRight");
        // LangRight from English moves to index 1, German, which relabels the cards and the spin
        // button.
        Assert.Equal((1, "flag_german"), (Pref("LanguageIndex"), Sprite("Flag")));
        Assert.Equal(("Leicht", "Gratis drehen"), (Text("Difficulty"), Text("SpinButtonText")));
        Assert.False(Engine.quitRequested);
        // Quit in the menu is the one that requests the application quit.
        Run("click QuitButton");
        Assert.True(Engine.quitRequested);
    }

    [Fact]
    public void M8_SaveLevelsWritesEveryLevelsDifficultyInOrder()
    {
        // SaveLevels writes to a relative Assets/Resources path. The test therefore runs in a
        // fresh temporary directory, which the finally block leaves and deletes even if an
        // assertion fails.
        string back = Directory.GetCurrentDirectory(), dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        Directory.CreateDirectory(Path.Combine(dir, "Assets", "Resources"));
        Directory.SetCurrentDirectory(dir);
        try
        {
            Start();
            Run("click Card1", "send LevelEditorData SaveLevels");
            JArray levels = JArray.Parse(File.ReadAllText("Assets/Resources/levels.json"));
            // Levels 1 to 50 must appear in order, each with the difficulty Scenes.Difficulty
            // gives for its number.
            Assert.Equal(Enumerable.Range(1, 50).Select(n => (int)Scenes.Difficulty(n)), levels.Select(l => (int)l["difficulty"]));
        }
        finally
        {
            Directory.SetCurrentDirectory(back);
            Directory.Delete(dir, true);
        }
    }
}
