/*
 * Keeps game-wide state in a singleton: player data, the current scene manager, shop caches,
 * tutorial and sale bit masks, day and night progress, and thin wrappers over Android Java calls.
 * Awake creates the player data and restores saved settings, tutorial and sale masks, then Start
 * sets up graphics and the data tables before loading the player's saved data. A scene change goes
 * through LoadScene, which saves map data, may wait for asset bundles, and then hands the map to
 * LoadingSceneCtl. ChangeScene tears down the current scene manager and records the new map, and
 * LoadScenneManager later builds the manager for it. Update handles the back key, the active scene
 * manager and the deferred scene load each frame, and most flag changes are saved at once through
 * LocalDataSaveManager.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary> 游戏管理器 </summary>
public class GameManager : SingletonDontDestoryUnity<GameManager>
{
    /// <summary> 玩家属性数据 </summary>
    private PlayerDataManager mPlayerData = null;

    /// <summary>
    /// Created once in Awake and exposed read-only, so outside code can't replace the instance.
    /// </summary>
    public PlayerDataManager PlayerData
    {
        get { return mPlayerData; }
    }

    /// <summary> 当前地图场景管理器 </summary>
    private SceneManager mCurSceneManager = null;

    public SceneManager CurSceneManager
    {
        set { mCurSceneManager = value; }
        get { return mCurSceneManager; }
    }

    /// <summary> 下次刷新邮箱商城物品的时间 </summary>
    public long RefreshMailShopTime = 0;

    /// <summary> 下次刷新助力商城物品的时间 </summary>
    public long RefreshBosterShopTime = 0;

    /// <summary> 打折开始的时间 </summary>
    public long SaleStartTime = 0;

    /// <summary> 邮箱商城物品缓存 </summary>
    List<ShopDataGameData> mMailBoxShopList;

    /// <summary>
    /// The first read creates the list and fills its slots with a random draw. Later reads return
    /// the cached slots until FlashMailBoxShopList rerolls them.
    /// </summary>
    public List<ShopDataGameData> MailBoxShopList
    {
        get
        {
            if (mMailBoxShopList == null)
            {
                mMailBoxShopList = new List<ShopDataGameData>();
                FlashMailBoxShopList();
            }
            return mMailBoxShopList;
        }
    }

    /// <summary> 助力商城物品缓存 </summary>
    List<ShopDataGameData> mBosterShopList;

    /// <summary>
    /// Lazily filled the same way as MailBoxShopList, but from booster-type entries.
    /// </summary>
    public List<ShopDataGameData> BosterShopList
    {
        get
        {
            if (mBosterShopList == null)
            {
                mBosterShopList = new List<ShopDataGameData>();
                FlashBosterBoxShopList();
            }
            return mBosterShopList;
        }
    }

    /// <summary>
    /// Subtracts the ticks elapsed since startTime from flashTime, so the result counts down and
    /// goes negative once the period is over. For example, startTime 1000, now 1030 and flashTime
    /// 60 give 30. The elapsed value is cast to int before the subtraction.
    /// </summary>
    public int GetRemainFreshTime(long startTime, int flashTime)
    {
        return flashTime - (int)(TimeTools.GetCurSystemTimeTicks() - startTime);
    }

    /// <summary>
    /// Rerolls the mail-box shop: stamps the refresh time, gives the cache six slots if it is
    /// empty, and fills each slot with a different random entry of that shop type. Each pick is
    /// removed from a copy of the data list, so no entry appears twice, and the type needs at least
    /// as many entries as there are slots.
    /// </summary>
    public void FlashMailBoxShopList()
    {
        RefreshMailShopTime = TimeTools.GetCurSystemTimeTicks();
        List<ShopData> dataList = DataManager.GetShopDataListByType(SHOP_TYPE.MAIL_BOX);
        // Copying keeps the removals below from touching the list returned by DataManager.
        List<ShopData> tempDataList = new List<ShopData>(dataList);
        if (mMailBoxShopList == null)
        {
            mMailBoxShopList = new List<ShopDataGameData>();
        }
        // Slots are created only once. Later refreshes reuse the same ShopDataGameData objects and
        // only Reset them.
        if (mMailBoxShopList.Count == 0)
        {
            for (int i = 0; i < 6; i++)
            {
                mMailBoxShopList.Add(new ShopDataGameData());
            }
        }
        int randIndex = 0;
        for (int i = 0; i < mMailBoxShopList.Count; i++)
        {
            randIndex = Random.Range(0, tempDataList.Count);
            mMailBoxShopList[i].Reset(tempDataList[randIndex], false);
            tempDataList.RemoveAt(randIndex);
        }
    }

    /// <summary>
    /// Same draw as FlashMailBoxShopList, applied to booster-type entries and the booster refresh
    /// time.
    /// </summary>
    public void FlashBosterBoxShopList()
    {
        RefreshBosterShopTime = TimeTools.GetCurSystemTimeTicks();
        List<ShopData> dataList = DataManager.GetShopDataListByType(SHOP_TYPE.BOOSTER);
        List<ShopData> tempDataList = new List<ShopData>(dataList);
        if (mBosterShopList == null)
        {
            mBosterShopList = new List<ShopDataGameData>();
        }
        if (mBosterShopList.Count == 0)
        {
            for (int i = 0; i < 6; i++)
            {
                mBosterShopList.Add(new ShopDataGameData());
            }
        }
        int randIndex = 0;
        for (int i = 0; i < mBosterShopList.Count; i++)
        {
            randIndex = Random.Range(0, tempDataList.Count);
            mBosterShopList[i].Reset(tempDataList[randIndex], false);
            tempDataList.RemoveAt(randIndex);
        }
    }

    /// <summary>
    /// True while the sale window starting at SaleStartTime has time left and bit 1 (the holiday
    /// sale, per IsSaleCanBuy) is not yet marked as used in ShopSaleState.
    /// </summary>
    public bool IsOnSale()
    {
        return GetRemainFreshTime(SaleStartTime, GameDefine.SaleTime) > 0 && IsSaleCanBuy(1);
    }

    /// <summary>
    /// Starts true and is overwritten by CheckDownload during Init.
    /// </summary>
    bool mIsNeedDownloadRes = true;

    public bool IsNeedDownloadRes
    {
        get { return mIsNeedDownloadRes; }
        set { mIsNeedDownloadRes = value; }
    }

    /// <summary> 每天第一次进入游戏 </summary>
    public bool IsNewEnterGame = true;
    /// <summary>
    /// Set by IsCheckNewEnterGame on every call.
    /// </summary>
    public bool IsDayFirstEnterGame = false;

    /// <summary>
    /// Compares today's day of the year with the one saved in PlayerPrefs. The default of -1 makes
    /// the first run count as the first entry of the day. A new day is saved at once, so a second
    /// call on the same day gives false.
    /// </summary>
    public void IsCheckNewEnterGame()
    {
        int lastLoginDay = PlayerPrefs.GetInt("LastLoginDay", -1);//第一次访问该游戏
        int curLoginDay = System.DateTime.Now.DayOfYear;
        if (curLoginDay != lastLoginDay)
        {
            IsDayFirstEnterGame = true;
            PlayerPrefs.SetInt("LastLoginDay", curLoginDay);
        }
        else
        {
            IsDayFirstEnterGame = false;
        }
    }

    bool mIsDebugBuild = false;

    public bool IsDebugBuild
    {
        get { return mIsDebugBuild; }
        set { mIsDebugBuild = value; }
    }

    /// <summary> 开箱持续时间 </summary>
    public float OpenBoxTime = 2f;

    /// <summary> 判断教程是否完成 </summary>
    public bool IsTutorialFinish(TUTORIAL_TYPE type)
    {
        // Each tutorial type owns one bit of TutorialFinishState. For a type value of 3 the flag
        // is 1 << 3 = 8, and the tutorial counts as done when that bit is set.
        int typeFlag = (1 << (int)type);
        if ((typeFlag & TutorialFinishState) != 0)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// 设置教程是否已完成
    /// </summary>
    public void SetTutorialFinish(TUTORIAL_TYPE type)
    {
        // Sets the type's bit without clearing the others and saves the whole mask at once, so
        // Init can restore finished tutorials after a restart.
        int typeFlag = (1 << (int)type);
        TutorialFinishState |= typeFlag;
        LocalDataSaveManager.SetTutorialFinish(TutorialFinishState);
    }

    /// <summary> 玩家的状态减少-时间间隔 </summary>
    public float ReduceStateTimeInterval = 5.0f;

    /// <summary> 正常状态的时候饥饿度可减少的量 </summary>
    public int NormalStateHungryReduceVal = 2;

    /// <summary> 正常状态的时候渴度可减少的量 </summary>
    public int NormalStateThistyReduceVal = 2;

    /// <summary> 寒冷状态的时候饥饿度可减少的量 </summary>
    public int ColdStateHungryReduceVal = 10;

    /// <summary> 寒冷状态的时候渴度可减少的量 </summary>
    public int ColdStateThistyReduceVal = 10;

    /// <summary> 生病状态的时候饥饿度可减少的量 </summary>
    public int SickStateHungryReduceVal = 20;

    /// <summary> 生病状态的时候渴度可减少的量 </summary>
    public int SickStateThistyReduceVal = 20;

    /// <summary> 玩家的HP减少-时间间隔 </summary>
    public float ReduceHPTimeInterval = 5.0f;

    /// <summary> 饥饿的时候HP减少的量 </summary>
    public int HungryStateReduceHPVal = 10;

    /// <summary> 口渴的时候HP减少的量 </summary>
    public int ThistyStateReduceHPVal = 10;

    /// <summary> 中毒的时候HP减少的量 </summary>
    public int PoisonStateReduceHPVal = 10;

    /// <summary> 寒冷减少-时间间隔 </summary>
    public float ColdValTimeInterval = 2.0f;

    /// <summary> 寒冷防御 </summary>
    public int ColdDefVal = 100;

    /// <summary> 默认攻击力 </summary>
    public int DefaultAtkVal = 10;

    /// <summary> 默认防御力 </summary>
    public int DefaultDefVal = 10;

    /// <summary> 教程完成状态 </summary>
    public int TutorialFinishState = 0;

    /// <summary> 商城折扣状态 </summary>
    public int ShopSaleState = 0;

    /// <summary>
    /// Starts the resource check, then restores the saved settings and the tutorial and sale bit
    /// masks that IsTutorialFinish and IsSaleCanBuy read.
    /// </summary>
    public void Init()
    {


        CheckDownload();

        LocalDataSaveManager.GetSettingData();
        TutorialFinishState = LocalDataSaveManager.IsTutorialFinish();
        ShopSaleState = LocalDataSaveManager.GetShopSaleState();

    }

    public void Reset()
    {
    }
    
    /// <summary> 判断商城物品是否可以购买 COST_NUM用来区别是折扣种类 1、节日折扣 2、每日特惠 </summary>
    public bool IsSaleCanBuy(int costNum)
    {
        // costNum is a bit mask matched against ShopSaleState. With ShopSaleState 2 (daily deal
        // used) and costNum 1, 1 & 2 is 0, so the holiday offer can still be bought, while costNum
        // 2 returns false.
        if ( (costNum & ShopSaleState) != 0 )
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Marks the given sale bits as used and saves the mask. It then refreshes the shop tip on
    /// whichever of the two UIs is currently active.
    /// </summary>
    public void SetSaleState(int costNum)
    {
        ShopSaleState |= costNum;
        LocalDataSaveManager.SetShopSaleState(ShopSaleState);
        if (SingletonUnity<MainSceneTopLineRootLogic>.IsActive)
        {
            SingletonUnity<MainSceneTopLineRootLogic>.Instance.UpdateShopTip();
        }
        if (SingletonUnity<ChooseMapBaseRootLogic>.IsActive)
        {
            SingletonUnity<ChooseMapBaseRootLogic>.Instance.UpdateShopTip();
        }
    }

    /// <summary>
    /// Platform.init runs before the base singleton setup, and mPlayerData is created here, before
    /// Start calls InitPlayerData.
    /// </summary>
    protected override void Awake()
    {
        Platform.init();
        base.Awake();
        mPlayerData = new PlayerDataManager();
        Init();
    }

    /// <summary>
    /// Runs after Awake. Graphics and data tables are set up before InitPlayerData, which checks
    /// for the first login of the day and loads the saved player data.
    /// </summary>
    void Start()
    {
        GameSettingData.InitGraphic();
        DataManager.InitData(this);
        InitPlayerData();
        Reset();
    }

    public void CheckDownload()
    {
        // When CheckLocalFile reports the files as present, nothing is downloaded. Otherwise a new
        // GameObject hosts a downloader that starts checking resources against its server URL.
        mIsNeedDownloadRes = !EasyDownloadFireManager.CheckLocalFile();
        if (mIsNeedDownloadRes)
        {
            GameObject obj = new GameObject("DownloadFileObj");
            EasyDownloadFireManager download = obj.AddComponent<EasyDownloadFireManager>();
            download.StartCheckRes(download.mServerUrl, null, true, true);
        }
    }

    /// <summary>
    /// Looks up the map and picks the scene manager subclass by map type, falling back to the base
    /// SceneManager for other types, then initializes it with the map id.
    /// </summary>
    public void InitScene(int mapId)
    {
        /// 场景管理器
        MapData mapData = DataManager.GetMapDataById(mapId);
        switch (mapData.MapTypeE)
        {
            case MAP_TYPE.HOME_MAP:
                mCurSceneManager = new HomeSceneManager();
                break;
            case MAP_TYPE.SIMPLE_RESOURCE_MAP:
                mCurSceneManager = new SimpleResourceSceneManager();
                break;
            case MAP_TYPE.CHOOSE_MAP:
                mCurSceneManager = new ChooseMapSceneManager();
                break;
            default:
                mCurSceneManager = new SceneManager();
                break;
        }

        mCurSceneManager.Init(mapId);

    }

    public void InitPlayerData()
    {
        IsCheckNewEnterGame();
        LocalDataSaveManager.LoadPlayerData();
    }

    /// <summary>
    /// Builds a fresh item with the given id, stack size and endurance (100 unless given). The item
    /// is constructed with container type INVALID before being handed to the backpack's AddItem.
    /// </summary>
    public void InitAddItem(int id, int num, int endurance = 100)
    {
        ItemDataGameData newItem = new ItemDataGameData(ITEM_CONTAINER_TYPE.INVALID);
        newItem.ItemId = id;
        newItem.StackNum = num;
        newItem.Endurance = endurance;
        ItemContainer backPackItems = mPlayerData.GetItemContainerByType(ITEM_CONTAINER_TYPE.BACK_PACK);
        backPackItems.AddItem(newItem);
    }

    /// <summary>
    ///  天气类型
    /// </summary>
    WEATHER_TYPE mCurSceneWeatherType = WEATHER_TYPE.SUN;
    public WEATHER_TYPE CurSceneWeatherType
    {
        set { mCurSceneWeatherType = value; }
        get { return mCurSceneWeatherType; }
    }

    /// <summary>
    ///  当前游戏进行
    /// </summary>
    public int CurGameProcess = 0;
    /// <summary>
    ///  当前天数
    /// </summary>
    public int CurDayTime = 0;

    /// <summary>
    /// Odd day counts are night: CurDayTime 3 is night and 4 is day.
    /// </summary>
    public bool IsNight
    {
        get
        {
            return CurDayTime % 2 == 1;
        }
    }

    /// <summary>
    /// 游玩时间累加
    /// </summary>
    public void ChangeTime()
    {
        // Advances the game process by one step. When the process table has an entry for the new
        // step, it sets the day count directly; otherwise the day count goes up by one.
        CurGameProcess += 1;

        //检测跳天
        GameProcessData curProcessData = DataManager.GetGameProcessDataByID(CurGameProcess);
        if (curProcessData != null)
        {
            CurDayTime = curProcessData.DayTime;
        }
        else
        {
            CurDayTime += 1;
        }
        

        // The new process and day values are saved before any mail is delivered.
        LocalDataSaveManager.SetGameProcessData();

        List<ShopData> mailShopDataList = DataManager.GetShopDataListByType( SHOP_TYPE.MAIL_SEND );

        // 邮件检测
        if ( null != mailShopDataList )
        {
            for ( int i = 0; i < mailShopDataList.Count; i++ )
            {
                // Delivers at most one mail per step: the first MAIL_SEND entry whose Cost_Num
                // equals the day count minus one. For example, when CurDayTime has just become 5,
                // an entry with Cost_Num 4 is delivered, mail data is saved, and the loop stops.
                if ( mailShopDataList[i].Cost_Num == ( CurDayTime - 1 ) )
                {
                    PlayerData.ReceiveMail( mailShopDataList[i].Mail_Id, mailShopDataList[i].ItemIdList, mailShopDataList[i].ItemNumList, false );
                    LocalDataSaveManager.SetMailData();
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Each frame handles the back key, advances the current scene manager, and checks whether a
    /// deferred scene load can start.
    /// </summary>
    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            // If a full-screen ad is showing, the back key only closes it during that frame.
            if (Platform.isFullScreenSmallShowing())
            {
                Platform.hideFullScreenSmall();
            }
            else
            {
                if (!SingletonUnity<UIManager>.Instance.IsHideBaseUI)
                {
                    // The exit dialog is offered only when there is no scene manager, or the map
                    // is the main scene or map selection. In map selection it also waits until no
                    // event tip is open.
                    if (CurSceneManager == null || CurSceneManager.CurMapData.MapTypeE == MAP_TYPE.MAIN_SCENE || CurSceneManager.CurMapData.MapTypeE == MAP_TYPE.CHOOSE_MAP)
                    {
                        if (CurSceneManager != null && CurSceneManager.CurMapData.MapTypeE == MAP_TYPE.CHOOSE_MAP)
                        {
                            if (!SingletonUnity<EventTipRootLogic>.IsActive && !SingletonUnity<ExitUIRoot>.IsActive)
                            {
                                SingletonUnity<UIManager>.Instance.CloseAllPOPUI();
                                // Open pop-ups are closed first. The ads page is shown in the
                                // callback regardless of its success flag.
                                SingletonUnity<UIManager>.Instance.ShowUI(UIInfo.ExitRoot, (bool isSucc, object param) =>
                                {
                                    SingletonUnity<ExitUIRoot>.Instance.ShowAdsPage();
                                }, null);
                            }
                        }
                        else if (!SingletonUnity<ExitUIRoot>.IsActive)
                        {
                            SingletonUnity<UIManager>.Instance.CloseAllPOPUI();
                            SingletonUnity<UIManager>.Instance.ShowUI(UIInfo.ExitRoot, (bool isSucc, object param) =>
                            {
                                SingletonUnity<ExitUIRoot>.Instance.ShowAdsPage();
                            }, null);
                        }

                    }

                }
            }
        }

        // The manager is null between ChangeScene and LoadScenneManager, so no scene update runs
        // during that gap.
        if (mCurSceneManager != null)
        {
            mCurSceneManager.Update();
        }

        LoadingSceneCheck();
    }

    /// <summary>
    /// Leaves the current scene, drops its manager, and records the target map so LoadScenneManager
    /// can build the new manager later. An id with no map data leaves mNewMapData null, and
    /// LoadScenneManager then does nothing.
    /// </summary>
    public void ChangeScene(int newMapId)
    {
        if (mCurSceneManager != null)
        {
            mCurSceneManager.LeaveScene();

        }

        mCurSceneManager = null;

        mNewMapData = DataManager.GetMapDataById(newMapId);
    }

    public void NormalLeaveGameScene()
    {
        LoadScene(GameDefine.ChooseMapScene, WEATHER_TYPE.SUN);
    }

    public void DamageLeaveGameScene()
    {
        // HP loses floor(HP × LeaveSceneDamage) but never drops below 1. With HP 57 and a factor
        // of 0.2, floor(11.4) is 11, leaving 46, while HP 1 stays 1.
        PlayerData.AttributeGameData.CurHp = Mathf.Max(PlayerData.AttributeGameData.CurHp - Mathf.FloorToInt(PlayerData.AttributeGameData.CurHp * GameDefine.LeaveSceneDamage), 1);
        LoadScene(GameDefine.ChooseMapScene, WEATHER_TYPE.SUN);
    }

    public Texture2D LoadingPic;
    bool mLoadingSceneFlag;
    int mLoadingMapId = -1;
    /// <summary>
    /// isDeadLeave skips saving the map data on exit. If the map has a loading picture, its bundle
    /// is loaded first, and both the success and failure callbacks continue the same way. The scene
    /// load starts at once only when the bundle loading list is empty; otherwise mLoadingSceneFlag
    /// and mLoadingMapId defer it to LoadingSceneCheck.
    /// </summary>
    public void LoadScene(int newMapId, WEATHER_TYPE weather, bool isDeadLeave = false)
    {
        if (!isDeadLeave)
        {
            LocalDataSaveManager.ExitGameMapSaveData();
        }
        mCurSceneWeatherType = weather;
        MapData data = DataManager.GetMapDataById(newMapId);
        if (data != null && !string.IsNullOrEmpty(data.LoadingPic))
        {
            DoodleSimpleBundleTool.LoadBundleInList(data.LoadingPic, "LightMap", (objBundle, paramArray) =>
            {
                // Only the success path assigns LoadingPic. After a failure it keeps its previous
                // value.
                LoadingPic = objBundle as Texture2D;
                if (DoodleSimpleBundleTool.LoadingBundleList.Count > 0)
                {
                    mLoadingSceneFlag = true;
                    mLoadingMapId = newMapId;
                }
                else
                {
                    mLoadingSceneFlag = false;
                    mLoadingMapId = -1;
                    LoadingSceneCtl.LoadScene(newMapId);
                }
            },
            () =>
            {
                if (DoodleSimpleBundleTool.LoadingBundleList.Count > 0)
                {
                    mLoadingSceneFlag = true;
                    mLoadingMapId = newMapId;
                }
                else
                {
                    mLoadingSceneFlag = false;
                    mLoadingMapId = -1;
                    LoadingSceneCtl.LoadScene(newMapId);
                }
            });
        }
        else
        {
            if (DoodleSimpleBundleTool.LoadingBundleList.Count > 0)
            {
                mLoadingSceneFlag = true;
                mLoadingMapId = newMapId;
            }
            else
            {
                mLoadingSceneFlag = false;
                mLoadingMapId = -1;
                LoadingSceneCtl.LoadScene(newMapId);
            }
        }
    }

    /// <summary>
    /// Called every frame from Update. It starts the deferred load once the bundle loading list
    /// empties, and clears the flag first so the load starts only once.
    /// </summary>
    private void LoadingSceneCheck()
    {
        if (mLoadingSceneFlag && DoodleSimpleBundleTool.LoadingBundleList.Count <= 0)
        {
            mLoadingSceneFlag = false;
            LoadingSceneCtl.LoadScene(mLoadingMapId);
        }
    }

    MapData mNewMapData;
    /// <summary>
    /// 异步场景管理器的实例化
    /// </summary>
    public void LoadScenneManager()
    {
        // Without a map recorded by ChangeScene, nothing is built and mCurSceneManager keeps its
        // current value.
        if (mNewMapData == null)
        {
            return;
        }
        // Uses the same type-to-manager choice as InitScene, driven by the map recorded in
        // ChangeScene.
        switch (mNewMapData.MapTypeE)
        {
            case MAP_TYPE.HOME_MAP:
                mCurSceneManager = new HomeSceneManager();
                break;
            case MAP_TYPE.SIMPLE_RESOURCE_MAP:
                mCurSceneManager = new SimpleResourceSceneManager();
                break;
            case MAP_TYPE.CHOOSE_MAP:
                mCurSceneManager = new ChooseMapSceneManager();
                break;
            default:
                mCurSceneManager = new SceneManager();
                break;
        }
        mCurSceneManager.Init(mNewMapData.ID);

    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    /// <summary>
    /// 当前安卓Activity
    /// </summary>
    public static AndroidJavaObject currentActivity;

    public bool IsLoadServerMap = true;
    public bool FirstEnterGameUIFlag = true;
    public static AndroidJavaClass jc = null;

    /// <summary>
    /// Debug builds leave currentActivity null, which turns every Android wrapper below into a
    /// no-op or a default return. Otherwise the UnityPlayer activity is fetched once and then
    /// reused.
    /// </summary>
    void InitAndroid()
    {
        if (Debug.isDebugBuild)
        {
            currentActivity = null;
            return;
		}
        if (currentActivity == null)
        {
            jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
        }

        cancleAllNotification();
    }

    /// <summary>
    /// Each wrapper below calls the named Java method on the activity only when one is set. Without
    /// an activity, wrappers that return a value give a fixed default, here -1.
    /// </summary>
    public int GetSDKVersion()
    {
        if (currentActivity != null)
        {

            return currentActivity.Call<int>("internalGetSDKVersion");
        }
        return -1;
    }

    /// <summary>
    /// 创装付费环境
    /// </summary>
    public static bool IsInitBiling = false;

    /// <summary>
    /// IsInitBiling is set even when no activity exists, so later calls return early and never try
    /// again.
    /// </summary>
    public void CreateBilling()
    {
        if (IsInitBiling)
        {
            return;
        }

        if (currentActivity != null)
        {

            currentActivity.Call("internalCreateBilling");
        }
        IsInitBiling = true;
    }

    public void HideFullScreenSmallFromAndroid()
    {
    }

    /// <summary>
    /// 付费
    /// </summary>
    /// <param name="sku">商品编号</param>
    public void Billing(string sku)
    {
        // A format with a single placeholder passes the sku text through unchanged as the order
        // string.
        string sureOrder = string.Format("{0}", sku);
        if (currentActivity != null)
        {
            currentActivity.Call("internalBilling", sureOrder);
        }
    }

    public void ComsumedPurchase(string sku)
    {
        if (currentActivity != null)
        {
            currentActivity.Call("internalComsumedPurchase", sku);
        }

    }

    public void ShowFeatureView()
    {
        if (currentActivity != null)
        {
            currentActivity.Call("internalShowFeatureView");
        }
    }

    public void HideFeatureView()
    {
        if (currentActivity != null)
        {
            currentActivity.Call("internalHideFeatureView");
        }
    }

    public bool IsFullScreenSmallReady()
    {
        if (currentActivity != null)
        {
            return currentActivity.Call<bool>("internalIsFulScreenSmallReady");

        }
        // Returns false when there is no activity, so callers treat the ad as not ready.
        return false;
    }

    public bool IsFullScreenSmallShowing()
    {
        if (currentActivity != null)
        {
            return currentActivity.Call<bool>("internalIsFullScreenSmallShowing");
        }
        return false;
    }

    public void ShowFullScreenExitSmall()
    {
        if (currentActivity != null)
        {
            currentActivity.Call("internalShowFullScreenExitSmall");
        }
    }

    public void ShowFullScreenSmall()
    {
        if (currentActivity != null)
        {
            currentActivity.Call("internalShowFullScreenSmall");
        }
    }

    public void HideFullScreenSmall()
    {
        if (currentActivity != null)
        {
            currentActivity.Call("internalHideFullScreenSmall");
        }
    }

    public void HideFakeLoading()
    {
        if (currentActivity != null)
        {
            currentActivity.Call("internalHideFakeLoading");
        }
    }

    public void ShowMoreGames()
    {
        if (currentActivity != null)
        {
            currentActivity.Call("internalMoreGames");
        }
    }

    public int GetBatteryState()
    {
        if (currentActivity != null)
        {
            return currentActivity.Call<int>("internalGetBatteryState");
        }
        // Returns 50 when there is no activity.
        return 50;
    }

    /// <summary>
    /// 跳转到应用评价界面
    /// </summary>
    public void Rating()
    {
        if (currentActivity != null)
        {
            currentActivity.Call("internalRating");
        }
    }

    /// <summary>
    /// 打点事件
    /// </summary>
    /// <param name="eventName">事件名</param>
    public void FlurryLogEvent(string eventName)
    {
        if (currentActivity != null)
        {
            currentActivity.Call("flurryLogEvent", eventName);
        }
    }

    public void FlurryLogEventMap(string title, string name, string value)
    {
        if (currentActivity != null)
        {
            currentActivity.Call("flurryLogEventMap", title, name, value);
        }
    }

    public void FlurryLogEventMap(string title, string name, string value, string value2)
    {
        if (currentActivity != null)
        {
            currentActivity.Call("flurryLogEventMap_2", title, name, value, value2);
        }

    }

    public static bool IsEnglishLanguage()
    {
        if (currentActivity != null)
        {
            return currentActivity.Call<bool>("IsEnglishLanguage");
        }
        return false;
    }

    //设置地图的提示
    public static void setNotification(int id, int day, long delay, string message)
    {
        if (currentActivity != null)
        {
            // The notification title is fixed as Survival. The id, day, delay and message are
            // passed through as given.
            currentActivity.Call("internalSetNotification", id, day, delay, "Survival", message);
        }
    }

    //取消地图提示
    public static void cancleNotification(int id)
    {
        if (currentActivity != null)
        {
            currentActivity.Call("internalCancelNotification", id);
        }
    }

    public static void cancleAllNotification()
    {
        if (currentActivity != null)
        {
        }
    }

    public static int GetNotifyTime(int id)
    {
        return -1;
    }

    public static void SetNotify()
    {
        if (currentActivity == null) return;

    }

    public static string GetNotifyMessage(int time)
    {
        return null;
    }
    
    private void OnApplicationQuit()
    {
        // Notifications are scheduled through Platform when the app quits.
        Platform.SetNotification();
    }

    static bool mIsLostFocus = false;

    /// <summary>
    /// Losing focus schedules notifications and records the loss. Regaining focus cancels them only
    /// if focus was lost earlier, so the first focus gain at startup sends no cancel.
    /// </summary>
    private void OnApplicationFocus(bool isFocus)
    {
        if (isFocus)
        {
            if (mIsLostFocus)
            {
                Platform.internalCancelNotification();
            }
        }
        else
        {
            Platform.SetNotification();
            mIsLostFocus = true;
        }
    }

    public bool IsGameScene()
    {
        // True only for home and simple resource maps. CurSceneManager is used without a null test
        // here, so callers need a current scene manager.
        if (CurSceneManager.CurMapData != null)
        {
            if (CurSceneManager.CurMapData.MapTypeE == MAP_TYPE.HOME_MAP || CurSceneManager.CurMapData.MapTypeE == MAP_TYPE.SIMPLE_RESOURCE_MAP)
            {
                return true;
            }
        }
        return false;
    }

    public void OnLoadingFinish()
    {
        // Forwards the loading-finished signal to the current scene manager, if there is one.
        if (CurSceneManager != null)
        {
            CurSceneManager.OnLoadingFinish();
        }
    }
}
