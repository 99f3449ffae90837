/*
 * Switches scenes through a loading scene. The static LoadScene records the previous and next map
 * ids, clears timers and model data, tells GameManager, clears the bundle list, then loads
 * "LoadingScene". In that scene Start picks the target map (choosing a default on a fresh launch)
 * and loads it either from an asset bundle or directly with async loading. Update then moves a
 * smoothed progress value toward the real progress. The static fields carry state across the scene
 * switch.
 */
using System.Collections;
using UnityEngine;

//-------------------------------------------
//场景加载控制类 
//-------------------------------------------
public class LoadingSceneCtl : MonoBehaviour
{
    /// <summary>
    /// -1 means no target has been chosen yet; Start then picks one.
    /// </summary>
    public static int NextSceneId = -1; //该id对应的是MapData里面的ID
    public static int PreSceneId = -1;
	public static int TipsId = -1;

    public static float LoadingProgress;
    public static int LastChangePercent;

    private AsyncOperation mLoadAsync;  
    private float mLoadingProgress;
    private float mUILoadProgress;
    private float mLoadSpeed = 0.02f;

    //加载场景
    public static void LoadScene(int mapId)
    {
		MapData mapData = DataManager.GetMapDataById(mapId);
        GameManager gameManager = SingletonDontDestoryUnity<GameManager>.Instance;

        if (gameManager.CurSceneManager != null)
        {
            PreSceneId = gameManager.CurSceneManager.CurMapData.ID;
        }

        NextSceneId = mapId;
		
        ChangeSceneClearAction();
        gameManager.PlayerData.ClearModelData();
        gameManager.ChangeScene(mapId);
		
		//场景卸载前销毁资源包
		DoodleSimpleBundleTool.CleanmLoadBundleList();
		// Bundle unloading stays off from here until the loading scene's Start turns it back on.
		DoodleSimpleBundleTool.IsCanUnloadBundle = false;
        Application.LoadLevel("LoadingScene");

    }

    //场景改变 销毁清理
    public static void ChangeSceneClearAction()
    {
        vp_Timer.DestroyAll();
    }
    
    void Start()
    {
		DoodleSimpleBundleTool.IsCanUnloadBundle = true;	
		
        mLoadingProgress = 0.0f;
        mUILoadProgress = 0.0f;
        // A fresh launch with no target: if the start tutorial is unfinished, record a new sale
        // start time and create a new game in the first scene. Otherwise restore the sale start
        // time from PlayerPrefs (0 if it was never saved) and go to the main scene.
        if (NextSceneId == -1)
        {
			if (!SingletonDontDestoryUnity<GameManager>.Instance.IsTutorialFinish(TUTORIAL_TYPE.START_TUTORIAL))
			{
				SingletonDontDestoryUnity<GameManager>.Instance.SaleStartTime = TimeTools.GetCurSystemTimeTicks();
				PlayerPrefs.SetString("SaleStartTime", SingletonDontDestoryUnity<GameManager>.Instance.SaleStartTime.ToString());
            	NextSceneId = GameDefine.NewUserFirstScene;
            	CreateNewGame();
			}
			else {
				SingletonDontDestoryUnity<GameManager>.Instance.SaleStartTime = long.Parse(PlayerPrefs.GetString("SaleStartTime", "0"));
				NextSceneId = GameDefine.MainScene;
			}
        }
        
		//加载新的场景
		MapData mapData = DataManager.GetMapDataById(NextSceneId);
		// The bundle path is used only when the map is flagged as a bundle scene and server maps
		// are enabled; otherwise the scene loads directly.
		if (mapData.IsBundleSceneBool && SingletonDontDestoryUnity<GameManager>.Instance.IsLoadServerMap)
		{
			StartCoroutine(LoadBundleScene(mapData.SceneName));
		}
		else
		{
			mLoadAsync = Application.LoadLevelAsync(mapData.SceneName);
		}
    }
	
	//加载资源包中的场景
	IEnumerator LoadBundleScene(string sceneName)
	{
		yield return StartCoroutine(DoodleSimpleBundleTool.LoadScene(sceneName, OnLoadSceneFinish));
	}
	
	/// <summary>
	/// 加载资源包场景完成时回调
	/// </summary>
	/// <param name='isSuccess'>
	///  是否加载成功
	/// </param>
	void OnLoadSceneFinish(bool isSuccess, string sceneName, AssetBundle sceneBundle)
	{
		// On bundle failure it goes back through LoadScene to the previous map.
		if(!isSuccess)
		{
			//加载资源包失败默认回到安全屋场景
			LoadScene(PreSceneId);
		}
		else
		{
			mLoadAsync = Application.LoadLevelAsync(sceneName);
		}
	}
	
	void Update()
	{
		if (mLoadAsync != null)
		{
        	mLoadingProgress = mLoadAsync.progress;
		}
		else {
			return;
		}
        // The shown progress climbs 0.02 per frame toward the real one. Example: with real
        // progress at 0.9 and the shown value at 0, it takes about 45 frames to catch up.
        if (mUILoadProgress < mLoadingProgress)
        {
            mUILoadProgress += mLoadSpeed;
            LoadingProgress = mUILoadProgress;

        }
    }

	
    private void CreateNewGame()
    {
        LocalDataSaveManager.ClearNewGameData();
        GameManager gameManager = SingletonDontDestoryUnity<GameManager>.Instance;
        gameManager.PlayerData.AddArrivedMap(GameDefine.NewUserChooseMapId);
        gameManager.PlayerData.InitPlayerInfoData();

        //初始化数据
        gameManager.PlayerData.AttributeGameData.CurHp = gameManager.PlayerData.AttributeGameData.MaxHp;
        gameManager.PlayerData.Hungry = gameManager.PlayerData.MaxHungry;
        gameManager.PlayerData.Thirsty = gameManager.PlayerData.MaxThirsty;

        // The new player starts with one equipped item (id 100012, endurance 20), placed in the
        // slot given by its SubType.
        ItemDataGameData itemData = new ItemDataGameData(ITEM_CONTAINER_TYPE.EQUIP_PACK);
        itemData.ItemId = 100012;
        itemData.Endurance = 20;
        itemData.StackNum = 1;
        gameManager.PlayerData.EquipPackContainer.SetItemByIndex(itemData.ItemData.SubType, itemData);
        gameManager.PlayerData.FreshPlayerInfo();

        gameManager.CurSceneWeatherType = WEATHER_TYPE.FOG;
        gameManager.ChangeScene(GameDefine.NewUserFirstScene);
    }
}
