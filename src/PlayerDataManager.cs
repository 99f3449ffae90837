/*
 * Holds the player's progress and survival state and applies every change to it. This covers
 * money, energy, level and upgrades, hunger, thirst, cold, poison and sickness, item containers,
 * production orders, mail and tasks. Many mutators write their part back through
 * LocalDataSaveManager at once and refresh whichever UI singletons are active. List setters copy
 * through Fill. Derived stats are rebuilt in order: InitPlayerInfoData resets the maxima and
 * upgrade sums from level and bought upgrades, then FreshPlayerInfo adds equipment on top.
 * UpgradePlayerData calls both in that order.
 */
using System.Collections.Generic;
using UnityEngine;

// The player's whole game state; LocalDataSaveManager loads and saves it. Containers, lists and sub-objects are never replaced.
public class PlayerDataManager
{
	/// <summary>
	/// Energy cap: UpdateEnergy stops regenerating here, and BuyEnergy prices the gap up to it.
	/// </summary>
	public const int MaxEnergy = 100;

	private AttributeGameData mAttributeGameData = new AttributeGameData();
	private PlayerLocationData mLocationData = new PlayerLocationData();
	/// <summary>
	/// Built in the constructor because it takes this manager as an argument.
	/// </summary>
	private PlayerFoodData mFoodData;
	private ItemContainer mEquipPackContainer = new ItemContainer(ItemContainer.EQUIPPACK_SIZE, ITEM_CONTAINER_TYPE.EQUIP_PACK);
	private ItemContainer mBackPackContainer = new ItemContainer(0, ITEM_CONTAINER_TYPE.BACK_PACK);
	/// <summary>
	/// One box container per storehouse slot, each created with zero size; AddStoreHouse grows one
	/// by STOREHOUSE_SIZE.
	/// </summary>
	private ItemContainer[] mStoreHouseContainer = new ItemContainer[ItemContainer.STOREHOUSE_MAX_NUM];

	private List<int> mArrivedChooseMapIdList = new List<int>();
	private List<int> mShowChooseMapIdList = new List<int>();
	private List<int> mProducedItemIdList = new List<int>();
	private List<int> mClickedItemIdList = new List<int>();
	private List<int> mPlayerUpgradeDataList = new List<int>();
	private List<MailGameData> mMailBoxDataList = new List<MailGameData>();
	private List<ChooseMapGameData> mCurMapGameDataList = new List<ChooseMapGameData>();
	private List<KeyValuePair<ATTRIBUTE_TYPE, int>> mBuffList = new List<KeyValuePair<ATTRIBUTE_TYPE, int>>();
	private Dictionary<BUILDING_TYPE, List<ProduceDataGameData>> mProduceDataDic = new Dictionary<BUILDING_TYPE, List<ProduceDataGameData>>();
	/// <summary>
	/// Indexed by equipment slot, one entry for each of the EQUIPPACK_SIZE slots; ClearModelData
	/// sets every entry to empty.
	/// </summary>
	private string[] mPartModelId = new string[ItemContainer.EQUIPPACK_SIZE];
	private string[] mTargetPartModelId = new string[ItemContainer.EQUIPPACK_SIZE];

	private int mHungry;
	private int mThirsty;
	private int mPoisonVal;
	private int mSickVal;
	/// <summary>
	/// Base cold defence. FreshPlayerInfo overwrites it with the default plus upgrades plus head,
	/// body and leg equipment, and ColdDefVal adds COLD_LIMIT buffs when it is read.
	/// </summary>
	private int mColdDefVal = GameDefine.DefaultColdDefVal;
	/// <summary>
	/// Upgrade sums rebuilt by InitPlayerInfoData and read by FreshPlayerInfo.
	/// </summary>
	private int mUpgradeAtk;
	private int mUpgradeDef;
	private int mUpgradeColdDef;

	public int Gold;
	public int Diamond;
	public int Level = 1;
	public int Exp;
	public int MaxHungry = GameDefine.DefaultHungryMaxVal;
	public int MaxThirsty = GameDefine.DefaultThistyMaxVal;
	public int Energy = MaxEnergy;
	/// <summary>
	/// Tick of the last energy grant; UpdateEnergy counts whole EnergyTimeInterval steps from it.
	/// </summary>
	public long LastAddEnergyTimeTick;
	public int RelifeTimes = 1;
	public int ColdVal;
	public bool IsNearFire;
	public float LoseCondition = GameDefine.DefaultLoseCondition;
	public int WorldSpeed = GameDefine.DefaultWorldSpeed;
	public float SilverReward = GameDefine.DefaultSilverReward;
	public int CurLevelPackNum = GameDefine.DefaultPackSlot;
	public int KillZombieNum;
	public int ActiveEventNum;
	public int CurTaskId = GameDefine.TaskStartId;
	public int CurTaskVal;
	/// <summary>
	/// The box now open, null until assigned; GetItemContainerByType returns it for BOX.
	/// </summary>
	public ItemContainer CurBoxContainer;
	public ItemRootLogic CurDragItem;

	public PlayerDataManager()
	{
		mFoodData = new PlayerFoodData(this);
		for (int i = 0; i < mStoreHouseContainer.Length; i++)
		{
			mStoreHouseContainer[i] = new ItemContainer(0, ITEM_CONTAINER_TYPE.BOX);
		}
		ClearModelData();
		// Starts at the default; InitPlayerInfoData later recomputes it from level and upgrades.
		mAttributeGameData.MaxHp = GameDefine.DefaultHpMaxVal;
	}

	public AttributeGameData AttributeGameData { get { return mAttributeGameData; } }
	public PlayerLocationData LocationData { get { return mLocationData; } }
	public PlayerFoodData FoodData { get { return mFoodData; } }
	public ItemContainer EquipPackContainer { get { return mEquipPackContainer; } }
	public ItemContainer BackPackContainer { get { return mBackPackContainer; } }
	public ItemContainer[] StoreHouseContainer { get { return mStoreHouseContainer; } }
	/// <summary>
	/// The count of unlocked storehouses comes from saved data, not from the array length.
	/// </summary>
	public int StoreHouseContainerNum { get { return LocalDataSaveManager.GetSotreHouseNum(); } }
	public List<KeyValuePair<ATTRIBUTE_TYPE, int>> BuffList { get { return mBuffList; } }
	public Dictionary<BUILDING_TYPE, List<ProduceDataGameData>> ProduceDataDic { get { return mProduceDataDic; } }
	public string[] PartModelId { get { return mPartModelId; } }
	public string[] TargetPartModelId { get { return mTargetPartModelId; } }

	public List<int> ArrivedChooseMapIdList { get { return mArrivedChooseMapIdList; } set { Fill(mArrivedChooseMapIdList, value); } }
	public List<int> ShowChooseMapIdList { get { return mShowChooseMapIdList; } set { Fill(mShowChooseMapIdList, value); } }
	public List<int> ProducedItemIdList { get { return mProducedItemIdList; } set { Fill(mProducedItemIdList, value); } }
	public List<int> ClickedItemIdList { get { return mClickedItemIdList; } set { Fill(mClickedItemIdList, value); } }
	public List<int> PlayerUpgradeDataList { get { return mPlayerUpgradeDataList; } set { Fill(mPlayerUpgradeDataList, value); } }
	public List<MailGameData> MailBoxDataList { get { return mMailBoxDataList; } set { Fill(mMailBoxDataList, value); } }
	public List<ChooseMapGameData> CurMapGameDataList { get { return mCurMapGameDataList; } set { Fill(mCurMapGameDataList, value); } }

	/// <summary>
	/// Copies in place, so lists handed out by the getters stay valid. The same-list check keeps
	/// Clear from emptying a getter's list that is assigned back to itself, and a null source
	/// leaves the list empty.
	/// </summary>
	private static void Fill<T>(List<T> target, List<T> source)
	{
		if (target == source)
		{
			return;
		}
		target.Clear();
		if (source != null)
		{
			target.AddRange(source);
		}
	}

	public ExpData CurLevelData
	{
		get { return DataManager.GetExpDataByLevel(Level); }
	}

	public TaskInfoData CurTaskInfoData
	{
		get { return DataManager.GetTaskInfoDataById(CurTaskId); }
	}

	public List<int> BagProduceItemIdList
	{
		get { return DataManager.GetBuildingDataById(GameDefine.BagPorduceBuildingId).ProduceIdList; }
	}

	/// <summary>
	/// Callers check this for null before they call into the player.
	/// </summary>
	private static MainPlayerCtl MainPlayer
	{
		get { return Singleton<ObjManager>.Instance.MainPlayer; }
	}

	#region state
	public int Hungry
	{
		get { return mHungry; }
		set
		{
			int pre = mHungry;
			// Clamped to 0..MaxHungry, and both panels get the new and previous values. Example:
			// MaxHungry 100, Hungry 90, adding 20 stores 100 and passes (100, 90).
			mHungry = Mathf.Clamp(value, 0, MaxHungry);
			PlayerInfoRootLogic.UpdateHungry(mHungry, pre);
			BackPackRootLogic.UpdateHungry(mHungry, pre);
		}
	}

	public int Thirsty
	{
		get { return mThirsty; }
		set
		{
			int pre = mThirsty;
			// Same clamp and notifications as Hungry, bounded by MaxThirsty.
			mThirsty = Mathf.Clamp(value, 0, MaxThirsty);
			PlayerInfoRootLogic.UpdateThirsty(mThirsty, pre);
			BackPackRootLogic.UpdateThirsty(mThirsty, pre);
		}
	}

	public int ColdDefVal
	{
		get
		{
			// Example: base 10 with COLD_LIMIT buffs of 5 and 3 reads 18. The setter stores the
			// base only, so buffs are never folded in twice.
			int val = mColdDefVal;
			for (int i = 0; i < mBuffList.Count; i++)
			{
				if (mBuffList[i].Key == ATTRIBUTE_TYPE.COLD_LIMIT)
				{
					val += mBuffList[i].Value;
				}
			}
			return val;
		}
		set { mColdDefVal = value; }
	}

	public bool IsCold
	{
		// Compares with the buffed threshold, so gaining or losing a buff can change the result
		// without ColdVal moving.
		get { return ColdVal >= ColdDefVal; }
	}

	public int PoisonVal
	{
		get { return mPoisonVal; }
		set
		{
			// Only a rise across DefaultPoisonVal calls InPoison; a drop below it calls nothing
			// here, and negative values store 0.
			bool wasPoison = IsPoison;
			mPoisonVal = Mathf.Max(value, 0);
			if (!wasPoison && IsPoison && MainPlayer != null)
			{
				MainPlayer.InPoison();
			}
		}
	}

	public bool IsPoison
	{
		get { return mPoisonVal >= GameDefine.DefaultPoisonVal; }
		// Turning on raises the value to at least DefaultPoisonVal without lowering a higher one,
		// and turning off zeroes it. The field is written directly, so no player method is called.
		set { mPoisonVal = value ? Mathf.Max(mPoisonVal, GameDefine.DefaultPoisonVal) : 0; }
	}

	public int SickVal
	{
		get { return mSickVal; }
		set
		{
			bool wasSick = IsSick;
			mSickVal = Mathf.Max(value, 0);
			// Reacts to crossings of DefaultSickVal in both directions: InSick going up, BreakSick
			// going down, and no call when the state is unchanged.
			if (wasSick != IsSick && MainPlayer != null)
			{
				if (IsSick)
					MainPlayer.InSick();
				else
					MainPlayer.BreakSick();
			}
		}
	}

	public bool IsSick
	{
		get { return mSickVal >= GameDefine.DefaultSickVal; }
	}

	/// <summary> Level and upgrade bases; current values are left as they are. </summary>
	public void InitPlayerInfoData()
	{
		// Defaults are used when Level has no ExpData.
		ExpData expData = CurLevelData;
		mAttributeGameData.MaxHp = expData != null ? expData.HP : GameDefine.DefaultHpMaxVal;
		MaxHungry = expData != null ? expData.Hungry : GameDefine.DefaultHungryMaxVal;
		MaxThirsty = expData != null ? expData.Thirsty : GameDefine.DefaultThistyMaxVal;
		WorldSpeed = GameDefine.DefaultWorldSpeed;
		LoseCondition = GameDefine.DefaultLoseCondition;
		SilverReward = GameDefine.DefaultSilverReward;
		CurLevelPackNum = GameDefine.DefaultPackSlot;
		// The sums are reset first, so calling this again does not stack upgrades.
		mUpgradeAtk = 0;
		mUpgradeDef = 0;
		mUpgradeColdDef = 0;
		// Unknown upgrade ids are skipped, and effect types missing from the switch add nothing.
		for (int i = 0; i < mPlayerUpgradeDataList.Count; i++)
		{
			UpgradeData data = DataManager.GetUpgradeDataById(mPlayerUpgradeDataList[i]);
			if (data == null)
			{
				continue;
			}
			switch (data.EffectTypeE)
			{
				case ATTRIBUTE_TYPE.HP_VALUE: mAttributeGameData.MaxHp += data.Eff_Value; break;
				case ATTRIBUTE_TYPE.HUNGRY_VALUE: MaxHungry += data.Eff_Value; break;
				case ATTRIBUTE_TYPE.WATER_VALUE: MaxThirsty += data.Eff_Value; break;
				case ATTRIBUTE_TYPE.ATK: mUpgradeAtk += data.Eff_Value; break;
				case ATTRIBUTE_TYPE.DEF: mUpgradeDef += data.Eff_Value; break;
				case ATTRIBUTE_TYPE.WALK_SPEED: WorldSpeed += data.Eff_Value; break;
				case ATTRIBUTE_TYPE.COLD_LIMIT: mUpgradeColdDef += data.Eff_Value; break;
			}
		}

		// Rebuilt from scratch with every non-bonus map whose UnlockLevel is at or below Level. At
		// Level 3, maps unlocking at 1 to 3 show and one at 4 does not.
		mShowChooseMapIdList.Clear();
		List<ChooseMapData> mapList = DataManager.GetAllChooseMapData();
		for (int i = 0; i < mapList.Count; i++)
		{
			if (mapList[i].MapTypeE != CHOOSE_MAP_TYPE.BONUS && mapList[i].UnlockLevel <= Level)
			{
				mShowChooseMapIdList.Add(mapList[i].ID);
			}
		}
	}

	/// <summary> Attack, defence and cold defence from the equipment but the quick-item slot, whose Atk is a bomb's blast, not a hit. </summary>
	public void FreshPlayerInfo()
	{
		GameManager gameManager = SingletonDontDestoryUnity<GameManager>.Instance;
		// Starts from the defaults plus the upgrade sums, so InitPlayerInfoData must run first for
		// upgrades to count.
		int atk = gameManager.DefaultAtkVal + mUpgradeAtk;
		int def = gameManager.DefaultDefVal + mUpgradeDef;
		int cold = GameDefine.DefaultColdDefVal + mUpgradeColdDef;
		for (int i = 0; i < mEquipPackContainer.ItemList.Count; i++)
		{
			ItemDataGameData item = mEquipPackContainer.ItemList[i];
			// The list index is the EQUIP_PART_TYPE slot; empty slots, items without EquipData and
			// the throw slot are skipped.
			if (item.IsEmpty() || item.EquipData == null || i == (int)EQUIP_PART_TYPE.THROW_ITEM)
			{
				continue;
			}
			atk += item.EquipData.Atk;
			def += item.EquipData.Def;
			// Only head, body and leg slots add cold defence; other slots add attack and defence
			// only.
			if (i == (int)EQUIP_PART_TYPE.HEAD || i == (int)EQUIP_PART_TYPE.BODY || i == (int)EQUIP_PART_TYPE.LEG)
			{
				cold += item.EquipData.ColdDefVal;
			}
		}
		mAttributeGameData.CurAtk = atk;
		mAttributeGameData.CurDef = def;
		// Writes the base field only; ColdDefVal still adds buffs when read.
		mColdDefVal = cold;
	}

	public void ClearModelData()
	{
		for (int i = 0; i < mPartModelId.Length; i++)
		{
			mPartModelId[i] = string.Empty;
			mTargetPartModelId[i] = string.Empty;
		}
	}

	public void AddExp(int exp)
	{
		Exp += exp;
		// Example: level 1 needs 100 and level 2 needs 150. Exp 0 plus 300 goes to level 2 with
		// 200 left, then to level 3 with 50 left, if level 3 needs more than 50. The loop stops at
		// MaxLevel or at a level with no ExpData, and any surplus stays in Exp.
		while (Level < GameDefine.MaxLevel && CurLevelData != null && Exp >= CurLevelData.Exp)
		{
			Exp -= CurLevelData.Exp;
			Level++;
		}
	}

	/// <summary> Event and potion effects; an event takes HP down to EventReduceMinHp at most. </summary>
	public void ChangeEffectVal(ATTRIBUTE_TYPE type, int val, int itemId)
	{
		switch (type)
		{
			case ATTRIBUTE_TYPE.ITEM:
				// A positive val adds that many of itemId; a negative val removes -val from the
				// backpack.
				if (val > 0)
				{
					AddItemToBackPack(itemId, val);
				}
				else
				{
					int num = -val;
					mBackPackContainer.RemoveItem(itemId, ref num);
				}
				break;
			case ATTRIBUTE_TYPE.HP_VALUE:
				int preHp = mAttributeGameData.CurHp;
				// Gains add freely; a loss stops at EventReduceMinHp, or at the current HP if that
				// is already lower. Example with a minimum of 1: HP 10 and -30 gives 1, and HP 0
				// and -5 gives 0.
				mAttributeGameData.CurHp = val >= 0 ? preHp + val : Mathf.Max(preHp + val, Mathf.Min(preHp, GameDefine.EventReduceMinHp));
				PlayerInfoRootLogic.UpdateHP(mAttributeGameData.CurHp, preHp);
				BackPackRootLogic.UpdateHp(mAttributeGameData.CurHp, preHp);
				break;
			case ATTRIBUTE_TYPE.HUNGRY_VALUE:
				Hungry += val;
				break;
			case ATTRIBUTE_TYPE.WATER_VALUE:
				Thirsty += val;
				break;
			case ATTRIBUTE_TYPE.COLD_VALUE:
				// Floored at 0 and not capped.
				ColdVal = Mathf.Max(ColdVal + val, 0);
				break;
			case ATTRIBUTE_TYPE.SICK_VAL:
				SickVal += val;
				break;
			case ATTRIBUTE_TYPE.ADD_CONDITION:
			case ATTRIBUTE_TYPE.REMOVE_CONDITION:
				SetCondition(val, type == ATTRIBUTE_TYPE.ADD_CONDITION);
				break;
		}
	}

	// Condition 1 cold, 2 poison, 3 sick.
	private void SetCondition(int condition, bool isOn)
	{
		MainPlayerCtl player = MainPlayer;
		if (condition == 1)
		{
			// Turning cold on sets ColdVal exactly to the buffed threshold, which makes IsCold
			// true.
			ColdVal = isOn ? ColdDefVal : 0;
			if (player != null)
			{
				if (isOn) player.InCold(); else player.BreakCold();
			}
		}
		else if (condition == 2)
		{
			// The IsPoison setter calls no player method, so the calls below are the only ones
			// made.
			IsPoison = isOn;
			if (player != null)
			{
				if (isOn) player.InPoison(); else player.BreakPoison();
			}
		}
		else if (condition == 3)
		{
			// The SickVal setter calls InSick or BreakSick when the state flips, so no call is
			// needed here.
			SickVal = isOn ? GameDefine.DefaultSickVal : 0;
		}
	}
	#endregion

	#region money
	public void AddGold(int num)
	{
		// A negative num subtracts; the consume methods use it that way after checking the
		// balance.
		Gold += num;
		LocalDataSaveManager.SetGoldData();
		UpdateMoneyUI();
	}

	public void AddDiamond(int num)
	{
		Diamond += num;
		LocalDataSaveManager.SetDiamondData();
		UpdateMoneyUI();
	}

	public bool ConsumeGold(int num)
	{
		// On a shortfall the shop opens instead, and nothing changes.
		if (Gold < num)
		{
			OpenShop(SHOP_TYPE.GOLD);
			return false;
		}
		AddGold(-num);
		return true;
	}

	public bool ConsumeDiamond(int num)
	{
		if (Diamond < num)
		{
			OpenShop(SHOP_TYPE.DIAMOND);
			return false;
		}
		AddDiamond(-num);
		return true;
	}

	/// <summary> ShopData.Cost_Type: 0 gold, 1 diamond. </summary>
	public bool Consume(int costType, int num)
	{
		// Any cost type other than 1 is charged in gold.
		return costType == 1 ? ConsumeDiamond(num) : ConsumeGold(num);
	}

	private void OpenShop(SHOP_TYPE type)
	{
		// The shop is reset with the requested SHOP_TYPE once its UI has been shown.
		SingletonUnity<UIManager>.Instance.ShowUI(UIInfo.ShopRoot, (b, o) => SingletonUnity<ShopRootLogic>.Instance.Reset(type));
	}

	private void UpdateMoneyUI()
	{
		// Each panel is refreshed only while it is active.
		if (SingletonUnity<MainSceneTopLineRootLogic>.IsActive) SingletonUnity<MainSceneTopLineRootLogic>.Instance.UpdateMoney();
		if (SingletonUnity<GameTopInfoRootLogic>.IsActive) SingletonUnity<GameTopInfoRootLogic>.Instance.UpdateMoneyLabel();
		if (SingletonUnity<ChooseMapBaseRootLogic>.IsActive) SingletonUnity<ChooseMapBaseRootLogic>.Instance.UpdateDiamond();
		if (SingletonUnity<WorkShopRootLogic>.IsActive) SingletonUnity<WorkShopRootLogic>.Instance.UpdateMoney();
		if (SingletonUnity<PackWorkShopRootLogic>.IsActive) SingletonUnity<PackWorkShopRootLogic>.Instance.UpdateMoney();
	}

	public void UpgradePlayerData(int id)
	{
		// Duplicate ids are ignored, but stats are rebuilt and saved either way.
		if (!mPlayerUpgradeDataList.Contains(id))
		{
			mPlayerUpgradeDataList.Add(id);
		}
		InitPlayerInfoData();
		FreshPlayerInfo();
		LocalDataSaveManager.SetPlayerUpgradeInfo();
	}

	/// <summary> Claims today's login reward; the claim is kept where Platform reads it. </summary>
	public void GetDailyReward()
	{
		int day = Platform.getDailyBonusDay();
		// A negative day means there is nothing to claim.
		if (day < 0)
		{
			return;
		}
		// Example: day 0 gives 100 gold and day 4 gives 500.
		AddGold((day + 1) * 100);
		PlayerPrefs.SetInt("DailyBonusDays", PlayerPrefs.GetInt("DailyBonusDays", 0) + 1);
		// The date is stored as yyyyMMdd in local time.
		PlayerPrefs.SetString("DailyBonusDate", System.DateTime.Now.ToString("yyyyMMdd"));
	}
	#endregion

	#region energy
	public void UpdateEnergy()
	{
		long now = TimeTools.GetCurSystemTimeTicks();
		// At or above the cap the clock restarts from now, so a full bar banks no time.
		if (Energy >= MaxEnergy)
		{
			LastAddEnergyTimeTick = now;
			return;
		}
		// Counts whole intervals since the last grant. Leftover time is kept, because the tick
		// moves forward by add intervals, not to now. Example: interval 300 and 750 elapsed gives
		// 2 points, with 150 carried toward the next.
		int add = (int)((now - LastAddEnergyTimeTick) / GameDefine.EnergyTimeInterval);
		if (add > 0)
		{
			Energy = Mathf.Min(Energy + add, MaxEnergy);
			// Reaching the cap restarts the clock from now.
			LastAddEnergyTimeTick = Energy >= MaxEnergy ? now : LastAddEnergyTimeTick + add * GameDefine.EnergyTimeInterval;
		}
	}

	public int GetEnergyRemainTime()
	{
		UpdateEnergy();
		// Time left to the next point, in the same units as EnergyTimeInterval. Example: interval
		// 300 with 150 elapsed gives 150; at full energy the result is the whole interval.
		return GameDefine.EnergyTimeInterval - (int)(TimeTools.GetCurSystemTimeTicks() - LastAddEnergyTimeTick);
	}

	public bool ConsumeEnergy(int num)
	{
		// Regeneration is applied first, so points earned while away count; on a shortfall nothing
		// is spent.
		UpdateEnergy();
		if (Energy < num)
		{
			return false;
		}
		Energy -= num;
		LocalDataSaveManager.SetPlayerStateData();
		return true;
	}

	/// <summary> Offers to fill the energy up for diamonds. </summary>
	public void BuyEnergy()
	{
		UpdateEnergy();
		if (Energy >= MaxEnergy)
		{
			return;
		}
		int cost = GameDefine.GetEnergyCost(MaxEnergy - Energy);
		MessageBoxLogic.OpenOKCancelBox(string.Format("Energy {0}/{1}. Fill it up for {2} diamonds?", Energy, MaxEnergy, cost), "Energy", () =>
		{
			// The cost was fixed when the box opened, and confirming sets energy to the cap.
			if (ConsumeDiamond(cost))
			{
				Energy = MaxEnergy;
				LastAddEnergyTimeTick = TimeTools.GetCurSystemTimeTicks();
				LocalDataSaveManager.SetPlayerStateData();
				if (SingletonUnity<ChooseMapBaseRootLogic>.IsActive)
				{
					SingletonUnity<ChooseMapBaseRootLogic>.Instance.UpdateEnergy();
				}
			}
		}, null);
	}
	#endregion

	#region containers
	public ItemContainer GetItemContainerByType(ITEM_CONTAINER_TYPE type)
	{
		if (type == ITEM_CONTAINER_TYPE.EQUIP_PACK)
		{
			return mEquipPackContainer;
		}
		if (type == ITEM_CONTAINER_TYPE.BOX)
		{
			return CurBoxContainer;
		}
		if (type == ITEM_CONTAINER_TYPE.BACK_PACK)
		{
			return mBackPackContainer;
		}
		// INVALID and any other value end here with null; the backpack's alias names share
		// BACK_PACK's value.
		return null;
	}

	private bool AddItemToBackPack(int itemId, int num)
	{
		ItemDataGameData item = new ItemDataGameData(ITEM_CONTAINER_TYPE.BOX);
		item.ItemId = itemId;
		item.StackNum = num;
		// Equipment arrives with its table Endurance. The result is AddItem's success flag, which
		// FinishTask checks.
		if (item.EquipData != null)
		{
			item.Endurance = item.EquipData.Endurance;
		}
		return mBackPackContainer.AddItem(item);
	}

	public void UseAllContainerItem(int itemId, int num)
	{
		// Only the backpack is searched. RemoveItem gets the local copy by ref, so the caller's
		// value is not changed.
		mBackPackContainer.RemoveItem(itemId, ref num);
	}

	public void AddStoreHouse(int index)
	{
		// index is zero-based, and the saved count becomes index + 1: index 2 records three
		// storehouses.
		mStoreHouseContainer[index].AddContainerSize(ItemContainer.STOREHOUSE_SIZE);
		LocalDataSaveManager.SetSotreHouseNum(index + 1);
		LocalDataSaveManager.SetContainerData();
	}

	public void AddArrivedMap(int id)
	{
		// Saves even when the id was already known.
		if (!mArrivedChooseMapIdList.Contains(id))
		{
			mArrivedChooseMapIdList.Add(id);
		}
		LocalDataSaveManager.SetArrivedMap();
	}
	#endregion

	#region produce
	public List<ProduceDataGameData> GetProduceDataGameDataList(BUILDING_TYPE type)
	{
		List<ProduceDataGameData> list;
		// Creates and stores an empty list on first request, so callers always get a list they can
		// add to.
		if (!mProduceDataDic.TryGetValue(type, out list))
		{
			list = new List<ProduceDataGameData>();
			mProduceDataDic.Add(type, list);
		}
		return list;
	}

	/// <summary> Takes the resources from the backpack and starts one order; a building runs one order at a time. </summary>
	public bool ProduceItem(ItemData itemData, int num, BUILDING_TYPE type)
	{
		List<ProduceDataGameData> list = GetProduceDataGameDataList(type);
		// An order already running or a count of zero or less is refused with no side effects.
		if (list.Count > 0 || num <= 0)
		{
			return false;
		}
		List<int> idList = itemData.ResourceIdList;
		List<int> numList = itemData.ResourceNumList;
		for (int i = 0; i < idList.Count; i++)
		{
			// The fire ingredient is a condition, IsNearFire, not an item. Every other ingredient
			// needs numList[i] × num in the backpack: 3 per unit × 4 units needs 12.
			if (idList[i] == GameDefine.FireItemId ? !IsNearFire : mBackPackContainer.GetItemStackNumById(idList[i]) < numList[i] * num)
			{
				SystemTipRootLogic.ShowTips(DataManager.GetTextById(2006));
				return false;
			}
		}
		// Every ingredient is checked before any is removed, so a shortage leaves the backpack
		// untouched.
		for (int i = 0; i < idList.Count; i++)
		{
			if (idList[i] != GameDefine.FireItemId)
			{
				int needNum = numList[i] * num;
				mBackPackContainer.RemoveItem(idList[i], ref needNum);
			}
		}
		// The start tick is stored so GetRemainTime and GetCurProduceNum can measure progress.
		list.Add(new ProduceDataGameData(itemData.ID, num, TimeTools.GetCurSystemTimeTicks()));
		LocalDataSaveManager.SaveProduceData();
		LocalDataSaveManager.SetContainerData();
		SingletonUnity<UIManager>.Instance.UpdateBackPackUI();
		return true;
	}

	/// <summary> Moves the finished units (all of them when isAll) to the backpack; a finished order is dropped and data set to null. </summary>
	public bool CollectItem(ref ProduceDataGameData data, BUILDING_TYPE type, bool isAll)
	{
		if (data == null)
		{
			return false;
		}
		// isAll treats the order as finished and pays out the whole TargetProduceNum.
		bool isFinish = isAll || data.GetRemainTime() <= 0;
		int num = isFinish ? data.TargetProduceNum : data.GetCurProduceNum();
		if (num <= 0)
		{
			return false;
		}
		// Space is checked before Collect runs, so a full backpack leaves the order as it was.
		if (!mBackPackContainer.IsContainerHaveEnoughSize(data.ItemId, num))
		{
			SystemTipRootLogic.ShowTips(DataManager.GetTextById(2001));
			return false;
		}
		if (!isFinish)
		{
			// For a partial pickup, the amount given is what Collect returns.
			num = data.Collect();
		}
		int itemId = data.ItemId;
		AddItemToBackPack(itemId, num);
		if (isFinish)
		{
			// Removing the order frees the building for ProduceItem, and the caller's reference is
			// cleared through ref.
			GetProduceDataGameDataList(type).Remove(data);
			data = null;
		}
		GetItemTipLogic.GetItem(itemId, num);
		LocalDataSaveManager.SaveProduceData();
		LocalDataSaveManager.SetContainerData();
		SingletonUnity<UIManager>.Instance.UpdateBackPackUI();
		return true;
	}
	#endregion

	#region mail
	public void ReceiveMail(int mailTextId, List<int> itemIdList, List<int> itemNumList, bool isCanDelete)
	{
		mMailBoxDataList.Add(new MailGameData(mailTextId, itemIdList, itemNumList, true, TimeTools.GetCurSystemTimeTicks(), isCanDelete));
		LocalDataSaveManager.SetMailData();
	}

	public bool CollectMail(MailGameData mail)
	{
		// A mail with no items, or one already collected with its lists nulled, returns false.
		if (mail == null || mail.ItemIdList == null || mail.ItemIdList.Count == 0)
		{
			return false;
		}
		for (int i = 0; i < mail.ItemIdList.Count; i++)
		{
			// Each item is checked for space before any is added.
			if (!mBackPackContainer.IsContainerHaveEnoughSize(mail.ItemIdList[i], mail.ItemNumList[i]))
			{
				SystemTipRootLogic.ShowTips(DataManager.GetTextById(2001));
				return false;
			}
		}
		for (int i = 0; i < mail.ItemIdList.Count; i++)
		{
			AddItemToBackPack(mail.ItemIdList[i], mail.ItemNumList[i]);
			GetItemTipLogic.GetItem(mail.ItemIdList[i], mail.ItemNumList[i], false);
		}
		// Nulled lists mark the mail as collected, and the check above and GetMailPic read it that
		// way.
		mail.ItemIdList = null;
		mail.ItemNumList = null;
		mail.IsNew = false;
		LocalDataSaveManager.SetMailData();
		LocalDataSaveManager.SetContainerData();
		return true;
	}

	public void DeleteMail(MailGameData mail)
	{
		mMailBoxDataList.Remove(mail);
		LocalDataSaveManager.SetMailData();
	}

	public string GetMailPic()
	{
		for (int i = 0; i < mMailBoxDataList.Count; i++)
		{
			// The second icon shows while any mail is new or still holds items.
			if (mMailBoxDataList[i].IsNew || (mMailBoxDataList[i].ItemIdList != null && mMailBoxDataList[i].ItemIdList.Count > 0))
			{
				return "Buildicon_mailbox2";
			}
		}
		return "Buildicon_mailbox1";
	}
	#endregion

	#region task
	public void AddTaskVal(int val)
	{
		CurTaskVal += val;
		LocalDataSaveManager.SetPlayerStateData();
		UpdateTaskUI();
	}

	public bool IsTaskComplete()
	{
		TaskInfoData data = CurTaskInfoData;
		// False when CurTaskId has no TaskInfoData.
		return data != null && CurTaskVal >= data.TaskValue;
	}

	/// <summary> Gives the reward and moves on to the next task id. </summary>
	public bool FinishTask()
	{
		TaskInfoData data = CurTaskInfoData;
		if (!IsTaskComplete())
		{
			return false;
		}
		// If the backpack is full, the task stays open so the reward can be claimed later.
		if (!AddItemToBackPack(data.RewardItem, data.RewardValue))
		{
			SystemTipRootLogic.ShowTips(DataManager.GetTextById(2001));
			return false;
		}
		GetItemTipLogic.GetItem(data.RewardItem, data.RewardValue, false);
		// The next task is the current id plus one, so task ids run consecutively.
		CurTaskId = data.ID + 1;
		CurTaskVal = 0;
		LocalDataSaveManager.SetPlayerStateData();
		LocalDataSaveManager.SetContainerData();
		UpdateTaskUI();
		return true;
	}

	private void UpdateTaskUI()
	{
		if (!SingletonUnity<TaskInfoRootLogic>.IsActive)
		{
			return;
		}
		// With no data for the new id, the task panel is closed.
		if (CurTaskInfoData != null)
		{
			SingletonUnity<TaskInfoRootLogic>.Instance.Reset(CurTaskInfoData);
		}
		else
		{
			SingletonUnity<UIManager>.Instance.CloseUI(UIInfo.TaskInfoRoot);
		}
	}
	#endregion
}
