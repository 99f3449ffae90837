/*
 * Sets up the main scene when its object wakes. It registers the scene with the GameManager
 * singleton, loads the scene manager and instantiates the UI root prefab. Half a second later it
 * starts background music from sound entry 1. Every frame it passes itself to
 * DoodleSimpleBundleTool.LoadBundleListUpdate.
 */
using UnityEngine;

// Description:  场景管理器
public class MainSceneController : MonoBehaviour {

	//场景初始化
	private void InitObj() {
		SingletonDontDestoryUnity<GameManager>.Instance.ChangeScene(GameDefine.MainScene);
		SingletonDontDestoryUnity<GameManager>.Instance.LoadScenneManager();
	}

	//场景播放背景音乐
	private void PlayBgmMusic() {
        SoundData bgmData = DataManager.GetSoundDataById(1);
        SingletonDontDestoryUnity<SoundManager>.Instance.PlayBGMusic(bgmData.Id, bgmData.FadeOutTime, bgmData.FadeInTime);
	}

	//加载场景UI
	private void InitUI() {
		ResourcesManager.LoadAndInstantiate("UIRoot/UIRoot");
	}

	private void InitSceneEffect() {
	}

	private void Awake() {
		InitObj();
		InitUI();
		InitSceneEffect();
		vp_Timer.In(0.5f, delegate() { 
            PlayBgmMusic();
        }, null);
	}
	
	private void OnClickExitGame() {
		Application.Quit();
	}
	
	private void Start () {
	
	}
	
	private void Update () {
        DoodleSimpleBundleTool.LoadBundleListUpdate(this);
	}
	
	
}
