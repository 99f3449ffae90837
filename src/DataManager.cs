/*
 * Holds every configuration table as a static dictionary keyed by its ID column, filled through
 * DataReader.LoadTable. InitData runs a single bulk load that empties the current dictionaries,
 * loads most tables in one synchronous pass and then calls LocalizationManager. Each getter checks
 * its own dictionary and loads that one table when it is empty, so lookups work without InitData,
 * and tables the bulk load skips are loaded on first use. Rows are fetched through
 * DataReader.GetTableRow, or whole tables are copied out as key or value lists. Shop rows are also
 * grouped by type into a second cache, built on the first request.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


/// <summary>
/// All members are static, so the tables are shared process-wide and there is no instance to create
/// or pass around.
/// </summary>
public class DataManager
{
    public static bool initFlag = false;  //表格数据已经开始初始化
    public static bool initDoneFlag = false;  //表格数据已经初始化完成
    static bool reImportFlag = false;

    /// <summary>
    /// Private caches, reached only through the getters below, which reload any of them that is
    /// empty.
    /// </summary>
    static Dictionary<int, ItemData> mItemDataDict = new Dictionary<int, ItemData>();
    static Dictionary<int, MapData> mMapDataDict = new Dictionary<int, MapData>();
    static Dictionary<int, SceneItemData> mSceneItemDataDict = new Dictionary<int, SceneItemData>();
    static Dictionary<int, EquipData> mEquipDataDict = new Dictionary<int, EquipData>();
    static Dictionary<int, MapBlockData> mMapBlockDataDict = new Dictionary<int, MapBlockData>();
    /// <summary>
    /// The only table keyed by string; LoadTable and GetTableRow are called with a String key type
    /// for it.
    /// </summary>
    static Dictionary<string, ActionData> mActionDataDict = new Dictionary<string, ActionData>();
    static Dictionary<int, SkillData> mSkillDataDict = new Dictionary<int, SkillData>();
    static Dictionary<int, EffInfoData> mEffInfoDataDict = new Dictionary<int, EffInfoData>();
    static Dictionary<int, AIData> mAIDataDict = new Dictionary<int, AIData>();
    static Dictionary<int, DamageBoardTypeData> mDamageBoardTypeDataDict = new Dictionary<int, DamageBoardTypeData>();
    static Dictionary<int, NpcData> mNpcDataDict = new Dictionary<int, NpcData>();
    static Dictionary<int, DropData> mDropDataDict = new Dictionary<int, DropData>();
    static Dictionary<int, BuildingData> mBuildingDataDict = new Dictionary<int, BuildingData>();
    static Dictionary<int, WeatherEffectData> mWeatherEffectDataDict = new Dictionary<int, WeatherEffectData>();
    static Dictionary<int, ChooseMapData> mChooseMapDataDict = new Dictionary<int, ChooseMapData>();
    static Dictionary<int, WeatherData> mWeatherDataDict = new Dictionary<int, WeatherData>();
    static Dictionary<int, ExpData> mExpDataDic = new Dictionary<int, ExpData>();
    static Dictionary<int, GameProcessData> mGameProcessDataDic = new Dictionary<int, GameProcessData>();

    /// <summary>
    /// Public caches from here on; outside code may read or replace them directly, and the getters
    /// still reload any that is left empty.
    /// </summary>
    public static Dictionary<int, UpgradeData> mUpgradeDataDic = new Dictionary<int, UpgradeData>();
    public static Dictionary<int, EventData> mEventDataDic = new Dictionary<int, EventData>();
    public static Dictionary<int, TaskInfoData> mTaskInfoDataDic = new Dictionary<int, TaskInfoData>();
    public static Dictionary<int, ShopData> mShopDataDic = new Dictionary<int, ShopData>();
    /// <summary>
    /// Shop rows grouped by ShopData.Type; only GetShopDataListByType fills it, the bulk load never
    /// does, and ClearAllList does not empty it.
    /// </summary>
    public static Dictionary<int, List<ShopData>> mShopDataListDic = new Dictionary<int, List<ShopData>>();
    public static Dictionary<int, MailTextData> mMailTextDataDic = new Dictionary<int, MailTextData>();
    public static Dictionary<int, SoundData> mSoundDataDic = new Dictionary<int, SoundData>();

    /// <summary>
    /// Not part of the bulk load; filled on the first call to any of the loading-tip getters.
    /// </summary>
    public static Dictionary<int, LoadingTipsData> mLoadingTipsDataDic = new Dictionary<int, LoadingTipsData>();

    /// <summary>
    /// Like the loading tips, loaded only on the first GetTextById call.
    /// </summary>
    public static Dictionary<int, TextData> mTextDataDic = new Dictionary<int, TextData>();

    public static Dictionary<int, FlurryData> mFlurryDataDic = new Dictionary<int, FlurryData>();

    /// <summary>
    /// Read-only view of initDoneFlag, which OnLoadBundleFinished sets and ReImportData clears.
    /// </summary>
    public static bool DataInitFinishFlag
    {
        get { return initDoneFlag; }
    }

    /// <summary>
    /// Runs the bulk load at most once: initFlag stays true afterwards, so later calls return at
    /// once. The load is synchronous, so by the time this returns the tables are filled and
    /// DataInitFinishFlag reads true.
    /// </summary>
    public static void InitData(MonoBehaviour mono)
    {       
        if (initFlag) return;
        initDoneFlag = false;
        initFlag = true;
        OnLoadBundleFinished();
    }
    /// <summary>
    /// Only resets the done flag and sets reImportFlag. No table is cleared or reloaded here, and
    /// initFlag stays set, so a later InitData call still returns early.
    /// </summary>
    public static void ReImportData(MonoBehaviour mono)
    {
        initDoneFlag = false;
        reImportFlag = true;
    }
    
    /// <summary>
    /// Replaces every bulk-loaded cache with a freshly loaded dictionary. The Clear calls run
    /// first, so code still holding one of the old dictionaries, such as one returned by
    /// GetMapDataDic or read from a public field, sees it emptied rather than stale. The
    /// BuildingData dictionary is the exception: ClearAllList leaves it out, so an old one keeps
    /// its rows.
    /// </summary>
    static void OnLoadBundleFinished()
    {        
        ClearAllList();        
        initDoneFlag = true;        
        // Each call assigns the dictionary LoadTable returns instead of filling the cleared one;
        // the second argument names the key column. DamageBoardTypeData, LoadingTipsData, TextData
        // and FlurryData are not loaded in this pass.
        mItemDataDict = DataReader.LoadTable<Int32, ItemData>("ItemData", "ID");
        mMapDataDict = DataReader.LoadTable<Int32, MapData>("MapData", "ID");
        mSceneItemDataDict = DataReader.LoadTable<Int32, SceneItemData>("SceneItemData", "ID");
        mEquipDataDict = DataReader.LoadTable<Int32, EquipData>("EquipData", "ID");
        mMapBlockDataDict = DataReader.LoadTable<Int32, MapBlockData>("MapBlockData", "ID");
        mActionDataDict = DataReader.LoadTable<String, ActionData>("ActionData", "ID");
        mSkillDataDict = DataReader.LoadTable<Int32, SkillData>("SkillData", "ID");
        mEffInfoDataDict = DataReader.LoadTable<Int32, EffInfoData>("EffInfoData", "ID");
        mNpcDataDict = DataReader.LoadTable<Int32, NpcData>("NpcData", "ID");
        mAIDataDict = DataReader.LoadTable<Int32, AIData>("AIData", "ID");
        mDropDataDict = DataReader.LoadTable<Int32, DropData>("DropData", "ID");
        mBuildingDataDict = DataReader.LoadTable<Int32, BuildingData>("BuildingData", "ID");
        mWeatherEffectDataDict = DataReader.LoadTable<Int32, WeatherEffectData>("WeatherEffectData", "ID");
        mChooseMapDataDict = DataReader.LoadTable<Int32, ChooseMapData>("ChooseMapData", "ID");
        mWeatherDataDict = DataReader.LoadTable<int, WeatherData>("WeatherData", "ID");

        mUpgradeDataDic = DataReader.LoadTable<int, UpgradeData>("UpgradeData", "ID");
        mExpDataDic = DataReader.LoadTable<Int32, ExpData>("ExpData", "ID");
        mGameProcessDataDic = DataReader.LoadTable<int, GameProcessData>("GameProcessData", "ID");
        mEventDataDic = DataReader.LoadTable<int, EventData>("EventData", "ID");
        mTaskInfoDataDic = DataReader.LoadTable<int, TaskInfoData>("TaskInfoData", "ID");
        mShopDataDic = DataReader.LoadTable<int, ShopData>("ShopData", "ID");
        mMailTextDataDic = DataReader.LoadTable<int, MailTextData>("MailTextData", "ID");
        // This table's key column is passed as Id, not ID; GetSoundDataById passes the same
        // spelling, so the two calls agree.
        mSoundDataDic = DataReader.LoadTable<int, SoundData>("SoundData", "Id");

        // Called last, once every table above is in place.
        LocalizationManager.BundleLoadDictionary();
    }
    //清空资源缓存
    static void ClearAllList()
    {
        mItemDataDict.Clear();
        mMapDataDict.Clear();
        mSceneItemDataDict.Clear();
        mEquipDataDict.Clear();
        mMapBlockDataDict.Clear();
        mActionDataDict.Clear();
        mSkillDataDict.Clear();
        mEffInfoDataDict.Clear();
        mNpcDataDict.Clear();
        mAIDataDict.Clear();
        mDropDataDict.Clear();
        mWeatherEffectDataDict.Clear();
        mChooseMapDataDict.Clear();
        mWeatherDataDict.Clear();
        mExpDataDic.Clear();
        mEventDataDic.Clear();
        mUpgradeDataDic.Clear();
        mGameProcessDataDic.Clear();
        mTaskInfoDataDic.Clear();
        mShopDataDic.Clear();
        mMailTextDataDic.Clear();
        mSoundDataDic.Clear();
    }


    /// <summary>
    /// Lazy pattern shared by every getter below: a Count of zero triggers a reload of that one
    /// table. A table that loads with no rows therefore reloads on every call.
    /// </summary>
    public static ItemData GetItemDataById(int id)
    {
        if (mItemDataDict.Count == 0)
        {
            mItemDataDict = DataReader.LoadTable<Int32, ItemData>("ItemData", "ID");
        }
        // GetTableRow receives the cache and the id; what comes back for an id that is not in the
        // table is decided there.
        return DataReader.GetTableRow<int, ItemData>(mItemDataDict, id);
    }
    public static MapData GetMapDataById(int id)
    {
        if (mMapDataDict.Count == 0)
        {
            mMapDataDict = DataReader.LoadTable<Int32, MapData>("MapData", "ID");
        }
        return DataReader.GetTableRow<int, MapData>(mMapDataDict, id);
    }

    /// <summary>
    /// Returns the live cache, not a copy. Changes the caller makes are seen by every later lookup,
    /// and ClearAllList empties this same instance.
    /// </summary>
    public static Dictionary<int, MapData> GetMapDataDic()
    {
        if (mMapDataDict.Count == 0)
        {
            mMapDataDict = DataReader.LoadTable<Int32, MapData>("MapData", "ID");
        }
        return mMapDataDict;
    }

    public static List<int> GetMapDataIdList()
    {
        if (mMapDataDict.Count == 0)
        {
            mMapDataDict = DataReader.LoadTable<Int32, MapData>("MapData", "ID");
        }
        // Copies the keys into a new list, so the caller may sort or edit it without touching the
        // cache; the order is the dictionary's enumeration order.
        return new List<int>(mMapDataDict.Keys);
    }


    public static SceneItemData GetSceneItemDataById(int id)
    {
        if (mSceneItemDataDict.Count == 0)
        {
            mSceneItemDataDict = DataReader.LoadTable<Int32, SceneItemData>("SceneItemData", "ID");
        }
        return DataReader.GetTableRow<int, SceneItemData>(mSceneItemDataDict, id);
    }

    public static List<int> GetSceneKeyList()
    {
        if (mSceneItemDataDict.Count == 0)
        {
            mSceneItemDataDict = DataReader.LoadTable<Int32, SceneItemData>("SceneItemData", "ID");
        }
        // Same copying as GetMapDataIdList, over the scene item table.
        return new List<int>(mSceneItemDataDict.Keys);
    }


    public static EquipData GetEquipDataById(int id)
    {
        if (mEquipDataDict.Count == 0)
        {
            mEquipDataDict = DataReader.LoadTable<Int32, EquipData>("EquipData", "ID");
        }
        return DataReader.GetTableRow<int, EquipData>(mEquipDataDict, id);
    }
    public static MapBlockData GetMapBlockDataById(int id)
    {
        if (mMapBlockDataDict.Count == 0)
        {
            mMapBlockDataDict = DataReader.LoadTable<Int32, MapBlockData>("MapBlockData", "ID");
        }
        return DataReader.GetTableRow<int, MapBlockData>(mMapBlockDataDict, id);
    }
    public static ActionData GetActionDataByName(string id)//动作表有bug，1005与020重复，所以用动作名区分
    {
        // Same lazy reload as the int tables, but the id is matched as a string key against the ID
        // column.
        if (mActionDataDict.Count == 0)
        {
            mActionDataDict = DataReader.LoadTable<String, ActionData>("ActionData", "ID");
        }
        return DataReader.GetTableRow<string, ActionData>(mActionDataDict, id);
    }
    public static SkillData GetSkillDataById(int id)
    {
        if (mSkillDataDict.Count == 0)
        {
            mSkillDataDict = DataReader.LoadTable<Int32, SkillData>("SkillData", "ID");
        }
        return DataReader.GetTableRow<int, SkillData>(mSkillDataDict, id);
    }
    public static EffInfoData GetEffInfoDataById(int id)
    {
        if (mEffInfoDataDict.Count == 0)
        {
            mEffInfoDataDict = DataReader.LoadTable<Int32, EffInfoData>("EffInfoData", "ID");
        }
        return DataReader.GetTableRow<int, EffInfoData>(mEffInfoDataDict, id);
    }
    public static AIData GetAIDataById(int id)
    {
        if (mAIDataDict.Count == 0)
        {
            mAIDataDict = DataReader.LoadTable<Int32, AIData>("AIData", "ID");
        }
        return DataReader.GetTableRow<int, AIData>(mAIDataDict, id);
    }
    public static DamageBoardTypeData GetDamageBoardTypeDataById(int id)
    {
        // DamageBoardTypeData is in neither the bulk load nor ClearAllList, so this check is the
        // only place it is ever loaded.
        if (mDamageBoardTypeDataDict.Count == 0)
        {
            mDamageBoardTypeDataDict = DataReader.LoadTable<Int32, DamageBoardTypeData>("DamageBoardTypeData", "ID");
        }
        return DataReader.GetTableRow<int, DamageBoardTypeData>(mDamageBoardTypeDataDict, id);
    }
    public static NpcData GetNpcDataById(int id)
    {
        if (mNpcDataDict.Count == 0)
        {
            mNpcDataDict = DataReader.LoadTable<Int32, NpcData>("NpcData", "ID");
        }
        return DataReader.GetTableRow<int, NpcData>(mNpcDataDict, id);
    }

    public static DropData GetDropDataById(int id)
    {
        if (mDropDataDict.Count == 0)
        {
            mDropDataDict = DataReader.LoadTable<Int32, DropData>("DropData", "ID");
        }
        return DataReader.GetTableRow<int, DropData>(mDropDataDict, id);
    }

    public static BuildingData GetBuildingDataById(int id)
    {
        if (mBuildingDataDict.Count == 0)
        {
            mBuildingDataDict = DataReader.LoadTable<Int32, BuildingData>("BuildingData", "ID");
        }
        return DataReader.GetTableRow<int, BuildingData>(mBuildingDataDict, id);
    }

    public static WeatherEffectData GetWeatherEffectDataById(int id)
    {
        if (mWeatherEffectDataDict.Count == 0)
        {
            mWeatherEffectDataDict = DataReader.LoadTable<Int32, WeatherEffectData>("WeatherEffectData", "ID");
        }
        return DataReader.GetTableRow<int, WeatherEffectData>(mWeatherEffectDataDict, id);
    }

    /// <summary>
    /// 获得天气效果数据通过天气类型获得
    /// </summary>
    /// <param name="type"> 天气类型 WEATHER_TYPE </param>
    /// <returns> WeatherEffectData </returns>
    public static WeatherEffectData GetWeatherEffectDataByType(WEATHER_TYPE type)
    {
        if (mWeatherEffectDataDict.Count == 0)
        {
            mWeatherEffectDataDict = DataReader.LoadTable<Int32, WeatherEffectData>("WeatherEffectData", "ID");
        }
        // The enum's numeric value is used directly as the row ID, so WeatherEffectData IDs must
        // equal the WEATHER_TYPE values; a type whose value is 2 fetches row 2. Shares its cache
        // with GetWeatherEffectDataById.
        return DataReader.GetTableRow<int, WeatherEffectData>(mWeatherEffectDataDict, (int)type);
    }

    public static ChooseMapData GetChooseMapDataById(int id)
    {
        if (mChooseMapDataDict.Count == 0)
        {
            mChooseMapDataDict = DataReader.LoadTable<Int32, ChooseMapData>("ChooseMapData", "ID");
        }
        return DataReader.GetTableRow<int, ChooseMapData>(mChooseMapDataDict, id);
    }

    public static List<ChooseMapData> GetAllChooseMapData()
    {
        if (mChooseMapDataDict.Count == 0)
        {
            mChooseMapDataDict = DataReader.LoadTable<Int32, ChooseMapData>("ChooseMapData", "ID");
        }
        // Builds a new list on every call, so callers get separate lists and may change them
        // without touching the cache.
        return new List<ChooseMapData>(mChooseMapDataDict.Values);
    }
    public static List<int> GetAllChooseMapId()
    {
        if (mChooseMapDataDict.Count == 0)
        {
            mChooseMapDataDict = DataReader.LoadTable<Int32, ChooseMapData>("ChooseMapData", "ID");
        }
        return new List<int>(mChooseMapDataDict.Keys);
    }

    public static WeatherData GetWeatherDataById(int id)
    {
        if (mWeatherDataDict.Count == 0)
        {
            mWeatherDataDict = DataReader.LoadTable<int, WeatherData>("WeatherData", "ID");
        }
        return DataReader.GetTableRow<int, WeatherData>(mWeatherDataDict, id);
    }

    public static List<WeatherData> GetAllWeatherData()
    {
        if (mWeatherDataDict.Count == 0)
        {
            mWeatherDataDict = DataReader.LoadTable<int, WeatherData>("WeatherData", "ID");
        }

        return new List<WeatherData>(mWeatherDataDict.Values);
    }
    /// <summary>
    /// 读取等级所需经验
    /// </summary>
    public static ExpData GetExpDataByLevel(int level)
    {
        if(mExpDataDic.Count == 0)
        {
            mExpDataDic = DataReader.LoadTable<int, ExpData>("ExpData", "ID");
        }

        // The level is passed straight through as the row ID, so ExpData IDs are level numbers:
        // level 5 reads the row whose ID is 5.
        return   DataReader.GetTableRow<int, ExpData>(mExpDataDic, level);
    }

    public static List<ExpData> GetAllExpData()
    {
        if (mExpDataDic.Count == 0)
        {
            mExpDataDic = DataReader.LoadTable<Int32, ExpData>("ExpData", "ID");
        }

        return new List<ExpData>(mExpDataDic.Values);
    }



    public static GameProcessData GetGameProcessDataByID(int id)
    {
        if (mGameProcessDataDic.Count == 0)
        {
            mGameProcessDataDic = DataReader.LoadTable<int, GameProcessData>("GameProcessData", "ID");
        }

        return DataReader.GetTableRow<int, GameProcessData>(mGameProcessDataDic, id);
    }

    public static UpgradeData GetUpgradeDataById(int id)
    {
        if (mUpgradeDataDic.Count == 0)
        {
            mUpgradeDataDic = DataReader.LoadTable<int, UpgradeData>("UpgradeData", "ID");
        }

        return DataReader.GetTableRow<int, UpgradeData>(mUpgradeDataDic, id);
    }
    
    public static List<int> GetUpgradeIdList()
    {
        if (mUpgradeDataDic.Count == 0)
        {
            mUpgradeDataDic = DataReader.LoadTable<int, UpgradeData>("UpgradeData", "ID");
        }

        // The key list and the value list are built separately on each call, so two calls never
        // share a list.
        return new List<int>(mUpgradeDataDic.Keys);
    }

    public static List<UpgradeData> GetUpgradeDataList()
    {
        if (mUpgradeDataDic.Count == 0)
        {
            mUpgradeDataDic = DataReader.LoadTable<int, UpgradeData>("UpgradeData", "ID");
        }

        return new List<UpgradeData>(mUpgradeDataDic.Values);
    }

    public static EventData GetEventDataById(int id)
    {
        if (mEventDataDic.Count == 0)
        {
            mEventDataDic = DataReader.LoadTable<int, EventData>("EventData", "ID");
        }

        return DataReader.GetTableRow<int, EventData>(mEventDataDic, id);
    }

    public static List<EventData> GetEventDataList()
    {
        if (mEventDataDic.Count == 0)
        {
            mEventDataDic = DataReader.LoadTable<int, EventData>("EventData", "ID");
        }

        return new List<EventData>(mEventDataDic.Values);
    }

    public static TaskInfoData GetTaskInfoDataById(int id)
    {
        if (mTaskInfoDataDic.Count == 0)
        {
            mTaskInfoDataDic = DataReader.LoadTable<int, TaskInfoData>("TaskInfoData", "ID");
        }

        return DataReader.GetTableRow<int, TaskInfoData>(mTaskInfoDataDic, id);
    }

    public static List<TaskInfoData> GetTaskInfoDataList()
    {
        if (mTaskInfoDataDic.Count == 0)
        {
            mTaskInfoDataDic = DataReader.LoadTable<int, TaskInfoData>("TaskInfoData", "ID");
        }

        return new List<TaskInfoData>(mTaskInfoDataDic.Values);
    }

    public static ShopData GetShopDataById(int id)
    {
        if (mShopDataDic.Count == 0)
        {
            mShopDataDic = DataReader.LoadTable<int, ShopData>("ShopData", "ID");
        }

        return DataReader.GetTableRow<int, ShopData>(mShopDataDic, id);
    }

    /// <summary>
    /// Builds the type grouping once and then answers from it. It returns the cached list itself,
    /// not a copy, or null when no row has that type.
    /// </summary>
    public static List<ShopData> GetShopDataListByType(SHOP_TYPE type)
    {
        if (mShopDataDic.Count == 0)
        {
            mShopDataDic = DataReader.LoadTable<int, ShopData>("ShopData", "ID");
        }

        // The grouping is built only while mShopDataListDic is empty; once filled it is kept, even
        // if mShopDataDic is later reloaded or replaced.
        if (mShopDataListDic.Count == 0)
        {
            // Example: rows A (Type 1), B (Type 2), C (Type 1) produce {1: [A, C], 2: [B]}, each
            // list keeping the order in which the rows were enumerated.
            List<ShopData> list = new List<ShopData>(mShopDataDic.Values);
            for (int i = 0; i < list.Count; i++)
            {
                // Creates the bucket on the first row of each type, so the Add below always finds
                // a list.
                if (mShopDataListDic.ContainsKey(list[i].Type) == false)
                {
                    mShopDataListDic.Add(list[i].Type, new List<ShopData>());
                }
                mShopDataListDic[list[i].Type].Add(list[i]);
            }
        }

        // SHOP_TYPE is cast to int to match ShopData.Type. In the example above, a type whose
        // value is 3 finds no bucket and gets null, so callers must check for it.
        if(mShopDataListDic.ContainsKey((int)type))
        {
            return mShopDataListDic[(int)type];
        }

        return null;
    }

    public static MailTextData GetMailTextDataById(int id)
    {
        if (mMailTextDataDic.Count == 0)
        {
            mMailTextDataDic = DataReader.LoadTable<int, MailTextData>("MailTextData", "ID");
        }

        return DataReader.GetTableRow<int, MailTextData>(mMailTextDataDic, id);
    }

    public static SoundData GetSoundDataById(int id)
    {
        if (mSoundDataDic.Count == 0)
        {
            // Uses the Id key column, the same one the bulk load uses.
            mSoundDataDic = DataReader.LoadTable<int, SoundData>("SoundData", "Id");
        }

        return DataReader.GetTableRow<int, SoundData>(mSoundDataDic, id);
    }

    //获取随机提示
    public static LoadingTipsData GetLoadingTips()
    {
        if (mLoadingTipsDataDic.Count == 0)
        {
            mLoadingTipsDataDic = DataReader.LoadTable<int, LoadingTipsData>("LoadingTipsData", "ID");
        }

        // Unity's int Random.Range excludes its upper bound, so this picks an ID from 1 to 20
        // inclusive, each equally likely. The range is fixed and does not depend on how many rows
        // the table holds.
        return DataReader.GetTableRow<int, LoadingTipsData>(mLoadingTipsDataDic, UnityEngine.Random.Range(1, 21));
    }

    public static String GetLoadingTipById(int id){
        if (mLoadingTipsDataDic.Count == 0)
        {
            mLoadingTipsDataDic = DataReader.LoadTable<int, LoadingTipsData>("LoadingTipsData", "ID");
        }
        // Returns only the TIPS field of the row; GetLoadingTipDataById returns the whole row from
        // the same cache.
        return DataReader.GetTableRow<int, LoadingTipsData>(mLoadingTipsDataDic, id).TIPS;
    }

    public static LoadingTipsData GetLoadingTipDataById(int id)
    {
        if (mLoadingTipsDataDic.Count == 0)
        {
            mLoadingTipsDataDic = DataReader.LoadTable<int, LoadingTipsData>("LoadingTipsData", "ID");
        }

        return DataReader.GetTableRow<int, LoadingTipsData>(mLoadingTipsDataDic, id);
    }

    public static string GetTextById(int id)
    {
        if (mTextDataDic.Count == 0)
        {
            mTextDataDic = DataReader.LoadTable<int, TextData>("TextData", "ID");
        }
        // Returns only the Text field of the row.
        return DataReader.GetTableRow<int, TextData>(mTextDataDic, id).Text;
    }

    public static FlurryData GetFlurryDataById(int id)
    {
        if (mFlurryDataDic.Count == 0)
        {
            // FlurryData is likewise loaded only here, on first use, and ClearAllList leaves it
            // alone.
            mFlurryDataDic = DataReader.LoadTable<int, FlurryData>("FlurryData", "ID");
        }

        return DataReader.GetTableRow<int, FlurryData>(mFlurryDataDic, id);
    }
}
