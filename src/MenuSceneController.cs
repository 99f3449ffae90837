/*
 * Sets up the map-choosing scene with the same steps as the main scene, except that the UI root is
 * instantiated before the GameManager is told of the scene change and music from sound entry 2
 * starts at once. Start then lights the scene by placing the directional light, and on high-class
 * phones a RealTimeShadow, at a fixed point on a day or night lighting arc.
 */
using UnityEngine;

// Description:  菜单场景管理器
public class MenuSceneController : MonoBehaviour {
    /// <summary>
    /// Stays null unless the phone class is HIGH, so every use is null-checked.
    /// </summary>
    private RealTimeShadow mShadowCtl;
	private TimeManager mTimeManager;
	private Light DirLight;
    public AnimationCurve ShadowCurve;
    public Gradient LightCol;
	//场景初始化
	private void InitObj() {
        SingletonDontDestoryUnity<GameManager>.Instance.ChangeScene(GameDefine.ChooseMapScene);
		SingletonDontDestoryUnity<GameManager>.Instance.LoadScenneManager();
	}

	//场景播放背景音乐
	private void PlayBgmMusic() {
        SoundData bgmData = DataManager.GetSoundDataById(2);
        SingletonDontDestoryUnity<SoundManager>.Instance.PlayBGMusic(bgmData.Id, bgmData.FadeOutTime, bgmData.FadeInTime);
	}

	//加载场景UI
	private void InitUI() {
		ResourcesManager.LoadAndInstantiate("UIRoot/UIRoot");
	}

	private void InitSceneEffect() {
	}


	private void Awake() {
	    
        InitUI();
        InitObj();
		InitSceneEffect();
		PlayBgmMusic();
	}
	
	private void OnClickExitGame() {
		Application.Quit();
	}

	private void Start () {
        if (GameSettingData.GetPhoneClass() == PHONE_CLASS.HIGH)
        {
            GameObject shadowObj = new GameObject("shodowObj");
            mShadowCtl = shadowObj.AddComponent<RealTimeShadow>();
            mShadowCtl.Reset(GameObject.Find("CameraCenterPos"));
        }
        // The scene must contain an object named exactly "Directional light" that has a Light
        // component, or this line throws.
        DirLight = GameObject.Find("Directional light").GetComponent<Light>();
        if (!SingletonDontDestoryUnity<GameManager>.Instance.IsNight)
        {
            // Day pose is 30% of the way from Euler(15,70,0) to Euler(15,-110,-180), and the
            // colour and shadow strength are sampled at 0.3. Shadow strength is 1 minus
            // ShadowCurve, so a curve value of 0.2 gives 0.8.
            Quaternion quat = Quaternion.Lerp(Quaternion.Euler(new Vector3(15, 70, 0)), Quaternion.Euler(new Vector3(15, 250 - 360, 180 - 360.000f)), 0.3f);
            DirLight.transform.rotation = quat;
            if (mShadowCtl != null)
            {
                mShadowCtl.UpdateRotation(quat);
                mShadowCtl.UpdateColor(1 - ShadowCurve.Evaluate(0.3f));
            }
            DirLight.color = LightCol.Evaluate(0.3f);
        }
        else
        {
            // Swapping the Lerp ends gives the night pose at 70% along the same arc. Colour and
            // shadow strength are sampled at 0, the start of both curves.
            Quaternion quat = Quaternion.Lerp(Quaternion.Euler(new Vector3(15, 250 - 360, 180 - 360.000f)), Quaternion.Euler(new Vector3(15, 70, 0)), 0.3f);
            DirLight.transform.rotation = quat;
            DirLight.color = LightCol.Evaluate(0.0f);
            if (mShadowCtl != null)
            {
                mShadowCtl.UpdateRotation(quat);
                mShadowCtl.UpdateColor(1 - ShadowCurve.Evaluate(0.0f));
            }
        }
	}
	
	private void Update () {
        DoodleSimpleBundleTool.LoadBundleListUpdate(this);
	}
}
