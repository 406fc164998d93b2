/*
 * Plays the game end to end: each test starts a scene by index through Game.Start, feeds text
 * commands (wait, tap, enter, kill, hit, speed) to Game.Run, and then checks scene objects,
 * PlayerPrefs, the game manager's fields and the captured console output. The constructor resets
 * PlayerPrefs, time scale, sleep timeout and the ads singleton and sends Console output to a fresh
 * writer, so every test begins from the same shared state and log checks see only its own lines.
 * Level stores the chosen level in PlayerPrefs before starting scene index 3, then runs one short
 * frame so the level is set up before the caller's commands.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The game, played through the example's scenes and commands on the engine stand-in's frame loop.
/// One class, so that the tests take the engine's shared state one at a time.
/// </summary>
public class GameTests
{
    /// <summary>
    /// Console output of the current test; ad, billing and URL actions are checked only through the
    /// lines they write here.
    /// </summary>
    readonly StringWriter log = new StringWriter();

    /// <summary>
    /// xUnit builds a new instance for every test, so this reset runs before each one.
    /// </summary>
    public GameTests()
    {
        // Clears saved progress such as UnlockLevels, CurrentLevel and RemoveAds so that tests
        // relying on the default values are not affected by earlier ones.
        PlayerPrefs.DeleteAll();
        // A test that paused the game would otherwise leave time frozen for the next test.
        Time.timeScale = 1;
        // Reset so the main menu test can show that the menu itself sets the value to -1.
        Screen.sleepTimeout = 0;
        // A new ads object so that the bannerShown and nativeAdShown flags start unset.
        ConsoliAds.Instance = new ConsoliAds();
        Console.SetOut(log);
    }

    static void Play(int scene, params string[] commands)
    {
        Game.Start(scene);
        Do(commands);
    }

    /// <summary>GamePlay on the given level, one frame in.</summary>
    static void Level(int level, params string[] commands)
    {
        PlayerPrefs.SetInt("CurrentLevel", level);
        // The leading 0.02 s frame runs the level setup; because the timer also runs during it,
        // timeLeft starts at levelTime minus 0.02.
        Play(3, new[] { "wait 0.02" }.Concat(commands).ToArray());
    }

    static void Do(params string[] commands)
    {
        foreach (var command in commands)
            Game.Run(command);
    }

    /// <summary>
    /// GameObject.Find returns only active objects, so Shown is false for hidden ones and Get
    /// throws on them.
    /// </summary>
    static GameObject Find(string name) => GameObject.Find(name);
    static T Get<T>(string name) => Find(name).GetComponent<T>();
    static bool Shown(string name) => Find(name) != null;
    static GameManager Manager => GameManager.instance;

    [Fact]
    public void CountdownShowsMinutesAndSecondsAndLosesOnceWhenItRunsOut()
    {
        Level(1);
        // 125.72 s shows as 02:05 (125 whole seconds are 2 minutes and 5 seconds, the fraction
        // dropped); after 60 s, 65.72 s shows as 01:05.
        Manager.TimerRef.StartTimer(125.72f);
        Do("wait 0.02");
        Assert.Equal("02:05", Get<Text>("TimerText").text);
        Do("wait 60");
        Assert.Equal("01:05", Get<Text>("TimerText").text);

        // The 3 s wait runs many frames past zero, and Assert.Single requires the lose line to be
        // logged exactly once.
        Manager.TimerRef.StartTimer(0.5f);
        Do("wait 3");
        Assert.True(Manager.gameOver);
        Assert.True(Shown("LoseDialog"));
        Assert.Single(log.ToString().Split('\n'), line => line.Contains("Level1 Lose"));
    }

    [Fact]
    public void SplashOpensTheMainMenuAfterSixSeconds()
    {
        // The switch happens between 5.9 s and 6.1 s.
        Play(0, "wait 5.9");
        Assert.Equal("Splash", Engine.scene);
        Do("wait 0.2");
        Assert.Equal("Main", Engine.scene);
    }

    [Fact]
    public void MainMenuShowsAdsAsksBillingAndLoadsLevelSelection()
    {
        Play(1, "wait 0.02", "tap MainMenu RemoveAdsButton", "tap MainMenu RestoreButton",
            "tap MainMenu MoreGamesButton", "tap MainMenu RateUsButton");
        Assert.Contains("Ads: interstitial 0", log.ToString());
        Assert.True(ConsoliAds.Instance.bannerShown);
        Assert.Equal(-1, Screen.sleepTimeout);
        // Splitting on "(unpaid)" gives one more piece than the number of matches, so 2 means the
        // RemoveAds and Restore taps each logged one unpaid request; RemoveAds stays 0 afterwards.
        Assert.Equal(2, log.ToString().Split("(unpaid)").Length - 1);
        Assert.Equal(0, PlayerPrefs.GetInt("RemoveAds"));
        Assert.Contains("OpenURL " + ConsoliAds.Instance.MoreFunURL(), log.ToString());
        Assert.Contains("OpenURL https://play.google.com/store/apps/details?id=", log.ToString());

        Do("tap MainMenu PlayButton");
        Assert.True(Shown("LoadingDialog"));
        Do("wait 0.1");
        Assert.Equal("LevelSelection", Engine.scene);
    }

    [Fact]
    public void NoAdsOnceRemoveAdsIsSet()
    {
        // With RemoveAds set to 1, the whole path from menu through level selection into a paused
        // level must log no interstitial or native ad and show no banner.
        PlayerPrefs.SetInt("RemoveAds", 1);
        Play(1, "wait 0.02", "tap MainMenu PlayButton", "wait 0.1", "tap LevelSelection SelectLevel 1", "wait 0.1",
            "tap GameManager PauseGame");
        Assert.Equal("GamePlay", Engine.scene);
        Assert.DoesNotContain("Ads: interstitial", log.ToString());
        Assert.DoesNotContain("Ads: native ad shown", log.ToString());
        Assert.False(ConsoliAds.Instance.bannerShown);
    }

    [Fact]
    public void LevelSelectionUnlocksLevelOneSwitchesPanelsAndLoadsTheChosenLevel()
    {
        // Set to Keyboard first so the check below proves that level selection itself switches the
        // controller to Mobile.
        RCC_Settings.Instance.controllerType = RCC_Settings.ControllerType.Keyboard;
        Play(2, "wait 0.02");
        Assert.True(Get<Button>("Level1").interactable);
        Assert.False(Get<Button>("Level2").interactable);
        Assert.Equal(1, PlayerPrefs.GetInt("UnlockLevels"));
        Assert.Equal(RCC_Settings.ControllerType.Mobile, RCC_Settings.Instance.controllerType);

        // Each tap swaps which panel is active and flips the sign of the Switch's x scale between
        // 1.4 and -1.4.
        Do("tap LevelSelection pannelSwtich");
        Assert.False(Shown("Panel1"));
        Assert.True(Shown("Panel2"));
        Assert.Equal(-1.4f, Find("Switch").transform.localScale.x);
        Do("tap LevelSelection pannelSwtich");
        Assert.True(Shown("Panel1"));
        Assert.False(Shown("Panel2"));
        Assert.Equal(1.4f, Find("Switch").transform.localScale.x);

        // After 0.06 s the load reports progress 0.9 while the scene is still LevelSelection with
        // the native ad showing; one frame later the scene has changed and the ad is hidden.
        Do("tap LevelSelection SelectLevel 2", "wait 0.06");
        Assert.Equal(2, PlayerPrefs.GetInt("CurrentLevel"));
        Assert.Equal(0.9f, Get<LevelSelection>("LevelSelection").asyncLevelLoad.progress);
        Assert.Equal("LevelSelection", Engine.scene);
        Assert.True(ConsoliAds.Instance.nativeAdShown);
        Do("wait 0.02");
        Assert.Equal("GamePlay", Engine.scene);
        Assert.False(ConsoliAds.Instance.nativeAdShown);
        Assert.True(Shown("Level2"));
    }

    [Fact]
    public void SavedProgressUnlocksItsButtonsAndBackReturnsToMain()
    {
        PlayerPrefs.SetInt("UnlockLevels", 3);
        Play(2, "wait 0.02");
        // With UnlockLevels at 3, levels 1 to 3 are interactable and show their unlocked marks,
        // while level 4 is neither.
        for (int n = 1; n <= 4; n++)
        {
            Assert.Equal(n <= 3, Get<Button>("Level" + n).interactable);
            Assert.Equal(n <= 3, Shown("Level" + n + "Unlocked"));
        }
        // The cast is needed because Text.color is a Color, and the assertion compares Color
        // values.
        Assert.Equal((Color)new Color32(255, 108, 0, 255), Get<Text>("Level3Label").color);

        Do("tap LevelSelection BackButton", "wait 0.1");
        Assert.Equal("Main", Engine.scene);
    }

    [Fact]
    public void LevelStartPlacesTheChosenLevelAndItsFirstObjective()
    {
        // 3 - level gives the other level's object (2 for level 1, 1 for level 2), which must stay
        // hidden.
        foreach (int level in new[] { 1, 2 })
        {
            Level(level);
            var stats = Get<LevelStats>("Level" + level);
            Assert.False(Shown("Level" + (3 - level)));
            Assert.Equal(stats.playerPos.position, Find("Player").transform.position);
            Assert.Equal(stats.playerCarPos.position, Find("Car").transform.position);
            Assert.Equal(stats.levelInstruction, Get<Text>("InstructionText").text);
            Assert.Same(stats.levelStoryImage, Get<Image>("StoryImage").sprite);
            Assert.Equal(level == 1, Shown("Story1"));
            Assert.True(stats.levelObjectives[0].activeSelf);
            Assert.False(stats.levelObjectives[1].activeSelf);
            Assert.Same(stats.levelObjectives[0].transform, Get<ArrowLookAt>("PlayerArrow").target);
            // Compared to three decimals because the single 0.02 s frame has already been taken
            // from the level time.
            Assert.Equal(stats.levelTime - 0.02f, Manager.TimerRef.timeLeft, 3);
        }
    }

    [Fact]
    public void InstructionTypesOutAndTheDialogsClose()
    {
        // After 0.5 s the text is partly typed: at least one character, not the whole instruction,
        // and a prefix of it.
        Level(1, "tap GameManager StartInstruction", "wait 0.5");
        var text = Get<Text>("InstructionText");
        var voice = Get<AudioSource>("InstructionDialog");
        var instruction = Get<LevelStats>("Level1").levelInstruction;
        Assert.InRange(text.text.Length, 1, instruction.Length - 1);
        Assert.StartsWith(text.text, instruction);
        Assert.True(voice.isPlaying);
        Do("wait 2");
        Assert.Equal(instruction, text.text);
        Assert.False(voice.isPlaying);

        Do("tap GameManager Story1Ok");
        Assert.False(Shown("Story1"));
        Assert.True(Shown("Story2"));
        Do("tap GameManager Story2Ok", "tap GameManager InstructionOk");
        Assert.False(Shown("Story2"));
        Assert.False(Shown("InstructionDialog"));
    }

    [Fact]
    public void LevelOneIsWonByGettingInTheCarAndParkingIt()
    {
        PlayerPrefs.SetInt("UnlockLevels", 1);
        // The switch from player to car happens between 1.9 s and 2.1 s after the Player enters
        // CarEnter.
        Level(1, "enter CarEnter Player", "wait 1.9");
        Assert.True(Shown("Player"));
        Do("wait 0.2");
        Assert.False(Shown("Player"));
        Assert.False(Shown("PlayerControls"));
        Assert.True(Shown("CarControls"));
        Assert.Same(Find("Car").transform, Get<RCC_Camera>("Camera").target);
        Assert.Same(Get<ArrowLookAt>("CarArrow"), Manager.arrow);
        Assert.Same(Find("Parking").transform, Manager.arrow.target);
        Assert.False(Shown("CarEnter"));

        // The objective is still 1 at 1.9 s because parking only advances after the same delay of
        // about two seconds.
        Do("enter Parking CarBody", "wait 1.9");
        Assert.Equal(1, Manager.currentObjective);
        Do("wait 0.2");
        Assert.False(Shown("Parking"));
        Assert.False(Shown("CarArrow"));
        Do("wait 3");
        Assert.True(Shown("WinDialog"));
        // Winning level 1 with UnlockLevels at 1 raises it to 2.
        Assert.Equal(2, PlayerPrefs.GetInt("UnlockLevels"));
        Assert.False(Get<AudioSource>("Music").enabled);
        Assert.False(Get<AudioSource>("Car").enabled);
        Do("wait 1.1");
        // The interstitial is logged about a second after the win dialog appears.
        Assert.Contains("Ads: interstitial 3", log.ToString());
    }

    [Fact]
    public void TriggersIgnoreOtherObjects()
    {
        // A CarBody entering CarEnter neither moves the player nor advances the objective.
        Level(1, "enter CarEnter CarBody", "wait 2.1");
        Assert.True(Shown("Player"));
        Assert.Equal(0, Manager.currentObjective);

        new GameObject("Stray").AddComponent<Collider>();
        // The Player entering advances the objective to 1, but a collider named Stray entering
        // Parking does not advance it further.
        Do("enter CarEnter Player", "wait 2.1", "enter Parking Stray", "wait 2.1");
        Assert.Equal(1, Manager.currentObjective);
        Assert.True(Shown("Parking"));
    }

    [Fact]
    public void LevelTwoDropsOffAtTheDealerAndDefeatsTheGuards()
    {
        Level(2, "enter CarEnter Player", "wait 2.1", "enter DropOff CarBody");
        Assert.False(Shown("CarArrow"));
        Do("wait 2.1");
        Assert.Equal(Find("DropPoint").transform.position, Find("Player").transform.position);
        Assert.Equal(Get<LevelStats>("Level2").levelObjectives[1].GetComponent<ParkingScriptDealer>().newStoryText, Get<Text>("InstructionText").text);
        Assert.True(Shown("PlayerControls"));
        Assert.False(Shown("CarControls"));
        Assert.Same(Find("Player").transform, Get<RCC_Camera>("Camera").target);
        Assert.Same(Get<ArrowLookAt>("PlayerArrow"), Manager.arrow);
        Assert.Same(Find("Enemies").transform, Manager.arrow.target);

        // The listener counts OnDead calls; exactly one must fire per kill, even after the
        // component has been disabled and enabled again.
        var trigger = Get<vOnDeadTrigger>("Enemy1");
        int deaths = 0;
        trigger.OnDead.AddListener(() => deaths++);
        trigger.enabled = false;
        trigger.enabled = true;
        Do("kill Enemy1", "wait 1.1");
        Assert.Equal(1, deaths);
        Assert.Equal(2, Manager.currentObjective);
        Do("kill Enemy2", "wait 1.1");
        Assert.Equal(3, Manager.currentObjective);
    }

    [Fact]
    public void GuardsDownLessThanASecondApartCountOnce()
    {
        // Kills 0.5 s apart advance the objective only once, to 2, whereas kills 1.1 s apart reach
        // 3.
        Level(2, "enter CarEnter Player", "wait 2.1", "enter DropOff CarBody", "wait 2.1",
            "kill Enemy1", "wait 0.5", "kill Enemy2", "wait 1.1");
        Assert.Equal(2, Manager.currentObjective);
    }

    [Fact]
    public void LevelThreeLoadsTwoCarsOnTheTruck()
    {
        // Loading a car snaps it to its truck slot, removes its control and hands the current
        // vehicle, camera and arrow to the next car in line.
        Level(3, "enter CarEnter Player", "wait 2.1", "enter TruckLoad1 CarBody", "wait 2.1");
        Assert.Equal(Find("TruckSlot1").transform.position, Find("Car").transform.position);
        Assert.False(Get<RCC_CarControllerV3>("Car").canControl);
        Assert.Same(Find("Car2"), Manager.currentVehicle);
        Assert.True(Get<RCC_CarControllerV3>("Car2").canControl);
        Assert.Same(Find("Car2").transform, Get<RCC_Camera>("Camera").target);
        Assert.Same(Get<ArrowLookAt>("Car2Arrow"), Manager.arrow);
        Assert.Same(Find("TruckLoad2").transform, Manager.arrow.target);
        Assert.True(Shown("Plank1"));

        Do("enter TruckLoad2 Car2Body", "wait 2.1");
        Assert.Equal(Find("TruckSlot2").transform.position, Find("Car2").transform.position);
        Assert.Same(Find("Car3"), Manager.currentVehicle);
        // Loading the second car swaps Plank1 for Plank2.
        Assert.False(Shown("Plank1"));
        Assert.True(Shown("Plank2"));
    }

    [Fact]
    public void LevelFourClimbsTheTruckThenRamsThePoliceTruck()
    {
        // 3.1 s after the climb the player stands at Base and the climb trigger is turned off; the
        // chase car appears only after the further 10.1 s wait.
        Level(4, "enter TruckClimb Player", "wait 3.1");
        Assert.Equal(Find("Base").transform.position, Find("Player").transform.position);
        Assert.True(Shown("CarEnter"));
        Assert.False(Get<BoxCollider>("TruckClimb").enabled);
        Assert.False(Shown("ChaseCar"));
        Do("wait 10.1");
        Assert.True(Shown("ChaseCar"));
        Assert.Same(Find("Car").transform, Get<RCC_AICarController>("ChaseCar").targetChase);
        Assert.Equal(Find("ChaseStart").transform.position, Find("ChaseCar").transform.position);

        // The ram detaches the police truck from its parent, turns on its physics and control,
        // takes control from the car, and retargets the waypoints and the chase car to the truck.
        Do("enter CarEnter Player", "wait 2.1", "hit TruckCollision Car");
        var truck = Find("PoliceTruck");
        Assert.Null(truck.transform.parent);
        Assert.False(truck.GetComponent<Rigidbody>().isKinematic);
        Assert.True(truck.GetComponent<RCC_CarControllerV3>().canControl);
        Assert.False(Get<RCC_CarControllerV3>("Car").canControl);
        Assert.Same(truck.transform, Get<RCC_AIWaypointsContainer>("ChaseWaypoints").target);
        Assert.Same(truck.transform, Get<RCC_AICarController>("ChaseCar").targetChase);

        // 4.1 s later the player is out at CarExit with objective 2; objective 3 follows 2.1 s
        // after that.
        Do("wait 4.1");
        Assert.Equal(Find("CarExit").transform.position, Find("Player").transform.position);
        Assert.False(Shown("CarArrow"));
        Assert.Same(truck, Manager.currentVehicle);
        Assert.Same(Get<ArrowLookAt>("PlayerArrow"), Manager.arrow);
        Assert.Equal(2, Manager.currentObjective);
        Do("wait 2.1");
        Assert.Equal(3, Manager.currentObjective);
    }

    [Fact]
    public void NotReachingTheTruckLosesAtEighteenSeconds()
    {
        // Counting the first 0.02 s frame, the lose dialog is still absent at 17.92 s and shown by
        // 18.12 s.
        Level(4, "wait 17.9");
        Assert.False(Shown("LoseDialog"));
        Do("wait 0.2");
        Assert.True(Shown("LoseDialog"));
    }

    [Fact]
    public void DeathLosesFourSecondsLaterAndALaterResultIsIgnored()
    {
        PlayerPrefs.SetInt("UnlockLevels", 1);
        // The arrow hides at once, but the lose dialog appears only between 3.92 s and 4.12 s
        // after the kill.
        Level(1, "kill Player", "wait 3.9");
        Assert.False(Shown("LoseDialog"));
        Assert.False(Shown("PlayerArrow"));
        Do("wait 0.2");
        Assert.True(Shown("LoseDialog"));

        // A win after the loss shows no dialog and leaves UnlockLevels at 1, unlike the normal win
        // that raises it to 2.
        Manager.GameOver("win");
        Assert.False(Shown("WinDialog"));
        Assert.Equal(1, PlayerPrefs.GetInt("UnlockLevels"));
    }

    [Fact]
    public void ProgressGrowsOnlyFromTheHighestLevelAndLevelEightHidesNext()
    {
        // Winning level 2 with UnlockLevels at 5 leaves it at 5; only a win on the highest
        // unlocked level raises it.
        PlayerPrefs.SetInt("UnlockLevels", 5);
        Level(2);
        Manager.GameOver("win");
        Assert.Equal(5, PlayerPrefs.GetInt("UnlockLevels"));
        Assert.True(Shown("Next"));

        PlayerPrefs.SetInt("UnlockLevels", 8);
        // At level 8 a win keeps UnlockLevels at 8 and hides the Next button.
        Level(8);
        Manager.GameOver("win");
        Assert.Equal(8, PlayerPrefs.GetInt("UnlockLevels"));
        Assert.False(Shown("Next"));
    }

    [Fact]
    public void PauseFreezesTimeAndSoundUntilResume()
    {
        // Level 1's timer stands at 120 - 0.02 = 119.98 after the first frame and does not move
        // during the 2 s pause.
        Level(1, "tap GameManager PauseGame", "wait 2");
        Assert.True(Shown("PauseDialog"));
        Assert.Equal(119.98f, Manager.TimerRef.timeLeft, 3);
        Assert.False(Get<AudioSource>("Music").enabled);
        Assert.False(Get<AudioSource>("Car").enabled);

        // One second after resuming, 119.98 drops to 118.98 and both audio sources are enabled
        // again.
        Do("tap GameManager ResumeGame", "wait 1");
        Assert.False(Shown("PauseDialog"));
        Assert.Equal(118.98f, Manager.TimerRef.timeLeft, 3);
        Assert.True(Get<AudioSource>("Music").enabled);
        Assert.True(Get<AudioSource>("Car").enabled);
    }

    [Fact]
    public void RestartNextLevelAndMainMenuLoadTheirScenes()
    {
        // Pausing first lets the check below show that a restart sets timeScale back to 1.
        Level(1, "tap GameManager PauseGame");
        var first = Manager;
        Do("tap GameManager RestartGame", "wait 0.1");
        Assert.Equal(1, Time.timeScale);
        // A restart reloads the scene, so a new GameManager instance replaces the first one.
        Assert.NotSame(first, Manager);
        Assert.True(Shown("Level1"));

        // NextLevel raises CurrentLevel from 1 to 2.
        Do("tap GameManager NextLevel", "wait 0.1");
        Assert.Equal(2, PlayerPrefs.GetInt("CurrentLevel"));
        Assert.True(Shown("Level2"));

        Do("tap GameManager MainMenu", "wait 0.1");
        Assert.Equal("Main", Engine.scene);
    }

    [Fact]
    public void EnginePitchFollowsSpeedTheScreenFadesAndTheArrowFacesItsObjective()
    {
        Level(1, "speed Car 45", "wait 0.02");
        // A speed of 45 gives an engine pitch of 1.1.
        Assert.Equal(1.1f, Get<AudioSource>("Car").pitch, 3);
        // A quaternion's y part is sin(θ/2), so sin(π/4) ≈ 0.707 is a 90 degree turn about the y
        // axis toward the first objective.
        Assert.Equal(MathF.Sin(MathF.PI / 4), Find("PlayerArrow").transform.rotation.y, 3);

        Do("enter CarEnter Player", "wait 1.02");
        // The fader is fully opaque 1.02 s into getting in the car and clear again 2.1 s after
        // that.
        Assert.Equal(1, Get<Image>("Fader").color.a);
        Do("wait 2.1");
        Assert.Equal(0, Get<Image>("Fader").color.a);
    }
}
