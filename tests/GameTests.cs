/*
 * Drives the game by sending text commands ("press", "key", "wait", "tap", "ad") through
 * Player.Run, then checks the scene objects, PlayerPrefs, Time.timeScale and console output that
 * result. The helpers build on one another: Run sends lines in order, Get, Text and Active look
 * objects up by name through Player.Find, and SafeRound, Grab and EndRound build whole rounds on
 * top of those. PlayerPrefs, Console.Out and Time.timeScale are static and shared, so the assembly
 * attribute below runs tests one at a time to keep them from mixing.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the player's scenes afresh, with prefs in memory, and drives them by name.
/// </summary>
public class GameTests
{
    /// <summary>
    /// Holds everything written to the console after the constructor redirects it. Tests count
    /// lines starting with "sound:" or "ad:" to see which clips played and which ads ran.
    /// </summary>
    readonly StringWriter output = new StringWriter();

    public GameTests()
    {
        // Clears keys such as Cash, Ads and Playtime left by an earlier test. A test that needs a
        // pref sets it after this and before Player.Start, so the scenes read it on launch.
        PlayerPrefs.DeleteAll();
        // xUnit builds a new instance for each test, so each test writes into its own empty
        // writer.
        System.Console.SetOut(output);
    }

    /// <summary>
    /// Lines go to Player.Run strictly in the order given, so each line sees the effects of the
    /// ones before it. For example, "ad Finished" comes before the press that shows the rewarded
    /// ad.
    /// </summary>
    static void Run(params string[] lines)
    {
        foreach (string line in lines)
        {
            Player.Run(line);
        }
    }

    /// <summary>
    /// Names may be paths such as "stickEntry/BuyButton"; they are passed to Player.Find unchanged.
    /// </summary>
    static T Get<T>(string name)
    {
        return Player.Find(name).GetComponent<T>();
    }

    static string Text(string name)
    {
        return Get<Text>(name).text;
    }

    static bool Active(string name)
    {
        return Player.Find(name).activeInHierarchy;
    }

    // A round the hammer can't end: the hand's collider is off.
    static void SafeRound()
    {
        Run("press Play");
        // With the hand's collider off, the hammer cannot end the round, so grabs can pile up.
        // EndRound turns it back on.
        Get<BoxCollider2D>("handRoot").enabled = false;
    }

    /// <summary>
    /// Each grab presses Space and then waits 1 s, so n grabs move the game clock forward by n
    /// seconds.
    /// </summary>
    static void Grab(int times)
    {
        for (int i = 0; i < times; i++)
        {
            Run("key Space", "wait 1");
        }
    }

    // Goes for the note until the hammer hits, then waits for the game-over panel.
    static void EndRound()
    {
        Get<BoxCollider2D>("handRoot").enabled = true;
        // Stops as soon as the smash sprite shows, which marks the hit. The cap of 100 grabs ends
        // the loop even if the hammer never lands.
        for (int i = 0; i < 100 && !Get<SpriteRenderer>("smash").enabled; i++)
        {
            Grab(1);
        }
        // The four seconds give the game-over panel time to appear after the hit.
        Run("wait 4");
    }

    static void StartWithCash(int cash)
    {
        // Cash is set before the scenes start, so the menu and store read it on launch.
        PlayerPrefs.SetInt("Cash", cash);
        Player.Start(false, false);
    }

    [Theory]
    [InlineData(true, false, true)]
    [InlineData(true, true, false)]
    [InlineData(false, false, false)]
    public void PreloaderKeepsScreenAwakeLoadsMenuAndWipesPrefsOnlyOnDesktopWithFlag(bool deletePref, bool handheld, bool wiped)
    {
        // Cash is set to 7 first, so a wipe shows as "$0". Per the three cases, a wipe happens
        // only when deletePref is true and handheld is false.
        PlayerPrefs.SetInt("Cash", 7);
        Player.Start(deletePref, handheld);
        Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
        Assert.True(Active("mainMenuGUI"));
        Assert.Equal(wiped ? "$0" : "$7", Text("menuScore"));
    }

    [Fact]
    public void AudioManagerPlaysMusicSharesOneEffectSourceAndSurvivesMenuReload()
    {
        Player.Start(false, false);
        AudioManager first = AudioManager.instance;
        Assert.Equal("backgroundMusic", first.bakcgroundAudioSource.clip.name);
        Assert.True(first.bakcgroundAudioSource.isPlaying);
        // Enters the game, pauses with Escape and quits back to the menu, so the menu scene loads
        // a second time. The asserts check that one AudioManager survives and that the music
        // started once.
        Run("press Play", "key Escape", "press QuitMenu");
        Assert.Same(first, AudioManager.instance);
        Assert.Single(Engine.objects, o => o.GetComponent<AudioManager>() != null);
        Assert.Equal(1, output.ToString().Split('\n').Count(l => l.StartsWith("sound: backgroundMusic")));
        // Effects share one source, whose clip is the last one played, here the click of QuitMenu.
        Assert.Equal("buttonClick", first.soundSource.clip.name);
    }

    [Fact]
    public void MusicOffAtLaunchWaitsUntilTurnedOn()
    {
        // Music is off before launch, so the manager must not start the music until the button
        // turns it on.
        PlayerPrefs.SetInt("Music", 0);
        Player.Start(false, false);
        Assert.False(AudioManager.instance.bakcgroundAudioSource.isPlaying);
        Assert.Equal("Off", Get<Button>("musicButton").image.sprite.name);
        Run("press Setting", "press musicButton");
        Assert.True(AudioManager.instance.bakcgroundAudioSource.isPlaying);
        Assert.Equal("On", Get<Button>("musicButton").image.sprite.name);
    }

    [Fact]
    public void FirstRunOwnsAndEquipsTheStickAndShowsCash()
    {
        StartWithCash(12);
        Assert.Equal("$12", Text("menuScore"));
        Assert.Equal("$12", Text("storeScore"));
        Assert.Equal(1, PlayerPrefs.GetInt("Unlock1"));
        Assert.Equal(1, PlayerPrefs.GetInt("CurrentWep"));
        // Range(2, 8) covers Unlock2 to Unlock9. The default of -1 tells a stored 0 from a missing
        // key, so each of these must exist and be 0.
        Assert.All(Enumerable.Range(2, 8), i => Assert.Equal(0, PlayerPrefs.GetInt("Unlock" + i, -1)));
    }

    [Fact]
    public void SettingsToggleSoundAndMusic()
    {
        Player.Start(false, false);
        Run("press Setting");
        Assert.True(Active("settingPanel"));
        Assert.False(Active("mainMenuGUI"));
        // Each press flips its pref from 1 to 0; the second pair of presses below flips them back
        // to 1.
        Run("press soundButton", "press musicButton");
        Assert.Equal(0, PlayerPrefs.GetInt("SFX"));
        Assert.Equal(0, PlayerPrefs.GetInt("Music"));
        Assert.Equal("Off", Get<Button>("soundButton").image.sprite.name);
        Assert.Equal("Off", Get<Button>("musicButton").image.sprite.name);
        Assert.Equal(0, AudioManager.instance.soundSource.volume);
        Assert.Equal(0, AudioManager.instance.bakcgroundAudioSource.volume);
        Run("press soundButton", "press musicButton", "press BackSetting");
        Assert.Equal(1, PlayerPrefs.GetInt("SFX"));
        Assert.Equal(1, PlayerPrefs.GetInt("Music"));
        Assert.Equal("On", Get<Button>("soundButton").image.sprite.name);
        Assert.Equal(1, AudioManager.instance.bakcgroundAudioSource.volume);
        Assert.True(Active("mainMenuGUI"));
    }

    [Fact]
    public void PlayLoadsTheGameAndExitQuits()
    {
        bool quit = false;
        // The handler is added before Exit is pressed, so it sees the quit. After that the host
        // still accepts "press Play".
        Application.quitting += () => quit = true;
        Player.Start(false, false);
        Run("press Exit");
        Assert.True(quit);
        Run("press Play");
        Assert.NotNull(Player.Find("MoneyOrDeath"));
        Assert.Null(Player.Find("MainMenu"));
    }

    [Fact]
    public void StorePagesOpenAndCloseAndEntriesShowWhatCashAllows()
    {
        // With $25, the spear at $25 can be bought exactly, and the short sword's Buy button stays
        // disabled.
        StartWithCash(25);
        Run("press OpenStore");
        Assert.True(Active("storeGUI"));
        Assert.Equal("[Owned]", Text("stickEntry/CostTitle"));
        Assert.False(Get<Button>("stickEntry/UseButton").interactable);
        Assert.False(Active("stickEntry/BuyButton"));
        Assert.Equal("$25", Text("spearEntry/CostTitle"));
        Assert.True(Get<Button>("spearEntry/BuyButton").interactable);
        Assert.False(Get<Button>("sSwordEntry/BuyButton").interactable);
        Assert.False(Active("spearEntry/UseButton"));
        Run("press OpenIAPStore");
        Assert.True(Active("IAPGUI"));
        Assert.False(Active("storeGUI"));
        Run("press CloseIAPStore", "press CloseStore");
        Assert.False(Active("IAPGUI"));
        Assert.True(Active("mainMenuGUI"));
    }

    [Fact]
    public void BuyingTakesThePriceOwnsEquipsAndRefreshesAndUseMovesTheWeapon()
    {
        StartWithCash(60);
        Run("press OpenStore", "press sSwordEntry/BuyButton");
        // $60 minus the short sword's price leaves $10, so its price is $50. The $25 spear is then
        // out of reach.
        Assert.Equal(10, PlayerPrefs.GetInt("Cash"));
        Assert.Equal("$10", Text("storeScore"));
        Assert.Equal(1, PlayerPrefs.GetInt("Unlock4"));
        Assert.Equal(4, PlayerPrefs.GetInt("CurrentWep"));
        Assert.Equal("[Owned]", Text("sSwordEntry/CostTitle"));
        Assert.False(Get<Button>("sSwordEntry/UseButton").interactable);
        Assert.True(Get<Button>("stickEntry/UseButton").interactable);
        Assert.False(Get<Button>("spearEntry/BuyButton").interactable);
        Run("press stickEntry/UseButton");
        Assert.Equal(1, PlayerPrefs.GetInt("CurrentWep"));
        Assert.True(Get<Button>("sSwordEntry/UseButton").interactable);

        // A fresh launch reads ownership and the chosen weapon back from prefs.
        Player.Start(false, false);
        Assert.Equal("[Owned]", Text("sSwordEntry/CostTitle"));
        Assert.Equal(1, PlayerPrefs.GetInt("CurrentWep"));
    }

    [Theory]
    [InlineData(0, false)]
    [InlineData(1, true)]
    public void NoAdsButtonIsHiddenWhileAdsPrefIsZero(int ads, bool shown)
    {
        PlayerPrefs.SetInt("Ads", ads);
        Player.Start(false, false);
        // With Ads at 0, noAdsButton is hidden and its press makes no click. That leaves 2 clicks
        // (OpenStore, OpenIAPStore) instead of 3.
        Run("press OpenStore", "press OpenIAPStore", "press noAdsButton");
        Assert.Equal(shown, Active("noAdsButton"));
        Assert.Equal(shown ? 3 : 2, output.ToString().Split('\n').Count(l => l.StartsWith("sound: buttonClick")));
    }

    [Fact]
    public void HelpPanelShowsForThreeSeconds()
    {
        Player.Start(false, false);
        SafeRound();
        Assert.True(Active("helpPanel"));
        // The two waits fall on either side of three seconds: shown at 2.9 s and gone at 3.1 s.
        Run("wait 2.9");
        Assert.True(Active("helpPanel"));
        Run("wait 0.2");
        Assert.False(Active("helpPanel"));
    }

    [Fact]
    public void GrabsPayTheLevelAndStackNotes()
    {
        Player.Start(false, false);
        SafeRound();
        Grab(2);
        // The tap counts as a third grab on desktop, and each grab leaves one emptyNote clone, 3
        // in all. The tap at y 1441 below gives nothing, so the limit is at 1440.
        Run("tap 500 1440", "wait 1");
        Assert.Equal("$ 6", Text("scoreText"));
        Assert.Equal("+ $4", Text("levelText"));
        Assert.Equal(3, Engine.objects.Count(o => o.name == "emptyNote(Clone)"));
        Assert.Contains("sound: crinkle", output.ToString());
        Run("tap 500 1441", "wait 1");
        Assert.Equal("$ 6", Text("scoreText"));
    }

    [Theory]
    [InlineData(1000, "$ 1")]
    [InlineData(1500, "$ 0")]
    public void TouchGrabsOnlyBelowThreeQuarters(int y, string score)
    {
        Player.Start(false, true);
        SafeRound();
        // On a handheld, a tap at y 1000 grabs and one at 1500 does not.
        Run("tap 500 " + y, "wait 1");
        Assert.Equal(score, Text("scoreText"));
    }

    [Fact]
    public void HammerSwingsAndAHitEndsTheRound()
    {
        Player.Start(false, false);
        SafeRound();
        // 1.2 s is enough for the hammer to start a swing, which plays "swoosh".
        Run("wait 1.2");
        Assert.Contains("sound: swoosh", output.ToString());
        Grab(1);
        EndRound();
        Assert.Contains("sound: deadSound", output.ToString());
        Assert.True(Player.Find("smash").transform.localScale.x > 1.4f);
        Assert.True(Active("gameOverPanel"));
        Assert.Equal("$ " + Get<GameManager>("GameManager").score, Text("gameOverScore"));
    }

    [Theory]
    [InlineData("key Escape")]
    [InlineData("press Pause")]
    public void PauseFreezesAndBlocksGrabsUntilResumed(string pause)
    {
        Player.Start(false, false);
        SafeRound();
        // Both inputs should pause. The hand must stay still and the score must stay at $0 while
        // the panel is open.
        Run(pause);
        Vector3 hand = Player.Find("handRoot").transform.position;
        Grab(1);
        Assert.True(Active("pausePanel"));
        Assert.Equal(hand, Player.Find("handRoot").transform.position);
        Assert.Equal("$ 0", Text("scoreText"));
        // The wait after Resume checks that grabs made during the pause were not counted late.
        Run("press Resume", "wait 1");
        Assert.False(Active("pausePanel"));
        Assert.Equal("$ 0", Text("scoreText"));
        Grab(1);
        Assert.Equal("$ 1", Text("scoreText"));
    }

    [Theory]
    [InlineData("Restart", true, 2)]
    [InlineData("Menu", true, 1)]
    [InlineData("QuitRestart", false, 2)]
    [InlineData("QuitMenu", false, 1)]
    public void OnlyRestartAndMenuBankTheScore(string button, bool banked, int scene)
    {
        StartWithCash(5);
        SafeRound();
        Grab(2);
        EndRound();
        if (!banked)
        {
            // Escape opens the pause panel, which holds QuitRestart and QuitMenu. Restart and Menu
            // sit on the game-over panel.
            Run("key Escape");
        }
        // The score is read before the press because the press loads another scene.
        int score = Get<GameManager>("GameManager").score;
        Run("press " + button);
        Assert.Equal(banked ? 5 + score : 5, PlayerPrefs.GetInt("Cash"));
        Assert.NotNull(Player.Find(scene == 2 ? "MoneyOrDeath" : "MainMenu"));
        Assert.Equal(1, Time.timeScale);
    }

    [Theory]
    [InlineData("Finished", 2)]
    [InlineData("Skipped", 1)]
    [InlineData("Failed", 1)]
    public void RewardedAdDoublesOnlyWhenWatchedAndOnlyOnce(string result, int factor)
    {
        Player.Start(false, false);
        SafeRound();
        Grab(2);
        EndRound();
        int score = Get<GameManager>("GameManager").score;
        // The second press does nothing once the button is disabled. So "Finished" doubles the
        // score once, and the other results leave it as it was.
        Run("ad " + result, "press rewardedAdButton", "press rewardedAdButton");
        Assert.Contains("ad: rewardedVideo " + result, output.ToString());
        Assert.False(Get<Button>("rewardedAdButton").interactable);
        Assert.Equal(score * factor, Get<GameManager>("GameManager").score);
        Assert.Equal("$" + score * factor, Text("gameOverScore"));
    }

    [Theory]
    [InlineData(30, 1, true)]
    [InlineData(30, 0, false)]
    [InlineData(0, 1, false)]
    public void InterstitialComesOnceThirtySecondsGatheredWhileAdsOn(float playtime, int ads, bool shown)
    {
        PlayerPrefs.SetFloat("Playtime", playtime);
        PlayerPrefs.SetInt("Ads", ads);
        Player.Start(false, false);
        SafeRound();
        Get<BoxCollider2D>("handRoot").enabled = true;
        // Steps until game over, with a cap of 6000 steps. Space goes in while the hammer has not
        // hit; once the smash shows, only small waits pass, so the round's time can be measured.
        for (int i = 0; i < 6000 && !Active("gameOverPanel"); i++)
        {
            Run(Get<SpriteRenderer>("smash").enabled ? "wait 0.02" : "key Space");
        }
        Assert.Equal(shown, output.ToString().Contains("ad: video"));
        // While the interstitial shows, the game is frozen at timeScale 0. The wait below brings
        // it back to 1.
        Assert.Equal(shown ? 0 : 1, Time.timeScale);
        // The round's time is gathered, and spent once it reaches 30 s.
        Assert.Equal(playtime < 30, PlayerPrefs.GetFloat("Playtime") > playtime);
        Run("wait 1");
        Assert.Equal(1, Time.timeScale);
    }
}
