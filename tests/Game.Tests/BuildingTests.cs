/*
 * Drives the game through scripted steps on a returning save and checks four buildings: the
 * storehouse, the workshop, bag crafting and the mailbox. Each test seeds one save line, plays a
 * step list and asserts on label text in the printed output and on values written back to the
 * save. Most tests split the output at each "> show", so index 1 holds the first shown screen,
 * index 2 the next, and so on.
 */
using Xunit;
using static GameRun;
using static ItemsTests;

public class BuildingTests
{
	/// <summary>
	/// Both routes end by pressing and releasing Collect after the walk, then wait 3 before the
	/// test's own steps follow.
	/// </summary>
	static readonly string[] ToStoreHouse = FromMenu(Walk(60, -10, 15), "wait 1", "press " + Collect, "release " + Collect, "wait 3");
	static readonly string[] ToWorkShop = FromMenu(Walk(-47, -38, 13), "wait 1", "press " + Collect, "release " + Collect, "wait 3");
	/// <summary>
	/// Prefix shared by the workshop's count, produce, speed-up and collect buttons.
	/// </summary>
	const string Shop = "WorkShopRoot/UnlockRoot/";

	// Items come from a seeded save (see GameRun.Returning).
	[Fact]
	public void StorehouseIsBuiltFromBackpackResourcesThenKeepsItemsAndUnlocksASecondBox()
	{
		// The storehouse costs 4 of 100101 and 2 of 100102. The first screen shows 10/4, and the
		// next test shows 1/2 for the second. After building, slot 0's remaining 6 is dragged into
		// box 0, and slot 1 keeps 10 - 2 = 8.
		var run = Returning(1, 0, 0, "s\tBackPack\t0_100101_10_0;1_100102_10_0");
		string output = run.Play(Steps(ToStoreHouse, "show BuildingRoot", "click BuildingRoot/BuildBtnWidget", "show ProgressLineRoot", "wait 3",
			"press " + Collect, "release " + Collect, "wait 2", "drag StoreHouseRoot/BackPackRoot/0/ItemUIList 0 -200", "show StoreHouseRoot",
			"click StoreHouseRoot/Box2Btn", "show MessageBoxUIRoot", "click MessageBoxUIRoot/OKBtnRoot", "click StoreHouseRoot/CloseBtn"));
		string[] shows = output.Split("> show");
		Assert.Contains("BuildingRoot/NameLabel: Storehouse", shows[1]);
		Assert.Contains("ResourceNumLabelList: 10/4", shows[1]);
		Assert.Contains("ProgressLineRoot/TipLabel: Building...", shows[2]);
		Assert.Contains("StoreHouseRoot/BoxRoot/0/ItemUIList/NumLabel: 6", shows[3]);
		Assert.Contains("StoreHouseRoot/BackPackRoot/1/ItemUIList/NumLabel: 8", shows[3]);
		Assert.Contains("MessageLabel: Unlock a new storehouse for 25 diamonds?", shows[4]);
		Assert.Equal("0_100101_6_0", Saved(run, "StoreHouse0"));
		Assert.Equal("2", Saved(run, "StoreHouseNum"));
		// Unlocking box 2 for 25 diamonds leaves 99999974, which is 25 below 99999999.
		Assert.Equal("99999974", Saved(run, "Diamond"));
	}

	[Fact]
	public void BuildingWithoutEnoughMaterialsDoesNothing()
	{
		var run = Returning(1, 0, 0, "s\tBackPack\t0_100101_10_0;1_100102_1_0");
		string output = run.Play(Steps(ToStoreHouse, "show BuildingRoot", "click BuildingRoot/BuildBtnWidget", "wait 3", "show", SaveByLeaving));
		// The have-count 1 is wrapped in colour tags because it is below the 2 needed. The
		// backpack save stays exactly as seeded.
		Assert.Contains("ResourceNumLabelList: [ff0000]1[-]/2", output);
		Assert.DoesNotContain("Building...", output);
		Assert.Equal("0_100101_10_0;1_100102_1_0", Saved(run, "BackPack"));
	}

	[Fact]
	public void WorkshopCraftsOnATimerSpeedsUpForDiamondsAndCollects()
	{
		var run = Returning(1, 0, 0, "s\tBackPack\t0_100101_10_0;1_100102_10_0;2_100103_20_0");
		string output = run.Play(Steps(ToWorkShop, "click BuildingRoot/BuildBtnWidget", "wait 3", "press " + Collect, "release " + Collect, "wait 2",
			"click WorkShopRoot/ItemRootTable/3", "click " + Shop + "AddNumBtn", "click " + Shop + "AddNumBtn", "click " + Shop + "AddNumBtn", "click " + Shop + "AddNumBtn",
			"show UIRoot/WorkShopRoot", "show SystemTipRoot", "click " + Shop + "ReduceNumBtn", "click " + Shop + "ProduceBtn", "wait 2", "show UIRoot/WorkShopRoot",
			"click " + Shop + "SpeedUpBtn", "click " + Shop + "ProduceBtn", "wait 16", "show UIRoot/WorkShopRoot", "click " + Shop + "CollectBtn",
			"click WorkShopRoot/CloseBtn", SaveByLeaving));
		string[] shows = output.Split("> show");
		Assert.Contains("WorkShopRoot/ProduceItemLabel: 4", shows[1]);
		Assert.Contains("TipLabel: Not enough materials.", shows[2]);
		Assert.Contains("WorkShopRoot/NeedTimeLabel: 00:43", shows[3]);
		Assert.Contains("SpeedUpGoldLabel: 1", shows[3]);
		Assert.Contains("WorkShopRoot/NeedTimeLabel: 00:00", shows[4]);
		// One diamond goes on the speed-up, matching SpeedUpGoldLabel: 1.
		Assert.Equal("99999998", Saved(run, "Diamond"));
		// 100101 falls from 10 to 4 and 100102 from 10 to 6. The 20 of 100103 in slot 2 is gone,
		// and four single 100011 entries fill slots 2 to 5.
		Assert.Equal("0_100101_4_0;1_100102_6_0;2_100011_1_100;3_100011_1_100;4_100011_1_100;5_100011_1_100", Saved(run, "BackPack"));
	}

	[Fact]
	public void BagCraftingKeepsThePickaxeLockedUntilAnAxeIsMade()
	{
		var run = Returning(1, 0, 0, "s\tBackPack\t0_100101_10_0;1_100102_10_0");
		string output = run.Play(FromMenu("click PlayerCtlRoot/WorkShopRoot", "click PackWorkShopRoot/ItemRootTable/4",
			"show PackWorkShopRoot/LockRoot", "click PackWorkShopRoot/ItemRootTable/ItemObjList", "click PackWorkShopRoot/UnlockRoot/ProduceBtn",
			"wait 3", "click PackWorkShopRoot/ItemRootTable/1", "show PackWorkShopRoot", "click PackWorkShopRoot/CloseBtnRootWidget", SaveByLeaving));
		string[] shows = output.Split("> show");
		Assert.Contains("LockLabel: Produce Axe to Unlock", shows[1]);
		Assert.Contains("PackWorkShopRoot/ItemNameLabel: Pickaxe", shows[2]);
		Assert.DoesNotContain("LockLabel", shows[2]);
		// The axe craft took 2 of 100101 and 1 of 100102 and added one 100001 in slot 2.
		Assert.Equal("0_100101_8_0;1_100102_9_0;2_100001_1_50", Saved(run, "BackPack"));
	}

	[Fact]
	public void MailboxOpensTheNewestMailCollectsItsItemsAndDeletesMail()
	{
		var run = Returning(1, 0, 0, "s\tMailData\t2_50_0_1_0;4_100_1_1_1_100203:2,100202:2");
		string output = run.Play(FromMenu(Walk(27, -54, 9), "wait 1", "press " + Collect, "release " + Collect, "wait 3",
			"show MailBoxRoot", "click MailBoxRoot/InfoRoot/CollectBtn", "click MailBoxRoot/MailItemGride/1", "show MailBoxRoot/InfoRoot",
			"click MailBoxRoot/InfoRoot/DeleteBtn", "show MailBoxRoot/MailItemGride", "click MailBoxRoot/CloseBtn", SaveByLeaving));
		string[] shows = output.Split("> show");
		Assert.Contains("MailItemGride/MailItemList/NameLabel: Care Package", shows[1]);
		Assert.Contains("InfoRoot/TitleLabel: Care Package", shows[1]);
		Assert.Contains("InfoRoot/ItemIconPic/ItemNumLabel: 2", shows[1]);
		Assert.Contains("InfoRoot/TitleLabel: Mail Order", shows[2]);
		Assert.DoesNotContain("Mail Order", shows[3]);
		// Mail 4 is listed first and carries 100203:2 and 100202:2. Collecting moves those into
		// backpack slots 0 and 1 and drops its item part. Deleting mail 2 leaves only mail 4.
		Assert.Equal("4_100_0_1_0", Saved(run, "MailData"));
		Assert.Equal("0_100203_2_1;1_100202_2_1", Saved(run, "BackPack"));
	}
}
