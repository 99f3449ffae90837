//-------------------------------------------
//游戏主菜单场景
//-------------------------------------------
public class HomeSceneManager : GameSceneManager
{    	

    public override void Init(int mapId)
    {
        base.Init(mapId);
        
    }

    public override void OnLoadingFinish()
    {
        base.OnLoadingFinish();
		GameManager gameManager = SingletonDontDestoryUnity<GameManager>.Instance;
		// On the new-user first scene at its first entry, the minimap picture is hidden and the
		// begin-game page opens; any other map or later entry shows the minimap.
		if (gameManager.CurSceneManager.CurMapData.ID == GameDefine.NewUserFirstScene && gameManager.CurSceneManager.SceneEnterCount == 1) {
			SingletonUnity<MiniMapUILogic>.Instance.MapPicObj.SetActive(false);
			SingletonUnity<UIManager>.Instance.ShowUI(UIInfo.BeginGameRoot);
		}
		else {
			SingletonUnity<MiniMapUILogic>.Instance.MapPicObj.SetActive(true);
		}

    }
	
}
