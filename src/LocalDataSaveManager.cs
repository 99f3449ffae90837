/*
 * Saves and restores one player's game state in Unity PlayerPrefs through static methods that read
 * and write the PlayerData held by the GameManager singleton. Each Set/Save method packs one slice
 * of state (stats, containers, scene items and NPCs, production queues, choose-map entries,
 * location, mail, settings) into an int or a delimited string under a fixed key, and the matching
 * Get/Load method splits that string again and writes the values back onto the live objects.
 * Records are mostly separated by ';' and fields by '_', so a field's position is its meaning and
 * the writer and reader of a key must change together. SavePlayerData, ExitGameMapSaveData and
 * LoadPlayerData are the batch entry points; ClearNewGameData deletes the per-run keys and
 * reloads, so absent keys fall back to their defaults. Most serializers share the static
 * StringBuilder sb, so the string must be taken from it before another of these methods runs.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using System.Linq;
using System.Runtime.InteropServices;
public class LocalDataSaveManager
{
	/// <summary>
	/// Shared scratch buffer for most serializers; each one resets Length to 0 before use, so a
	/// nested call would overwrite the caller's partial text, and callers copy the result with
	/// ToString before calling the next serializer.
	/// </summary>
	public static StringBuilder sb = new StringBuilder(512);
	/// <summary>
	/// Second scratch buffer, used by SetMailData for one mail's item list while sb holds the list
	/// of whole mails.
	/// </summary>
	public static StringBuilder sb1 = new StringBuilder(512);
	public static bool NeedSaveChooseMapDataFlag = false;

	public static void SetGameId(int id){
		PlayerPrefs.SetInt("GameId",id);
	}

	public static int GetGameId(){
		// Returns 0 when no game id has been stored.
		return PlayerPrefs.GetInt("GameId",0);
	}
	
 	/// <summary>
	/// 存储玩家数据，由玩家事件触发存储操作
	/// </summary>
	public static void SavePlayerData() {
		// Location is written first, then the choose-map entries; the other steps each write their
		// own independent keys. Scene items, scene NPCs and scene enter counts are not written
		// here; ExitGameMapSaveData writes those.
		SetPlayerLocationData();

		SaveChooseMapGameDataList();

		SetGameProcessData();
		SetArrivedMap();
		SetContainerData();
		SaveProduceData();
		SetPlayerStateData();
		SetPlayerUpgradeInfo();
		SetProducedItemInfo();
		SetMailData();
		SetSettingData();
	}
	/// <summary>
	/// Save run when leaving a map: it writes the per-map keys for CurSceneManager's current map,
	/// so the scene manager and its CurMapData must still be valid when this is called.
	/// </summary>
	public static void ExitGameMapSaveData(){
		SetContainerData();
		SaveProduceData();
		SetPlayerStateData();
		SetProducedItemInfo();
		SetMailData();
		SetSettingData();
		SetSceneInfoData();
		SetSceneEnterCount();
	}
	/// <summary>
	/// Writes only currency, level and experience, leaving every other saved value as it was.
	/// </summary>
	public static void SetDeadData(){
		var playerData = SingletonDontDestoryUnity<GameManager>.Instance.PlayerData;
		PlayerPrefs.SetInt("Gold",playerData.Gold);
		PlayerPrefs.SetInt("Diamond",playerData.Diamond);
		PlayerPrefs.SetInt("Level", playerData.Level);
		PlayerPrefs.SetInt("Exp", playerData.Exp);
	}
	public static void SetGoldData(){
		PlayerPrefs.SetInt("Gold",SingletonDontDestoryUnity<GameManager>.Instance.PlayerData.Gold);
	}
	public static void SetDiamondData(){
		PlayerPrefs.SetInt("Diamond",SingletonDontDestoryUnity<GameManager>.Instance.PlayerData.Diamond);
	}

	/// <summary>
	/// Order matters: GetPlayerUpgreadeInfo rebuilds the upgrade list and calls InitPlayerInfoData,
	/// and GetContainerData loads the equip pack before sizing the backpack from it.
	/// GetPlayerStateData then overwrites the stats that the init step set. Keys that are absent
	/// load as defaults, which is how ClearNewGameData gets a fresh state.
	/// </summary>
	public static void LoadPlayerData(){
		GetPlayerUpgreadeInfo();

		GetContainerData();
		LoadProduceData();
		GetPlayerStateData();
		GetGameProcessData();
		GetPlayerLocationData();
		GetArrivedMapList();
		GetProducedItemInfo();
		GetMailData();
		GetShopData();
	}
	/// <summary>
	/// Gold, Diamond, Level, Exp, RelifeTimes, PlayerUpgradeData, StoreHouse slots, food and
	/// settings keys are not deleted here, so the LoadPlayerData call at the end restores their
	/// saved values, while each deleted key loads as its default.
	/// </summary>
	public static void ClearNewGameData(){
		PlayerPrefs.DeleteKey("EquipPack");
		PlayerPrefs.DeleteKey("BackPack");

		PlayerPrefs.DeleteKey(string.Format("ProduceData{0}",(int)BUILDING_TYPE.IRON_HOUSE));
		PlayerPrefs.DeleteKey(string.Format("ProduceData{0}",(int)BUILDING_TYPE.ITEM_HOUSE));

		PlayerPrefs.DeleteKey("HP");
		PlayerPrefs.DeleteKey("Thirsty");
		PlayerPrefs.DeleteKey("Hungry");
		PlayerPrefs.DeleteKey("Energy");
		PlayerPrefs.DeleteKey("LastEnergyTime");
		PlayerPrefs.DeleteKey("Poison");
		PlayerPrefs.DeleteKey("Sick");
		PlayerPrefs.DeleteKey("Cold");

		PlayerPrefs.DeleteKey("GameProcessID");
		PlayerPrefs.DeleteKey("GameDayTime");

		PlayerPrefs.DeleteKey("Location");

		PlayerPrefs.DeleteKey("ArrivedMapId");

		PlayerPrefs.DeleteKey("ChooseMapGameData");
		PlayerPrefs.DeleteKey("KillZombie");

		PlayerPrefs.DeleteKey("ActiveEvent");
		PlayerPrefs.DeleteKey("Task");
		PlayerPrefs.DeleteKey("TaskVal");

		var mapIdList = DataManager.GetMapDataIdList();
		for (int i = 0; i < mapIdList.Count; i++)
		{
			// NPC data is deleted for every map, including the two maps spared below.
			PlayerPrefs.DeleteKey(string.Format("SceneNpcData_{0}", mapIdList[i]));
			// Once START_TUTORIAL is finished, maps 600000 and 600001 keep their saved scene items
			// and enter count; every other map loses both.
			if (SingletonDontDestoryUnity<GameManager>.Instance.IsTutorialFinish(TUTORIAL_TYPE.START_TUTORIAL)
				&&
					(mapIdList[i] == 600000
					|| mapIdList[i] == 600001)
				)
			{
				continue;
			}
		
			PlayerPrefs.DeleteKey(string.Format("SceneItemData_{0}", mapIdList[i]));
			PlayerPrefs.DeleteKey(string.Format("SceneEnterCount_{0}", mapIdList[i]));

		}

		PlayerPrefs.DeleteKey("ProducedItem");
		PlayerPrefs.DeleteKey("ClickedItem");
		PlayerPrefs.DeleteKey("MailData");

		// Rebuilds the in-memory player data from the now partly empty prefs, so the live state
		// matches what was just cleared.
		LoadPlayerData();
	}

	#region ShopInfo
	public static void SetShopSaleState(int val)
	{
		PlayerPrefs.SetInt("ShopSaleState",val);
	}
	public static int GetShopSaleState()
	{
		// Returns 0 when no value has been stored.
		return PlayerPrefs.GetInt("ShopSaleState",0);
	}

	public static void SetProducedItemInfo()
	{
		// Ids are joined with ';' and the trailing separator cut off, e.g. [3,7] becomes "3;7". An
		// empty list skips the write, so the key keeps whatever it held before.
		List<int> producedItemIdList = SingletonDontDestoryUnity<GameManager>.Instance.PlayerData.ProducedItemIdList;
		if (producedItemIdList.Count > 0)
		{
			sb.Length = 0;
			for (int i = 0; i < producedItemIdList.Count; i++)
			{
				sb.AppendFormat("{0};", producedItemIdList[i]);
			}
			// The loop always leaves one trailing ';' because the list is non-empty here, so
			// dropping one character is enough.
			sb.Length = sb.Length - 1;
			PlayerPrefs.SetString("ProducedItem", sb.ToString());
		}

		List<int> clickedItemIdList = SingletonDontDestoryUnity<GameManager>.Instance.PlayerData.ClickedItemIdList;
		if (clickedItemIdList.Count > 0)
		{
			sb.Length = 0;
			for (int i = 0; i < clickedItemIdList.Count; i++)
			{
				sb.AppendFormat("{0};", clickedItemIdList[i]);
			}
			sb.Length = sb.Length - 1;
			PlayerPrefs.SetString("ClickedItem", sb.ToString());
		}
	}

	/// <summary>
	/// Both lists are cleared first, so a missing key yields an empty list; a stored string
	/// replaces the list with a new instance rather than filling the old one.
	/// </summary>
	public static void GetProducedItemInfo()
	{
		SingletonDontDestoryUnity<GameManager>.Instance.PlayerData.ProducedItemIdList.Clear();
		SingletonDontDestoryUnity<GameManager>.Instance.PlayerData.ClickedItemIdList.Clear();

		var str = PlayerPrefs.GetString("ProducedItem", string.Empty);
		if (!string.IsNullOrEmpty(str))
		{
			List<int> producedItemIdList = new List<int>();
			var strSplit = str.Split(new char[] { ';' });
			var len = strSplit.Length;
			for (int i = 0; i < len; i++)
			{
				// int.Parse throws on an empty or non-numeric piece, so the stored string must be
				// exactly the ';'-joined form SetProducedItemInfo writes.
				producedItemIdList.Add(int.Parse(strSplit[i]));
			}
			SingletonDontDestoryUnity<GameManager>.Instance.PlayerData.ProducedItemIdList = producedItemIdList;
		}
		str = PlayerPrefs.GetString("ClickedItem", string.Empty);
		if (!string.IsNullOrEmpty(str))
		{
			List<int> clickedItemIdList = new List<int>();
			string[] arrStr = str.Split(new char[] { ';' });
			for (int i = 0; i < arrStr.Length; i++)
			{
				clickedItemIdList.Add(int.Parse(arrStr[i]));
			}
			SingletonDontDestoryUnity<GameManager>.Instance.PlayerData.ClickedItemIdList = clickedItemIdList;
		}
	}
	#endregion

	#region Game process info
	public static void GetGameProcessData()
	{
		GameManager curGameManager = SingletonDontDestoryUnity<GameManager>.Instance;
		// Both values default to 0 when absent, which is what a new game after ClearNewGameData
		// starts with.
		curGameManager.CurGameProcess = PlayerPrefs.GetInt("GameProcessID", 0);
		curGameManager.CurDayTime = PlayerPrefs.GetInt("GameDayTime", 0);
	}

	public static void SetGameProcessData()
	{
		GameManager curGameManager = SingletonDontDestoryUnity<GameManager>.Instance;
		PlayerPrefs.SetInt("GameProcessID", curGameManager.CurGameProcess);
		PlayerPrefs.SetInt("GameDayTime", curGameManager.CurDayTime);
	}
	#endregion

	#region Player info
	public static void GetPlayerStateData()
	{
		PlayerDataManager playerData = SingletonDontDestoryUnity<GameManager>.Instance.PlayerData;

		// Defaults for absent keys: level 1, HP, thirst, hunger and energy 100, one relife,
		// starting gold and diamonds from GameDefine, task from GameDefine.TaskStartId.
		playerData.Level = PlayerPrefs.GetInt("Level", 1);
		playerData.Exp = PlayerPrefs.GetInt("Exp", 0);
		//MaxHp, Hungry, Thirsty
		playerData.InitPlayerInfoData();
		playerData.AttributeGameData.CurHp = PlayerPrefs.GetInt("HP", 100);
        playerData.Thirsty = PlayerPrefs.GetInt("Thirsty", 100);
        playerData.Hungry = PlayerPrefs.GetInt("Hungry", 100);
		playerData.Energy = PlayerPrefs.GetInt("Energy", 100);
        playerData.RelifeTimes = PlayerPrefs.GetInt("RelifeTimes", 1);
		// The energy timestamp is stored as a string because PlayerPrefs has no long setter; "0"
		// is the default when none is saved.
		playerData.LastAddEnergyTimeTick = long.Parse(PlayerPrefs.GetString("LastEnergyTime", "0"));
		playerData.PoisonVal = PlayerPrefs.GetInt("Poison", 0);
		playerData.SickVal = PlayerPrefs.GetInt("Sick", 0);
		playerData.CurTaskId = PlayerPrefs.GetInt("Task", GameDefine.TaskStartId);
		playerData.CurTaskVal = PlayerPrefs.GetInt("TaskVal", 0);
		playerData.KillZombieNum = PlayerPrefs.GetInt("KillZombie",0);
		playerData.ActiveEventNum = PlayerPrefs.GetInt("ActiveEvent",0);
		playerData.Gold = PlayerPrefs.GetInt("Gold",GameDefine.BeginGameCoin);
		playerData.Diamond = PlayerPrefs.GetInt("Diamond",GameDefine.BeginGameGold);
		playerData.ColdVal = PlayerPrefs.GetInt("Cold",0);
	}

	public static void SetPlayerStateData()
	{
		PlayerDataManager playerData = SingletonDontDestoryUnity<GameManager>.Instance.PlayerData;
		// A player at 0 HP or below is saved with MaxHp, so the next load starts at full health;
		// e.g. CurHp 0, MaxHp 120 stores 120.
		PlayerPrefs.SetInt("HP", (playerData.AttributeGameData.CurHp > 0) ? playerData.AttributeGameData.CurHp : playerData.AttributeGameData.MaxHp);
        PlayerPrefs.SetInt("Thirsty", playerData.Thirsty);
        PlayerPrefs.SetInt("Hungry", playerData.Hungry);
		PlayerPrefs.SetInt("Cold", playerData.ColdVal);
        SetRelifeTimes(playerData.RelifeTimes);

		PlayerPrefs.SetInt("Level", playerData.Level);
		PlayerPrefs.SetInt("Exp", playerData.Exp);
		PlayerPrefs.SetInt("Energy", playerData.Energy);
		PlayerPrefs.SetString("LastEnergyTime", playerData.LastAddEnergyTimeTick.ToString());
		PlayerPrefs.SetInt("Poison", playerData.PoisonVal);
		PlayerPrefs.SetInt("Sick", playerData.SickVal);
		PlayerPrefs.SetInt("Task", playerData.CurTaskId);
		PlayerPrefs.SetInt("TaskVal", playerData.CurTaskVal);
		PlayerPrefs.SetInt("KillZombie", playerData.KillZombieNum);
		PlayerPrefs.SetInt("ActiveEvent", playerData.ActiveEventNum);
		PlayerPrefs.SetInt("Gold",playerData.Gold);
		PlayerPrefs.SetInt("Diamond",playerData.Diamond);
	}
	public static void SetRelifeTimes(int val){
		PlayerPrefs.SetInt("RelifeTimes",val);
	}

	#endregion

	#region  container
	/// <summary>
	/// The backpack and equip pack each become one string from GetItemConternerItemStr; storehouses
	/// use numbered keys StoreHouse0, StoreHouse1 and so on, up to StoreHouseContainerNum.
	/// </summary>
	public static void SetContainerData()
	{
		var playerData = SingletonDontDestoryUnity<GameManager>.Instance.PlayerData;

		string str = GetItemConternerItemStr(playerData.GetItemContainerByType(ITEM_CONTAINER_TYPE.EQUIP_PACK));
		PlayerPrefs.SetString("EquipPack", str);

		str = GetItemConternerItemStr(playerData.GetItemContainerByType(ITEM_CONTAINER_TYPE.BACK_PACK));
		PlayerPrefs.SetString("BackPack", str);

		var count = playerData.StoreHouseContainerNum;
		for (int i = 0; i < count; i++ ) {
			string storeHouseKey = string.Format("StoreHouse{0}",i);
			str = GetItemConternerItemStr(playerData.StoreHouseContainer[i]);
			PlayerPrefs.SetString(storeHouseKey, str);
		}
	}
	public static int GetSotreHouseNum(){
		// Defaults to one storehouse when the count was never stored.
		return PlayerPrefs.GetInt("StoreHouseNum",1);
	}
	public static void SetSotreHouseNum(int num){
		PlayerPrefs.SetInt("StoreHouseNum",num);
	}

	/// <summary>
	/// GetContainerData restores the equip pack, then sizes the backpack from it, then grows and
	/// fills each storehouse.
	/// </summary>
	public static void GetContainerData()
	{
		PlayerDataManager playerData = SingletonDontDestoryUnity<GameManager>.Instance.PlayerData;

		ItemContainer curEquipPack = playerData.GetItemContainerByType(ITEM_CONTAINER_TYPE.EQUIP_PACK);
		string str = PlayerPrefs.GetString("EquipPack", string.Empty);
		// The equip pack must be restored before the backpack, because the backpack's capacity
		// depends on the bag item stored in it.
		SetContainerData(str, curEquipPack);

		ItemContainer curBackPack = playerData.GetItemContainerByType(ITEM_CONTAINER_TYPE.BACK_PACK);
		// Capacity is rebuilt from zero: the level's pack size plus, when a bag is equipped, that
		// bag's BulletNum value, e.g. a level size of 10 plus a bag value of 6 gives 16 slots
		// before the saved items are placed.
		curBackPack.ContainerSize = 0;
		curBackPack.ItemList.Clear();
		curBackPack.AddContainerSize(playerData.CurLevelPackNum);
        ItemDataGameData bagData = curEquipPack.GetItemByIndex((int)EQUIP_PART_TYPE.BAG);
        if (bagData != null && !bagData.IsEmpty())
        {
            curBackPack.AddContainerSize(bagData.EquipData.BulletNum);
        }

		str = PlayerPrefs.GetString("BackPack", string.Empty);
		SetContainerData(str, curBackPack);

		// The number of storehouses loaded comes from the StoreHouseNum key, while
		// SetContainerData saves PlayerData.StoreHouseContainerNum of them.
		var count = GetSotreHouseNum();
		for(int i = 0;i<count;i++ ) {
			// Adds only the difference up to STOREHOUSE_SIZE, so a storehouse already at full size
			// gets 0 added and is not grown twice on repeated loads.
			playerData.StoreHouseContainer[i].AddContainerSize(ItemContainer.STOREHOUSE_SIZE - playerData.StoreHouseContainer[i].ContainerSize);
		}
		for(int i = 0;i <count ;i++ ) {
			string storeHouseKey = string.Format("StoreHouse{0}", i);
			str = PlayerPrefs.GetString(storeHouseKey, string.Empty);
			SetContainerData(str, playerData.StoreHouseContainer[i]);
		}
	}

	/// <summary>
	/// Parses records of the form index_itemId_stackNum_endurance, e.g. "0_1001_5_100;3_2002_1_40",
	/// placing each item at its saved slot index.
	/// </summary>
	private static void SetContainerData(string str, ItemContainer curContainer)
	{
		// A non-empty string only overwrites the listed slots; slots it does not mention keep
		// their current contents. An empty or missing string clears the whole container instead.
		if (!string.IsNullOrEmpty(str))
		{
			string[] tmpStrArr = str.Split(new char[] { ';' });
			string[] tmpSubStrArr;
			for (int i = 0; i < tmpStrArr.Length; i++)
			{
				tmpSubStrArr = tmpStrArr[i].Split(new char[] { '_' });
				ItemDataGameData itemData = new ItemDataGameData(ITEM_CONTAINER_TYPE.INVALID);
				var index = int.Parse(tmpSubStrArr[0]);
				itemData.ItemId = int.Parse(tmpSubStrArr[1]);
				itemData.StackNum = int.Parse(tmpSubStrArr[2]);
				itemData.Endurance = int.Parse(tmpSubStrArr[3]);
				curContainer.SetItemByIndex(index, itemData);
			}
		}else{
			curContainer.ClearContainer();
		}
	}

	/// <summary>
	/// Empty slots are skipped but each kept record carries its list index, so gaps survive the
	/// round trip; e.g. items in slots 0 and 3 give "0_1001_5_100;3_2002_1_40". A container with no
	/// items returns string.Empty.
	/// </summary>
	public static string GetItemConternerItemStr(ItemContainer container)
	{
		sb.Length = 0;
		List<ItemDataGameData> curItemDataList = container.ItemList;
		for (int i = 0; i < curItemDataList.Count; i++)
		{
			if (!curItemDataList[i].IsEmpty())
			{
				sb.AppendFormat("{0}_{1}_{2}_{3};", i, curItemDataList[i].ItemId, curItemDataList[i].StackNum, curItemDataList[i].Endurance);
			}
		}
		if (sb.Length > 0)
		{
			sb.Remove(sb.Length - 1, 1);
			return sb.ToString();
		}
		return string.Empty;
	}

	#endregion

	#region scene item info
	/// <summary>
	/// Both writes key on the current map's ID, so they must run while the scene manager still
	/// holds that map.
	/// </summary>
	public static void SetSceneInfoData()
	{
		SetSceneItemData();
		SetSceneNpcData();
	}
	
	#region SceneItem
	public static void SetSceneItemData()
	{
		var sceneItemStr = GetCurSceneItemStr();
		var curSceneId = SingletonDontDestoryUnity<GameManager>.Instance.CurSceneManager.CurMapData.ID;
        PlayerPrefs.SetString(string.Format("SceneItemData_{0}", curSceneId), sceneItemStr);
	}
	/// <summary>
	/// Writes the default layout for map 600000 only when that key has never been stored; an
	/// existing save is left alone. Each record uses the BUILDING_TYPE value as the item id, HP 0,
	/// and the building table's PosX/PosY/PosZ as written; GetSceneItemData divides these by 10 on
	/// load, so they are read as tenths of a unit.
	/// </summary>
	public static void InitHomeScene()
	{
		if (!PlayerPrefs.HasKey(string.Format("SceneItemData_{0}", 600000)))
		{
			sb.Length = 0;
			//家中默认设定
			List<SceneItemGameData> sceneItemList = new List<SceneItemGameData>();
			BuildingData itemHouseData = DataManager.GetBuildingDataById((int)BUILDING_TYPE.ITEM_HOUSE);
			sb.AppendFormat("{0}_{1}_{2}_{3}_{4}_{5};", (int)BUILDING_TYPE.ITEM_HOUSE, 0, itemHouseData.PosX, itemHouseData.PosY, itemHouseData.PosZ, itemHouseData.AngleY);
			BuildingData ironHouseData = DataManager.GetBuildingDataById((int)BUILDING_TYPE.IRON_HOUSE);
			sb.AppendFormat("{0}_{1}_{2}_{3}_{4}_{5};", (int)BUILDING_TYPE.IRON_HOUSE, 0, ironHouseData.PosX, ironHouseData.PosY, ironHouseData.PosZ, ironHouseData.AngleY);
			BuildingData storeHouseData = DataManager.GetBuildingDataById((int)BUILDING_TYPE.STORE_HOUSE);
			sb.AppendFormat("{0}_{1}_{2}_{3}_{4}_{5};", (int)BUILDING_TYPE.STORE_HOUSE, 0, storeHouseData.PosX, storeHouseData.PosY, storeHouseData.PosZ, storeHouseData.AngleY);
			sb.Remove(sb.Length - 1, 1);
            PlayerPrefs.SetString(string.Format("SceneItemData_{0}", 600000), sb.ToString());
		}
	}

	/// <summary>
	/// Returns null rather than an empty list when the map has no saved items, so callers must
	/// check for null. Positions are stored as integer tenths, e.g. "12_50_34_0_-21_90" becomes
	/// item 12 at HP 50, position (3.4, 0, -2.1), angle 90.
	/// </summary>
	public static List<SceneItemGameData> GetSceneItemData(int mapId)
	{
		string str = PlayerPrefs.GetString(string.Format("SceneItemData_{0}", mapId), string.Empty);

		if (!string.IsNullOrEmpty(str))
		{
			List<SceneItemGameData> sceneItemList = new List<SceneItemGameData>();

			string[] arrStr = str.Split(new char[] { ';' });
			for (int i = 0; i < arrStr.Length; i++)
			{
				
				string[] fieldStrArr = arrStr[i].Split(new char[] { '_' });
				SceneItemGameData sceneItemData = new SceneItemGameData();
				sceneItemData.ItemData = DataManager.GetSceneItemDataById(int.Parse(fieldStrArr[0]));
				sceneItemData.HP = int.Parse(fieldStrArr[1]);
				sceneItemData.Pos = new Vector3(int.Parse(fieldStrArr[2]) / 10f, int.Parse(fieldStrArr[3]) / 10f, int.Parse(fieldStrArr[4]) / 10f);
				sceneItemData.AnglesY = int.Parse(fieldStrArr[5]);
				// Restored items are marked for saving again, so they are written back on the next
				// SetSceneItemData.
				sceneItemData.IsNeedSave = true;
				sceneItemList.Add(sceneItemData);


			}
			return sceneItemList;
		}
		return null;
	}
	/// <summary>
	/// Only items with IsNeedSave are written. Positions are multiplied by 10 and floored, so
	/// precision is one decimal and values round down: x = 3.47 stores 34, and x = -0.05 stores -1
	/// (loads as -0.1).
	/// </summary>
	public static string GetCurSceneItemStr()
	{
		sb.Length = 0;
		var sceneManager = SingletonDontDestoryUnity<GameManager>.Instance.CurSceneManager;
		var curSceneItemObjList = sceneManager.CurSceneItemObjList;
		for (int i = 0; i < curSceneItemObjList.Count; i++)
		{
			var curData = curSceneItemObjList[i].CurData;
			if (curData.IsNeedSave)
			{
				// Box-type buildings with HP of 200 or more are left out of the string, so after a
				// reload they come back only if the map's own setup places them.
				if (curData.ItemData.SceneItemType == OBJ_TYPE.BUILDING 
					&& curData.BuildingData.BuildingFunctionTypeE == BUILDING_FUNCTION_TYPE.BOX 
					&& curData.HP >= 200)
				{
					continue;
				}

				sb.AppendFormat("{0}_{1}_{2}_{3}_{4}_{5};", 
					curData.ItemData.ID, 
					curData.HP, 
					Mathf.FloorToInt(curData.Pos.x * 10), 
					Mathf.FloorToInt(curData.Pos.y * 10), 
					Mathf.FloorToInt(curData.Pos.z * 10), 
					curData.AnglesY
				);
			}
		}
		if (sb.Length > 0)
		{
			sb.Remove(sb.Length - 1, 1);
			return sb.ToString();
		}
		return string.Empty;
	}
	#endregion

	#region Scene Enter Count

	public static int GetSceneEnterCount(int mapId)
	{
		// Returns 0 for a map that has never been saved.
		return PlayerPrefs.GetInt(string.Format("SceneEnterCount_{0}", mapId), 0);
	}
	public static void SetSceneEnterCount()
	{
		var sceneManager = SingletonDontDestoryUnity<GameManager>.Instance.CurSceneManager;
		PlayerPrefs.SetInt(string.Format("SceneEnterCount_{0}", sceneManager.CurMapData.ID), sceneManager.SceneEnterCount);
	}
	#endregion
	#region SceneNpc
	/// <summary>
	/// Records are npcDataId_hp_x_z with x and z in tenths; y is restored as 0 and the facing angle
	/// is rolled fresh as an integer from 0 to 359, so facing is not preserved. Returns null when
	/// nothing is saved.
	/// </summary>
	public static List<NPCInitData> GetSceneNpcData(int mapId)
	{
		string str = PlayerPrefs.GetString(string.Format("SceneNpcData_{0}", mapId), string.Empty);
		if (!string.IsNullOrEmpty(str))
		{
			List<NPCInitData> npcList = new List<NPCInitData>();
			string[] dataArrStr = str.Split(new char[] { ';' });
			for (int i = 0; i < dataArrStr.Length; i++)
			{
				string[] tmpStrArr = dataArrStr[i].Split(new char[] { '_' });
				NPCInitData npcData = new NPCInitData();
				npcData.NpcDataId = int.Parse(tmpStrArr[0]);
				npcData.Hp = int.Parse(tmpStrArr[1]);
				npcData.Pos = new Vector3(int.Parse(tmpStrArr[2]) / 10f, 0, int.Parse(tmpStrArr[3]) / 10f);
				npcData.Angle = new UnityEngine.Vector3(0,UnityEngine.Random.Range(0,360), 0);
				npcData.IsNeedSave = true;
				npcList.Add(npcData);
			}
			return npcList;
		}
		return null;
	}

	public static string GetCurSceneNpcStr()
	{
		sb.Length = 0;
		var sceneManager = SingletonDontDestoryUnity<GameManager>.Instance.CurSceneManager;
		var curSceneNpcList = sceneManager.CurSceneNpcList;
		for (int i = 0; i < curSceneNpcList.Count; i++)
		{
			var curCharacter = curSceneNpcList[i];
			// Only living NPCs marked IsNeedSave are written, so killed NPCs drop out of the map's
			// saved list.
			if (curCharacter.ObjType == OBJ_TYPE.NPC && curCharacter.IsNeedSave && curCharacter.AttributeGameData.CurHp > 0)
			{
				NPCCtl cur = curCharacter as NPCCtl;
				// The spawn position BornPos is saved, not the current position, so restored NPCs
				// reappear where they were born.
				sb.AppendFormat("{0}_{1}_{2}_{3};", cur.CurNpcData.ID, cur.AttributeGameData.CurHp, Mathf.FloorToInt(cur.BornPos.x * 10), Mathf.FloorToInt(cur.BornPos.z * 10));
			}
		}
		if(sb.Length>0)
		{
			sb.Remove(sb.Length - 1, 1);
			return sb.ToString();
		}
		return string.Empty;
	}

	public static void SetSceneNpcData()
	{
		var sceneNpcStr = GetCurSceneNpcStr();
		var curSceneId = SingletonDontDestoryUnity<GameManager>.Instance.CurSceneManager.CurMapData.ID;
		PlayerPrefs.SetString(string.Format("SceneNpcData_{0}", curSceneId), sceneNpcStr);
	}
	#endregion
	#endregion

	#region produce data
	/// <summary>
	/// One key per building type, e.g. "ProduceData" followed by the IRON_HOUSE value; an empty
	/// queue is saved as an empty string.
	/// </summary>
	public static void SaveProduceData()
	{
		PlayerPrefs.SetString(string.Format("ProduceData{0}", (int)BUILDING_TYPE.IRON_HOUSE), GetProduceDataStr(BUILDING_TYPE.IRON_HOUSE));
		PlayerPrefs.SetString(string.Format("ProduceData{0}", (int)BUILDING_TYPE.ITEM_HOUSE), GetProduceDataStr(BUILDING_TYPE.ITEM_HOUSE));
	}

	private static string GetProduceDataStr(BUILDING_TYPE type)
	{
		sb.Length = 0;
		List<ProduceDataGameData> produceList = SingletonDontDestoryUnity<GameManager>.Instance.PlayerData.GetProduceDataGameDataList(type);
		if (produceList.Count > 0)
		{
			for (int i = 0; i < produceList.Count; i++)
			{
				// Each queued job becomes itemId_targetNum_startTime.
				sb.AppendFormat("{0}_{1}_{2};", produceList[i].ItemId, produceList[i].TargetProduceNum, produceList[i].ProduceStartTime);
			}
			if (sb.Length > 0)
			{
				sb.Remove(sb.Length - 1, 1);
				return sb.ToString();
			}
		}
		
		return string.Empty;
	}

	public static void LoadProduceData()
	{
		// Clearing the dictionary first means a building type whose key is absent ends with no
		// entry rather than a stale one.
		SingletonDontDestoryUnity<GameManager>.Instance.PlayerData.ProduceDataDic.Clear();

		LoadProduceData(BUILDING_TYPE.IRON_HOUSE);
		LoadProduceData(BUILDING_TYPE.ITEM_HOUSE);
	}

	private static void LoadProduceData(BUILDING_TYPE type)
	{
		string key = string.Format("ProduceData{0}", (int)type);
		// When the key exists but holds an empty string, the list is fetched and cleared, giving
		// an empty queue.
		if (PlayerPrefs.HasKey(key))
		{
			List<ProduceDataGameData> curList = SingletonDontDestoryUnity<GameManager>.Instance.PlayerData.GetProduceDataGameDataList(type);
			curList.Clear();
			string str = PlayerPrefs.GetString(key);
			if (!string.IsNullOrEmpty(str))
			{
				string[] dataArrStr = str.Split(new char[] { ';' });
				for (int i = 0; i < dataArrStr.Length; i++)
				{
					string[] tmpStrArr = dataArrStr[i].Split(new char[] { '_' });
					ProduceDataGameData produceData = new ProduceDataGameData(int.Parse(tmpStrArr[0]), int.Parse(tmpStrArr[1]), long.Parse(tmpStrArr[2]));
					curList.Add(produceData);
				}
			}
		}
	}

	#endregion

	#region map
	public static void GetArrivedMapList()
	{
		List<int> arrivedMapIdList = new List<int>();
		// A player with no saved list starts with only GameDefine.NewUserChooseMapId as an arrived
		// map.
		var str = PlayerPrefs.GetString("ArrivedMapId",GameDefine.NewUserChooseMapId.ToString());
		if (!string.IsNullOrEmpty(str))
		{
		
			var strArr = str.Split(new char[] { ';' });
			for (int i = 0; i < strArr.Length; i++)
			{
				arrivedMapIdList.Add(int.Parse(strArr[i]));
			}
			
		}
		SingletonDontDestoryUnity<GameManager>.Instance.PlayerData.ArrivedChooseMapIdList = arrivedMapIdList;
	}
	public static void SetArrivedMap()
	{
		// Writes the first id, then ";id" for each further one, e.g. [1,4,9] becomes "1;4;9"; the
		// list is indexed at 0 without a count check.
		List<int> arrivedMapIdList = SingletonDontDestoryUnity<GameManager>.Instance.PlayerData.ArrivedChooseMapIdList;
		StringBuilder sb = new StringBuilder();
		sb.Length = 0;
		sb.Append(arrivedMapIdList[0]);
		if (arrivedMapIdList.Count > 1)
		{
			string formatStr = ";{0}";
			for (int i  =1;i<arrivedMapIdList.Count;i++ ) {
				sb.AppendFormat(formatStr, arrivedMapIdList[i]);
			}
		}
		
		PlayerPrefs.SetString("ArrivedMapId",sb.ToString());
	}

	/// <summary>
	/// Builds CurMapGameDataList from the requested ids merged with the saved entries, and may
	/// append one bonus map to idList first. A bonus is rolled only when no resource download is
	/// pending and at least BonusMapInterval game-process steps have passed since the last one; the
	/// roll succeeds when a 0 to 99 draw is below BonusMapRate, so a rate of 30 means a 30 percent
	/// chance.
	/// </summary>
	public static void GetShowMapGameDataList(List<int> idList)
	{
		GameManager gameManager = SingletonDontDestoryUnity<GameManager>.Instance;
		if (!gameManager.IsNeedDownloadRes && gameManager.CurGameProcess - gameManager.PlayerData.LocationData.LastBonusMapShowTime >= GameDefine.BonusMapInterval)
		{
			if (UnityEngine.Random.Range(0, 100) < GameDefine.BonusMapRate)
			{
				idList.Add(GameDefine.BonusChooseMapId[UnityEngine.Random.Range(0, GameDefine.BonusChooseMapId.Count)]);
				gameManager.PlayerData.LocationData.LastBonusMapShowTime = gameManager.CurGameProcess;
			}
			
		}
		List<ChooseMapGameData> resultList = new List<ChooseMapGameData>();
		var str = PlayerPrefs.GetString("ChooseMapGameData", string.Empty);
		// With no saved entries every id gets a fresh entry: current ticks as start, a random
		// weather, ChooseMapRunMaxTime as duration, locked if ITEM_LOCK or TIME_LOCK (unless
		// IsDebugBuild), and new if not yet arrived.
		if (string.IsNullOrEmpty(str))
		{
			for (int i = 0; i < idList.Count; i++)
			{
				var chooseMapData = DataManager.GetChooseMapDataById(idList[i]);
				long startTick = TimeTools.GetCurSystemTimeTicks();
				WEATHER_TYPE weatherType = ChooseMapGameData.GenerateMapWeather(WEATHER_TYPE.INVALIDE);
				WeatherData weatherData = DataManager.GetWeatherDataById((int)weatherType);
				int duration = Mathf.FloorToInt(GameDefine.ChooseMapRunMaxTime);
				ChooseMapGameData chooseMapGameData = new ChooseMapGameData(chooseMapData, startTick, duration, weatherType, false);
				if (chooseMapData.MapTypeE == CHOOSE_MAP_TYPE.ITEM_LOCK
					|| chooseMapData.MapTypeE == CHOOSE_MAP_TYPE.TIME_LOCK)
				{
					if (!SingletonDontDestoryUnity<GameManager>.Instance.IsDebugBuild)
                    {
                        chooseMapGameData.IsLock = true;
                    }
					else
					{
						chooseMapGameData.IsLock = false;
					}
		
				}
				if (!gameManager.PlayerData.ArrivedChooseMapIdList.Contains(idList[i]))
				{
					chooseMapGameData.IsNew = true;
				}
				resultList.Add(chooseMapGameData);
			}
		}
		else
		{
			// Saved fields are id_startTick_duration_weather_isLock_isNew.
			string[] dataStrList = str.Split(new char[] { ';' });
			bool isHasBonus = false;
			for (int i = 0; i < dataStrList.Length; i++)
			{
				string[] iDataStrList = dataStrList[i].Split(new char[] { '_' });
				var chooseMapData = DataManager.GetChooseMapDataById(int.Parse(iDataStrList[0]));
				long startTick = long.Parse(iDataStrList[1]);
				int duration = int.Parse(iDataStrList[2]);
				// A saved bonus map is dropped once its duration has run out or the player has
				// already arrived there, unless the player is currently on it or heading to it;
				// any kept bonus sets isHasBonus so no second bonus is added below.
				if (chooseMapData.MapTypeE == CHOOSE_MAP_TYPE.BONUS)
				{
					if (gameManager.PlayerData.LocationData.CurChooseMapId != chooseMapData.ID 
						&& gameManager.PlayerData.LocationData.TargetChooseMapId != chooseMapData.ID
						)
					{
						if (TimeTools.GetCurSystemTimeTicks() - startTick >= duration || gameManager.PlayerData.ArrivedChooseMapIdList.Contains(chooseMapData.ID))
						{
							continue;
						}
					}
					isHasBonus = true;
					
				}
				else if (chooseMapData.MapTypeE == CHOOSE_MAP_TYPE.ONCE)
				{
					// A saved ONCE-type map survives only while it is still in the requested id
					// list.
					if (!idList.Contains(chooseMapData.ID))
					{
						continue;
					}
				}

				WEATHER_TYPE weatherType = (WEATHER_TYPE)int.Parse(iDataStrList[3]);
				bool isLock = int.Parse(iDataStrList[4]) == 1 ? true : false;
				bool isNew = int.Parse(iDataStrList[5]) == 1 ? true : false;
				// Arriving at a map always clears its new flag, whatever was saved.
				if (gameManager.PlayerData.ArrivedChooseMapIdList.Contains(chooseMapData.ID))
				{
					isNew = false;
				}
				ChooseMapGameData chooseMapGameData = new ChooseMapGameData(chooseMapData, startTick, duration, weatherType, isLock);
				chooseMapGameData.IsNew = isNew;
				resultList.Add(chooseMapGameData);
			}

			// Requested ids with no saved entry get a fresh one, but a bonus id is skipped when a
			// bonus is already in the result, so at most one bonus is added here.
			bool isHasData = false;
			for (int i = 0; i < idList.Count; i++)
			{
				isHasData = false;
				for (int j = 0; j < resultList.Count; j++)
				{
					if (idList[i] == resultList[j].ChooseMapData.ID)
					{
						isHasData = true;
						break;
					}
				}
				if (!isHasData)
				{
					var chooseMapData = DataManager.GetChooseMapDataById(idList[i]);
					if(chooseMapData.MapTypeE == CHOOSE_MAP_TYPE.BONUS)
					{
						if(isHasBonus)
						{
							continue;
						}
						isHasBonus = true;
					}
					long startTick = TimeTools.GetCurSystemTimeTicks();
					WEATHER_TYPE weatherType = ChooseMapGameData.GenerateMapWeather(WEATHER_TYPE.INVALIDE);
					WeatherData weatherData = DataManager.GetWeatherDataById((int)weatherType);
					int duration = Mathf.FloorToInt(GameDefine.ChooseMapRunMaxTime);
					ChooseMapGameData chooseMapGameData = new ChooseMapGameData(chooseMapData, startTick, duration, weatherType, false);
					if (chooseMapData.MapTypeE == CHOOSE_MAP_TYPE.ITEM_LOCK
						|| chooseMapData.MapTypeE == CHOOSE_MAP_TYPE.TIME_LOCK)
					{
						chooseMapGameData.IsLock = true;
					}
					if (!gameManager.PlayerData.ArrivedChooseMapIdList.Contains(idList[i]))
					{
						chooseMapGameData.IsNew = true;
					}
					resultList.Add(chooseMapGameData);
				}
				
			}
		}
		SingletonDontDestoryUnity<GameManager>.Instance.PlayerData.CurMapGameDataList = resultList;
		// Saving location right away also persists LastBonusMapShowTime, which the bonus roll
		// above may have just changed.
		SetPlayerLocationData();
	}

	/// <summary>
	/// Same merge as GetShowMapGameDataList but without bonus or ONCE filtering: every saved entry
	/// is kept, and each fresh entry gets a duration drawn from its weather's DurationMin up to,
	/// but not including, DurationMax.
	/// </summary>
	public static void GetChooseMapGameDataList(List<ChooseMapData> mapDataList)
	{
		List<ChooseMapGameData> resultList = new List<ChooseMapGameData>();
		var str = PlayerPrefs.GetString("ChooseMapGameData", string.Empty);
		PlayerDataManager playerData = SingletonDontDestoryUnity<GameManager>.Instance.PlayerData;
		if (string.IsNullOrEmpty(str))
		{
			for (int i = 0; i < mapDataList.Count; i++)
			{
				var chooseMapData = DataManager.GetChooseMapDataById(mapDataList[i].ID);
				long startTick = TimeTools.GetCurSystemTimeTicks();
				WEATHER_TYPE weatherType = ChooseMapGameData.GenerateMapWeather(WEATHER_TYPE.INVALIDE);
				WeatherData weatherData = DataManager.GetWeatherDataById((int)weatherType);
				int duration = UnityEngine.Random.Range(weatherData.DurationMin, weatherData.DurationMax);
				ChooseMapGameData chooseMapGameData = new ChooseMapGameData(chooseMapData, startTick, duration, weatherType, false);
				if (chooseMapData.MapTypeE == CHOOSE_MAP_TYPE.ITEM_LOCK
					|| chooseMapData.MapTypeE == CHOOSE_MAP_TYPE.TIME_LOCK)
				{
					chooseMapGameData.IsLock = true;
				}
				if (!playerData.ArrivedChooseMapIdList.Contains(mapDataList[i].ID))
				{
					chooseMapGameData.IsNew = true;
				}
				resultList.Add(chooseMapGameData);
			}
		}
		else
		{
			string[] dataStrList = str.Split(new char[] { ';' });
			for (int i = 0; i < dataStrList.Length; i++)
			{
				string[] iDataStrList = dataStrList[i].Split(new char[] { '_' });
				var chooseMapData = DataManager.GetChooseMapDataById(int.Parse(iDataStrList[0]));
				long startTick = long.Parse(iDataStrList[1]);
				int duration = int.Parse(iDataStrList[2]);
				WEATHER_TYPE weatherType = (WEATHER_TYPE)int.Parse(iDataStrList[3]);
				bool isLock = int.Parse(iDataStrList[4]) == 1 ? true : false;
				bool isNew = int.Parse(iDataStrList[5]) == 1 ? true : false;
				ChooseMapGameData chooseMapGameData = new ChooseMapGameData(chooseMapData, startTick, duration, weatherType, isLock);
				chooseMapGameData.IsNew = isNew;
				resultList.Add(chooseMapGameData);
			}

			bool isHasData = false;
			for (int i = 0; i < mapDataList.Count; i++)
			{
				isHasData = false;
				for (int j = 0; j < resultList.Count; j++)
				{
					if (mapDataList[i].ID == resultList[j].ChooseMapData.ID)
					{
						isHasData = true;
						break;
					}
				}
				if (!isHasData)
				{
					var chooseMapData = DataManager.GetChooseMapDataById(mapDataList[i].ID);
					long startTick = TimeTools.GetCurSystemTimeTicks();
					WEATHER_TYPE weatherType = ChooseMapGameData.GenerateMapWeather(WEATHER_TYPE.INVALIDE);
					WeatherData weatherData = DataManager.GetWeatherDataById((int)weatherType);
					int duration = UnityEngine.Random.Range(weatherData.DurationMin, weatherData.DurationMax);

					ChooseMapGameData chooseMapGameData = new ChooseMapGameData(chooseMapData, startTick, duration, weatherType, false);
					if (chooseMapData.MapTypeE == CHOOSE_MAP_TYPE.ITEM_LOCK
						|| chooseMapData.MapTypeE == CHOOSE_MAP_TYPE.TIME_LOCK)
					{
						chooseMapGameData.IsLock = true;
					}
					if (!playerData.ArrivedChooseMapIdList.Contains(mapDataList[i].ID))
					{
						chooseMapGameData.IsNew = true;
					}
					resultList.Add(chooseMapGameData);
				}

			}
		}

		SingletonDontDestoryUnity<GameManager>.Instance.PlayerData.CurMapGameDataList = resultList;
	}

	/// <summary>
	/// A null or empty list returns early, so the stored entries stay as they were. Otherwise each
	/// entry is written as id_startTime_duration_weather_lock_new and joined by ';', the layout
	/// both readers above expect.
	/// </summary>
	public static void SaveChooseMapGameDataList()
	{
		List<ChooseMapGameData> resultList = SingletonDontDestoryUnity<GameManager>.Instance.PlayerData.CurMapGameDataList;
		if (resultList == null || resultList.Count == 0)
		{
			return;
		}
		sb.Length = 0;
		for (int i = 0; i < resultList.Count; i++)
		{
			sb.AppendFormat("{0}_{1}_{2}_{3}_{4}_{5};", resultList[i].ChooseMapData.ID
				, resultList[i].StartTime
				, resultList[i].Duration
				, (int)resultList[i].CurWeatherType
				, resultList[i].IsLock ? 1 : 0
				, resultList[i].IsNew ? 1 : 0
				);
		}
		if (sb.Length > 0)
		{
			sb.Remove(sb.Length - 1, 1);
		}
		
		PlayerPrefs.SetString("ChooseMapGameData", sb.ToString());
	}
	#endregion
	public static bool IsNewUser()
	{
		// Reports a new user until FinishNewUser stores 1; a missing key counts as new.
		if(PlayerPrefs.GetInt("NewUser",0) == 0)
		{
			return true;
		}
		return false;
	}
	public static void FinishNewUser(){
		PlayerPrefs.SetInt("NewUser",1);
	}

	#region location
	/// <summary>
	/// The event ids go to their own "EventList" key joined by ';', and only while EventIndex is
	/// still inside the list; once every event is used up an empty string is stored.
	/// </summary>
	public static void SetPlayerLocationData()
	{
		PlayerLocationData locationData = SingletonDontDestoryUnity<GameManager>.Instance.PlayerData.LocationData;
		if (locationData.EventIndex < locationData.EventDataList.Count)
		{
			StringBuilder sb = new StringBuilder();
			sb.Length = 0;
			sb.AppendFormat("{0}", locationData.EventDataList[0].ID);
			if (locationData.EventDataList.Count > 1)
			{
				for (int i = 1; i < locationData.EventDataList.Count; i++)
				{
					sb.AppendFormat(";{0}", locationData.EventDataList[i].ID);
				}
			}
			PlayerPrefs.SetString("EventList", sb.ToString());
		}
		else
		{
			PlayerPrefs.SetString("EventList", string.Empty);
		}

		// The eight '_' fields are read back by position in GetPlayerLocationData, so their order
		// here is fixed, and IsRun is stored as 1 or 0.
		string str = string.Format("{0}_{1}_{2}_{3}_{4}_{5}_{6}_{7}"
			, locationData.CurChooseMapId
			, locationData.TargetChooseMapId
			, locationData.MovingStartTime
			, locationData.IsRun ? 1 : 0
			, locationData.LastEnterChooseMapId
			, locationData.EventIndex
			, locationData.EventProgressIndex
			, locationData.LastBonusMapShowTime);

		PlayerPrefs.SetString("Location", str);
	}
	public static void GetPlayerLocationData()
	{
		PlayerLocationData locationData = SingletonDontDestoryUnity<GameManager>.Instance.PlayerData.LocationData;
		
		var str = PlayerPrefs.GetString("Location", string.Empty);
		// With no saved location the player starts at NewUserChooseMapId with no events and no
		// bonus history.
		if (string.IsNullOrEmpty(str))
		{
			locationData.CurChooseMapId = GameDefine.NewUserChooseMapId;
			locationData.TargetChooseMapId = GameDefine.NewUserChooseMapId;
			locationData.MovingStartTime = 0;
			locationData.LastEnterChooseMapId = GameDefine.NewUserChooseMapId;
			locationData.EventIndex = 0;
			locationData.EventDataList.Clear();
			locationData.EventProgressIndex = 0;
			locationData.LastBonusMapShowTime = 0;
		}
		else
		{
			var locationDataStrArr = str.Split(new char[] { '_' });
			locationData.CurChooseMapId = int.Parse(locationDataStrArr[0]);
			locationData.TargetChooseMapId = int.Parse(locationDataStrArr[1]);
			locationData.MovingStartTime = long.Parse(locationDataStrArr[2]);
			// The movement start stamps are taken fresh at load time, next to the saved
			// MovingStartTime.
			locationData.MovingStartUnityTimeTick = TimeTools.GetCurSystemTimeTicks();
			locationData.MovingStartUnityTime = Time.realtimeSinceStartup;
			locationData.IsRun = int.Parse(locationDataStrArr[3]) == 1 ? true : false;
			locationData.LastEnterChooseMapId = int.Parse(locationDataStrArr[4]);
			//增加活动进度
			locationData.EventIndex = int.Parse(locationDataStrArr[5]);
			locationData.EventProgressIndex = int.Parse(locationDataStrArr[6]);
			locationData.LastBonusMapShowTime = int.Parse(locationDataStrArr[7]);

			// A missing or empty EventList leaves EventDataList as it was; only a stored list
			// replaces it.
			str = PlayerPrefs.GetString("EventList", string.Empty);
			if (!string.IsNullOrEmpty(str))
			{
				locationData.EventDataList.Clear();
				var eventIdStrArr = str.Split(new char[] { ';' });
				for (int i = 0; i < eventIdStrArr.Length; i++)
				{
					locationData.EventDataList.Add(DataManager.GetEventDataById(int.Parse(eventIdStrArr[i])));
				}
			}
		}
		
	}
	#endregion

	#region food
	/// <summary>
	/// Missing timestamps default to the current ticks. Water fields are read only when the current
	/// level's ExpData has a WaterId other than -1. UpdateFoodInfo runs last, after every field is
	/// set.
	/// </summary>
	public static void GetFoodInfo()
	{
		PlayerDataManager playerData = SingletonDontDestoryUnity<GameManager>.Instance.PlayerData;

		playerData.FoodData.CurFoodId = PlayerPrefs.GetInt("FoodId", DataManager.GetExpDataByLevel(1).FoodId);
		playerData.FoodData.CurFoodNum = PlayerPrefs.GetInt("FoodNum", 0);
		var str = PlayerPrefs.GetString("FoodTimeTick", string.Empty);
		if (string.IsNullOrEmpty(str))
		{
			playerData.FoodData.LastFoodTimeTick = TimeTools.GetCurSystemTimeTicks();
		}
		else
		{
			playerData.FoodData.LastFoodTimeTick = long.Parse(str);
		}
		ExpData expData = DataManager.GetExpDataByLevel(playerData.Level);
		if (expData.WaterId != -1)
		{
			playerData.FoodData.CurWaterId = PlayerPrefs.GetInt("WaterId", expData.WaterId);
			playerData.FoodData.CurWaterNum = PlayerPrefs.GetInt("WaterNum", 0);
			var waterTickStr = PlayerPrefs.GetString("WaterTimeTick", string.Empty);
			if (string.IsNullOrEmpty(waterTickStr))
			{
				playerData.FoodData.LastWaterTimeTick = TimeTools.GetCurSystemTimeTicks();
			}
			else
			{
				playerData.FoodData.LastWaterTimeTick = long.Parse(waterTickStr);
			}
			
		}

		playerData.FoodData.UpdateFoodInfo();
	}

	public static void SetFoodInfo()
	{
		PlayerDataManager playerData = SingletonDontDestoryUnity<GameManager>.Instance.PlayerData;
		PlayerPrefs.SetInt("FoodId", playerData.FoodData.CurFoodId);
		PlayerPrefs.SetInt("FoodNum", playerData.FoodData.CurFoodNum);
		PlayerPrefs.SetString("FoodTimeTick", playerData.FoodData.LastFoodTimeTick.ToString());
		ExpData expData = DataManager.GetExpDataByLevel(playerData.Level);
		// Mirrors the loader: water fields are written only for levels that define a water id.
		if (expData.WaterId != -1)
		{
			PlayerPrefs.SetInt("WaterId", playerData.FoodData.CurWaterId);
			PlayerPrefs.SetInt("WaterNum", playerData.FoodData.CurWaterNum);
			PlayerPrefs.SetString("WaterTimeTick", playerData.FoodData.LastWaterTimeTick.ToString());
		}
	}
	#endregion

	#region Player upgrade
	public static void GetPlayerUpgreadeInfo()
	{
		PlayerDataManager playerData = SingletonDontDestoryUnity<GameManager>.Instance.PlayerData;
		// The list is recreated on each load and then filled from the ';'-joined ids, so an empty
		// key gives an empty list before InitPlayerInfoData runs.
		playerData.PlayerUpgradeDataList = new List<int>();
		string str = PlayerPrefs.GetString("PlayerUpgradeData", string.Empty);
		if(!string.IsNullOrEmpty(str))
		{
			string[] tmpStrArr = str.Split(new char[] { ';' });
			for (int i = 0; i < tmpStrArr.Length; i++)
			{
				playerData.PlayerUpgradeDataList.Add(int.Parse(tmpStrArr[i]));
			}
		}
		playerData.InitPlayerInfoData();
	}

	public static void SetPlayerUpgradeInfo()
	{
		PlayerDataManager playerData = SingletonDontDestoryUnity<GameManager>.Instance.PlayerData;
		List<int> curPlayerUpgreadeList = playerData.PlayerUpgradeDataList;
		StringBuilder upgradeStr = new StringBuilder();
		upgradeStr.Length = 0;
		for (int i = 0; i < curPlayerUpgreadeList.Count; i++)
		{
			upgradeStr.AppendFormat("{0};", curPlayerUpgreadeList[i]);
		}
		// The trailing ';' is removed only when at least one id was written; an empty list stores
		// an empty string.
		if (curPlayerUpgreadeList.Count > 0)
		upgradeStr.Length = upgradeStr.Length - 1;

		PlayerPrefs.SetString("PlayerUpgradeData",upgradeStr.ToString());
	}
	#endregion

	#region mail
	/// <summary>
	/// Each mail becomes textId_receiveTime_isNew_canDelete_hasItems with an optional sixth field
	/// of id:count pairs joined by ',', e.g. "5_637000_1_0_1_100:2,101:1"; mails are joined by ';'.
	/// </summary>
	public static void SetMailData()
	{
		List<MailGameData> curMailBoxDataList = SingletonDontDestoryUnity<GameManager>.Instance.PlayerData.MailBoxDataList;

		sb.Length = 0;
		for (int i = 0; i < curMailBoxDataList.Count; i++ )
		{
			MailGameData tmpMailData = curMailBoxDataList[i];
			sb1.Length = 0;

			if (tmpMailData.ItemIdList != null && tmpMailData.ItemIdList.Count > 0)
			{
				for (int j = 0; j < tmpMailData.ItemIdList.Count; j++)
				{
					// Item ids and counts are paired by index, so ItemNumList is read at every
					// index of ItemIdList.
					sb1.AppendFormat("{0}:{1},", tmpMailData.ItemIdList[j], tmpMailData.ItemNumList[j]);
				}
				sb1.Length = sb1.Length - 1;
			}

			if (sb1.Length == 0)
			{
				sb.AppendFormat("{0}_{1}_{2}_{3}_{4};", tmpMailData.MailTextID, tmpMailData.ReceiveTime, tmpMailData.IsNew ? 1 : 0, tmpMailData.IsCanDelete ? 1 : 0, 0);
			}
			else
			{
				sb.AppendFormat("{0}_{1}_{2}_{3}_{4}_{5};", tmpMailData.MailTextID, tmpMailData.ReceiveTime, tmpMailData.IsNew ? 1 : 0, tmpMailData.IsCanDelete ? 1 : 0, 1, sb1.ToString());
			}

		}
		if (sb.Length > 0)
		{
			sb.Length = sb.Length - 1;
			PlayerPrefs.SetString("MailData", sb.ToString());
		}
		else
		{
			PlayerPrefs.SetString("MailData", string.Empty);
		}
	}

	public static void GetMailData()
	{
		var str = PlayerPrefs.GetString("MailData", string.Empty);
		List<MailGameData> curMailData = new List<MailGameData>();
		if (!string.IsNullOrEmpty(str))
		{	
			string[] tmpStrArr = str.Split(new char[] { ';' });
			for(int i = 0;i<tmpStrArr.Length;i++)
			{
				string[] subStrArr = tmpStrArr[i].Split(new char[] { '_' });


				int txtID = int.Parse(subStrArr[0]);
				long timeTick = long.Parse(subStrArr[1]);
				bool isNew = int.Parse(subStrArr[2]) == 1;
				bool isCanDelete = int.Parse(subStrArr[3]) == 1;
				List<int> itemIdList = null;
				List<int> itemNumList = null;
				// Only a hasItems flag of 1 makes the parser read the sixth field; otherwise both
				// item lists stay null when passed to MailGameData.
				if (int.Parse(subStrArr[4]) == 1)
				{
					itemIdList = new List<int>();
					itemNumList = new List<int>();
					string[] sourceItemStrArr = subStrArr[5].Split(new char[] { ',' });
					for (int j = 0; j < sourceItemStrArr.Length; j++)
					{
						string[] itemTmpStrArr = sourceItemStrArr[j].Split(new char[] { ':' });
						itemIdList.Add(int.Parse(itemTmpStrArr[0]));
						itemNumList.Add(int.Parse(itemTmpStrArr[1]));
					}
					
				}
				curMailData.Add(new MailGameData(txtID, itemIdList,itemNumList, isNew,timeTick,isCanDelete));
			}
		}
		// The mailbox is always replaced, with an empty list when nothing is stored.
		SingletonDontDestoryUnity<GameManager>.Instance.PlayerData.MailBoxDataList = curMailData;
	} 

	#endregion

	#region Setting
	public static void SetSettingData()
	{
		sb.Length = 0;

        // Fields are BGM, SFX, notification, sensitivity, effects, with 1 or 0 for flags;
        // GetSettingData reads them by position.
        sb.AppendFormat("{0}_{1}_{2}_{3}_{4}"
            , GameSettingData.IsBGMEnable ? 1 : 0
		    , GameSettingData.IsSFXEnable ? 1 : 0
            , GameSettingData.IsNotificationEnable ? 1 : 0
		    , GameSettingData.SensitiveVal
            , GameSettingData.IsEffectOn?1:0
        );

		PlayerPrefs.SetString("SettingData", sb.ToString());
	}
	public static void GetSettingData()
	{
		var str = PlayerPrefs.GetString("SettingData", string.Empty);
		if (string.IsNullOrEmpty(str))
		{
			// No saved settings means everything on and sensitivity 1.
			GameSettingData.IsBGMEnable = true;
			GameSettingData.IsSFXEnable = true;
			GameSettingData.SensitiveVal = 1;
			GameSettingData.IsNotificationEnable = true;
			GameSettingData.IsEffectOn = true;
		}
		else
		{
			string[] dataStrList = str.Split(new char[] { '_' });
			GameSettingData.IsBGMEnable = int.Parse(dataStrList[0]) == 1 ? true : false;
			GameSettingData.IsSFXEnable = int.Parse(dataStrList[1]) == 1 ? true : false;
			GameSettingData.IsNotificationEnable = int.Parse(dataStrList[2]) == 1 ? true : false;
			GameSettingData.SensitiveVal = int.Parse(dataStrList[3]);
            // A string with only four fields leaves IsEffectOn at its current value instead of
            // failing on the missing fifth field.
            if (dataStrList.Length >= 5)
            {
                GameSettingData.IsEffectOn = int.Parse(dataStrList[4]) == 1 ? true : false;
            }
		}
	} 
	#endregion

	#region shop
	public static void GetShopData()
	{
		// Nothing is read from prefs here; loading the shop only asks GameManager to refresh its
		// two shop lists.
		GameManager gameManager = SingletonDontDestoryUnity<GameManager>.Instance;
		gameManager.FlashMailBoxShopList();
        gameManager.FlashBosterBoxShopList();
	} 
	#endregion

	#region Tutorial
    /// <summary>
    /// Returns the stored int rather than a bool, 0 when nothing has been saved.
    /// </summary>
    public static int IsTutorialFinish()
    {
        return PlayerPrefs.GetInt("IsTutorialFinish",0);
    }
    public static void SetTutorialFinish(int val)
    {
        PlayerPrefs.SetInt("IsTutorialFinish",val);
    }
	#endregion
}
