/*
 * Runs the top status bar of the map-selection screen: energy, diamonds, gold, the day counter and
 * a shop badge, plus the floating markers that follow the player, the home map item and a bonus
 * map item. Reset pulls fresh values from PlayerData into the labels. Update re-reads energy once
 * per second so the regen countdown keeps ticking. Start and FlashFollowObj walk the scene
 * manager's current map items to decide where the home and tips markers point. The shop and
 * setting buttons open another UI and reset it in the open callback.
 */
using UnityEngine;

public class ChooseMapBaseRootLogic : UIBase<ChooseMapBaseRootLogic>
{
    public UILabel EnergyTimeLabel;
    public UILabel EnergyValLabel;
    public UISprite EnergyBgPic;
    public UISprite EnergyLinePic;
    public UILabel DiamondValLabel;
    public UILabel GoldValLabel;
    public UILabel DateLabel;
    
    public FollowTargetUIPic PlayerPic;
	public FollowTargetUIPic HomePic;
	public FollowTargetUIPic TipsPic;

	public GameObject ShopTipRoot;

    float timeCount = 0;

    /// <summary>
    /// The badge simply mirrors GameManager.IsOnSale at the moment of the call, so it has to be
    /// called again whenever sale state may have changed.
    /// </summary>
    public void UpdateShopTip()
    {
        if(GameManager.IsOnSale())
        {
            ShopTipRoot.SetActive(true);
        }
        else
        {
            ShopTipRoot.SetActive(false);
        }
    }

	/// <summary>
	/// Stores the marker on the player object as well, so that object can drive the same marker
	/// later.
	/// </summary>
	public void ShowFollowPlayerPic(PlayerChooseMapObj playerObj)
	{
		playerObj.PlayerFollowPic = PlayerPic;
		PlayerPic.ShowMoveTarget(playerObj.PlayerObj.transform);
	}

	public void ShowFollowHomePic(Transform homeTarget)
	{
		HomePic.ShowMoveTarget(homeTarget);
	}

	public void ShowTipsPic(Transform tipsTarget)
	{
		TipsPic.gameObject.SetActive(true);
		TipsPic.ShowMoveTarget(tipsTarget);
	}

	public void HideTipTarget()
	{
		TipsPic.gameObject.SetActive(false);
	}

    /// <summary>
    /// The reset runs in the ShowUI callback, after the shop UI exists, and it ignores isSuccess;
    /// the three shop buttons differ only in the tab they select.
    /// </summary>
    public void OnClickDiamondBtn()
    {
        UIManager.Instance.ShowUI(UIInfo.ShopRoot, delegate(bool isSuccess, object param) {
            ShopRootLogic.Instance.Reset(SHOP_TYPE.DIAMOND);
        }, null);
    }
    
    public void OnClickGoldBtn()
    {
        UIManager.Instance.ShowUI(UIInfo.ShopRoot, delegate(bool isSuccess, object param) {
            ShopRootLogic.Instance.Reset(SHOP_TYPE.GOLD);
        }, null);

    }
    
    public void OnClickShopBtn()
    {
        Platform.flurryLogEventMap (912);
        UIManager.Instance.ShowUI(UIInfo.ShopRoot, delegate(bool isSuccess, object param) {
            ShopRootLogic.Instance.Reset(SHOP_TYPE.MAIL_BOX);
        }, null);
    }
    
    public void OnClickEnergyBtn()
    {
        PlayerData.BuyEnergy();
    }
    
    public void OnClickSettingBtn()
    {
        UIManager.Instance.ShowUI(UIInfo.SettingRoot, delegate(bool isSuccess, object param) {
            SettingRootLogic.Instance.Reset();
        }, null);
    }

	// Use this for initialization
	void Start () 
	{
		// The tips marker starts hidden and is shown again only if a bonus item qualifies below.
		HideTipTarget();
        ChooseMapSceneManager sceneManager = GameManager.Instance.CurSceneManager as ChooseMapSceneManager;
        ShowFollowPlayerPic(sceneManager.PlayerChooseMapObj);
        // The home item gets the home marker; a bonus item gets the single tips marker unless the
        // player is standing still on it, and a later qualifying bonus item retargets the marker.
        for (int i = 0; i < sceneManager.mCurMapItemList.Count; i++)
        {
            if (sceneManager.mCurMapItemList[i].mCurData.ChooseMapData.ID == GameDefine.HomeSceneId)
            {
                ShowFollowHomePic(sceneManager.mCurMapItemList[i].transform);
            }
            else if(sceneManager.mCurMapItemList[i].mCurData.ChooseMapData.MapTypeE == CHOOSE_MAP_TYPE.BONUS)
            {
                if( PlayerData.LocationData.IsMoving == false &&
                    PlayerData.LocationData.CurChooseMapId == sceneManager.mCurMapItemList[i].mCurData.ChooseMapData.ID)
                {
                    continue;
                }
                ShowTipsPic(sceneManager.mCurMapItemList[i].transform);
            }
        }
	}

    /// <summary>
    /// Repeats the marker pass from Start for later refreshes, and also hides the home marker while
    /// the player stands still on the home map.
    /// </summary>
    public void FlashFollowObj()
    {
        ChooseMapSceneManager sceneManager = GameManager.Instance.CurSceneManager as ChooseMapSceneManager;
        for (int i = 0; i < sceneManager.mCurMapItemList.Count; i++)
        {
            if (sceneManager.mCurMapItemList[i].mCurData.ChooseMapData.ID == GameDefine.HomeSceneId)
            {
                ShowFollowHomePic(sceneManager.mCurMapItemList[i].transform);
            }
            else if(sceneManager.mCurMapItemList[i].mCurData.ChooseMapData.MapTypeE == CHOOSE_MAP_TYPE.BONUS)
            {
                if( PlayerData.LocationData.IsMoving == false &&
                    PlayerData.LocationData.CurChooseMapId == sceneManager.mCurMapItemList[i].mCurData.ChooseMapData.ID)
                {
                    continue;
                }
                ShowTipsPic(sceneManager.mCurMapItemList[i].transform);
            }
        }
        
        if( PlayerData.LocationData.IsMoving == false &&
            PlayerData.LocationData.CurChooseMapId == GameDefine.HomeSceneId)
        {
            HomePic.gameObject.SetActive(false);
        }
    }
    
    public void Reset()
    {
        ResetDate();
        UpdateDiamond();
        // PlayerData.UpdateEnergy runs before UpdateEnergy so the labels read the refreshed energy
        // value.
        PlayerData.UpdateEnergy();
        UpdateEnergy ();
        UpdateShopTip();
    }
    
    public void ResetDate()
    {
        // Integer division maps two CurDayTime steps to one day: 0 and 1 show DAY 1, 2 and 3 show
        // DAY 2. The bracketed hex and [-] are NGUI colour markup around the number.
        DateLabel.text = string.Format("DAY[0acab6]{0}[-]",(GameManager.Instance.CurDayTime / 2 + 1) );
    }
    
    public void UpdateDiamond()
    {
        DiamondValLabel.text = PlayerData.Diamond.ToString();
        GoldValLabel.text = PlayerData.Gold.ToString();
    }
    
    public void UpdateEnergy()
    {
        // The "/100" text is fixed and does not read PlayerDataManager.MaxEnergy.
        EnergyValLabel.text = string.Format("{0}/100",PlayerData.Energy);
        if (PlayerData.Energy < PlayerDataManager.MaxEnergy)
        {
            EnergyTimeLabel.text = TimeTools.GetMinSecStr(PlayerData.GetEnergyRemainTime());
        }
        else
        {
            // At or above the cap no regeneration is pending, so the countdown is blanked.
            EnergyTimeLabel.text = string.Empty;
        }
        // The bar is scaled to the background: a 200-wide background at 37 energy with a cap of
        // 100 gives floor(200 * 0.37) = 74.
        EnergyLinePic.width = Mathf.FloorToInt(EnergyBgPic.width * ((float)PlayerData.Energy / PlayerDataManager.MaxEnergy));
    }
    
    void Update()
    {
        // Time.deltaTime is scaled, so this refresh stalls while Time.timeScale is 0. Subtracting
        // 1 rather than zeroing keeps the overshoot, so refreshes stay about one second apart.
        timeCount += Time.deltaTime;
        if (timeCount > 1)
        {
            timeCount -= 1;
            UpdateEnergy();
        }
    }
}
