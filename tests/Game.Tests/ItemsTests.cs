/*
 * Covers gathering, using, equipping, sorting and deleting items. Each test seeds a returning
 * player's save with BackPack or EquipPack entries, plays a script from the main menu, and checks
 * the printed UI text and the saved prefs. Entries in those prefs are joined by ';', with fields
 * joined by '_' and the slot first. A script that checks the save ends with SaveByLeaving, and
 * Saved then reads one key from PlayerPrefs.txt after the run.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;
using static GameRun;

public class ItemsTests
{
	/// <summary>
	/// Pressing and releasing this button gathers what is near. Stone needs it held, here for 2.5
	/// s.
	/// </summary>
	internal const string Collect = "PlayerCtlRoot/CollectBtnRoot/CollectBtnListener";
	internal const string Bag = "BackPackRoot/BackPackRoot/";
	/// <summary>
	/// Tapping the change-map button is the step after which these tests read the save.
	/// </summary>
	internal static readonly string[] SaveByLeaving = { "click PlayerCtlRoot/ChangeMapBtn", "wait 1" };

	/// <summary>
	/// Reads the first line whose second tab-separated field is the key and returns the third, or
	/// null. Every line must have at least two tabs, as Returning writes them.
	/// </summary>
	internal static string Saved(GameRun run, string key)
	{
		foreach (string line in File.ReadAllLines(Path.Combine(run.DataDir, "PlayerPrefs.txt")))
		{
			string[] p = line.Split('\t');
			if (p[1] == key) return p[2];
		}
		return null;
	}

	[Fact]
	public void GrassAndBerriesArePickedByHand()
	{
		var run = Returning(1, 0, 0);
		run.Play(FromMenu("press " + Collect, "release " + Collect, "wait 2", Walk(-25, 55, 9), "wait 1",
			"press " + Collect, "release " + Collect, "wait 2", SaveByLeaving));
		// Each pick adds one entry of count 2, in slots 0 and 1.
		Assert.Equal("0_100103_2_0;1_100201_2_0", Saved(run, "BackPack"));
	}

	[Fact]
	public void StoneNeedsAPickaxeAndEachHitWearsIt()
	{
		// The same script runs bare and with the seeded item, so only the item differs.
		string[] script = FromMenu(Walk(-48, -36, 4), "wait 1", "press " + Collect, "wait 2.5", "release " + Collect,
			"wait 1", "show SystemTipRoot", SaveByLeaving);
		string bare = Returning(1, 0, 0).Play(script);
		Assert.Contains("TipLabel: You need a pickaxe.", bare);
		var run = Returning(1, 0, 0, "s\tBackPack\t0_100002_1_50");
		run.Play(script);
		// Over the hits the item's last field drops from 50 to 48, and a new entry of count 4
		// lands in slot 1.
		Assert.Equal("0_100002_1_48;1_100102_4_0", Saved(run, "BackPack"));
	}

	[Fact]
	public void AFullBackpackLeavesTheGrassInPlace()
	{
		// Slots 0 to 31 each hold a stack of 20, which the game treats as a full backpack, so the
		// save must come back unchanged.
		string full = string.Join(";", Enumerable.Range(0, 32).Select(i => i + "_100102_20_0"));
		var run = Returning(1, 0, 0, "s\tBackPack\t" + full);
		string output = run.Play(FromMenu("press " + Collect, "release " + Collect, "wait 2", "show SystemTipRoot", SaveByLeaving));
		Assert.Contains("TipLabel: Your backpack is full.", output);
		Assert.Equal(full, Saved(run, "BackPack"));
		// The map's saved record for 1003 is still there, so the grass stays in place.
		Assert.StartsWith("1003_1_20_0_-20_", Saved(run, "SceneItemData_600000").Split(';').First(s => s.StartsWith("1003_")));
	}

	[Fact]
	public void DrinkFromTheBackpackAndEatFromTheQuickSlotUpToTheMaximum()
	{
		var run = Returning(1, 0, 0, "s\tBackPack\t0_100201_3_0;1_100202_2_0");
		string output = run.Play(FromMenu("wait 18", "show PlayerInfoRoot", "click PlayerCtlRoot/BagRoot",
			"click " + Bag + "1/ItemUIList", "show ActBtn", "click ActBtnRootWidget/ActBtn", "drag " + Bag + "0/ItemUIList 0 300",
			"click CloseRootWidget/CloseBtnWidget", "show PlayerCtlRoot/ItemBtnRoot", "click PlayerCtlRoot/ItemBtnRoot", "wait 1",
			"show PlayerInfoRoot", "show PlayerCtlRoot/ItemBtnRoot", SaveByLeaving));
		// shows[0] is the text before the first show; shows[1] is taken after 18 s, when both bars
		// have dropped to 97.
		string[] shows = output.Split("> show");
		Assert.Contains("HungryLabel: 97", shows[1]);
		Assert.Contains("ThirstyLabel: 97", shows[1]);
		Assert.Contains("ActBtnLabel: USE", shows[2]);
		Assert.Contains("ItemBtnRoot/ItemNumLabel: 3", shows[3]);
		Assert.Contains("HungryLabel: 100", shows[4]);
		Assert.Contains("ThirstyLabel: 100", shows[4]);
		Assert.Contains("ItemBtnRoot/ItemNumLabel: 2", shows[5]);
		// The stack dragged up 300 becomes quick slot 5; one bite takes it from 3 to 2. Both bars
		// cap at 100.
		Assert.Equal("4_100012_1_20;5_100201_2_0", Saved(run, "EquipPack"));
		// Using slot 1 from the backpack takes its count from 2 to 1.
		Assert.Equal("1_100202_1_0", Saved(run, "BackPack"));
	}

	[Fact]
	public void MedicineCuresSicknessAndPoison()
	{
		// Nine single entries fill slots 0 to 8, so the medicine sits in slot 9.
		string berries = string.Join(";", Enumerable.Range(0, 9).Select(i => i + "_100201_1_0"));
		var run = Returning(1, 0, 0, "s\tBackPack\t" + berries + ";9_100204_2_0", "i\tSick\t100", "i\tPoison\t100");
		string output = run.Play(FromMenu("click PlayerCtlRoot/BagRoot", "click " + Bag + "9/ItemUIList", "click ActBtnRootWidget/ActBtn",
			"click CloseRootWidget/CloseBtnWidget", "pos PlayerInfoRoot/PoisonPicRoot", SaveByLeaving));
		Assert.Contains("! no active object at PlayerInfoRoot/PoisonPicRoot", output);
		Assert.Equal("0", Saved(run, "Poison"));
		Assert.Equal("0", Saved(run, "Sick"));
		// Only the medicine changes, from 2 to 1.
		Assert.Equal(berries + ";9_100204_1_0", Saved(run, "BackPack"));
	}

	[Fact]
	public void ShopOnTheHomeMapShowsTheMoneyLineAndABoosterTakesItsGold()
	{
		string output = Returning(1, 0, 0).Play(FromMenu("click PlayerCtlRoot/ShopRoot", "show GameTopInfoRoot/GoldLabel",
			"click ShopRoot/NormalRoot/Item0/ItemList", "show GameTopInfoRoot/GoldLabel"));
		string[] shows = output.Split("> show");
		Assert.Contains("GoldLabel: 99999999", shows[1]);
		// The booster costs 300: 99999999 becomes 99999699.
		Assert.Contains("GoldLabel: 99999699", shows[2]);
	}

	[Fact]
	public void BackpackEquipsUnequipsFiltersAndShowsTheTooltip()
	{
		var run = Returning(1, 0, 0, "s\tBackPack\t0_100001_1_50;1_100201_3_0;2_100101_3_0;3_100102_4_0", "s\tEquipPack\t1_100011_1_100");
		string output = run.Play(FromMenu("click PlayerCtlRoot/BagRoot", "click " + Bag + "0/ItemUIList",
			"click ActBtnRootWidget/ActBtn", "show BackPackRoot/PlayerModelUIRoot", "click BackPackRoot/PlayerModelUIRoot/E4/EquipItemList",
			"show ActBtn", "click " + Bag + "ShowMaterialBtn", "show " + Bag.TrimEnd('/'), "click " + Bag + "ShowItemBtn", "show " + Bag.TrimEnd('/'),
			"click " + Bag + "ShowAllBtn", "press " + Bag + "1/ItemUIList", "wait 1.2", "show ItemInfoRoot", "release " + Bag + "1/ItemUIList",
			"click ActBtnRootWidget/ActBtn", "press BackPackRoot/PlayerModelUIRoot/E1/EquipItemList", "wait 1.2", "show ItemInfoRoot",
			"release BackPackRoot/PlayerModelUIRoot/E1/EquipItemList", "click CloseRootWidget/CloseBtnWidget", SaveByLeaving));
		// In order, the shows are: after equipping slot 0, the E4 action label, the material
		// filter, the item filter, and the two tooltips.
		string[] shows = output.Split("> show");
		Assert.Contains("AtkLabel: 30", shows[1]);
		Assert.Contains("ActBtnLabel: UNFIX", shows[2]);
		Assert.Contains(Bag + "0/ItemUIList/NumLabel: 3", shows[3]);
		Assert.Contains(Bag + "1/ItemUIList/NumLabel: 4", shows[3]);
		Assert.DoesNotContain("UIRoot/" + Bag + "2/", shows[3]);
		Assert.Contains(Bag + "0/ItemUIList/NumLabel: 3", shows[4]);
		Assert.DoesNotContain("UIRoot/" + Bag + "1/", shows[4]);
		Assert.Contains("ItemInfoRoot/ItemNameLabel: Berries", shows[5]);
		Assert.Contains("ItemsPicList/ItemsLabelList: +10", shows[5]);
		Assert.Contains("ItemsPicList/ItemsLabelList: +5", shows[5]);
		Assert.Contains("ItemInfoRoot/ItemNameLabel: Jacket", shows[6]);
		Assert.Contains("EquipPicList/EquipLabelList: +10%", shows[6]);
		// The last tooltip closes when the press is released.
		Assert.DoesNotContain("UIRoot/ItemInfoRoot", output.Substring(output.LastIndexOf("> release ")));
		Assert.Equal("1_100011_1_100", Saved(run, "EquipPack"));
		// The expected save has the EquipPack back to its seeded entry, the 100012 entry in slot
		// 0, and 100001 in slot 4.
		Assert.Equal("0_100012_1_20;1_100201_3_0;2_100101_3_0;3_100102_4_0;4_100001_1_50", Saved(run, "BackPack"));
	}

	[Fact]
	public void DoubleTapEquipsFromTheBackpackAndTakesFromTheBox()
	{
		var run = Returning(1, 0, 0, "s\tBackPack\t0_100011_1_100");
		// A double tap equips from the backpack; walking to the box and collecting opens it, and a
		// double tap on box slot 1 moves that stack into backpack slot 0.
		string output = run.Play(FromMenu("click PlayerCtlRoot/BagRoot", "dblclick " + Bag + "0/ItemUIList", "show BackPackRoot/PlayerModelUIRoot",
			"click CloseRootWidget/CloseBtnWidget", Walk(33, 50, 13), "press " + Collect, "release " + Collect, "wait 3",
			"dblclick BoxRoot/BoxRoot/1/ItemUIList", "show BoxRoot"));
		Assert.Contains("PlayerModelUIRoot/DefLabel: 20%", output);
		Assert.Contains("BoxRoot/BackPackRoot/0/ItemUIList/NumLabel: 3", output);
		Assert.DoesNotContain("BoxRoot/BoxRoot/1/ItemUIList/NumLabel", output);
	}

	[Fact]
	public void BackpackSortsOnOpeningMergesDraggedStacksAndDeletesAfterConfirming()
	{
		// Slot 1 starts empty. Opening the bag sorts the backpack to slot 0 = 3 and slot 2 = 4.
		var run = Returning(1, 0, 0, "s\tBackPack\t0_100102_4_0;2_100101_3_0;3_100101_15_0");
		string output = run.Play(FromMenu("click PlayerCtlRoot/BagRoot", "show " + Bag.TrimEnd('/'), "drag " + Bag + "0/ItemUIList 100 0",
			"show " + Bag.TrimEnd('/'), "click " + Bag + "2/ItemUIList", "click BackPackRoot/DeleteBtn", "show IconMessageBoxUIRoot",
			"click IconMessageBoxUIRoot/YesBtnRoot", "drag " + Bag + "1/ItemUIList 0 -300", "show MessageBoxUIRoot", "click MessageBoxUIRoot/OKBtnRoot",
			"click CloseRootWidget/CloseBtnWidget", SaveByLeaving));
		// Dragging slot 0 onto slot 1 merges 3 + 15 into 18. Deleting slot 2 asks with its count
		// of 4. Dragging slot 1 down asks again, and OK leaves the backpack empty.
		string[] shows = output.Split("> show");
		Assert.Contains(Bag + "0/ItemUIList/NumLabel: 3", shows[1]);
		Assert.Contains(Bag + "2/ItemUIList/NumLabel: 4", shows[1]);
		Assert.Contains(Bag + "1/ItemUIList/NumLabel: 18", shows[2]);
		Assert.DoesNotContain("UIRoot/" + Bag + "0/", shows[2]);
		Assert.Contains("IconMessageBoxUIRoot/ItemRoot/ItemNumLabel: 4", shows[3]);
		Assert.Contains("MessageBoxUIRoot/MessageLabel: Delete this item?", shows[4]);
		Assert.Equal("", Saved(run, "BackPack"));
	}
}
