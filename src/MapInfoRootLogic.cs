/*
 * Fills the map info panel for one chosen map and keeps it in one of four views: resource
 * download, unlocked travel, time lock or item lock. Reset picks the day or night map data. If the
 * map is not directly loadable and resources are still needed, it shows the download view;
 * otherwise it picks a view from the lock flag and map type. Download steps arrive as callbacks,
 * Update animates the bar, and reaching 100 percent calls Reset again. The unlock buttons clear
 * the lock, save, and redraw.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MapInfoRootLogic : UIBase<MapInfoRootLogic>
{
    public UILabel MapNameLabel;

    public UILabel MapDescLabel;

    public UISprite[] ThreatPic;

    public GameObject ItemLockRoot;

    public UISprite[] ItemLockPic;

    public UILabel[] ItemLockNumLabel;

    public UIButton ItemUnLockBtn;

    public GameObject TimeLockRoot;

    public UILabel TimeLockLabel;

    public UIButton TimeUnLockBtn;

    public GameObject DownloadRoot;

    public GameObject DownloadFailRoot;

    public GameObject DownloadNormalRoot;

    public UILabel DownloadPercentLabel;

    public UILabel DownloadSizeLabel;

    public UISlider DownloadSlider;

    public UIButton DownloadBtn;

    public GameObject UnlockRoot;

    public UISprite[] UnlockItemPic;

    public UILabel RunTimeLabel;

    public UILabel RunActivityValLabel;

    public UILabel WalkTimeLabel;


    public UIButton RunBtn;

    public UIButton WalkBtn;

    public UIWidget RunBtnRoot;

    public UITexture LoadingPicTex;

    private ChooseMapGameData mCurData;

    private WEATHER_TYPE mCurWeather;

    private MapData mCurMapData;

    private int mWalkTime;

    private int mRunTime;

    private EasyDownloadFireManager mEasyDownloadManager;

    private long mCurNeedDownloadSize;

    /// <summary>
    /// Target and shown download fractions; Update moves the shown value toward the target.
    /// </summary>
    private float mDownloadTargetPercent;

    private float mDownloadCurPercent;

    /// <summary>
    /// True while Update should animate the download bar.
    /// </summary>
    private bool mIsDownloading;

    /// <summary>
    /// Seconds counted for the once-per-second check on bonus maps.
    /// </summary>
    private float timeCount;

    private void OnEnable()
    {
        Platform.showFeatureView();
        // Re-attaches the step callback when the panel is shown again, and OnDisable detaches it,
        // so a hidden panel gets no step updates.
        if (this.mEasyDownloadManager!=null)
        {
            mEasyDownloadManager.OnChangeUpdateStep= OnChangeUpdateStep;
        }
    }

    private void OnDisable()
    {
        Platform.hideFeatureView();
        if (this.mEasyDownloadManager!=null)
        {
            mEasyDownloadManager.OnChangeUpdateStep= null;
        }
    }

    public void Reset(ChooseMapGameData mapData)
    {
        mCurData = mapData;
        GameManager gameManager = SingletonDontDestoryUnity<GameManager>.Instance;
        mCurWeather = mapData.CurWeatherType;
        // At night the night variant supplies the name, description, threat and loading picture.
        if (gameManager.IsNight)
        {
            mCurMapData = mCurData.ChooseMapData.NightMapData;
        }
        else
        {
            mCurMapData = mCurData.ChooseMapData.DayMapData;
        }
        MapNameLabel.text = mCurMapData.Name;
        MapDescLabel.text = mCurMapData.Desc;
        // The threat value is how many threat icons are shown; example: 2 shows the first two
        // icons and hides the rest.
        ResetPic(ThreatPic, mCurMapData.ThreatVal);

        if (!string.IsNullOrEmpty(mCurMapData.LoadingPic))
        {
            // The texture is assigned only when the bundle callback runs.
            DoodleSimpleBundleTool.LoadBundleInList(mCurMapData.LoadingPic, "LightMap", delegate(object objBundle, object[] paramArray)
            {
                LoadingPicTex.mainTexture = objBundle as Texture2D;
            }, null, new object[0]);
        }

        // The download view takes priority over every lock view. It hooks the step callback and
        // replays the manager's current step at once, so the view matches a download already in
        // progress.
        if (mCurMapData.IsDirectLoad == 0 && gameManager.IsNeedDownloadRes)
        {
            NGUITools.SetActive(DownloadRoot, true);
            NGUITools.SetActive(UnlockRoot, false);
            NGUITools.SetActive(ItemLockRoot, false);
            NGUITools.SetActive(TimeLockRoot, false);
            mEasyDownloadManager = SingletonDontDestoryUnity<EasyDownloadFireManager>.Instance;
            mEasyDownloadManager.OnChangeUpdateStep = OnChangeUpdateStep;
            OnChangeUpdateStep(mEasyDownloadManager.CurUpdateStep);
            return;
        }
        NGUITools.SetActive(DownloadRoot, false);
        if (!mCurData.IsLock)
        {
            NGUITools.SetActive(UnlockRoot, true);
            NGUITools.SetActive(ItemLockRoot, false);
            NGUITools.SetActive(TimeLockRoot, false);
            // Both travel times are from the current map to this one; UpdateBtn compares them with
            // the remaining time on bonus maps.
            mWalkTime = PlayerLocationData.GetMapWalkTime(PlayerData.LocationData.CurChooseMapId, mapData.ChooseMapData.ID);
            mRunTime = PlayerLocationData.GetMapRunTime(PlayerData.LocationData.CurChooseMapId, mapData.ChooseMapData.ID);
            RunTimeLabel.text = string.Format("{0}s", mRunTime);
            WalkTimeLabel.text = string.Format("{0}s", mWalkTime);
            RunActivityValLabel.text = string.Format("-{0}", PlayerLocationData.GetRunTimeEnergy(PlayerData.LocationData.CurChooseMapId, mapData.ChooseMapData.ID));

            ItemData itemData = DataManager.GetItemDataById(mapData.ChooseMapData.Res1);
            // Missing item data leaves the icon's sprite name empty.
            UnlockItemPic[0].spriteName = ((itemData == null) ? string.Empty : itemData.BackPackIcon);
            itemData = DataManager.GetItemDataById(mapData.ChooseMapData.Res2);
            UnlockItemPic[1].spriteName = ((itemData == null) ? string.Empty : itemData.BackPackIcon);
            itemData = DataManager.GetItemDataById(mapData.ChooseMapData.Res3);
            UnlockItemPic[2].spriteName = ((itemData == null) ? string.Empty : itemData.BackPackIcon);
            // 1.1 is above the one-second threshold, so the UpdateBtn call below refreshes the
            // bonus buttons at once.
            timeCount = 1.1f;
            UpdateBtn();
        }
        else if (mCurData.ChooseMapData.MapTypeE == CHOOSE_MAP_TYPE.TIME_LOCK)
        {
            NGUITools.SetActive(TimeLockRoot, true);
            NGUITools.SetActive(UnlockRoot, false);
            NGUITools.SetActive(ItemLockRoot, false);
            // The label divides UnlockDay by 2 and adds 1 (example: 4 shows Day 3), while the
            // button compares the raw UnlockDay with CurDayTime.
            TimeLockLabel.text = string.Format("Unlock At Day {0}", mCurData.ChooseMapData.UnlockDay / 2 + 1);
            if (gameManager.CurDayTime >= mCurData.ChooseMapData.UnlockDay)
            {
                TimeUnLockBtn.isEnabled = true;
            }
            else
            {
                TimeUnLockBtn.isEnabled = false;
            }
        }
        else if (mCurData.ChooseMapData.MapTypeE == CHOOSE_MAP_TYPE.ITEM_LOCK)
        {
            NGUITools.SetActive(UnlockRoot, false);
            NGUITools.SetActive(TimeLockRoot, false);
            NGUITools.SetActive(ItemLockRoot, true);

            // Held counts, in the same order as UnlockItemIdList and UnlockItemNumList, which are
            // indexed together.
            List<int> hasNumList = new List<int>();
            for (int i = 0; i < mCurData.ChooseMapData.UnlockItemIdList.Count; i++)
            {
                hasNumList.Add(PlayerData.BackPackContainer.GetItemStackNumById(mCurData.ChooseMapData.UnlockItemIdList[i]));
            }


            // Slots beyond the number of unlock items are hidden; unlock items beyond the slot
            // count get no icon but still count toward isEnough.
            for (int i = 0; i < ItemLockPic.Length; i++)
            {
                if (i < mCurData.ChooseMapData.UnlockItemIdList.Count)
                {
                    NGUITools.SetActive(ItemLockPic[i].gameObject, true);
                    ItemLockPic[i].spriteName = DataManager.GetItemDataById(mCurData.ChooseMapData.UnlockItemIdList[i]).BackPackIcon;
                    // A green count shows when enough is held, red otherwise; the bracket tags are
                    // NGUI label colour markup.
                    if (hasNumList[i] >= mCurData.ChooseMapData.UnlockItemNumList[i])
                    {
                        ItemLockNumLabel[i].text = string.Format("[6fa62f]{0}[-]/{1}", hasNumList[i], mCurData.ChooseMapData.UnlockItemNumList[i]);
                        continue;
                    }
                    ItemLockNumLabel[i].text = string.Format("[ff0000]{0}[-]/{1}", hasNumList[i], mCurData.ChooseMapData.UnlockItemNumList[i]);
                }
                else
                {
                    NGUITools.SetActive(ItemLockPic[i].gameObject, false);
                }
            }
            bool isEnough = true;
            for (int i = 0; i < mCurData.ChooseMapData.UnlockItemIdList.Count; i++)
            {
                if (hasNumList[i] < mCurData.ChooseMapData.UnlockItemNumList[i])
                {
                    isEnough = false;
                    break;
                }
            }
            // Debug builds enable the button even without enough items.
            if (isEnough || SingletonDontDestoryUnity<GameManager>.Instance.IsDebugBuild)
            {
                ItemUnLockBtn.isEnabled = true;
            }
            else
            {
                ItemUnLockBtn.isEnabled = false;
            }
        }
    }

    public void OnClickDownloadBtn()
    {
        // The button is re-enabled only when a CHECK_IS_DOWNLOAD step arrives.
        mEasyDownloadManager.DownloadFileList();
        DownloadBtn.isEnabled = false;
    }

    public void OnClickRedownloadBtn()
    {
        // Restarts the full check with this panel as the callback and sets the bar and shown
        // fraction back to zero.
        mEasyDownloadManager.StartCheckRes(mEasyDownloadManager.mServerUrl,OnChangeUpdateStep, true, true);
        SetDownloadPercentLine(0f);
    }

    public void OnChangeUpdateStep(UPDATE_STEP step)
    {
        // The size is known at this step: show the total, enable the download button and stop the
        // bar animation.
        if (step == UPDATE_STEP.CHECK_IS_DOWNLOAD)
        {
            NGUITools.SetActive(DownloadFailRoot, false);
            NGUITools.SetActive(DownloadNormalRoot, true);
            DownloadSizeLabel.text = string.Format("0/{0}", EasyDownloadFireManager.GetSizeStr(mEasyDownloadManager.NeedDownloadSize));
            DownloadBtn.isEnabled = true;
            mIsDownloading = false;
            DownloadSlider.value = 0f;
        }
        else if (step == UPDATE_STEP.FINISH)
        {
            DownloadBtn.isEnabled = false;
            if (mEasyDownloadManager.CurUpdateResult == UPDATE_RESULT.SUCCESS)
            {
                // Success sets the target to 100 percent. When Update's bar reaches it, Reset
                // rebuilds the panel, and because IsNeedDownloadRes is now false it shows the
                // map's normal view.
                mIsDownloading = true;
                SingletonDontDestoryUnity<GameManager>.Instance.IsNeedDownloadRes = false;
                SetDownloadTargetPercent(1f);
            }
            else
            {
                NGUITools.SetActive(DownloadFailRoot, true);
                NGUITools.SetActive(DownloadNormalRoot, false);
            }
        }
        else
        {
            DownloadBtn.isEnabled = false;
            NGUITools.SetActive(DownloadFailRoot, false);
            NGUITools.SetActive(DownloadNormalRoot, true);
            mIsDownloading = true;
            // Other steps use fixed targets: download starts at 0 and Update raises it with
            // progress up to 0.7, checking gives 0.7, copying 0.8, clearing the cache 0.9, and any
            // other step 0.
            if (step == UPDATE_STEP.DOWNLOAD_RES)
            {
                SetDownloadTargetPercent(0f);
            }
            else if (step == UPDATE_STEP.CHECK_RES)
            {
                SetDownloadTargetPercent(0.7f);
            }
            else if (step == UPDATE_STEP.COPY_RES)
            {
                SetDownloadTargetPercent(0.8f);
            }
            else if (step == UPDATE_STEP.CLEAR_CACHE)
            {
                SetDownloadTargetPercent(0.9f);
            }
            else
            {
                SetDownloadTargetPercent(0f);
            }
        }
    }

    public void SetDownloadTargetPercent(float percent)
    {
        mDownloadTargetPercent = percent;
    }

    /// <summary>
    /// Sets the label, slider and shown fraction together; example: 0.456 shows 45%.
    /// </summary>
    public void SetDownloadPercentLine(float percent)
    {
        DownloadPercentLabel.text = string.Format("{0}%", Mathf.FloorToInt(percent * 100f));
        DownloadSlider.value = percent;
        mDownloadCurPercent = percent;
    }
    
    /// <summary>
    /// On bonus maps the buttons are checked once a second, and each is disabled while RestTime is
    /// below its travel time. On other maps both are re-enabled whenever they are found disabled.
    /// </summary>
    public void UpdateBtn()
    {
        if (mCurData.ChooseMapData.MapTypeE == CHOOSE_MAP_TYPE.BONUS)
        {
            timeCount += Time.deltaTime;
            if (timeCount > 1f)
            {
                timeCount -= 1;
				if (mCurData.RestTime < mWalkTime)
				{
					WalkBtn.isEnabled = false;
				}
				else
				{
					WalkBtn.isEnabled = true;
				}
				if (mCurData.RestTime < mRunTime)
				{
					RunBtn.isEnabled = false;
				}
				else
				{
					RunBtn.isEnabled = true;
				}
			}
		}
		else
		{
			if (!WalkBtn.isEnabled)
			{
				WalkBtn.isEnabled = true;
			}
			if (!RunBtn.isEnabled)
			{
				RunBtn.isEnabled = true;
			}
		}
	}

    private void Update()
    {
        UpdateBtn();
        if (mIsDownloading)
        {
            // During download the target follows the manager's progress scaled to 0 to 0.7, and
            // the size label shows the amount done out of the total.
            if (mEasyDownloadManager.CurUpdateStep == UPDATE_STEP.DOWNLOAD_RES)
            {
                float progress = mEasyDownloadManager.GetDownloadProgress();
                SetDownloadTargetPercent(mEasyDownloadManager.GetDownloadProgress() * 0.7f);
                DownloadSizeLabel.text = string.Format("{0}/{1}", EasyDownloadFireManager.GetSizeStr((long)(progress * (float)mEasyDownloadManager.NeedDownloadSize)), EasyDownloadFireManager.GetSizeStr(mEasyDownloadManager.NeedDownloadSize));
            }
            if (mDownloadCurPercent < mDownloadTargetPercent)
            {
                // The shown value rises by deltaTime/2 per frame, so a full sweep from 0 to 1
                // takes about 2 seconds; it can pass the target by up to one frame's step.
                mDownloadCurPercent = Mathf.Clamp01(mDownloadCurPercent + Time.deltaTime / 2f);
                SetDownloadPercentLine(mDownloadCurPercent);
                // Clamp01 stops the value at exactly 1, which ends the animation and rebuilds the
                // panel.
                if (Mathf.Abs(mDownloadCurPercent - 1f) < float.Epsilon)
                {
                    mIsDownloading = false;
                    Reset(mCurData);
                }
            }
        }
    }

    private void ResetPic(UISprite[] pics, int val)
    {
        for (int i = 0; i < pics.Length; i++)
        {
            if (i < val)
            {
                NGUITools.SetActive(pics[i].gameObject, true);
                continue;
            }
            NGUITools.SetActive(pics[i].gameObject, false);
        }
    }

    public void OnClickWalkBtn()
    {
        mCurData.IsNew = false;
        PlayerData.LocationData.StartWalkMove(mCurData.ChooseMapData.ID);
        ChooseMapSceneManager sceneManager = SingletonDontDestoryUnity<GameManager>.Instance.CurSceneManager as ChooseMapSceneManager;
        sceneManager.UpdateLockPic();
        SingletonUnity<UIManager>.Instance.CloseUI(UIInfo.MapInfoRoot);
    }

    public void OnClickRunBtn()
    {
        mCurData.IsNew = false;
        // StartRunMove reports whether there was enough energy; if not, the panel stays open and
        // BuyEnergy is called.
        bool isEnough=PlayerData.LocationData.StartRunMove(mCurData.ChooseMapData.ID, SingletonUnity<PlayerChooseMapObj>.Instance.transform.position, mCurData.ChooseMapData.V3Pos);
        ChooseMapSceneManager sceneManager = SingletonDontDestoryUnity<GameManager>.Instance.CurSceneManager as ChooseMapSceneManager;
        sceneManager.UpdateLockPic();
        if (isEnough)
        {
            SingletonUnity<UIManager>.Instance.CloseUI(UIInfo.MapInfoRoot);
            CheckTutorialEvent(TUTORIAL_STEP.CLICK_RUN);
        }
        else
        {
            PlayerData.BuyEnergy();
        }
    }

    public void OnClickCloseBtn()
    {
        SingletonUnity<UIManager>.Instance.CloseUI(UIInfo.MapInfoRoot);
    }

    public void OnClickItemUnlockBtn()
    {
        for (int i = 0; i < mCurData.ChooseMapData.UnlockItemIdList.Count; i++)
        {
            // Takes each required count out of the containers; the only gate is the button, which
            // is enabled only when the counts suffice or in debug builds.
            PlayerData.UseAllContainerItem(mCurData.ChooseMapData.UnlockItemIdList[i], mCurData.ChooseMapData.UnlockItemNumList[i]);
        }
        mCurData.IsLock = false;
        // Reset redraws with the lock cleared; after that the scene lock icons and the saved local
        // data are updated.
        Reset(mCurData);
        ChooseMapSceneManager sceneManager = SingletonDontDestoryUnity<GameManager>.Instance.CurSceneManager as ChooseMapSceneManager;
        sceneManager.UpdateLockPic();
        LocalDataSaveManager.SaveChooseMapGameDataList();
        LocalDataSaveManager.SetContainerData();
        
    }

    public void OnClickTimeUnlockBtn()
    {
        mCurData.IsLock = false;
        Reset(mCurData);
        ChooseMapSceneManager sceneManager = SingletonDontDestoryUnity<GameManager>.Instance.CurSceneManager as ChooseMapSceneManager;
        sceneManager.UpdateLockPic();
        LocalDataSaveManager.SaveChooseMapGameDataList();
        LocalDataSaveManager.SetContainerData();
    }
}
