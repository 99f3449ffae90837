/*
 * Holds global tuning constants as mutable statics, covering versions, timings, item ids, survival
 * rates, default stats and sensitivity tables. It also provides helpers that compute damage and
 * energy cost and that map attribute types to icon names and icon sizes. MoveAnimation sits beside
 * it and describes one movement animation state for the animator.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class GameDefine
{
	//-------------其他
	//服务器资源版本标示，当前能正确读取的配置数据版本
	public static int ServerDataVersion = 11;

	//本地数据版本（此版本低于服务器数据资源版本时重新下载)
	public static int LocalDataVersion = 0;

	//是否需要更新游戏内容
	public static bool IsNeedDownload = true;

	//下载线程数
	public static int DownloadThreadCount = 5;

	//默认CrossFade的渐变时间
	public static float DefaultCrossInTime = 0.3f;
	public static float DefaultCrossOutTime = 0.3f;

	//自动重新下载次数
	public static int AutoReDownloadTimes = 5;

	//装备耐久低多少时，警报
	public static int EquipAlarmVal = 30;

	//-------------物品相关
	//游戏制定的道具Id，与config一致，修改时同步
	public static int FireItemId = 999001;      //工具 - 火（火堆种类）
	public static int FireSceneItemId = 2002;   //场景 - 火
	public static int DiamondItemId = 999002;      //钻石
	public static int GoldItemId = 999003;      //金币

	//史前世界的等级上限
	public static int MaxLevel = 50;

	//史前世界场景时间总长
	public static int GameSceneMaxDayTime = 210;
	/// <summary>
	/// Day and night lengths together give a full cycle of 360 in the same units.
	/// </summary>
	public static int GameSceneMaxNightTime = 150;

	//离开场景生存时间
	public static int SafeLeaveSceneTime = 45;

	//离开场景生存掉血速度（百分比）
	public static float LeaveSceneDamage = 0.2f;

	//状态及装备影响生存的判定值
	public static int PlayerStateRedValue = 30;

	//装备低于此值时，开始对生存产生影响
	public static float EquipStateRedValue = 0.3f;
	/// <summary>
	///  任务行动值减少的时间间隔
	/// </summary>
	public static int EnergyTimeInterval = 150;

	/// <summary>
	/// 世界地图探险模式地图最大行走时间
	/// </summary>
	public static float ChooseMapWalkMaxTime = 6*24 *3;
	/// <summary>
	/// 世界地图探险模式地图最大跑动时间
	/// </summary>
	public static float ChooseMapRunMaxTime = 6 * 24 * 0.5f;

	/// <summary>
	/// 地图长度单位
	/// </summary>
	public static float MapLength = 140;

	/// <summary>
	/// 物资增加地图ID列表
	/// </summary>
	public static List<int> BonusChooseMapId = new List<int>() { 96, 97, 98, 99 };

	/// <summary>
	/// 物资增加地图概率
	/// </summary>
	public static int BonusMapRate = 34;

	/// <summary>
	/// 物资增加地图时间间隔
	/// </summary>
	public static int BonusMapInterval = 1;

	/// <summary>
	/// 物资增加地图持续时间
	/// </summary>
	public static int BonusMapDurationMin = 80;

	/// <summary>
	/// 物资增加地图持续时间
	/// </summary>
	public static int BonusMapDurationMax = 240;

	/// <summary>
	/// 史前世界最大的跑步时间
	/// </summary>
	public static int MaxRunTime = 100;

	/// <summary>
	/// 家居场景id
	/// </summary>
	public static int HomeSceneId = 1;


	/// <summary>
	/// 默认1级参加的地图战斗编号
	/// </summary>
	public static int NewUserChooseMapId = 1;

	/// <summary>
	/// 玩家首次进入的场景编号
	/// </summary>
	public static int NewUserFirstScene = 600000;

	/// <summary>
	/// 选地图场景编号
	/// </summary>
	public static int ChooseMapScene = 999;

	/// <summary>
	/// 家场景编号
	/// </summary>
	public static int MainScene = 998;

	//-------------生存状态相关
	/// <summary>
	/// 状态减少的时间间隔
	/// </summary>
	public static float ReduceStateTimeInterval = 20;
	/// <summary>
	/// 正常状态下  每分钟减少的饥饿值
	/// </summary>
	public static int NormalStateHungryReduceVal = 3;

	/// <summary>
	/// 正常状态下  每分钟减少的口渴值
	/// </summary>
	public static int NormalStateThistyReduceVal = 3;

	/// <summary>
	/// 寒冷状态下  每分钟减少的饥饿值
	/// </summary>
	public static int ColdStateHungryReduceVal = 2;

	/// <summary>
	/// 寒冷状态下 每分钟减少的口渴值
	/// </summary>
	public static int ColdStateThistyReduceVal = 2;

	/// <summary>
	/// 生病状态下  每分钟减少的饥饿值
	/// </summary>
	public static int SickStateHungryReduceVal = 3;

	/// <summary>
	/// 生病状态下 每分钟减少的口渴值
	/// </summary>
	public static int SickStateThistyReduceVal = 3;

	//-------------血量 状态相关

	/// <summary>
	/// 血量减少的时间间隔
	/// </summary>
	public static float ReduceHPTimeInterval = 20;

	/// <summary>
	/// 饥饿状态下，减少血量
	/// </summary>
	public static int HungryStateReduceHPVal = 6;

	/// <summary>
	/// 口渴状态下，每分钟减少血量 
	/// </summary>
	public static int ThistyStateReduceHPVal = 6;

	/// <summary>
	/// 中毒减少血量
	/// </summary>
	public static int PoisonStateReduceHPVal = 6;
	//----------------------其他-------------------------

	/// <summary>
	/// 寒冷值改变的间隔
	/// </summary>
	public static float ColdValTimeInterval = 1;
	//角色默认属性值

	public static int DefaultAtkVal = 999;//默认攻击力
	public static int DefaultDefVal = 999;//防御力
	public static int DefaultHpMaxVal = 100;//默认血量最大值
	public static int DefaultHungryMaxVal = 100;//默认饥饿最大值
	public static int DefaultThistyMaxVal = 100;//默认口渴最大值
	public static int DefaultColdDefVal = 1500;//默认耐寒值
	public static int DefaultRunSpeed = 5;
	public static int DefaultCollectSpeed = 0;//收集速度
	public static int DefaultWorldSpeed = 0;//行走速度
	public static int DefaultPackSlot = 32;//背包容量
	public static float DefaultLoseCondition = 1f;//默认耐久损失是战斗时的倍数，意外损坏时的倍数
	public static float DefaultSilverReward = 1;
	/// <summary>
	/// The default HP losses for poison, hunger and thirst are 10 each, larger than the 6 held by
	/// the matching state constants above.
	/// </summary>
	public static int DefaultPoisonReduceHpVal = 10;
	public static int DefaultHungryReduceHpVal = 10;
	public static int DefaultThistyReduceHpVal = 10;
	public static int DefaultSickVal = 100;
	public static int DefaultPoisonVal = 100;
	/// <summary>
	/// 火弹的伤害时间间隔
	/// </summary>
	public static float FireBombAttackInterval = 1;

	//同时出现的事件的最大数量
	public static int EventMaxNum = 3;

	//每个事件显示的时间（秒）
	public static int EventShowTime = 45;

	//任务起始
	public static int TaskStartId = 70001;

	//背包产出建筑Id
	public static int BagPorduceBuildingId = 2001;

	public static int MailShopFreshTime = 60;
	public static int BosterShopFreshTime = 20;

	//角色HP多少时警报
	public static int HpTipVal = 30;

	//生病/中毒事件使hp降低至不变成0
	public static int EventReduceMinHp = 20;

	//测试配置
	public static int BeginGameCoin = 99999999;
	public static int BeginGameGold = 99999999;
	public static int UnlockStoreHouseDiamond = 25;
	public static int SaleTime = 172800; //小于这个时间是显示买的物品

	public static float[] xSensitiveVal = { 0.05f, 0.1f, 0.15f }; //最低灵敏度,中间灵敏度,最高灵敏度
	/// <summary>
	/// Each y value is 2.5 times the x value at the same sensitivity level.
	/// </summary>
	public static float[] ySensitiveVal = { 0.125f, 0.25f, 0.375f };

	public static float HeavyAttackHoldTime = 1f; //重击持续时间

	/// <summary>
	/// Four slots; only the second and third hold model names.
	/// </summary>
	public static string[] DefaultModel = new string[] { "", "Player_0_S", "Player_0_X", "" };

	/// <summary>
	/// 掉血 间隔时间
	/// </summary>
	public static float FireDamageInterval = 0.5f;

	//天气切换时，夜晚与白天的亮度差
	public static int WEATHER_NIGHT_DIF = 5;

	/// <summary>
	/// Defence works as a percentage reduction, rounded up: atk 45 with def 30 gives ceil(45 × 0.7)
	/// = ceil(31.5) = 32. Def 100 gives 0, and any def above 100 gives a negative result.
	/// </summary>
	public static int GetAtkVal(int atk, int def)
	{
		return Mathf.CeilToInt(atk * (1f - def / 100f));
	}

	/// <summary>
	/// The cost is a quarter of the value plus one, rounded down: 10 gives floor(3.5) = 3, and 0
	/// gives 1.
	/// </summary>
	public static int GetEnergyCost(int energyVal)
	{
		return Mathf.FloorToInt(energyVal * 0.25f + 1f);
	}

	/// <summary>
	/// COLD_LIMIT and COLD_VALUE share one icon; any type not listed returns an empty string.
	/// </summary>
	public static string GetAttributeIcon(ATTRIBUTE_TYPE type)
	{
		switch (type)
		{
			case ATTRIBUTE_TYPE.ATK:
				return "icon_gongji";
			case ATTRIBUTE_TYPE.DEF:
				return "icon_fangyu";
			case ATTRIBUTE_TYPE.WALK_SPEED:
				return "icon_sudu";
			case ATTRIBUTE_TYPE.COLD_LIMIT:
				return "hanleng";
			case ATTRIBUTE_TYPE.COLD_VALUE:
				return "hanleng";
			case ATTRIBUTE_TYPE.HUNGRY_VALUE:
				return "mian_jiezhi";
			case ATTRIBUTE_TYPE.WATER_VALUE:
				return "mian_jikezhi";
			case ATTRIBUTE_TYPE.HP_VALUE:
				return "hp";
			case ATTRIBUTE_TYPE.SICK_VAL:
				return "shengbing";
			default:
				return string.Empty;
		}
	}

	/// <summary>
	/// Built lazily on the first call to GetAttrIconSizeDic and reused afterward.
	/// </summary>
	static Dictionary<string, Vector2> AttrIconSizeDic = null;
	public static Vector2 GetAttrIconSizeDic(string iconName)
	{
		if (AttrIconSizeDic == null)
		{
			AttrIconSizeDic = new Dictionary<string, Vector2>();
			AttrIconSizeDic.Add("mian_jikezhi", new Vector2(13, 18));
			AttrIconSizeDic.Add("shengbing", new Vector2(30, 30));
			AttrIconSizeDic.Add("hp", new Vector2(20, 20));
			AttrIconSizeDic.Add("hanleng", new Vector2(30, 30));
			AttrIconSizeDic.Add("icon_fangyu", new Vector2(21, 26));
			AttrIconSizeDic.Add("icon_sudu", new Vector2(29, 21));
			AttrIconSizeDic.Add("icon_gongji", new Vector2(20, 20));
			AttrIconSizeDic.Add("mian_jiezhi", new Vector2(22, 13));
			// No case in GetAttributeIcon returns this name, so this entry is reached only by
			// passing the name directly.
			AttrIconSizeDic.Add("zhongdu", new Vector2(30, 30));
		}

		if (AttrIconSizeDic.ContainsKey(iconName))
			return AttrIconSizeDic[iconName];

		// Vector3.zero converts implicitly to a zero Vector2, so unknown names, including the
		// empty string from GetAttributeIcon, get a size of zero.
		return Vector3.zero;
	}
}

/// <summary>
/// Serializable so that instances can be edited as fields in the inspector. Init must run after
/// Velocity and StateName are set and before Speed, Angle or StateHash are read.
/// </summary>
[Serializable]
public class MoveAnimation
{
	public int StateHash;
	public string StateName;
	public float Weight = 1f;
	public Vector3 Velocity;
	public bool CurrentBest;
	public float Speed;
	public float Angle;

	public void Init()
	{
		// Flattening first makes Speed and Angle horizontal only, and vertical motion in the
		// configured velocity is discarded.
		Velocity.y = 0;

		Speed = Velocity.magnitude;
		Angle = MathUtil.HorizontalAngle(Velocity);

		// The hash is taken from the full path under "Grounded", so StateName must be a state
		// inside that part of the animator.
		StateHash = Animator.StringToHash("Grounded."+StateName);
	}
}
