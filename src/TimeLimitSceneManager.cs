/*
 * A scene manager with a countdown. Init sets RemainTime from the day/night state, and Update
 * takes off one second per whole elapsed second. It shows a leave warning once the time reaches
 * SafeLeaveSceneTime, and at zero opens a box whose OK button leaves the scene under damage.
 */
using UnityEngine;

//-------------------------------------------
//场景管理器-只有时间限制的场景类，使用父类即可
//-------------------------------------------
public class TimeLimitSceneManager: GameSceneManager
{
    private float UpdateTimeCount = 0;
    private bool mIsShowLeaveTips = false;
 
	//进入场景初始化
    public override void Init(int mapId)
    {
        base.Init(mapId);

        // When it is not night the countdown is GameSceneMaxNightTime; at night it is
        // GameSceneMaxDayTime.
        if (!SingletonDontDestoryUnity<GameManager>.Instance.IsNight)
        {
            RemainTime = GameDefine.GameSceneMaxNightTime;
        }
        else
        {
            RemainTime = GameDefine.GameSceneMaxDayTime;
        }
        mIsShowLeaveTips = false;
    }
 
    public override void Update()
    {
        base.Update();
        UpdateTimeCount += Time.deltaTime;
		
        if (RemainTime > 0 && UpdateTimeCount > 1.0f)
        {
            // The remainder is kept, not reset, and at most one second is counted per frame.
            // Example: a 2.5 s frame counts one second now and keeps 1.5 for the next frame.
            UpdateTimeCount = UpdateTimeCount - 1;
            RemainTime = RemainTime - 1;
			
			PlayerInfoRootLogic.UpdateTime(RemainTime);
            if (RemainTime <= GameDefine.SafeLeaveSceneTime && !mIsShowLeaveTips)
            {
                mIsShowLeaveTips = true;
                ShowLeaveTips();
            }

            // RemainTime stops above 0 once it hits zero, so the exit box opens on that single
            // tick only.
            if (RemainTime <= 0)
            {
                ExitGameScene();
            }
        }
    }

	//剩余时间小于XX时间（默认30秒）出现提示通往安全屋
	public void ShowLeaveTips()
    {
        MessageBoxLogic.OpenOKBox(DataManager.GetTextById(5003),"Time To Leave");
		SingletonUnity<TeleportController>.Instance.ShowEffect();
    }
    //时间结束则强制离开游戏场景
    public void ExitGameScene()
    {
        MessageBoxLogic.OpenOKBox(DataManager.GetTextById(5004), "Escape", () => {
            GameManager gameManager = SingletonDontDestoryUnity<GameManager>.Instance;
            gameManager.DamageLeaveGameScene();
        });
    }

    public override void OnLoadingFinish()
    {
        base.OnLoadingFinish();
        SingletonUnity<MiniMapUILogic>.Instance.MapPicObj.SetActive(true);
		SingletonUnity<TeleportController>.Instance.HideEffect();
    }
}
