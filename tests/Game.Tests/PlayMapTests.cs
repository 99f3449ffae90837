/*
 * Plays inside maps: the first load into Home and its tutorial, movement, jumping, falling hunger
 * and thirst, timed maps and their escape, cold, poison and sickness, the sky and the shadow
 * setting. Most tests start from StandingAt, which seeds a returning player on a world-map
 * location. Enter turns a list of in-map steps into a full script that taps Enter first. Results
 * are read by splitting the output on echoed "> show" or "> pos" commands, by After, or from the
 * saved prefs.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;
using static GameRun;

public class PlayMapTests
{
	// A returning player standing on world-map location chooseMapId, not yet entered there, with extra prefs lines.
	static GameRun StandingAt(int chooseMapId, int day, params string[] prefs)
	{
		return Returning(3, 1, day, new[] { "i\tRateFlag\t1", "s\tLocation\t" + chooseMapId + "_" + chooseMapId + "_0_0_0_0_0_0" }.Concat(prefs).ToArray());
	}

	/// <summary>
	/// The enter tap and a 4 s load wait go ahead of the caller's steps, which Steps flattens, and
	/// all of it is passed to FromMenu.
	/// </summary>
	static string[] Enter(params object[] steps)
	{
		return FromMenu("click EnableBtnList/RootObj/EnterBtnRoot", "wait 4", Steps(steps));
	}

	/// <summary>
	/// Returns the text from the first echo of the command onward, so later assertions ignore what
	/// printed before it. If the command never ran, IndexOf gives -1 and Substring throws, failing
	/// the test.
	/// </summary>
	static string After(string output, string command)
	{
		return output.Substring(output.IndexOf("> " + command));
	}

	[Fact]
	public void NewPlayerLoadsIntoHomeMapWithHudAndBeginScreen()
	{
		string output = new GameRun().Play(Steps("wait 0.2", "show ChangeSceneLoadingRoot", "wait 0.5", "show ChangeSceneLoadingRoot",
			"wait 3", "show", "show MiniMapRoot/MapPicObj", "click BeginGameRoot/CloseBtn", "show TutorialUIRoot", "show MiniMapRoot/MapPicObj",
			Walk(0, 60, 13), "show TutorialUIRoot"));
		// At 0.2 s and 0.7 s into the load, the percent reads 15% and 60%.
		Assert.Contains("ChangeSceneLoadingRoot/PercentLabel: LOADING...15%", output);
		Assert.Contains("ChangeSceneLoadingRoot/PercentLabel: LOADING...60%", output);
		Assert.Contains("MiniMapRoot/MapNameLabel: Home", output);
		Assert.Contains("PlayerInfoRoot/HpLabel: 100", output);
		Assert.Contains("PlayerInfoRoot/DayTimeLabel: DAY:[00fce2]1", output);
		Assert.Contains("TaskInfoRoot/RootWidget/TaskTitleLabel: Make an Axe", output);
		Assert.Contains("TutorialUIRoot/TipLabel: Drag the joystick to move.", output);
		Assert.Contains("TutorialUIRoot/TipLabel: Walk to the box.", After(output, "drag"));
		// The minimap picture is hidden while the begin screen is up. After closing it no "!" line
		// appears at all, so the picture and the tutorial tip are then active.
		Assert.Contains("! no active object at MiniMapRoot/MapPicObj", output);
		Assert.DoesNotContain("! ", After(output, "click BeginGameRoot/CloseBtn"));
		Assert.DoesNotContain("Error", output);
	}

	// The same walk without turning the camera stops short of the box (NewPlayerLoadsIntoHomeMapWithHudAndBeginScreen).
	[Fact]
	public void WalkFollowsTheCameraDirection()
	{
		// Dragging the background 340 across first turns the camera, and the same Walk then
		// reaches the box.
		string turned = new GameRun().Play(Steps("wait 4", "click BeginGameRoot/CloseBtn", "drag BottomRoot/EventListener 340 0",
			Walk(0, 60, 13), "show TutorialUIRoot"));
		Assert.Contains("TutorialUIRoot/TipLabel: Tap to open the box.", turned);
	}

	// The block's grid is in tenths of a metre, and so are the places the resources it spawns stand on.
	[Fact]
	public void SpawnedResourcesStandOnTheirTenthOfAMetreGrid()
	{
		// Prints the positions of RESOURCE_146 to RESOURCE_150 (Range 146, 5). All five must be
		// present, and at least one first coordinate must have a nonzero tenths digit.
		string output = Returning(1, 0, 0).Play(FromMenu(Enumerable.Range(146, 5).Select(id => "pos MiniMapCtl/RESOURCE_" + id)));
		Assert.Equal(5, Regex.Matches(output, @"MiniMapCtl/RESOURCE_\d+: ").Count);
		Assert.Matches(@"MiniMapCtl/RESOURCE_\d+: -?\d+\.[1-9]", output);
	}

	[Fact]
	public void JumpLeavesTheGroundAndLands()
	{
		string output = Returning(1, 0, 0).Play(FromMenu("pos PlayerRoot", "click PlayerCtlRoot/JumpBtn", "wait 0.1", "pos PlayerRoot", "wait 1", "pos PlayerRoot"));
		// Each reply follows "> pos PlayerRoot\n", and Skip(1) drops the text before the first
		// one. Splitting "PlayerRoot: x y z" on spaces puts the height at index 2, parsed with the
		// invariant culture so the decimal point reads the same under any locale.
		float[] heights = output.Split("> pos PlayerRoot\n").Skip(1).Select(p => float.Parse(p.Split(' ')[2], CultureInfo.InvariantCulture)).ToArray();
		Assert.Equal(0f, heights[0]);
		// The player is on the ground before the tap, above 0.2 in the air 0.1 s after it, and
		// back at 0 a second later.
		Assert.True(heights[1] > 0.2f);
		Assert.Equal(0f, heights[2]);
	}

	[Fact]
	public void HungerAndThirstFallEveryTwentySeconds()
	{
		// The shows are timed from closing the begin screen: 15 s, 17 s and 57 s.
		string output = new GameRun().Play("wait 4", "click BeginGameRoot/CloseBtn", "wait 15", "show PlayerInfoRoot", "wait 2",
			"show PlayerInfoRoot", "wait 40", "show PlayerInfoRoot");
		// shows[0] holds everything before the first show.
		string[] shows = output.Split("> show");
		// Hunger reads 100 at 15 s, 97 at 17 s and 91 at 57 s, which is three drops of 3, while HP
		// stays at 100.
		Assert.Contains("HungryLabel: 100", shows[1]);
		Assert.Contains("HungryLabel: 97", shows[2]);
		Assert.Contains("ThirstyLabel: 97", shows[2]);
		Assert.Contains("HungryLabel: 91", shows[3]);
		Assert.Contains("HpLabel: 100", shows[3]);
	}

	[Fact]
	public void ChangeMapButtonSavesTheMapAndOpensTheWorldMap()
	{
		var run = new GameRun();
		// Leaving Home by the change-map button lands on the world map, and no in-map HUD is
		// printed.
		string output = run.Play("wait 4", "click BeginGameRoot/CloseBtn", "click PlayerCtlRoot/ChangeMapBtn", "wait 4", "show");
		Assert.Contains("ChooseMapBaseRoot/DateLabel", output);
		Assert.DoesNotContain("PlayerInfoRoot", output);
		string prefs = run.Prefs();
		// Home's scene state is saved under 600000: one entry, plus its item and NPC lists.
		Assert.Contains("SceneEnterCount_600000\t1", prefs);
		Assert.Contains("SceneItemData_600000\t3001_", prefs);
		Assert.Contains("SceneNpcData_600000\t1001_", prefs);
	}

	[Fact]
	public void NewPlayerEndsTheTutorialAtTheExitAndComesBackThroughTheMenuToEnterTheForest()
	{
		const string Collect = "PlayerCtlRoot/CollectBtnRoot/CollectBtnListener";
		// One attack: hold fire for 0.7 s, release, then wait 0.5 s. Three of them are chained for
		// the task.
		var hit = new[] { "press PlayerCtlRoot/FireBtnRoot/FireBtnListener", "wait 0.7", "release PlayerCtlRoot/FireBtnRoot/FireBtnListener", "wait 0.5" };
		var run = new GameRun();
		// The state tip is tapped away before its step registers (2 s after it shows); the step then goes on at once.
		string tutorial = run.Play(Steps("wait 4", "click BeginGameRoot/CloseBtn", Walk(33, 50, 13), "show TutorialUIRoot", "press " + Collect,
			"wait 0.5", "show ProgressLineRoot", "release " + Collect, "wait 2.5", "show BoxRoot", "click BoxRoot/TakeAllBtnRoot", "click BoxRoot/CloseBtnRoot",
			"click PlayerCtlRoot/BagRoot", "click BackPackRoot/BackPackRoot/0/ItemUIList", "show BackPackRoot", "show TutorialUIRoot",
			"click BackPackRoot/ActBtnRootWidget/ActBtn", "show BackPackRoot/PlayerModelUIRoot", "click BackPackRoot/CloseRootWidget/CloseBtnWidget",
			"click PlayerCtlRoot/WorkShopRoot", "show TutorialUIRoot", "click PackWorkShopRoot/UnlockRoot/ProduceBtn", "wait 3", "show TaskInfoRoot",
			"click PackWorkShopRoot/CloseBtnRootWidget", "show TutorialUIRoot", "click TaskInfoRoot/RootWidget", "show", "wait 1",
			Walk(0, 60, 16), "wait 1", "press " + Collect, "wait 2.5", "release " + Collect, "wait 2", "show", "click TaskInfoRoot/RootWidget", "wait 1",
			Walk(0, 60, 18), "wait 1", hit, hit, hit, "wait 1", "click TaskInfoRoot/RootWidget", "wait 1.5", Walk(0, 60, 37), "press " + Collect,
			"release " + Collect, "wait 3", "click BuildingRoot/BuildBtnWidget", "wait 2.5", "show TutorialTipRoot/TipPic", "click TutorialUIRoot/MaskRoot",
			"wait 2.5", "show TutorialUIRoot", "show TutorialTipRoot", Walk(0, 60, 43), "wait 4", "show"));
		// shows[n] is the text after the n-th show, so the indices follow the script's show order.
		string[] shows = tutorial.Split("> show");
		Assert.Contains("TutorialUIRoot/TipLabel: Tap to open the box.", shows[1]);
		Assert.Contains("ProgressLineRoot/TipLabel: Opening...", shows[2]);
		// The box holds 3 of its second item.
		Assert.Contains("BoxRoot/BoxRoot/1/ItemUIList/NumLabel: 3", shows[3]);
		Assert.Contains("ActBtnLabel: EQUIP", shows[4]);
		// ATK 22 already shows in the backpack's model panel before equipping; DEF 20% shows
		// afterwards, in shows[6].
		Assert.Contains("PlayerModelUIRoot/AtkLabel: 22", shows[4]);
		Assert.Contains("TutorialUIRoot/TipLabel: Tap Equip to wear it.", shows[5]);
		Assert.Contains("PlayerModelUIRoot/DefLabel: 20%", shows[6]);
		Assert.Contains("TutorialUIRoot/TipLabel: Make an axe.", shows[7]);
		Assert.Contains("TaskInfoLabel: 1/1", shows[8]);
		Assert.Contains("TutorialUIRoot/TipLabel: Tap the task to claim the reward.", shows[9]);
		Assert.Contains("TaskTitleLabel: Collect Wood", shows[10]);
		Assert.Contains("TutorialUIRoot/TipLabel: Walk to the tree.", shows[10]);
		// Gathering five wood completes the collect task at 5/5.
		Assert.Contains("NumLabel: + 5", shows[11]);
		Assert.Contains("TaskInfoLabel: 5/5", shows[11]);
		Assert.Contains("TutorialUIRoot/TipLabel: Task done. Tap to claim.", shows[11]);
		Assert.Contains("Flurry 102", tutorial);
		Assert.Contains("Flurry 104", tutorial);
		Assert.Contains("Flurry 116", tutorial);
		Assert.DoesNotContain("no active object at TutorialTipRoot/TipPic", tutorial);
		// Tapping the mask hides the tip root, whose picture was shown before.
		Assert.Contains("! no active object at TutorialTipRoot", After(tutorial, "show TutorialUIRoot"));
		Assert.DoesNotContain("Resources: no prefab", tutorial);
		Assert.Contains("TutorialUIRoot/TipLabel: Walk to the exit to leave home.", tutorial);
		Assert.Contains("ChooseMapBaseRoot/DateLabel", After(tutorial, "wait 4"));
		Assert.DoesNotContain("Error", tutorial);
		Assert.Contains("i\tIsTutorialFinish\t3", run.Prefs());

		// A new session continues the game: walk to the forest (39 s in WorldMapTests, so the 45 s
		// wait covers it), accept the event, then enter.
		string back = run.Play("wait 1.5", "show MainSceneMenuRoot/NewGameBtn", "click MainSceneMenuRoot/NewGameBtn", "wait 3", "show ChooseMapBaseRoot",
			"drag ChooseMapBottomRoot/EventListener -170 -136", "wait 2", "click ChooseMapBottomRoot/EventListener", "click MapInfoRoot/UnlockRoot/WalkBtn",
			"wait 45", "click EventTipRoot/EventRoot/EventYesBtn", "click EventTipRoot/ResultRoot/ResultYesBtn", "wait 3",
			"click EnableBtnList/RootObj/EnterBtnRoot", "wait 4", "show MiniMapRoot");
		Assert.Contains("MainSceneMenuRoot/NewGameBtn/NewGameLabel: CONTINUE", back);
		// The date is still day 1 after the walk.
		Assert.Contains("ChooseMapBaseRoot/DateLabel: DAY[0acab6]1[-]", back);
		Assert.Contains("Flurry EnterMap MapId 600101", back);
		Assert.Contains("MiniMapRoot/MapNameLabel: Forest", back);
		Assert.DoesNotContain("Error", back);
	}

	[Fact]
	public void QuittingBeforeTheTutorialEndsStartsTheNewGameOver()
	{
		var run = new GameRun();
		// Quits after the begin screen closes, with the tutorial not done.
		run.Play("wait 4", "click BeginGameRoot/CloseBtn", "wait 1");
		// The Home entry is already counted.
		Assert.Contains("SceneEnterCount_600000\t1", run.Prefs());
		// The next launch starts over, with the begin screen, a hidden minimap picture and the
		// first tip again.
		string output = run.Play("wait 4", "show MiniMapRoot/MapPicObj", "click BeginGameRoot/CloseBtn", "show TutorialUIRoot");
		Assert.Contains("! no active object at MiniMapRoot/MapPicObj", output);
		Assert.Contains("TutorialUIRoot/TipLabel: Drag the joystick to move.", output);
		// Re-entering does not raise the count.
		Assert.Contains("SceneEnterCount_600000\t1", run.Prefs());
	}

	[Fact]
	public void TimedMapCountsDownWarnsThenForcesAHurtingEscape()
	{
		// Location 9 on day 1 enters map 600101.
		var run = StandingAt(9, 1);
		// Right after entering, the timer is shown and no teleport. At 102 s the warning and the
		// teleport appear; 48 s later the time is up, and OK sends the player out.
		string output = run.Play(Enter("show PlayerInfoRoot/TimeRoot", "show TeleportList", "wait 102", "show MessageBoxUIRoot", "show TeleportList",
			"wait 48", "show", "click MessageBoxUIRoot/OKBtnRoot", "wait 4", "show"));
		Assert.Contains("Flurry EnterMap MapId 600101", output);
		// 02:27 is 147 s, so the 150 s of waits pass zero.
		Assert.Contains("PlayerInfoRoot/TimeRoot/TimeLabel: TIME LEFT: 02:27", output);
		Assert.Contains("! no active object at TeleportList", output);
		Assert.Contains("MessageBoxUIRoot/TitleLabel: Time To Leave", output);
		// From the warning on, every shown object is active, the teleport included.
		Assert.DoesNotContain("! no active", After(output, "show MessageBoxUIRoot"));
		Assert.Contains("PlayerInfoRoot/TimeRoot/TimeLabel: TIME LEFT: 00:00", output);
		Assert.Contains("MessageBoxUIRoot/MessageLabel: Too late! You escape but get hurt.", output);
		// The forced escape moves the date to day 2 and saves HP as 80.
		Assert.Contains("ChooseMapBaseRoot/DateLabel: DAY[0acab6]2[-]", After(output, "click MessageBoxUIRoot/OKBtnRoot"));
		Assert.DoesNotContain("Error", output);
		Assert.Contains("i\tHP\t80", run.Prefs());
		Assert.Contains("SceneEnterCount_600101\t1", run.Prefs());
	}

	[Fact]
	public void ShownTeleportTakesThePlayerOutBeforeTimeRunsOut()
	{
		var run = StandingAt(9, 1);
		// Same map: after 105 s the warning is up, and the walk reaches the teleport before the
		// timer hits zero.
		string output = run.Play(Enter("wait 105", "show MessageBoxUIRoot/TitleLabel", Walk(40, 40, 40), "wait 4", "show"));
		Assert.Contains("MessageBoxUIRoot/TitleLabel: Time To Leave", output);
		Assert.Contains("! no active object at JoyStickRoot/BottomContainer", output);
		Assert.Contains("ChooseMapBaseRoot/DateLabel", After(output, "wait 4"));
		// No escape message, HP is not saved as 80, and the visit is still counted.
		Assert.DoesNotContain("Escape", output);
		Assert.DoesNotContain("i\tHP\t80", run.Prefs());
		Assert.Contains("SceneEnterCount_600101\t1", run.Prefs());
	}

	[Fact]
	public void ConditionsSpeedUpHungerAndThirstAndPoisonAndStarvingHurt()
	{
		// Low HP and hunger are seeded together with poison, sickness and cold, so all of these
		// conditions apply at once.
		var run = StandingAt(1, 1, "i\tHP\t40", "i\tHungry\t10", "i\tThirsty\t50", "i\tPoison\t100", "i\tSick\t100", "i\tCold\t1500");
		string output = run.Play(Enter("show BloodRoot", "show BloodRoot/ColdRoot", "show BloodRoot/PoisonRoot", "show BloodRoot/BloodRoot",
			"show PlayerInfoRoot/SickPicRoot", "wait 17", "show PlayerInfoRoot", "wait 20", "show PlayerInfoRoot", "show BloodRoot/BloodRoot"));
		// shows[0] is everything before the first PlayerInfoRoot show: the cold, poison and sick
		// markers are shown there, but the blood overlay is not.
		string[] shows = output.Split("> show PlayerInfoRoot\n");
		Assert.Contains("Flurry EnterMap MapId 600001", output);
		Assert.DoesNotContain("! no active object at BloodRoot/ColdRoot", output);
		Assert.DoesNotContain("! no active object at BloodRoot/PoisonRoot", output);
		Assert.DoesNotContain("! no active object at PlayerInfoRoot/SickPicRoot", output);
		Assert.Contains("! no active object at BloodRoot/BloodRoot", shows[0]);
		// After 17 s, hunger and thirst have each dropped by 8 (10 to 2 and 50 to 42), against 3
		// per 20 s in the plain run, and HP has gone from 40 to 34.
		Assert.Contains("HpLabel: 34", shows[1]);
		Assert.Contains("HungryLabel: 2", shows[1]);
		Assert.Contains("ThirstyLabel: 42", shows[1]);
		// 20 s later hunger is at 0 and HP has dropped twice as far (34 to 22). shows[2] has no
		// "!" line, so the blood overlay is now shown.
		Assert.Contains("HpLabel: 22", shows[2]);
		Assert.Contains("HungryLabel: 0", shows[2]);
		Assert.DoesNotContain("! ", shows[2]);
		Assert.DoesNotContain("Error", output);
	}

	[Fact]
	public void ColdMapChillsThePlayerOnceColdPassesTheLimit()
	{
		// Cold 1420 on location 2 (map 600201): nothing cold-related shows at first.
		string output = StandingAt(2, 1, "i\tCold\t1420").Play(Enter("show BloodRoot", "show PlayerInfoRoot/ColdPicRoot", "wait 8",
			"show BloodRoot/ColdRoot", "show PlayerInfoRoot/ColdPicRoot", "wait 12", "show PlayerInfoRoot/HungryLabel"));
		Assert.Contains("Flurry EnterMap MapId 600201", output);
		Assert.Contains("! no active object at BloodRoot", output);
		Assert.Contains("! no active object at PlayerInfoRoot/ColdPicRoot", output);
		// Within 8 s, both the overlay and the cold icon are active.
		Assert.DoesNotContain("! no active", After(output, "wait 8"));
		Assert.Contains("PlayerInfoRoot/HungryLabel: 95", output);
	}

	[Fact]
	public void FireMadeInTheBagWorkshopKeepsTheColdAway()
	{
		// The backpack is seeded with item 100101. After the Fire is made, the cold overlay and
		// icon are still hidden 12 s later, unlike in
		// ColdMapChillsThePlayerOnceColdPassesTheLimit.
		string output = StandingAt(2, 1, "i\tCold\t1420", "s\tBackPack\t0_100101_10_0").Play(Enter("click PlayerCtlRoot/WorkShopRoot",
			"click PackWorkShopRoot/ItemRootTable/3", "show PackWorkShopRoot/ItemNameLabel", "click PackWorkShopRoot/UnlockRoot/ProduceBtn", "wait 3",
			"click PackWorkShopRoot/CloseBtnRootWidget", "wait 12", "show BloodRoot/ColdRoot", "show PlayerInfoRoot/ColdPicRoot"));
		Assert.Contains("PackWorkShopRoot/ItemNameLabel: Fire", output);
		Assert.Contains("! no active object at BloodRoot/ColdRoot", output);
		Assert.Contains("! no active object at PlayerInfoRoot/ColdPicRoot", output);
	}

	[Fact]
	public void MapsTakeTheSkyOfTheirTimeOfDay()
	{
		// Location 1 on day 1 enters 600001 under the night sky, with no sick icon.
		string night = StandingAt(1, 1).Play(Enter("show Sky_Night", "show Sky_Day", "show PlayerInfoRoot/SickPicRoot"));
		Assert.Contains("Flurry EnterMap MapId 600001", night);
		Assert.Contains("! no active object at Sky_Day", night);
		Assert.DoesNotContain("Sky_Night", After(night, "show Sky_Day"));
		Assert.Contains("! no active object at PlayerInfoRoot/SickPicRoot", night);
		// Location 9 on day 2 enters 600100 instead of day 1's 600101, under the day sky, with
		// 03:27 on its timer.
		string day = StandingAt(9, 2).Play(Enter("show Sky_Day", "show Sky_Night", "show PlayerInfoRoot/TimeRoot", "show MiniMapRoot"));
		Assert.Contains("Flurry EnterMap MapId 600100", day);
		Assert.Contains("! no active object at Sky_Night", day);
		Assert.DoesNotContain("! no active object at Sky_Day", day);
		Assert.Contains("PlayerInfoRoot/TimeRoot/TimeLabel: TIME LEFT: 03:27", day);
		Assert.Contains("MiniMapRoot/MapNameLabel: Forest", day);
		Assert.DoesNotContain("! no active object at MiniMapRoot", day);
	}

	[Fact]
	public void EffectsSettingSwitchesTheShadowAndIsKept()
	{
		// Both runs use the same script: print the shadow, flip effects from the in-map settings,
		// print it again.
		string[] toggle = Enter("show RealTimeShadow", "click PlayerInfoRoot/SettingRoot", "click SettingRoot/SettingRoot/EffectBtn", "show RealTimeShadow",
			"click SettingRoot/SettingRoot/CloseBtn");
		var on = StandingAt(1, 1);
		string output = on.Play(toggle);
		// shows[1] is the text before the flip and shows[2] the text after it.
		string[] shows = output.Split("> show RealTimeShadow");
		Assert.DoesNotContain("! no active", shows[1]);
		Assert.Contains("! no active object at RealTimeShadow", shows[2]);
		// Turning effects off is saved.
		Assert.Contains("SettingData\t1_1_1_1_0", on.Prefs());
		// Starting from that saved value, the shadow is hidden at first and the flip brings it
		// back.
		string savedOff = StandingAt(1, 1, "s\tSettingData\t1_1_1_1_0").Play(toggle);
		shows = savedOff.Split("> show RealTimeShadow");
		Assert.Contains("! no active object at RealTimeShadow", shows[1]);
		Assert.DoesNotContain("! no active", shows[2]);
		Assert.DoesNotContain("Error", output + savedOff);
	}
}
