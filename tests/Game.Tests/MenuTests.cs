/*
 * Drives the main menu and its panels (continue or new game, death screen, upgrades, shop, mail
 * packs, sale, daily reward, settings and quitting) through scripted sessions, and checks what
 * they print and save. Each test builds a GameRun with Returning, seeding saved state from the
 * tab-separated lines after its three numbers. It then hands Play a list of commands such as wait,
 * click, show and key, and searches the text that comes back. Prefs returns the saved lines
 * afterwards in the same "type, key, value" form used to seed them. Where Play is called twice on
 * one run, the second session starts from what the first one saved.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;
using static GameRun;

public class MenuTests
{
	/// <summary>
	/// Reads a number that the run prints rather than a fixed one, such as a shop price. The label
	/// is escaped so its slashes and dots match literally, and the first "label: digits" match
	/// wins: for "…/CostLabel: 120" it returns 120. If the label never appears, the group is empty
	/// and int.Parse throws, which fails the calling test.
	/// </summary>
	static int Number(string output, string label)
	{
		return int.Parse(Regex.Match(output, Regex.Escape(label) + ": (\\d+)").Groups[1].Value);
	}

	[Fact]
	public void MainMenuShowsTheTopLineAndGoesOnBySavedProgress()
	{
		// Last played late in the year before: today is still the day's first start.
		GameRun run = Returning(11, 2, 2, "i\tGold\t1234", "i\tDiamond\t56", "i\tLevel\t3", "i\tExp\t150", "i\tLastLoginDay\t366");
		// The menu tap takes the continue path, which lands on the world map (ChooseMapBaseRoot)
		// rather than on a fresh Home map.
		string output = run.Play("wait 1.5", "show", "click MainSceneMenuRoot/NewGameBtn", "wait 3", "show ChooseMapBaseRoot");
		Assert.Contains("MainSceneMenuRoot/NewGameBtn/NewGameLabel: CONTINUE", output);
		Assert.Contains("MainSceneTopLineRoot/GoldLabel: 1234", output);
		Assert.Contains("MainSceneTopLineRoot/DiamondLabel: 56", output);
		Assert.Contains("MainSceneTopLineRoot/LevelLabel: Lv.3", output);
		Assert.Contains("ChooseMapBaseRoot/DateLabel: DAY[0acab6]2[-]", output);
		Assert.DoesNotContain("Error", output);
		// The saved LastLoginDay of 366 is replaced by today's day of the year. The trailing "\n"
		// stops a prefix match, so on day 36 a leftover "366" line would not pass.
		Assert.Contains("i\tLastLoginDay\t" + DateTime.Now.DayOfYear + "\n", run.Prefs());

		// A run seeded with no saved lines offers NEW GAME, and that tap lands in the Home map
		// instead of on the world map.
		output = Returning(1, 0, 0).Play("wait 1.5", "show MainSceneMenuRoot", "click MainSceneMenuRoot/NewGameBtn", "wait 3", "show MiniMapRoot");
		Assert.Contains("MainSceneMenuRoot/NewGameBtn/NewGameLabel: NEW GAME", output);
		Assert.Contains("MiniMapRoot/MapNameLabel: Home", output);
	}

	[Fact]
	public void SavedDeathOpensTheDeadScreenThenANewGame()
	{
		// With DeadFlag 1 saved, the menu tap leads to the death screen, and DeadType picks the
		// reason text shown there.
		GameRun run = Returning(11, 3, 3, "i\tGameDayTime\t5", "i\tDeadFlag\t1", "i\tDeadType\t2", "i\tGold\t0", "i\tExp\t90");
		string output = run.Play("wait 1.5", "click MainSceneMenuRoot/NewGameBtn", "wait 6", "show DeadUIRoot", "click DeadUIRoot/SureBtn",
			"wait 3", "show MainSceneTopLineRoot", "show MainSceneMenuRoot");
		Assert.Contains("DeadUIRoot/SumGoldLabel: +40(+0%)", output);
		// 90 of 100 exp plus 180 earned ends at Lv.2 with 170 of 200: one level gained, counted once.
		Assert.Contains("DeadUIRoot/LevelLabel: Lv.2", output);
		// The 40 gold reward is added to the seeded 0 once the screen is confirmed.
		Assert.Contains("MainSceneTopLineRoot/GoldLabel: 40", output);
		Assert.Contains("MainSceneMenuRoot/NewGameBtn/NewGameLabel: NEW GAME", output);
		// Confirming writes DeadFlag back to 0, and the menu label already reads NEW GAME.
		Assert.Contains("i\tDeadFlag\t0", run.Prefs());

		// Here the tap goes to ContinueBtn and only the reason label is read; DeadType 7 gives the
		// hunger-or-thirst text.
		output = Returning(11, 3, 3, "i\tDeadFlag\t1", "i\tDeadType\t7").Play("wait 1.5", "click MainSceneMenuRoot/ContinueBtn", "wait 1",
			"show DeadUIRoot/DieReasonLabel");
		Assert.Contains("DeadUIRoot/DieReasonLabel: You died of hunger or thirst.", output);
	}

	[Fact]
	public void UpgradeIsBoughtWithGoldOnlyWhenThereIsEnough()
	{
		// Both runs share these steps so that only the seeded gold differs: open upgrades, tap the
		// first row's button, wait, print everything, close.
		string[] steps = { "wait 1.5", "click MainSceneMenuRoot/UpgradeBtn", "click UpgradeRoot/LineGrid/UpgradeLineList/BtnRoot/UpgradeBtn",
			"wait 1.2", "show", "click UpgradeRoot/CloseBtn" };
		GameRun rich = Returning(11, 1, 1, "i\tGold\t600", "i\tLevel\t2");
		string output = rich.Play(steps);
		// 600 gold leaves 100, so the first level costs 500; the row then asks 800 for its second
		// level.
		Assert.Contains("MainSceneTopLineRoot/GoldLabel: 100", output);
		Assert.Contains("UpgradeRoot/LineGrid/1/LvLabel: Lv.1/2", output);
		// A lock reading UNLOCK AT Lv.3 stays shown for this level-2 player, while nothing under
		// the bought row's UpgradeLineList is locked.
		Assert.Contains("UpgradeRoot/LineGrid/1/LockRoot/LockLabel: UNLOCK AT Lv.3", output);
		Assert.Contains("UpgradeRoot/LineGrid/UpgradeLineList/BtnRoot/UpgradeBtn/BtnLabel: 800", output);
		Assert.DoesNotContain("UpgradeRoot/LineGrid/UpgradeLineList/Lock", output);
		// The purchase is written to PlayerUpgradeData in the same session.
		Assert.Contains("s\tPlayerUpgradeData\t50001", rich.Prefs());

		// 400 is under the 500 price, so gold stays at 400, the row stays at Lv.0/2, and
		// PlayerUpgradeData never takes the value starting with 5 that the purchase wrote.
		GameRun poor = Returning(11, 1, 1, "i\tGold\t400");
		output = poor.Play(steps);
		Assert.Contains("MainSceneTopLineRoot/GoldLabel: 400", output);
		Assert.Contains("UpgradeRoot/LineGrid/UpgradeLineList/LvLabel: Lv.0/2", output);
		Assert.DoesNotContain("PlayerUpgradeData\t5", poor.Prefs());

		// Traveller has one level: once bought, its button is gone and a second tap charges nothing.
		output = Returning(11, 1, 1, "i\tGold\t2100").Play("wait 1.5", "click MainSceneMenuRoot/UpgradeBtn", "click UpgradeRoot/GeniusBtn",
			"click UpgradeRoot/LineGrid/UpgradeLineList/BtnRoot/UpgradeBtn", "click UpgradeRoot/LineGrid/UpgradeLineList/BtnRoot/UpgradeBtn",
			"wait 1.2", "show MainSceneTopLineRoot");
		// A single 1000-gold charge: 2100 − 1000 = 1100, where a second charge would have left
		// 100.
		Assert.Contains("MainSceneTopLineRoot/GoldLabel: 1100", output);
	}

	[Fact]
	public void UpgradeTutorialFollowsTheFirstShopVisit()
	{
		GameRun run = Returning(1, 1, 1);
		// The daily panel is closed first; the upgrade tip is expected only after the shop has
		// been opened and closed.
		string output = run.Play("wait 1.5", "click DailyRoot/CloseBtn", "click MainSceneTopLineRoot/ShopBtn", "click ShopRoot/CloseBtn",
			"show TutorialUIRoot", "click MainSceneMenuRoot/UpgradeBtn", "show TutorialUIRoot",
			"click UpgradeRoot/LineGrid/UpgradeLineList/BtnRoot/UpgradeBtn", "show TutorialUIRoot");
		Assert.Contains("TutorialUIRoot/TipLabel: Tap Upgrade.", output);
		Assert.Contains("TutorialUIRoot/TipLabel: Tap to learn a skill.", output);
		// The text after the last "> show TutorialUIRoot" has no TipLabel, so learning a skill
		// ends this tutorial step.
		Assert.DoesNotContain("TipLabel", output.Substring(output.LastIndexOf("> show TutorialUIRoot")));
		Assert.Contains("i\tIsTutorialFinish\t9", run.Prefs());
		Assert.DoesNotContain("Error", output);
	}

	[Fact]
	public void ShopSellsBoosterGoodsForTheirPriceAndRefreshes()
	{
		// Both currencies are seeded so the purchase succeeds whichever one the first booster item
		// is priced in.
		GameRun run = Returning(11, 1, 1, "i\tGold\t5000", "i\tDiamond\t50");
		string output = run.Play("wait 1.5", "click MainSceneTopLineRoot/ShopBtn",
			"click ShopRoot/BosterBtn", "show ShopRoot", "click ShopRoot/NormalRoot/Item0/ItemList", "wait 0.1", "show",
			"wait 20", "show ShopRoot/NormalRoot/NormalTimeLabel");
		// The price is read from the run, not assumed.
		int cost = Number(output, "ShopRoot/NormalRoot/Item0/ItemList/CostLabel");
		Assert.Contains("ShopRoot/NormalRoot/NormalTimeLabel: Refresh Time : 00:19", output);
		Assert.Contains("GetItemUIRoot/ItemLineRootList/NumLabel: + ", output);
		bool byGold = output.Contains("MainSceneTopLineRoot/GoldLabel: " + (5000 - cost));
		bool byDiamond = output.Contains("MainSceneTopLineRoot/DiamondLabel: " + (50 - cost));
		// Exactly one currency drops by the price. With a cost of 30, either gold reads 4970 or
		// diamonds read 20, never both and never neither.
		Assert.True(byGold ^ byDiamond);
		// The goods are saved with the price, so a relaunch finds both.
		Assert.Matches("s\tBackPack\t0_\\d+_\\d+_", run.Prefs());
		// The saved balance matches the currency that paid.
		Assert.Contains(byGold ? "i\tGold\t" + (5000 - cost) : "i\tDiamond\t" + (50 - cost), run.Prefs());
		// The last show, 20 s after the purchase, still reads 00:1x.
		Assert.Contains("Refresh Time : 00:1", output.Substring(output.LastIndexOf("> show")));
	}

	[Fact]
	public void MailboxGoodsArriveByMailAndPacksStayUnpaid()
	{
		GameRun run = Returning(11, 1, 1, "i\tGold\t5000", "i\tDiamond\t50");
		// Buys the first normal item, then taps a gold pack and a diamond pack whose orders are
		// only sent.
		string output = run.Play("wait 1.5", "click MainSceneTopLineRoot/ShopBtn", "click ShopRoot/NormalRoot/Item0/ItemList", "wait 0.1",
			"click ShopRoot/GoldBtn", "click ShopRoot/GoldRoot/2", "click ShopRoot/DiamondBtn", "click ShopRoot/DiamondRoot/0", "show");
		// A system tip and a saved MailData line show that the goods went to the mailbox.
		Assert.Contains("SystemTipRoot/MessageLineRootList/TipLabel:", output);
		Assert.Contains("s\tMailData\t", run.Prefs());
		Assert.Contains("Billing 2: order sent, unpaid", output);
		Assert.Contains("Billing 6: order sent, unpaid", output);
		// Only the normal item was paid, in one currency, so exactly one seeded balance still
		// shows unchanged.
		Assert.True(output.Contains("MainSceneTopLineRoot/DiamondLabel: 50") ^ output.Contains("MainSceneTopLineRoot/GoldLabel: 5000"));
	}

	[Fact]
	public void SalePackShowsWhileItsTimeRuns()
	{
		// Seconds since the Unix epoch, the scale the saved SaleStartTime uses here.
		long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		string output = Returning(11, 1, 1, "s\tSaleStartTime\t" + now).Play("wait 1.5", "show MainSceneMenuRoot", "show ShopRoot",
			"click ShopRoot/SaleRoot/SaleBtnRoot/SaleBuyBtn");
		// About 1.5 s after a sale started now, a 48-hour window reads 47:59:5x on both the menu
		// and the shop.
		Assert.Contains("MainSceneMenuRoot/SaleRoot/SaleTimeLabel: 47:59:5", output);
		Assert.Contains("ShopRoot/SaleRoot/SaleTimeLabel: 47:59:5", output);
		Assert.Contains("Billing 12: order sent, unpaid", output);

		// Starting 172800 s (48 h) ago puts the sale at its end, so neither a sale timer nor the
		// shop panel is printed.
		output = Returning(11, 1, 1, "s\tSaleStartTime\t" + (now - 172800)).Play("wait 1.5", "show");
		Assert.DoesNotContain("SaleTimeLabel", output);
		Assert.DoesNotContain("ShopRoot", output);
	}

	[Fact]
	public void DailyRewardIsPaidOncePerDay()
	{
		// Three days claimed: Day 4 is today's, unmarked until claimed; the circle stays on it after the claim.
		GameRun run = Returning(11, 1, 1, "i\tGold\t0", "i\tDailyBonusDays\t3");
		string output = run.Play("wait 1.5", "show DailyRoot/Day4/FinishRootList", "click DailyRoot/Day4", "click DailyRoot/Day4",
			"click DailyRoot/Day5", "show DailyRoot/Day4/FinishRootList", "show DailyRoot/Day5/SelectCircleList", "click DailyRoot/CloseBtn",
			"show MainSceneTopLineRoot");
		// Splitting on the claim taps gives the text before the first tap (claim[0]), the text
		// between the two taps, and the text after the second tap to the end (claim[2]).
		string[] claim = output.Split("> click DailyRoot/Day4");
		Assert.Contains("! no active object at DailyRoot/Day4/FinishRootList", claim[0]);
		Assert.DoesNotContain("! no active object at DailyRoot/Day4/FinishRootList", claim[2]);
		Assert.Contains("! no active object at DailyRoot/Day5/SelectCircleList", claim[2]);
		// Two Day4 taps and a Day5 tap pay once: 0 + 400 = 400, and the claimed count goes from 3
		// to 4.
		Assert.Contains("MainSceneTopLineRoot/GoldLabel: 400", output);
		Assert.Contains("i\tDailyBonusDays\t4", run.Prefs());

		// A second session on the same day shows no daily panel and pays nothing more.
		output = run.Play("wait 1.5", "show");
		Assert.DoesNotContain("DailyRoot", output);
		Assert.Contains("MainSceneTopLineRoot/GoldLabel: 400", output);
	}

	[Fact]
	public void SettingsAreSavedAndKeptAfterARestart()
	{
		GameRun run = Returning(11, 1, 1, "i\tRateFlag\t1");
		// Music, effects and notifications are switched in the menu settings, then the fast option
		// in the world-map settings, before quitting with Escape and Yes.
		string output = run.Play("wait 1.5", "click MainSceneTopLineRoot/SettingBtn", "click SettingRoot/SettingRoot/MusicBtn",
			"click SettingRoot/SettingRoot/EffectBtn", "click SettingRoot/SettingRoot/MenuSettingRoot/NotificationBtn",
			"click SettingRoot/SettingRoot/MenuSettingRoot/CreditBtn", "show SettingRoot", "click SettingRoot/CreditRoot/CreditCloseBtn",
			"click SettingRoot/SettingRoot/CloseBtn", "click MainSceneMenuRoot/NewGameBtn", "wait 3",
			"click ChooseMapBaseRoot/SettingBtn", "click SettingRoot/SettingRoot/GameSettingRoot/FastBtn",
			"click SettingRoot/SettingRoot/CloseBtn", "key Escape", "click ExitRoot/YesBtn");
		Assert.Contains("BGM off", output);
		Assert.Contains("SettingRoot/CreditRoot/CreditLabel: CREDITS", output);
		// The choices from both settings panels end up in one SettingData line.
		Assert.Contains("s\tSettingData\t0_1_0_2_0", run.Prefs());

		// A relaunch reads them back: the three switched options show OFF, sound stays ON, and no
		// "BGM 1" line is printed.
		output = run.Play("wait 1.5", "click MainSceneTopLineRoot/SettingBtn", "show SettingRoot");
		Assert.DoesNotContain("BGM 1", output);
		Assert.Contains("SettingRoot/SettingRoot/MusicBtn/MusicOff: MUSIC OFF", output);
		Assert.Contains("SettingRoot/SettingRoot/EffectBtn/EffectOff: EFFECTS OFF", output);
		Assert.Contains("SettingRoot/SettingRoot/MenuSettingRoot/NotificationBtn/NotificationOff: NOTIFICATIONS OFF", output);
		Assert.Contains("SettingRoot/SettingRoot/SoundBtn/SoundOn: SOUND ON", output);
	}

	[Fact]
	public void WorldMapSettingsLeadBackToTheMainMenu()
	{
		// The main-menu button in the world map's settings returns to the menu, where the game
		// already counts as begun (CONTINUE).
		string output = Returning(11, 1, 1, "i\tRateFlag\t1").Play("wait 1.5", "click MainSceneMenuRoot/NewGameBtn", "wait 3",
			"click ChooseMapBaseRoot/SettingBtn", "click SettingRoot/SettingRoot/GameSettingRoot/MainMenuBtnRoot/MainMenuBtn", "wait 3",
			"show MainSceneMenuRoot");
		Assert.Contains("MainSceneMenuRoot/NewGameBtn/NewGameLabel: CONTINUE", output);
	}

	[Fact]
	public void EscapeAsksBeforeQuittingAndRatingIsAskedOnce()
	{
		GameRun run = Returning(11, 1, 1);
		// Escape opens the exit dialog twice: No closes it the first time, then More Games is used
		// there and again from the menu. After a new game the rating button is tapped before
		// quitting with Yes.
		string output = run.Play("wait 1.5", "key Escape", "click ExitRoot/NoBtn", "key Escape", "click ExitRoot/MoreGamesBtn",
			"click MainSceneMenuRoot/MoreGameBtn", "click MainSceneMenuRoot/NewGameBtn", "wait 3", "click RateRoot/RateBtn",
			"key Escape", "click ExitRoot/YesBtn", "show");
		// One "more games" line is printed per more-games button.
		Assert.Equal(2, Regex.Matches(output, "Platform: more games").Count);
		Assert.Contains("Platform: rating", output);
		// No "> show" means the final show never ran, because the Yes tap ended the session.
		Assert.DoesNotContain("> show", output);
		Assert.Contains("i\tIsTutorialFinish\t27", run.Prefs());

		// Once rated, the same path shows no rating dialog.
		output = run.Play("wait 1.5", "click MainSceneMenuRoot/NewGameBtn", "wait 3", "click RateRoot/RateBtn");
		Assert.Contains("! no active object at RateRoot/RateBtn", output);
	}
}
