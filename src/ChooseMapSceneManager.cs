/*
 * Drives the world-map screen in two phases. Init runs first: it picks the map id list (every
 * choose-map id in debug builds, otherwise the player's shown list), refreshes each entry's
 * weather and saves, builds the fog points, spawns the player marker and points the camera at it.
 * OnLoadingFinish then spawns one MapItemObj per map entry into mCurMapItemList, which Init must
 * already have created. It then starts the tutorial, shows the rating prompt or calls
 * Platform.showFullScreenSmall. RecycleMapItemObj keeps the player's map data, the item list and
 * the saved data in step when a marker is removed.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 选择地图界面的逻辑控制器
/// </summary>
public class ChooseMapSceneManager : SceneManager
{
    /// <summary>
    /// 当前界面所有MapItemObj
    /// </summary>
    public List<MapItemObj> mCurMapItemList;

    /// <summary>
    /// Cached in Init from GameManager; OnLoadingFinish reads map entries through it, so Init must
    /// run first.
    /// </summary>
    private PlayerDataManager mPlayerData;

    //玩家地图对象
    public PlayerChooseMapObj PlayerChooseMapObj ;

    /// <summary>
    /// init
    /// </summary>
    /// <param name="mapId"></param>
    public override void Init(int mapId)
    {
        // Reuses a root found by name; otherwise it instantiates one, scales it to 0.02 and moves
        // it to the UI_EFFECT layer.
        DamageBoardRoot = GameObject.Find("DamageBoadRoot");
        if (DamageBoardRoot == null)
        {
            DamageBoardRoot = ResourcesManager.LoadAndInstantiate("UIRoot/DamageBoardRoot") as GameObject;
            DamageBoardRoot.transform.localScale = Vector3.one*0.02f;
            NGUITools.SetLayer(DamageBoardRoot, (int)GAME_LAYER.UI_EFFECT);
        }
        mPlayerData = GameManager.Instance.PlayerData;
        mCurMapData = DataManager.GetMapDataById(mapId);

        //获取本地数据 检擦是否需要添加地图
        //正式发版本不要用有可能会自动获取新地图
        if (!GameManager.Instance.IsDebugBuild)
        {
            LocalDataSaveManager.GetShowMapGameDataList(mPlayerData.ShowChooseMapIdList);
        }
        else
        {
            List<int> allMapId = DataManager.GetAllChooseMapId();
            LocalDataSaveManager.GetShowMapGameDataList(allMapId);
        }

        //刷新 当前地图数据并生成游戏数据
        ChooseMapGameData mapGameData = null;
        for (int i = 0; i < mPlayerData.CurMapGameDataList.Count; i++)
        {
            mapGameData = mPlayerData.CurMapGameDataList[i];
            // Weather is re-checked on every entry before the list is saved, so the stored data
            // holds the refreshed weather.
            mapGameData.CheckWeather();
        }
        LocalDataSaveManager.SaveChooseMapGameDataList();

		mCurMapItemList = new List<MapItemObj>();
        
        //fog
        MapFogEffects fog = Camera.main.gameObject.GetComponent<MapFogEffects>();
        if (GameSettingData.GetPhoneClass() == PHONE_CLASS.HIGH)
        {
            List<Vector2> v2List = new List<Vector2>();
            for (int i = 0; i < mPlayerData.CurMapGameDataList.Count; i++)
            {
                // Maps a map position to fog coordinates as x/160+0.5 and y/80+0.5, so (40, -20)
                // becomes (0.75, 0.25) and (0, 0) becomes (0.5, 0.5).
                Vector2 v2 = new Vector2(mPlayerData.CurMapGameDataList[i].ChooseMapData.V2Pos.x / 160f + 0.5f, mPlayerData.CurMapGameDataList[i].ChooseMapData.V2Pos.y / 80 + 0.5f);
                v2List.Add(v2);
            }
            fog.Init(v2List);
        }
        else
        {
            // Lower device classes build the same points but disable the fog component after Init.
            List<Vector2> v2List = new List<Vector2>();
            for (int i = 0; i < mPlayerData.CurMapGameDataList.Count; i++)
            {
                Vector2 v2 = new Vector2(mPlayerData.CurMapGameDataList[i].ChooseMapData.V2Pos.x / 160f + 0.5f, mPlayerData.CurMapGameDataList[i].ChooseMapData.V2Pos.y / 80 + 0.5f);
                v2List.Add(v2);
            }
            fog.Init(v2List);
            fog.enabled = false;
        }
        

        //生成用户的地图对象
        GameObject playerChooseObj = ResourcesManager.LoadAndInstantiate("MapItemObj/PlayerChooseMapObj") as GameObject;
        playerChooseObj.transform.position = Vector3.zero;
        playerChooseObj.transform.localRotation = Quaternion.identity;
        playerChooseObj.transform.localScale = Vector3.one;
        PlayerChooseMapObj = playerChooseObj.GetComponent<PlayerChooseMapObj>();
        PlayerChooseMapObj.Reset();


        //移动镜头位置
        SingletonUnity<ChooseMapCamMoveCtl>.Instance.MoveTo(PlayerChooseMapObj.PlayerObj.transform.position);
        if (!GameManager.Instance.IsTutorialFinish(TUTORIAL_TYPE.MAP_TUTORIAL))
        {
            TutorialUIRootLogic.ShowChangePannelTutorial(null, null, 0, 0, string.Empty, SCREEN_DIRECTION.BOTTOM, false, true, false, false, false);
        }
        
    }

    /// <summary>
    /// update
    /// </summary>
    public void UpdateMapObjBtn()
    {
        if (mCurMapItemList.Count > 0)
        {
            // Walks from the end so the loop stays valid if an item leaves the list during its
            // update; the player marker position is refreshed after all items.
            for (int i = mCurMapItemList.Count - 1; i >= 0;i--)
            {
                mCurMapItemList[i].UpdateBtn();
            }
        }
        PlayerChooseMapObj.UpdatePlayerPos();
    }

    public void UpdateLockPic()
    {
        for (int i = mCurMapItemList.Count - 1; i >= 0; i--)
        {
            mCurMapItemList[i].UpdateLockPic();
            mCurMapItemList[i].UpdateNewPic();
        }
    }

    /// <summary>
    /// 离开界面
    /// </summary>
	public override void LeaveScene()
    {  
        base.LeaveScene();
		
    }

    /// <summary>
    /// update
    /// </summary>
    public override void Update()
    {
        
    }


    /// <summary>
    /// 回收地图物体
    /// </summary>
    /// <param name="itemObj"></param>
    public void RecycleMapItemObj(MapItemObj itemObj)
    {
        PlayerDataManager player = GameManager.Instance.PlayerData;
        for (int i = 0; i < player.CurMapGameDataList.Count; i++)
        {
            // Matches by map ID and removes only the first matching entry; a bonus map also hides
            // the tip target when that root logic is active.
            if (player.CurMapGameDataList[i].ChooseMapData.ID == itemObj.mCurData.ChooseMapData.ID)
            {
                if (player.CurMapGameDataList[i].ChooseMapData.MapTypeE == CHOOSE_MAP_TYPE.BONUS)
                {
                    if (SingletonUnity<ChooseMapBaseRootLogic>.IsActive)
                    {
                        SingletonUnity<ChooseMapBaseRootLogic>.Instance.HideTipTarget();
                    } 
                }
                player.CurMapGameDataList.RemoveAt(i);
                break;
            }
        }
        // The item leaves the list, the shortened data list is saved, then the object is
        // destroyed, even when no data entry matched.
        mCurMapItemList.Remove(itemObj);
        LocalDataSaveManager.SaveChooseMapGameDataList();
        Object.Destroy(itemObj.gameObject);
    }

    public override void OnLoadingFinish()
    {
        base.OnLoadingFinish();
        //装载地图
        for (int i = 0; i < mPlayerData.CurMapGameDataList.Count; i++)
        {
            // Each marker is a new empty GameObject named after its map ID on the MAP_ITEM layer,
            // and the same layer is passed to Reset; list order follows CurMapGameDataList.
            GameObject item = new GameObject();
            item.name = mPlayerData.CurMapGameDataList[i].ChooseMapData.ID.ToString();
            int itemLayer = (int)GAME_LAYER.MAP_ITEM;
            NGUITools.SetLayer(item, itemLayer);
            MapItemObj mapItemObj = item.AddComponent<MapItemObj>();
            mCurMapItemList.Add(mapItemObj);
            mapItemObj.Reset(mPlayerData.CurMapGameDataList[i], itemLayer);
        }
        //刷新追踪目标
        SingletonUnity<ChooseMapBaseRootLogic>.Instance.FlashFollowObj();

        //新手引导
        if (!GameManager.Instance.IsTutorialFinish(TUTORIAL_TYPE.MAP_TUTORIAL))
        {
            TutorialManager.ShowTutorial(TUTORIAL_STEP.CLICK_MAP_TARGET);
            Platform.showFullScreenSmall();
        }
        else
        {
            //五星评论
            if (PlayerPrefs.GetInt("RateFlag", 0) == 0)
            {
                PlayerPrefs.SetInt("RateFlag", 1);
                SingletonUnity<UIManager>.Instance.ShowUI(UIInfo.RateRoot);
            }
            else
            {
                Platform.showFullScreenSmall();
            }

        }

        
        
    }

}
