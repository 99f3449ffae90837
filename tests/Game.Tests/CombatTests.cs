using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;
using static GameRun;

// Fights on the home map (600000). Every run is a returning player: the data folder is seeded, in the game's own
// PlayerPrefs format, with the tutorial done (plus the items a test names); New Game then equips the wooden club.
public class CombatTests
{
	// Toward the zombie born at (-10, 25) until it sees the player and comes to fight.
	static readonly IEnumerable<string> ToZombie = Walk(-20, 50, 30);

	static IEnumerable<string> Fire(int times, string hold)
	{
		for (int i = 0; i < times; i++)
			foreach (string s in new[] { "press PlayerCtlRoot/FireBtnRoot/FireBtnListener", "wait " + hold, "show DamageBoardRoot",
				"release PlayerCtlRoot/FireBtnRoot/FireBtnListener", "wait 0.5" })
				yield return s;
	}

	static readonly string[] GiveUp = { "click PlayerInfoRoot/SettingRoot", "click SettingRoot/SettingRoot/GameSettingRoot/GiveUpBtnRoot/GiveUpBtn",
		"click MessageBoxUIRoot/OKBtnRoot", "wait 6", "show DeadUIRoot" };

	[Fact]
	public void ClubFightKillsTheZombieWhoseLootBoxOpens()
	{
		// Bombs in the quick slot add nothing to a club hit. The zombie's minimap mark is named by kind and object id.
		const string Mark = "pos MiniMapCtl/NPC_156";
		var run = Returning(1, 0, 0, "s\tEquipPack\t5_100004_2_1");
		string output = run.Play(FromMenu(Mark, ToZombie, "wait 1", Mark, "pos NPC", Fire(3, "0.5"), Mark, "show PlayerInfoRoot",
			"press PlayerCtlRoot/CollectBtnRoot/CollectBtnListener", "wait 4", "release PlayerCtlRoot/CollectBtnRoot/CollectBtnListener", "show BoxRoot",
			"click BoxRoot/CloseBtnRoot", "click PlayerCtlRoot/ChangeMapBtn", "wait 1"));
		Assert.Contains("DamageBoardRoot/DamageBoard: -22", output);
		// The mark was born over the zombie, kept 10 above it as it came to the player, and went with its death.
		Assert.Contains("MiniMapCtl/NPC_156: -10.04 10.00 24.67", output);
		Assert.Matches(@"MiniMapCtl/NPC_156: (\S+) 10\.00 (\S+)\n> pos NPC\nNPC: \1 0\.00 \2\n", output);
		Assert.DoesNotContain("NPC: -10.04 0.00 24.67", output);
		Assert.Contains("! no active object at MiniMapCtl/NPC_156", output);
		Assert.Contains("PlayerInfoRoot/HpLabel: 92", output);
		Assert.Contains("BoxRoot/BoxRoot/0/ItemUIList/NumLabel", output);
		Assert.Contains("s\tSceneNpcData_600000\t\n", run.Prefs());
		Assert.DoesNotContain("Error", output);
	}

	[Fact]
	public void FistsHitForTheBareAttackAndTheKillPaysOnTheDeadScreen()
	{
		var run = Returning(1, 0, 0);
		string output = run.Play(FromMenu("click PlayerCtlRoot/BagRoot", "click BackPackRoot/PlayerModelUIRoot/E4/EquipItemList",
			"click BackPackRoot/ActBtnRootWidget/ActBtn", "show BackPackRoot/PlayerModelUIRoot/AtkLabel", "click BackPackRoot/CloseRootWidget/CloseBtnWidget",
			ToZombie, "wait 1", Fire(5, "0.7"), GiveUp, "click DeadUIRoot/SureBtn", "wait 3", "show MainSceneTopLineRoot"));
		Assert.Contains("AtkLabel: 10", output);
		Assert.Equal(4, output.Split('\n').Count(l => l.Contains("DamageBoard: -10")));
		Assert.Contains("DeadUIRoot/DieReasonLabel: You gave up.", output);
		Assert.Contains("DeadUIRoot/KillZombieLabel: Kill Zombies: 1", output);
		Assert.Contains("DeadUIRoot/SumGoldLabel: +50(+0%)", output);
		Assert.Contains("MainSceneTopLineRoot/GoldLabel: 100000049", output);
		Assert.Contains("DeadFlag\t0", run.Prefs());
	}

	[Fact]
	public void PistolShootsAndReloadsFromBackpackBullets()
	{
		var run = Returning(1, 0, 0, "s\tBackPack\t0_100003_1_8;1_100301_20_0");
		string output = run.Play(FromMenu("click PlayerCtlRoot/BagRoot", "click BackPackRoot/BackPackRoot/0/ItemUIList",
			"click BackPackRoot/ActBtnRootWidget/ActBtn", "click BackPackRoot/CloseRootWidget/CloseBtnWidget", Fire(3, "0.5"),
			"click PlayerCtlRoot/ReloadBtn", "wait 0.5", "show ProgressLineRoot", "wait 1.5", "click PlayerCtlRoot/BagRoot", "show BackPackRoot/BackPackRoot"));
		Assert.Contains("ProgressLineRoot/TipLabel: Reloading...", output);
		// Six rounds of the 8 loaded were fired: the reload tops the gun up with 6 of the 20 in the backpack.
		Assert.Contains("BackPackRoot/BackPackRoot/1/ItemUIList/NumLabel: 14", output);
		Assert.DoesNotContain("Error", output);
	}

	[Fact]
	public void PistolShotAlongTheCameraHitsTheZombie()
	{
		string output = Returning(1, 0, 0, "s\tBackPack\t0_100003_1_8;1_100301_20_0").Play(FromMenu("click PlayerCtlRoot/BagRoot", "click BackPackRoot/BackPackRoot/0/ItemUIList",
			"click BackPackRoot/ActBtnRootWidget/ActBtn", "click BackPackRoot/CloseRootWidget/CloseBtnWidget", ToZombie, "wait 1", Fire(3, "0.5")));
		Assert.Contains("DamageBoardRoot/DamageBoard: -35", output);
		Assert.DoesNotContain("Error", output);
	}

	[Fact]
	public void ReloadTakesNoMoreThanTheBackpackHolds()
	{
		var run = Returning(1, 0, 0, "s\tBackPack\t0_100003_1_8;1_100301_3_0");
		string output = run.Play(FromMenu("click PlayerCtlRoot/BagRoot", "click BackPackRoot/BackPackRoot/0/ItemUIList",
			"click BackPackRoot/ActBtnRootWidget/ActBtn", "click BackPackRoot/CloseRootWidget/CloseBtnWidget", Fire(3, "0.5"),
			"click PlayerCtlRoot/ReloadBtn", "wait 2", "click PlayerCtlRoot/BagRoot", "show BackPackRoot/BackPackRoot",
			"click BackPackRoot/CloseRootWidget/CloseBtnWidget", Fire(1, "0.5"), "click PlayerCtlRoot/ChangeMapBtn", "wait 1"));
		Assert.DoesNotContain("BackPackRoot/BackPackRoot/1/ItemUIList/NumLabel", output);
		// Six missed of 8, the 3 in the backpack reloaded, two more missed: the saved pistol holds 3.
		Assert.Contains("s\tEquipPack\t4_100003_1_3\n", run.Prefs());
		Assert.DoesNotContain("Error", output);
	}

	[Fact]
	public void ThrowingTheLastBombEmptiesTheQuickSlot()
	{
		string output = Returning(1, 0, 0, "s\tEquipPack\t5_100004_2_1").Play(FromMenu("click PlayerCtlRoot/ItemBtnRoot", "show PlayerCtlRoot/ItemBtnRoot",
			Fire(1, "1.2"), "wait 2", "show PlayerCtlRoot/ItemBtnRoot", Fire(1, "1.2"), "wait 2.5", "show PlayerCtlRoot"));
		string[] shows = output.Split("> show PlayerCtlRoot");
		Assert.Contains("ItemNumLabel: 2", shows[1]);
		Assert.Contains("ItemNumLabel: 1", shows[2]);
		Assert.DoesNotContain("ItemNumLabel", shows[3]);
		Assert.DoesNotContain("Error", output);
	}

	[Fact]
	public void ThrownBombHurtsTheZombieOnlyWithinItsBlast()
	{
		// The bomb lands about 10 m ahead and blasts 15 m round: out of reach from the start, in reach 11 m closer.
		string output = Returning(1, 0, 0, "s\tEquipPack\t5_100004_2_1").Play(FromMenu("click PlayerCtlRoot/ItemBtnRoot", Fire(1, "1.2"), "wait 1.5",
			"show DamageBoardRoot", Walk(-20, 50, 16), Fire(1, "1.2"), "wait 1.5", "show DamageBoardRoot"));
		string[] shows = output.Split("> show DamageBoardRoot");
		Assert.DoesNotContain("DamageBoard: -60", shows[2]);
		Assert.Contains("DamageBoard: -60", shows[4]);
		Assert.DoesNotContain("Error", output);
	}

	[Fact]
	public void ArmedTrapHurtsTheZombieThatComesNear()
	{
		string output = Returning(1, 0, 0, "s\tEquipPack\t5_100005_2_1").Play(FromMenu(ToZombie, "wait 1", "click PlayerCtlRoot/ItemBtnRoot", "wait 4.2",
			Walk(20, -50, 4), "wait 0.5", "show DamageBoardRoot", "show PlayerCtlRoot/ItemBtnRoot"));
		Assert.Contains("DamageBoardRoot/DamageBoard: -30", output);
		Assert.Contains("ItemNumLabel: 1", output);
		Assert.DoesNotContain("Error", output);
	}

	[Fact]
	public void KilledPlayerRevivesForDiamonds()
	{
		var run = Returning(1, 0, 0);
		string output = run.Play(FromMenu(ToZombie, "wait 30", "show RelifeRoot", "click RelifeRoot/YesBtn", "wait 1", "show"));
		Assert.Contains("RelifeRoot/MessageLabel: Revive now for diamonds?", output);
		Assert.Contains("PlayerInfoRoot/HpLabel: 100", output);
		Assert.Contains("GetItemUIRoot/ItemLineRootList/NumLabel: + 1", output);
		string prefs = run.Prefs();
		Assert.Contains("Diamond\t99999989", prefs);
		Assert.Contains("RelifeTimes\t0", prefs);
		Assert.Contains("DeadFlag\t0", prefs);
	}

	[Fact]
	public void RevivalNeedsTheDiamondsAndComesOncePerGame()
	{
		// Short of diamonds the offer stays (and the shop is asked to open); No leads to the dead screen.
		string poor = Returning(1, 0, 0, "i\tDiamond\t5").Play(FromMenu(ToZombie, "wait 30", "click RelifeRoot/YesBtn", "wait 1", "show RelifeRoot",
			"click RelifeRoot/NoBtn", "wait 1", "show DeadUIRoot"));
		Assert.Contains("RelifeRoot/MessageLabel: Revive now for diamonds?", poor.Split("> click RelifeRoot/NoBtn")[0].Split("> show RelifeRoot")[1]);
		Assert.Contains("DeadUIRoot/KillZombieLabel: Kill Zombies: 0", poor);
		Assert.Contains("DeadUIRoot/DieReasonLabel: You were killed.", poor);

		string twice = Returning(1, 0, 0).Play(FromMenu(ToZombie, "wait 30", "click RelifeRoot/YesBtn", "wait 40", "show"));
		Assert.DoesNotContain("RelifeRoot", twice.Split("> show")[1]);
		Assert.Contains("DeadUIRoot/KillZombieLabel: Kill Zombies: 0", twice.Split("> show")[1]);
	}
}
