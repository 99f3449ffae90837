/*
 * Base class for per-map scene managers. It holds the current map data, the lists of scene items
 * and NPCs, cull-distance roots and the damage board root. Its create, recycle, search, update and
 * leave hooks are empty or return null, for subclasses to fill. Static raycast helpers find ground
 * under an x/z point. OnLoadingFinish shows the sale shop and daily bonus pages on main-scene
 * maps. BlockItemObjData is a plain list of scene items with add and remove.
 */
using System.Collections.Generic;
using UnityEngine;

//-------------------------------------------
//场景管理器
//-------------------------------------------
public class SceneManager
{

    public int RemainTime = 0;    
	

	protected BlockItemObjData[][] mCurSceneBlockItemData;

	protected WeatherEffectManager mCurWeatherManager;
    public WeatherEffectManager CurWeatherManager;
	
    protected MapData mCurMapData;

	protected byte[][] mSceneItemPosData;

	protected List<SceneItemObj> mCurSceneItemObjList = new List<SceneItemObj>();
	public List<SceneItemObj> CurSceneItemObjList
	{
		get { return mCurSceneItemObjList; }
	}

	protected List<CharacterRootCtl> mCurSceneNpcList = new List<CharacterRootCtl>();
	public List<CharacterRootCtl> CurSceneNpcList
	{
		get { return mCurSceneNpcList; }
	}

    public Transform CullDis20Root;
	public Transform CullDis50Root;
    public Transform CullDis100Root;
	public Transform NoCullRoot;

    public MapData CurMapData
    {
        get { return mCurMapData; }
    }

    protected int mSceneEnterCount;
    public int SceneEnterCount
    {
        get { return mSceneEnterCount; }
        set { mSceneEnterCount = value; }
    }

    protected MainPlayerCtl mMainPlayer;
    public MainPlayerCtl MainPlayer 
    { 
        get 
        {
            // Looked up from ObjManager when the cached reference is null, so it is fetched again
            // if the player object is destroyed.
            if (mMainPlayer == null)
            {
                mMainPlayer = Singleton<ObjManager>.Instance.MainPlayer;
            }

            return mMainPlayer;
        } 
    }
    protected GameObject mDamageBoardRoot;
    public GameObject DamageBoardRoot
    {
        get { return mDamageBoardRoot; }
        set { mDamageBoardRoot = value; }
    }

    protected DamageBoardManager mDamageBoardManger;
    public DamageBoardManager DamageBoardManger
    {
        get
        {
            return mDamageBoardManger;
        }
    }

    private PlayerDataManager mPlayerData;
    public PlayerDataManager PlayerData
    {
        get
        {
            // Cached from GameManager on first access.
            if (mPlayerData == null)
            {
                mPlayerData = SingletonDontDestoryUnity<GameManager>.Instance.PlayerData;
            }
            return mPlayerData;
        }
    }

    #region 进入场景执行的函数集合
    //初始化
    public virtual void Init(int mapId)
    {
		mCurMapData = DataManager.GetMapDataById(mapId);
		
    }

    //创建箱子
    public virtual void CreateBox(int sceneItemId, Vector3 pos, List<ItemDataGameData> itemList, int npcId = -1)
    { 

    }

    public virtual void CreateFire(Vector3 pos)
    { 

    }
    #endregion

	public virtual void RescycleSceneItemObj(SceneItemObj itemObj)
	{

	}
    public virtual void RecycleSceneItemById(int id)
    { 

    }

    public virtual void RecycleNpcById(int id)
    { 

    }
    public virtual void RecycleNpc(NPCCtl npc)
    {
    }

    public virtual Obj GetNearestItemObj(Vector3 pos)
    {
        return null;
    }

    public virtual Obj GetNearestItemObjByType(Vector3 pos, int type, int functionType)
    {
        return null;
    }

    public virtual Obj GetTargetItemObjByType(int type, int functionType)
    {
        return null;
    }

    //射线检测方法
    public static bool GetSceneHitInfo(float posX, float posZ, out RaycastHit hitInfo, int targetLayer = -1)
    {
        hitInfo = new RaycastHit();
        // The ray starts at height 100 and runs 200 units down, covering y from 100 to -100; the
        // default targetLayer of -1 hits all layers.
        return Physics.Raycast(new Vector3(posX, 100, posZ), Vector3.down, out hitInfo, 200, targetLayer);
    }

    //射线检测高度方法
    public static float GetHitHeight(Vector3 pos)
    {
        return GetHitHeight(pos.x, pos.z);
    }

    public static float GetHitHeight(float posX, float posZ)
    {
        RaycastHit hitInfo;
        hitInfo = new RaycastHit();
        // Mask 512 hits only layer 9. Returns 0 on a miss, which cannot be told apart from ground
        // that is really at height 0.
        if (Physics.Raycast(new Vector3(posX, 100, posZ), Vector3.down, out hitInfo, 200, 512))
        {
            return hitInfo.point.y;
        }
        return 0;
    }
    
    //执行物理行为，具体由具体地图的manager去实现
    public virtual void Update()
    {
        
    }

    public virtual void LeaveScene()
    {
    }

	//得到指定扇形范围内的怪物
    public virtual List<CharacterRootCtl> GetNpcInSector(Transform sourceTrans, float angle, float dis)
    { 
        return null;
    }

    //得到球形范围内的怪物
    public virtual List<CharacterRootCtl> GetNpcInRange(Vector3 center, float dis)
    {
        return null;
    }

    public bool IsNpcInRange(Vector3 center, float dis)
    {
        // Squared distances avoid a square root: dis 3 compares against 9. Dead NPCs are skipped,
        // and an NPC exactly at distance dis does not count.
        float disPow = dis * dis;
        for (int i = 0; i < mCurSceneNpcList.Count; i++)
        {
            if (mCurSceneNpcList[i].IsDie)
            {
                continue;
            }
            if ((mCurSceneNpcList[i].Position - center).sqrMagnitude < disPow)
            {
                return true;
            }
        }
        return false;
    }
    public virtual void OnLoadingFinish()
    {
        // Only maps of type MAIN_SCENE get these popups. The sale shop and the daily bonus can
        // both be requested on the same load.
        if (mCurMapData.MapTypeE == MAP_TYPE.MAIN_SCENE)
        {
        	Platform.showFullScreenSmall();

        	if (SingletonDontDestoryUnity<GameManager>.Instance.IsOnSale())
        	{
            	SingletonUnity<UIManager>.Instance.ShowUI(UIInfo.ShopRoot, (a, b) =>
            	{
                	SingletonUnity<ShopRootLogic>.Instance.Reset(SHOP_TYPE.SALES);
            	});
        	}

        	if (Platform.canShowDailyBonus())
        	{
            	SingletonUnity<UIManager>.Instance.ShowUI(UIInfo.DailyRoot, (a, b) =>
            	{
                	SingletonUnity<DailyRootLogic>.Instance.Reset();
            	});
        	}
        }
    }
}

/// <summary>
/// Holds the scene items of one block.
/// </summary>
public class BlockItemObjData
{
	public List<SceneItemObj> ItemList = new List<SceneItemObj>();

	public BlockItemObjData()
	{

	}

	public void AddItemObj(SceneItemObj itemObj)
	{
		ItemList.Add(itemObj);
	}

	public void RemoveItemObj(SceneItemObj itemObj)
	{
		// List.Remove drops only the first match; a missing item is only logged.
		if(ItemList.Remove(itemObj))
		{
		}
		else
		{
			Debug.Log("RemoveItemObj Fail!!!!!!!!!!!!!!!!!!!");
		}
	}
}
