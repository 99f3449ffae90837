using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

public class PlayMapTests
{
	static string[] Steps(params object[] parts)
	{
		var l = new List<string>();
		foreach (object p in parts)
			if (p is string) l.Add((string)p); else l.AddRange((IEnumerable<string>)p);
		return l.ToArray();
	}

	static IEnumerable<string> Walk(int dx, int dy, int times)
	{
		return Enumerable.Repeat("drag JoyStickRoot/BottomContainer " + dx + " " + dy, times);
	}

	static string Prefs(GameRun run)
	{
		return File.ReadAllText(Path.Combine(run.DataDir, "PlayerPrefs.txt"));
	}

	[Fact]
	public void NewPlayerLoadsIntoHomeMapWithHudAndBeginScreen()
	{
		string output = new GameRun().Play("wait 0.2", "show ChangeSceneLoadingRoot", "wait 0.5", "show ChangeSceneLoadingRoot",
			"wait 3", "show", "click BeginGameRoot/CloseBtn", "show TutorialUIRoot");
		Assert.Contains("ChangeSceneLoadingRoot/PercentLabel: LOADING...15%", output);
		Assert.Contains("ChangeSceneLoadingRoot/PercentLabel: LOADING...60%", output);
		Assert.Contains("MiniMapRoot/MapNameLabel: Home", output);
		Assert.Contains("PlayerInfoRoot/HpLabel: 100", output);
		Assert.Contains("PlayerInfoRoot/DayTimeLabel: DAY:[00fce2]1", output);
		Assert.Contains("TaskInfoRoot/RootWidget/TaskTitleLabel: Make an Axe", output);
		Assert.Contains("TutorialUIRoot/TipLabel: Drag the joystick to move.", output);
		Assert.DoesNotContain("Error", output);
		Assert.DoesNotContain("! ", output);
	}

	[Fact]
	public void TutorialFirstStepsFollowTheJoystickWalkAndCollectButton()
	{
		string output = new GameRun().Play(Steps("wait 4", "click BeginGameRoot/CloseBtn", Walk(33, 50, 13),
			"show TutorialUIRoot", "press PlayerCtlRoot/CollectBtnRoot/CollectBtnListener", "wait 1", "show ProgressLineRoot"));
		Assert.Contains("Flurry 102", output);
		Assert.Contains("TutorialUIRoot/TipLabel: Tap to open the box.", output);
		Assert.Contains("Flurry 104", output);
		Assert.Contains("ProgressLineRoot/TipLabel: Opening...", output);
		Assert.DoesNotContain("Error", output);
	}

	[Fact]
	public void WalkFollowsTheCameraDirection()
	{
		string straight = new GameRun().Play(Steps("wait 4", "click BeginGameRoot/CloseBtn", Walk(0, 60, 13), "show TutorialUIRoot"));
		Assert.Contains("TutorialUIRoot/TipLabel: Walk to the box.", straight);
		string turned = new GameRun().Play(Steps("wait 4", "click BeginGameRoot/CloseBtn", "drag BottomRoot/EventListener 340 0",
			Walk(0, 60, 13), "show TutorialUIRoot"));
		Assert.Contains("TutorialUIRoot/TipLabel: Tap to open the box.", turned);
	}

	[Fact]
	public void HungerAndThirstFallEveryTwentySeconds()
	{
		string output = new GameRun().Play("wait 4", "click BeginGameRoot/CloseBtn", "wait 15", "show PlayerInfoRoot", "wait 2",
			"show PlayerInfoRoot", "wait 40", "show PlayerInfoRoot");
		string[] shows = output.Split("> show");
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
		string output = run.Play("wait 4", "click BeginGameRoot/CloseBtn", "click PlayerCtlRoot/ChangeMapBtn", "wait 4", "show");
		Assert.Contains("ChooseMapBaseRoot/DateLabel", output);
		Assert.DoesNotContain("PlayerInfoRoot", output);
		string prefs = Prefs(run);
		Assert.Contains("SceneEnterCount_600000\t1", prefs);
		Assert.Contains("SceneItemData_600000\t3001_", prefs);
		Assert.Contains("SceneNpcData_600000\t1001_", prefs);
	}
}
