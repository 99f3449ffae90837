/*
 * Covers travel on the world map. The view is dragged onto a location and the background tapped to
 * open its info panel. From there the player runs or walks, spends energy or diamonds, or meets a
 * day, item or energy lock. Each script goes through FromMenu, and results come from printed
 * labels and the saved prefs. Downloaded writes bundle files into a run's data directory before
 * Play, so the item-lock location opens straight to its lock.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Xunit;
using static GameRun;

public class WorldMapTests
{
	/// <summary>
	/// Bottom is the background listener. Each drag moves the view by the given amounts, and in
	/// every script it is followed by a 2 s wait and a tap on Bottom to open that location's panel.
	/// </summary>
	const string Bottom = "ChooseMapBottomRoot/EventListener";
	const string ToForest = "drag " + Bottom + " -170 -136";
	const string ToLake = "drag " + Bottom + " 204 -255";
	const string ToQuarry = "drag " + Bottom + " 255 170";

	const string Rated = "i\tRateFlag\t1";

	// Local resources as a finished download leaves them, so no download panel stands before the locks.
	static void Downloaded(GameRun run)
	{
		// The folder is created first because File.WriteAllText does not create missing
		// directories.
		Directory.CreateDirectory(Path.Combine(run.DataDir, "Bundle"));
		File.WriteAllText(Path.Combine(run.DataDir, "Bundle", "version.txt"), "11\n");
		File.WriteAllText(Path.Combine(run.DataDir, "Bundle", "filelist.txt"), "");
	}

	[Fact]
	public void TapRunMeetAnEventArriveAndEnter()
	{
		GameRun run = Returning(3, 1, 1, Rated);
		string output = run.Play(FromMenu("show ChooseMapBaseRoot", ToForest, "wait 2", "click " + Bottom, "wait 1", "show MapInfoRoot",
			"click MapInfoRoot/UnlockRoot/RunBtn", "wait 5", "show EventTipRoot", "click EventTipRoot/EventRoot/EventYesBtn",
			"show EventTipRoot", "click EventTipRoot/ResultRoot/ResultYesBtn", "wait 3", "show ChooseMapBaseRoot",
			"click EnableBtnList/RootObj/EnterBtnRoot", "wait 4", "show MiniMapRoot"));
		// Energy starts at 100/100. The forest's run costs 12, so it reads 88/100 afterwards.
		Assert.Contains("ChooseMapBaseRoot/EnergyValLabel: 100/100", output);
		Assert.Contains("ChooseMapBaseRoot/DateLabel: DAY[0acab6]1[-]", output);
		Assert.Contains("MapInfoRoot/MapNameLabel: Forest", output);
		// Running takes 7 s and walking 39 s; the 5 s wait covers the run.
		Assert.Contains("MapInfoRoot/UnlockRoot/RunTimeLabel: 7s", output);
		Assert.Contains("MapInfoRoot/UnlockRoot/WalkTimeLabel: 39s", output);
		Assert.Contains("MapInfoRoot/UnlockRoot/RunActivityValLabel: -12", output);
		Assert.Contains("EventTipRoot/EventRoot/EventTitleLabel:", output);
		Assert.Contains("EventTipRoot/ResultRoot/ResultInfoLabel:", output);
		Assert.Contains("ChooseMapBaseRoot/EnergyValLabel: 88/100", output);
		Assert.Contains("Flurry EnterMap MapId 600101", output);
		Assert.Contains("MiniMapRoot/MapNameLabel: Forest", output);
		// The event and the arrival are saved.
		Assert.Contains("i\tActiveEvent\t1", run.Prefs());
		Assert.Contains("s\tArrivedMapId\t1;9", run.Prefs());
		Assert.DoesNotContain("Error", output);
	}

	[Fact]
	public void PinchApartBringsTheCameraNearerAndTogetherTakesItBack()
	{
		string output = Returning(3, 1, 1, Rated).Play(FromMenu("pos Main Camera", "pinch 100", "wait 1", "pos Main Camera", "pinch -100", "wait 1",
			"pos Main Camera"));
		// "Main Camera: x y z" split on spaces gives "Main", "Camera:", x, y, so the height is at
		// index 3.
		float[] heights = output.Split("> pos Main Camera\n").Skip(1).Select(p => float.Parse(p.Split(' ')[3], CultureInfo.InvariantCulture)).ToArray();
		// Pinching apart by 100 lowers the camera more than 2 units; pinching together by 100
		// raises it more than 2 above where it started.
		Assert.True(heights[1] < heights[0] - 2f);
		Assert.True(heights[2] > heights[0] + 2f);
	}

	[Fact]
	public void MapTutorialPointsAtTheForestThenAtRun()
	{
		GameRun run = Returning(1, 1, 1, Rated);
		string output = run.Play(FromMenu("show TutorialUIRoot", ToForest, "wait 2", "click " + Bottom, "wait 1", "show TutorialUIRoot",
			"click MapInfoRoot/UnlockRoot/RunBtn", "show TutorialUIRoot"));
		Assert.Contains("TutorialUIRoot/TipLabel: Tap the forest.", output);
		Assert.Contains("TutorialUIRoot/TipLabel: Tap Run to travel there.", output);
		// No tip follows the Run tap, so this part of the tutorial ends there.
		Assert.DoesNotContain("TipLabel", output.Substring(output.LastIndexOf("> show TutorialUIRoot")));
		Assert.Contains("i\tIsTutorialFinish\t3", run.Prefs());
		Assert.DoesNotContain("Error", output);
	}

	[Fact]
	public void RunWithoutEnergyOffersEnergyForDiamonds()
	{
		long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		// LastEnergyTime is set to now, and the poor run still reads the seeded 5 energy.
		string[] seed = { Rated, "i\tEnergy\t5", "s\tLastEnergyTime\t" + now, "i\tDiamond\t30" };
		// Shared path: try to run with 5 energy, read the offer, accept it, then read the world
		// map.
		string[] steps = FromMenu(ToForest, "wait 2", "click " + Bottom, "wait 1", "click MapInfoRoot/UnlockRoot/RunBtn", "show MessageBoxUIRoot",
			"click MessageBoxUIRoot/OKBtnRoot", "show ChooseMapBaseRoot");
		GameRun paid = Returning(3, 1, 1, seed);
		// Once full, the energy button sells nothing.
		string output = paid.Play(Steps(steps, "click ChooseMapBaseRoot/EnergyBtn", "click MessageBoxUIRoot/OKBtnRoot"));
		// Filling the 95 missing costs 24, leaving 30 − 24 = 6 diamonds and full energy.
		Assert.Contains("MessageBoxUIRoot/MessageLabel: Energy 5/100. Fill it up for 24 diamonds?", output);
		Assert.Contains("! no active object at MessageBoxUIRoot/OKBtnRoot", output);
		Assert.Contains("ChooseMapBaseRoot/EnergyValLabel: 100/100", output);
		Assert.Contains("ChooseMapBaseRoot/DiamondValLabel: 6", output);
		Assert.Contains("i\tDiamond\t6", paid.Prefs());

		GameRun poor = Returning(3, 1, 1, Rated, "i\tEnergy\t5", "s\tLastEnergyTime\t" + now, "i\tDiamond\t10");
		output = poor.Play(steps);
		// With 10 diamonds the purchase fails: both values stay the same and no travel timer
		// appears.
		Assert.Contains("ChooseMapBaseRoot/EnergyValLabel: 5/100", output);
		Assert.Contains("ChooseMapBaseRoot/DiamondValLabel: 10", output);
		Assert.DoesNotContain("PlayerPic/RemainTimeLabel", output);

		// Tapped by choice, the offer does not claim a lack.
		output = Returning(3, 1, 1, Rated, "i\tEnergy\t95", "s\tLastEnergyTime\t" + now).Play(FromMenu("click ChooseMapBaseRoot/EnergyBtn",
			"show MessageBoxUIRoot"));
		// Filling the 5 missing costs 2.
		Assert.Contains("MessageBoxUIRoot/MessageLabel: Energy 95/100. Fill it up for 2 diamonds?", output);
	}

	[Fact]
	public void TimeLockOpensOnlyOnItsDay()
	{
		string[] steps = FromMenu(ToLake, "wait 2", "click " + Bottom, "wait 1", "click MapInfoRoot/TimeLockRoot/TimeUnLockBtn", "show MapInfoRoot");
		string early = Returning(3, 1, 1, Rated).Play(steps);
		// On day 1 the lake shows only its day lock and no travel times.
		Assert.Contains("MapInfoRoot/TimeLockRoot/TimeLockLabel: Unlock At Day 2", early);
		Assert.DoesNotContain("WalkTimeLabel", early);

		GameRun run = Returning(3, 1, 2, Rated);
		string output = run.Play(steps);
		Assert.Contains("MapInfoRoot/MapNameLabel: Frozen Lake", output);
		// On day 2 it opens with a 72 s walk, and a ChooseMapGameData entry for location 2 is
		// saved.
		Assert.Contains("MapInfoRoot/UnlockRoot/WalkTimeLabel: 72s", output);
		Assert.Matches("ChooseMapGameData\t[^\\n]*;2_\\d+_\\d+_\\d+_0_", run.Prefs());
	}

	[Fact]
	public void ItemLockTakesTheItemsFromTheBackpack()
	{
		string[] steps = FromMenu(ToQuarry, "wait 2", "click " + Bottom, "wait 1", "show MapInfoRoot/ItemLockRoot",
			"click MapInfoRoot/ItemLockRoot/ItemUnLockBtn", "show MapInfoRoot");
		// The third field of the backpack entry is the count checked against 5 here.
		GameRun few = Returning(3, 1, 1, Rated, "s\tBackPack\t0_100101_3_0");
		Downloaded(few);
		string output = few.Play(steps);
		// 3 of 5 shows the count under a different colour code than 5 of 5 and keeps the lock
		// shut.
		Assert.Contains("MapInfoRoot/ItemLockRoot/ItemLockNumLabel: [ff0000]3[-]/5", output);
		Assert.DoesNotContain("WalkTimeLabel", output);

		GameRun enough = Returning(3, 1, 1, Rated, "s\tBackPack\t0_100101_5_0");
		Downloaded(enough);
		output = enough.Play(steps);
		Assert.Contains("MapInfoRoot/ItemLockRoot/ItemLockNumLabel: [6fa62f]5[-]/5", output);
		Assert.Contains("MapInfoRoot/UnlockRoot/WalkTimeLabel: 67s", output);
		// 5 of 5 opens the lock and saves the backpack line empty.
		Assert.Contains("s\tBackPack\t\n", enough.Prefs());
	}

	[Fact]
	public void WalkingCostsNoEnergyAndGoesOnAfterARestart()
	{
		GameRun run = Returning(3, 1, 1, Rated);
		string output = run.Play(FromMenu(ToForest, "wait 2", "click " + Bottom, "wait 1", "click MapInfoRoot/UnlockRoot/WalkBtn", "wait 1",
			"show ChooseMapBaseRoot", "key Escape", "click ExitRoot/YesBtn"));
		// A second into the 39 s walk, the remaining time reads 00:3x and energy is still full.
		Assert.Contains("ChooseMapBaseRoot/PlayerPic/RemainTimeLabel: 00:3", output);
		Assert.Contains("ChooseMapBaseRoot/EnergyValLabel: 100/100", output);
		// The trip is saved in Location, and a relaunch still shows a remaining time.
		Assert.Contains("s\tLocation\t1_9_", run.Prefs());

		output = run.Play(FromMenu("show ChooseMapBaseRoot/PlayerPic"));
		Assert.Contains("ChooseMapBaseRoot/PlayerPic/RemainTimeLabel: 00:", output);
	}

	[Fact]
	public void BonusMapShowsItsTimeAndGoesWhenExpired()
	{
		long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		// Three ChooseMapGameData entries are joined by ";". The third, for id 96, gets its start
		// time in each run.
		string maps = "s\tChooseMapGameData\t1_" + now + "_72_1_0_0;9_" + now + "_72_1_0_0;96_";
		string live = Returning(3, 1, 1, Rated, maps + now + "_100_1_0_1").Play(FromMenu("show ChooseMapBaseRoot/TipsPic"));
		// Started now, it shows a remaining time of 01:3x.
		Assert.Contains("ChooseMapBaseRoot/TipsPic/RemainTimeLabel: 01:3", live);

		// Started 200 s ago, it shows no timer and is dropped from the saved data.
		GameRun run = Returning(3, 1, 1, Rated, maps + (now - 200) + "_100_1_0_1");
		string gone = run.Play(FromMenu("show ChooseMapBaseRoot/TipsPic"));
		Assert.DoesNotContain("TipsPic/RemainTimeLabel", gone);
		Assert.DoesNotContain(";96_", run.Prefs());
	}
}
