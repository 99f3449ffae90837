using UnityEngine;

// Description:  play map scene controller (the start of 600000 and every map a location leads to)
public class GameSceneController : MonoBehaviour {

	private void InitObj() {
		SingletonDontDestoryUnity<GameManager>.Instance.LoadScenneManager();
	}

	private void PlayBgmMusic() {
		SoundData bgmData = DataManager.GetSoundDataById(2);
		SingletonDontDestoryUnity<SoundManager>.Instance.PlayBGMusic(bgmData.Id, bgmData.FadeOutTime, bgmData.FadeInTime);
	}

	private void InitUI() {
		ResourcesManager.LoadAndInstantiate("UIRoot/UIRoot");
	}

	private void Awake() {
		InitUI();
		SingletonUnity<UIManager>.Instance.ShowUI(UIInfo.HpLineRoot);
		InitObj();
		PlayBgmMusic();
	}

	private void Update () {
		DoodleSimpleBundleTool.LoadBundleListUpdate(this);
	}
}
