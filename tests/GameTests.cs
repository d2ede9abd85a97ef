/*
 * Plays the game through the same host calls the program uses. The constructor resets static state
 * and rebuilds the menu; each test then feeds actions through Game.Act and checks the returned
 * screen line, objects in Engine.objects, saved PlayerPrefs values and lines captured from
 * standard output. Ads, sounds and opened links reach the checks only as printed lines, which
 * Count tallies. The engine's object list, the saved values, Time and the console are static and
 * shared, so the tests run one at a time. One test runs the built program as its own process to
 * see how it ends.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the game as the program joins the scripts: the scenes that example/ builds, frames run by the
/// engine stand-in, the player's actions handed to the scripts. Each test starts from a fresh run.
/// </summary>
public class GameTests
{
    /// <summary>
    /// Collects everything the game prints to standard output during this test; the constructor
    /// installs it as Console.Out.
    /// </summary>
    readonly StringWriter output = new StringWriter();

    /// <summary>
    /// xUnit makes a new instance for each test, so this resets the static values an earlier test
    /// may have left. Engine.Load, inside Game.Start, then replaces the objects.
    /// </summary>
    public GameTests()
    {
        PlayerPrefs.DeleteAll();
        MenuManager.levelselectionnumber = 0;
        Time.timeScale = 1;
        AudioListener.pause = false;
        Console.SetOut(output);
        Game.Start();
    }

    /// <summary>
    /// Returns only the screen line of the last action; earlier lines are dropped, and no actions
    /// gives null.
    /// </summary>
    static string Play(params string[] actions)
    {
        string line = null;
        foreach (var action in actions)
            line = Game.Act(action);
        return line;
    }

    /// <summary>
    /// Searches the current scene's objects, shown or not. A name made twice gives the first one
    /// made, and a missing name throws.
    /// </summary>
    static GameObject Find(string name) => Engine.objects.First(o => o.name == name);

    static bool Shown(string name) => Engine.objects.Any(o => o.name == name && o.activeInHierarchy);

    /// <summary>
    /// Matches whole lines after trimming, so the "\r" of Windows line ends is ignored and "ad:
    /// banner hidden" does not count as "ad: banner".
    /// </summary>
    int Count(string line) => output.ToString().Split('\n').Count(l => l.Trim() == line);

    /// <summary>
    /// The level button is pressed only if it is interactable, so the saved unlock is raised to at
    /// least number, never lowered, before the menu is rebuilt. Then Play, UseCar and the level
    /// button follow, as a player would press them.
    /// </summary>
    static string Level(int number)
    {
        PlayerPrefs.SetInt("Unlocklevels", Math.Max(number, PlayerPrefs.GetInt("Unlocklevels")));
        Game.Start();
        return Play("Play", "UseCar", "level " + number);
    }

    [Fact]
    public void MenuOpensOnMainOrLoadingOrLevelSelectAndClearsTheFlags()
    {
        Assert.True(Shown("main"));
        PlayerPrefs.SetInt("Unlocklevels", 3);
        PlayerPrefs.SetInt("isloading", 1);
        // With isloading and an unlock of 3, the rebuilt menu opens on the loading panel with
        // buttons 1 to 3 usable, and isloading is cleared.
        Game.Start();
        Assert.True(Find("level3").GetComponent<Button>().interactable);
        Assert.False(Find("level4").GetComponent<Button>().interactable);
        Assert.True(Shown("loading") && !Shown("main"));
        Assert.Equal(1, Count("ad: interstitial"));
        Assert.Equal(0, PlayerPrefs.GetInt("isloading"));
        // 4.9 s is 313 frames and the extra 0.2 s is 12 more, so the loading panel gives way to
        // main between those two checks.
        Play("wait 4.9");
        Assert.False(Shown("main"));
        Play("wait 0.2");
        Assert.True(Shown("main") && !Shown("loading"));
        PlayerPrefs.SetInt("isnext", 1);
        Game.Start();
        Assert.True(Shown("levelselect") && !Shown("main"));
        Assert.Equal(0, PlayerPrefs.GetInt("isnext"));
        // Parking in level 10, waiting 3 s and pressing Next returns to level select with every
        // button unlocked. "level10 |" means no (locked) follows the last button.
        Level(10);
        var line = Play("park", "wait 3", "Next");
        Assert.Contains("levelselect level1 level2", line);
        Assert.Contains("level10 |", line);
    }

    [Fact]
    public void PanelsOpenAndCloseWithTheirAds()
    {
        Play("Play");
        Assert.True(Shown("carselect") && !Shown("main"));
        Play("UseCar", "BackLevelselect");
        Assert.True(Shown("carselect") && !Shown("levelselect"));
        Play("Backtruckselect", "Credit");
        Assert.True(Shown("credits") && !Shown("main") && !Shown("carselect"));
        Play("Backtruckselect", "SoundSetting");
        Assert.True(Shown("sound") && !Shown("credits"));
        Play("Backtruckselect", "QuitSetting");
        Assert.True(Shown("quit") && !Shown("sound") && !Shown("main"));
        // The first QuitSetting shows no exit ad; the second one, after Cross, does.
        Assert.Equal(0, Count("ad: exit"));
        Play("Cross");
        Assert.True(Shown("main") && !Shown("quit"));
        Assert.Equal(4, Count("ad: interstitial"));
        Play("QuitSetting");
        Assert.Equal(1, Count("ad: exit"));
    }

    [Fact]
    public void SoundIconsSwapAndMusicSettingHoldsInBothScenes()
    {
        Play("SoundSetting", "SoundOff");
        Assert.True(Shown("soundOff") && !Shown("soundOn"));
        Play("SoundOn");
        Assert.True(Shown("soundOn") && !Shown("soundOff"));
        Play("MusicOff");
        // Musiconff holds 2 for off and 1 for on.
        Assert.Equal(2, PlayerPrefs.GetInt("Musiconff"));
        Assert.True(Shown("musicOff") && Find("menu").GetComponent<AudioSource>().mute);
        // The listener pause is set by hand to check that MusicOn lifts it too.
        AudioListener.pause = true;
        Play("MusicOn");
        Assert.Equal(1, PlayerPrefs.GetInt("Musiconff"));
        Assert.False(Find("menu").GetComponent<AudioSource>().mute || AudioListener.pause);
        Play("MusicOff");
        // Level 3 builds a new manager with a new AudioSource, so its mute shows that the music
        // setting carried over to scene 2.
        Level(3);
        Assert.True(Find("game").GetComponent<AudioSource>().mute);
    }

    [Fact]
    public void CarSelectStopsAtTheEndsAndShowsPriceAndBuyUntilBought()
    {
        // Prev on the first car stays on car0. Car0 shows no price and no buy button.
        Assert.Equal("scene 1 | carselect car0 use0 | score 0", Play("Play", "Prev"));
        Assert.Equal("scene 1 | carselect car1 price1000 use1 buy1 | score 0", Play("Next"));
        // The second Next finds no car past car2 and stays.
        Assert.Equal("scene 1 | carselect car2 price2000 use2 buy2 | score 0", Play("Next", "Next"));
        // The flag is set outside the menu. Within the 6 frames of "wait 0.1", car2's price and
        // buy button are gone, so the panel follows the saved flag, not only the Buy press.
        PlayerPrefs.SetInt("buybtn2", 1);
        Assert.Equal("scene 1 | carselect car2 use2 | score 0", Play("wait 0.1"));
    }

    [Fact]
    public void BuyTakesThePriceOnlyWhenThePointsAreThere()
    {
        // With 2500 points, car1's 1000 leaves 1500. That is short of car2's 2000, so the second
        // Buy changes nothing.
        PlayerPrefs.SetInt("Winscore", 2500);
        Assert.Equal("scene 1 | carselect car1 use1 | score 1500", Play("Play", "Next", "Buy"));
        Assert.Equal(1, PlayerPrefs.GetInt("buybtn1"));
        Assert.Equal("scene 1 | carselect car2 price2000 use2 buy2 | score 1500", Play("Next", "Buy"));
        Assert.Equal(0, PlayerPrefs.GetInt("buybtn2"));
    }

    [Fact]
    public void UseCarSavesTheShownCarAndTheLevelPlaysIt()
    {
        Play("Play", "Next", "Next", "UseCar");
        Assert.Equal(2, PlayerPrefs.GetInt("Usecar"));
        Assert.True(Shown("levelselect") && !Shown("carselect"));
        Assert.Contains("| car2 at", Play("level 1"));
    }

    [Fact]
    public void SteeringChoiceGoesToTheCarControllerSettings()
    {
        RCC_Settings.Instance.useAccelerometerForSteering = true;
        Play("steering");
        Assert.True(RCC_Settings.Instance.useSteeringWheelForSteering);
        Assert.False(RCC_Settings.Instance.useAccelerometerForSteering);
        Play("btn");
        Assert.False(RCC_Settings.Instance.useSteeringWheelForSteering);
    }

    [Fact]
    public void UnlockedLevelButtonLoadsTheLevelAndALockedOneIsIgnored()
    {
        // Level 2 is still locked, so Act skips the press and the scene stays 1.
        Play("Play", "UseCar", "level 2");
        Assert.Equal(1, Engine.scene);
        // Found before the level loads. After Load the old object is destroyed and Shown would
        // fail, but activeSelf still records that the press turned the loading panel on.
        var loading = Find("loading");
        Play("level 1");
        Assert.Equal(2, Engine.scene);
        Assert.Equal(1, MenuManager.levelselectionnumber);
        Assert.True(loading.activeSelf && Shown("level1"));
        Assert.Equal(1, Count("ad: interstitial"));
    }

    [Fact]
    public void LinksOpenTheirAddressesAndRewardedAsksForAnAd()
    {
        Play("RateUs", "MoreGames", "Privcypolicy", "Rewarded");
        Assert.Equal(3, output.ToString().Split('\n').Where(l => l.StartsWith("open: https://")).Distinct().Count());
        Assert.Equal(1, Count("ad: rewarded"));
    }

    [Fact]
    public void TickEndsTheProgramAtOnce()
    {
        // Runs the built host as a separate process, with piped input and output.
        var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "example.dll"))
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true
        };
        using var program = Process.Start(start);
        // Closing input alone would end the read loop only after "Play" was handled. A single
        // screen line in the output therefore shows that Tick ended the program before printing
        // its own line.
        program.StandardInput.Write("Tick\nPlay\n");
        program.StandardInput.Close();
        var shown = program.StandardOutput.ReadToEnd();
        Assert.True(program.WaitForExit(60000));
        Assert.Equal("scene 1 | main | score 0", shown.Trim());
    }

    [Fact]
    public void LevelStartsWithTheSavedCarAtItsSpawnPoint()
    {
        var line = Play("Play", "Next", "UseCar", "level 1");
        // Two frames after the press, level 1's 120 s already shows as 01:59.
        Assert.Contains("| timer 01:59 |", line);
        // The car at spawn 1, (100, 0, 0) turned 10, is car1, the one UseCar saved.
        Assert.Contains("| car1 at (100.0, 0.0, 0.0) turned 10 ", line);
        Assert.False(Find("car0").activeSelf || Find("car2").activeSelf);
        Assert.True(Shown("level1") && !Find("level2").activeSelf);
        Assert.Same(Find("car1").transform, Find("camera").GetComponent<RCC_Camera>().playerCar);
        Assert.Equal(1, Count("ad: banner"));
        // Starting a level leaves the unlock as it was; the parking test shows a win raising it.
        Assert.Equal(1, PlayerPrefs.GetInt("Unlocklevels"));
    }

    [Fact]
    public void IntroLevelsFreezeTheCarAndOthersStartAtOnce()
    {
        var line = Level(5);
        Assert.Contains("introcam3 introcam4 ", line);
        Assert.Contains("| sound paused | car0 at (500.0, 0.0, 0.0) turned 50 frozen | follow camera on", line);
        // After 2.1 s (134 frames) the follow camera is off.
        Assert.Contains("follow camera off", Play("wait 2.1"));
        // The key appears between 498 and 517 frames after the load, that is, between 7.8 and 8.1
        // s.
        Play("wait 5.7");
        Assert.False(Shown("key"));
        Play("wait 0.3");
        Assert.True(Shown("key"));
        // Next leaves level 5 for the menu. Level 3, unlocked by Level(5), starts with the car
        // free and no intro.
        line = Play("Next", "level 3");
        Assert.Contains("| car0 at (300.0, 0.0, 0.0) turned 30 free | follow camera on", line);
        Assert.DoesNotContain("sound paused", line);
        Assert.True(Find("listener").GetComponent<AudioListener>().enabled);
    }

    [Fact]
    public void KeyAppearsAfterTheIntroAndFreesTheCar()
    {
        Level(1);
        // Level 1's key appears between 761 and 773 frames, that is, between 11.9 and 12.1 s.
        Play("wait 11.9");
        Assert.False(Shown("key"));
        Play("wait 0.2");
        Assert.True(Shown("key"));
        var line = Play("key");
        Assert.Contains("| car0 at (100.0, 0.0, 0.0) turned 10 free | follow camera on", line);
        Assert.DoesNotContain("sound paused", line);
        Assert.False(Shown("key"));
        Assert.True(Find("camera").GetComponent<CameraAngles>().enabled && Find("listener").GetComponent<AudioListener>().enabled);
        Assert.Equal(1, Count("sound: impact"));
    }

    [Fact]
    public void TimerShowsMinutesAndSecondsAndFailsOnceAtZero()
    {
        Level(3);
        // Level 3 has 90 s; after 934 frames (14.59 s), 01:15 shows.
        Assert.Contains("| timer 01:15 |", Play("wait 14.6"));
        // 4819 more frames bring the total to 89.89 s. The timer reads 00:00, but the fail panel
        // comes only within the next 3 s.
        var line = Play("wait 75.3");
        Assert.Contains("| timer 00:00 |", line);
        Assert.False(Shown("fail"), line);
        Assert.Contains("time stopped", Play("wait 3"));
        Assert.True(Shown("fail"));
        Assert.Equal(1, Count("ad: level fail"));
        // Restart gives a fresh 90 s, so about 90 s more, across a pause, reach 00:00 again.
        Assert.Contains("| timer 00:00 |", Play("Restart", "wait 88.5", "Paused", "Resume", "wait 1.6"));
    }

    [Fact]
    public void RingAddsFiftyOnceAndFailZoneFails()
    {
        Level(3);
        // Each ring action drives to the first ring still shown. Two rings give 100, so each is
        // worth 50.
        Assert.Contains("| score 100 |", Play("ring", "ring"));
        // The third ring gives 150. The fourth finds no ring left and adds nothing.
        Assert.Contains("| score 150 |", Play("ring", "ring"));
        Assert.False(Shown("ring1") || Shown("ring2") || Shown("ring3"));
        Play("fail", "wait 0.1");
        Assert.True(Shown("fail") && !Shown("win"));
    }

    [Fact]
    public void ParkingWinsOnceAndUnlocksOnlyPastTheHighestLevel()
    {
        Level(3);
        // Parking shows the mark and freezes the car at once; the win comes within 3 s.
        var line = Play("park");
        Assert.True(Shown("parkingmark"));
        Assert.Contains("frozen", line);
        Assert.Contains("| score 300 | time stopped", Play("wait 3"));
        Assert.True(Shown("win"));
        Assert.Equal(1, Count("ad: level clear"));
        // Level(3) saved an unlock of 3; the win raises it to 4.
        Assert.Equal(4, PlayerPrefs.GetInt("Unlocklevels"));
        // Winning level 3 again leaves the unlock at 4 and adds another 300 points, 600 in all.
        Play("Restart", "park", "wait 3");
        Assert.Equal(4, PlayerPrefs.GetInt("Unlocklevels"));
        Assert.Equal(600, PlayerPrefs.GetInt("Winscore"));
    }

    [Fact]
    public void WinAndFailNeverBoth()
    {
        Level(3);
        // 5728 frames reach 89.5 s, so the 90 s run out during the 3 s after parking. The win
        // still stands and no fail comes.
        Play("wait 89.5", "park", "wait 3");
        Assert.True(Shown("win") && !Shown("fail"));
        // After the fail, parking brings no win: the clear ad count stays 1 and the points stay
        // 300.
        Play("Restart", "fail", "park", "wait 3");
        Assert.True(Shown("fail") && !Shown("win"));
        Assert.Equal(1, Count("ad: level clear"));
        Assert.Equal(300, PlayerPrefs.GetInt("Winscore"));
    }

    [Fact]
    public void WalkInBringsThePeopleThenTheDropZoneWins()
    {
        Level(2);
        // The drop action comes while the drop zone is hidden and does nothing; park then starts
        // the walk-in.
        Assert.Contains("walkin", Play("wait 13", "key", "drop", "park"));
        Assert.Equal("walk", Find("female").GetComponent<Animation>().clip);
        Assert.Equal("maleWalk", Find("male2").GetComponent<Animation>().clip);
        var line = Play("wait 9.8");
        // Vector3 is compared field by field, so male1 must stand exactly on the car.
        Assert.Equal(Find("car0").transform.position, Find("male1").transform.position);
        Assert.Contains("frozen", line);
        Assert.DoesNotContain("dropzone", line);
        // Between 9.8 and 10.1 s after parking, the drop zone appears and the car is free again.
        line = Play("wait 0.3");
        Assert.Contains("parking dropzone | timer", line);
        Assert.Contains("free | follow camera on", line);
        // Dropping freezes the car, turns the follow camera off and shows the win panel.
        Assert.Contains("frozen | follow camera off", Play("drop", "wait 0.1"));
        Assert.True(Shown("win"));
    }

    [Fact]
    public void PauseStopsTimeUntilResume()
    {
        Level(3);
        Play("Paused");
        Assert.True(Shown("pause"));
        // Pause sets the scale to 0.00001 rather than 0.
        Assert.Equal(0.00001f, Time.timeScale);
        Assert.Equal(1, Count("ad: pause"));
        Play("Resume");
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Shown("pause"));
    }

    [Fact]
    public void HomeRestartNextAndRateUsLeaveTheLevel()
    {
        Level(3);
        // After 10 s, Paused and Restart reload the level at 90 s and reset the pause scale.
        Assert.Contains("| timer 01:29 |", Play("wait 10", "Paused", "Restart"));
        Assert.Equal(1f, Time.timeScale);
        Assert.True(Shown("level3"));
        Play("RateUs");
        Assert.Equal(1, output.ToString().Split('\n').Count(l => l.StartsWith("open: https://")));
        // Home from pause resets the scale and reopens the menu on the loading panel.
        Play("Paused", "Home");
        Assert.Equal(1f, Time.timeScale);
        Assert.True(Shown("loading") && !Shown("main"));
        Assert.Equal(3, Count("ad: interstitial"));
        Assert.Equal(1, Count("ad: banner hidden"));
        Play("Play", "UseCar", "level 3", "Next");
        Assert.True(Shown("levelselect"));
    }
}
