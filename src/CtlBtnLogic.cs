/*
 * Drives the in-game button panel for the main player: fire buttons, collect, throw-item quick
 * slot, bag, workshop, shop and level change. Start wires the press and drag handlers, caches the
 * player, input and camera controllers, and draws the first state. Presses are forwarded to
 * MainPlayerInputCtl as held or released input, and drags on the fire buttons turn the camera.
 * Refresh and the separate Update methods redraw parts of the panel when game state changes. Until
 * the start tutorial is finished, most roots stay hidden, and ShowAllBtn reveals them again.
 */
using UnityEngine;
using System.Collections.Generic;

public class CtlBtnLogic : UIBase<CtlBtnLogic> {

    MainPlayerInputCtl mInputCtl;

    public UIEventListener LeftFireBtnListerer;
    public GameObject LeftFireRoot;
    public UISprite LeftFireBtnPic;
    public UISprite LeftFireEndurancePic;

    public UIEventListener FireBtnListener;
    public UISprite FireBtnPic;
    public GameObject FireEnduranceRoot;
    public UISprite FireEndurancePic;
    public GameObject CollectBtnRoot;
    public UIEventListener CollectBtnListener;
    public UISprite CollectItemPic;
    public GameObject CollectItemEnduranceRoot;
    public UISprite CollectItemEndurancePic;

    public GameObject ItemBtnRoot;
    public UISprite ItemPic;
    public UILabel ItemNumLabel;

    public UISprite BagPercentPic;
    public GameObject ProduceTipRoot;
    public UILabel ProduceTipLabel;
    public GameObject ShopRoot;
    public GameObject ShopEffect;
    public TweenScale ShopEffectTw;
    public GameObject BagRoot;
    public UIWidget WorkShopRoot;

    public GameObject FireBtnRoot;




    CameraCtl mCamCtl;
    MainPlayerCtl mMainPlayer;
    /// <summary>
    /// Fetches the input singleton on first use, so handlers that run before Start still get an
    /// instance.
    /// </summary>
    public MainPlayerInputCtl InputCtl {
        get {
            if (mInputCtl == null) {
                mInputCtl = SingletonUnity<MainPlayerInputCtl>.Instance;
            }
            return mInputCtl;
        }
    }

    // Use this for initialization
    void Start() {
        // The main player must exist here, because Refresh and the fire button code read its
        // weapon state without a null check.
        mMainPlayer = Singleton<ObjManager>.Instance.MainPlayer;
        mInputCtl = SingletonUnity<MainPlayerInputCtl>.Instance;
        FireBtnListener.onPress = OnPressFireBtn;
        // Both fire buttons share the same press and drag handlers, so the left one behaves
        // exactly like the right one.
        LeftFireBtnListerer.onPress = OnPressFireBtn;
        CollectBtnListener.onPress = OnPressCollectBtn;
        FireBtnListener.onDrag = OnDragFireBtn;
        LeftFireBtnListerer.onDrag = OnDragFireBtn;


        mCamCtl = SingletonUnity<CameraCtl>.Instance;
        // The quick slot always shows whatever is in the THROW_ITEM equip slot.
        UpdateEquipItem(PlayerData.EquipPackContainer.GetItemByIndex((int)EQUIP_PART_TYPE.THROW_ITEM));
        if (mMainPlayer.IsGunState()) {
            UpdateBulletNumLabel(mMainPlayer.CurGunWeaponObj.CurBullet, mMainPlayer.CurGunWeaponObj.MaxBullet);
        }
        else {
            UpdateBulletNumLabel(0, 0);
        }
        Refresh();
        UpdateProduceTip();

        //新手引导阶段隐藏
        if(!GameManager.IsTutorialFinish(TUTORIAL_TYPE.START_TUTORIAL))
        {
            FireBtnRoot.gameObject.SetActive(false);
            ItemBtnRoot.gameObject.SetActive(false);
            BagRoot.gameObject.SetActive(false);
            CollectBtnRoot.SetActive(false);
            WorkShopRoot.gameObject.SetActive(false);
            ShopRoot.SetActive(false);
            FireBtnRoot.SetActive(false);


            // The low-HP pulse on the shop button is also stopped and rewound, so it stays hidden
            // while the tutorial runs.
            ShopEffect.SetActive(false);
            ShopEffectTw.ResetToBeginning();
            ShopEffectTw.enabled = false;
        }
    }

    /// <summary>
    /// Redraws the fire, bag and shop buttons only; the collect button, quick slot and produce
    /// badge have their own update calls.
    /// </summary>
    public void Refresh() {
        UpdateChangeBtn();
        UpdateFireBtn();
        UpdateBagBtn();
        UpdateShopBtn();

    }




#region 跳跃按钮
    public void OnClickJumpBtn() {
        InputCtl.Jump = true;
    }

#endregion
    #region 换枪按钮
    public void UpdateChangeBtn() {

    }

    public void OnClickChangeBtn() {

    }
    #endregion
    #region 开枪按钮
    public void UpdateFireBtn() {

        // With no weapon the default fight sprite is used; otherwise the weapon's backpack icon is
        // shown.
        if (mMainPlayer.CurWeaponObj == null)
        {
            FireBtnPic.spriteName = "button_fight";
        }
        else
        {
            FireBtnPic.spriteName = mMainPlayer.CurWeaponObj.WeaponData.ItemData.ItemData.BackPackIcon;
        }

        FireBtnPic.MakePixelPerfect();
        // The left fire button exists only in gun state. When it is hidden, any held fire input is
        // released, so a press made on it cannot stay stuck on.
        if (mMainPlayer.IsGunState()) {
            LeftFireRoot.SetActive(true);
            LeftFireBtnPic.spriteName = FireBtnPic.spriteName;
            LeftFireBtnPic.MakePixelPerfect();
        }
        else {
            LeftFireRoot.SetActive(false);
            InputCtl.OnPressFire(false);
        }

        if (mMainPlayer.CurWeaponObj != null) {
                NGUITools.SetActive(FireEnduranceRoot, true);
                // Both endurance bars take the weapon's endurance percent, and each is tinted by
                // the same threshold.
                FireEndurancePic.fillAmount = mMainPlayer.CurWeaponObj.WeaponData.ItemData.GetEndurancePercent();
                LeftFireEndurancePic.fillAmount = FireEndurancePic.fillAmount;
                UpdateEnduranceColor(FireEndurancePic, FireEndurancePic.fillAmount);
                UpdateEnduranceColor(LeftFireEndurancePic, LeftFireEndurancePic.fillAmount);

        }
        else {
            NGUITools.SetActive(FireEnduranceRoot, false);
        }



    }


    /// <summary>
    /// Below 30% the bar turns red-orange, otherwise teal. For example, 0.29 is red-orange and 0.3
    /// is teal, because the comparison is strict.
    /// </summary>
    void UpdateEnduranceColor(UISprite pic, float percent) {
        if (percent < 0.3f)
        {
            pic.color = new Color(234f/255f, 54f/255f, 20f/255f, 1);
        }
        else
        {
            pic.color = new Color(10f/255f, 201f/255f, 181f/255f, 1);
        }
    }

    /// <summary>
    /// Maps a weapon state to its button sprite name and returns an empty string for any state not
    /// listed.
    /// </summary>
    string GetButtonPicName(PLAYER_WEAPONTYPE_STATE type) {
        if (type == PLAYER_WEAPONTYPE_STATE.NULL) {
            return string.Format("button_fight");
        }
        else if (type == PLAYER_WEAPONTYPE_STATE.PISTOL) {
            return string.Format("button_zuolun");
        }
        else if (type == PLAYER_WEAPONTYPE_STATE.RIFLE) {
            return string.Format("button_ak");
        }
        else if (type == PLAYER_WEAPONTYPE_STATE.SHOTGUN) {
            return string.Format("button_s1987");
        }
        else if (type == PLAYER_WEAPONTYPE_STATE.BOMB) {
            return string.Format("Item_Bomb1");
        }
        return string.Empty;
    }

    public void OnDragFireBtn(GameObject btn, Vector2 delta) {
        mCamCtl.UpdateDeltaPos(delta);
    }

    /// <summary>
    /// On release the camera gets a zero delta as well, matching the drag handler above.
    /// </summary>
    public void OnPressFireBtn(GameObject btn, bool isPress) {
        InputCtl.OnPressFire(isPress);
        if (!isPress) {
            mCamCtl.UpdateDeltaPos(Vector2.zero);
        }
    }



    #endregion

    #region 采集按钮

    public void OnPressCollectBtn(GameObject btn, bool isPress) {
        InputCtl.OnPressCollectBtn(isPress);
        // Tutorial steps are checked only on press-down, and only while a tutorial click callback
        // is set. All three collect-related steps are tried on each press.
        if(mOnClickTutorialBtn != null && isPress)
        {
            CheckTutorialEvent(TUTORIAL_STEP.CLICK_COLLECT_BTN);
            CheckTutorialEvent(TUTORIAL_STEP.CLICK_COLLECT_TREE_BTN);
            CheckTutorialEvent(TUTORIAL_STEP.CLICK_BUILD_STORE_BTN);
        }
    }

    public void EnableCollectBtn(RESOURCE_TYPE type) {
        // During the tutorial this method does not show the root; only the sprite and endurance
        // state below are set.
        if(GameManager.IsTutorialFinish(TUTORIAL_TYPE.START_TUTORIAL))
        {
            if (!CollectBtnRoot.activeInHierarchy) {
                NGUITools.SetActive(CollectBtnRoot, true);
            }
        }


        // Grass and berries use the hand sprite with no endurance bar, while wood and stone show a
        // tool sprite and its endurance. Any other type leaves the sprite and bar as they were.
        if (type == RESOURCE_TYPE.GRASS || type == RESOURCE_TYPE.BERRY) {
            CollectItemPic.spriteName = string.Format( "button_caiji");
            NGUITools.SetActive(CollectItemEnduranceRoot, false);
        }
        else if (type == RESOURCE_TYPE.WOOD) {
            CollectItemPic.spriteName = string.Format( "button_fuzi");
            NGUITools.SetActive(CollectItemEnduranceRoot, true);
        }
        else if (type == RESOURCE_TYPE.STONE) {
            CollectItemPic.spriteName = string.Format( "button_gao");
            NGUITools.SetActive(CollectItemEnduranceRoot, true);

        }

        CollectItemPic.MakePixelPerfect();

    }

    /// <summary>
    /// Called with the tool's endurance fraction; it sets the fill and picks the same low or normal
    /// tint as the fire button.
    /// </summary>
    public void UpdateCollectEndurance(float percent) {
        CollectItemEndurancePic.fillAmount = percent;
        UpdateEnduranceColor(CollectItemEndurancePic, percent);
    }

    public void DisableCollectBtn() {
        // The held collect input is released together with hiding the button, so collecting cannot
        // continue without a button to release it.
        if (CollectBtnRoot.activeInHierarchy) {
            NGUITools.SetActive(CollectBtnRoot, false);
            InputCtl.OnPressCollectBtn(false);
        }
    }
    #endregion
    #region 背包
    public void UpdateBagBtn() {
        // The fill shows how full the backpack is, as reported by its container.
        BagPercentPic.fillAmount = PlayerData.BackPackContainer.GetContainerUsePercent();
    }

    /// <summary>
    /// 打开背包Root
    /// </summary>
    public void OnClickBagBtn() {
        // After the backpack UI is shown, its view is reset and the backpack tutorial step is
        // checked.
        SingletonUnity<UIManager>.Instance.ShowUI(UIInfo.BackPackRoot, delegate(bool isSuccess, object param) {
            SingletonUnity<BackPackRootLogic>.Instance.Reset();

            CheckTutorialEvent(TUTORIAL_STEP.CLICK_BACKPACK_BTN);

        }, null);
    }
    #endregion
    #region 换地图

    public void OnClickChangeMapBtn( GameObject obj) {
        // Leaving for the map chooser happens only when a scene manager is active.
        if (SingletonDontDestoryUnity<GameManager>.Instance.CurSceneManager != null) {

            SingletonDontDestoryUnity<GameManager>.Instance.LoadScene(GameDefine.ChooseMapScene, WEATHER_TYPE.SUN, false);
        }


    }
    #endregion

    #region 使用装备快捷栏物品
    public void OnClickItemBtn() {
        ItemDataGameData curItem = PlayerData.EquipPackContainer.GetItemByIndex((int)EQUIP_PART_TYPE.THROW_ITEM);

        // Only non-empty weapon items react. Bombs toggle between throwing and the previous
        // weapon, traps and potions are used at once, and any other weapon type does nothing.
        if (curItem != null && !curItem.IsEmpty() && curItem.ItemData.ItemTypeE == ITEM_TYPE.WEAPON) {
            if (curItem.EquipData.WeaponTypeE == WEAPON_TYPE.BOMB) {
                //如果当前状态就是扔爆炸物，则从post里面取出来恢复原状态
                if (mMainPlayer.CurWeaponTypeState == PLAYER_WEAPONTYPE_STATE.BOMB) {
                    mMainPlayer.SetPreWeaponType();
                }
                //否则将爆炸物品装备上
                else {
                    // The bomb is wrapped in a new equip record built from the slot item and its
                    // UUId before it is equipped, and the weapon state is switched after
                    // equipping.
                    EquipBaseGameData equipData = new EquipBaseGameData();
                    equipData.Reset(curItem, curItem.UUId);

                    mMainPlayer.EquipWeapon(equipData);
                    mMainPlayer.SetWeaponTypeState(PLAYER_WEAPONTYPE_STATE.BOMB);
                }
            }
            else if (curItem.EquipData.WeaponTypeE == WEAPON_TYPE.TRAP) {

                mMainPlayer.UseItem(curItem);

            }
            else if (curItem.EquipData.WeaponTypeE == WEAPON_TYPE.POTION) {
                mMainPlayer.UseItem(curItem);
            }
        }
    }
    #endregion

    #region 换子弹按钮
    public void OnClickReloadBtn() {
        mMainPlayer.Reload();
    }
    #endregion

    #region Num Label

    public void UpdateBulletNumLabel(int curBullet, int maxBullet) {


    }

    public void UpdateEquipItem(ItemDataGameData curItem) {
        // The quick slot is shown only for a non-empty item with a stack above zero once the
        // tutorial is done. The label shows the stack count, so a stack of 3 reads "3".
        if (curItem != null && !curItem.IsEmpty() && curItem.StackNum > 0  && GameManager.IsTutorialFinish(TUTORIAL_TYPE.START_TUTORIAL)) {
            NGUITools.SetActive(ItemBtnRoot, true);
            ItemPic.spriteName = curItem.ItemData.BackPackIcon;
            ItemNumLabel.text = string.Format("{0}", curItem.StackNum);

        }
        else {
            NGUITools.SetActive(ItemBtnRoot, false);
        }
    }
    #endregion
    #region Produce



    public void OnClickProduceBtn() {
        // The player is stopped before the workshop opens. The workshop is then reset with the
        // bag-production building data and the player's facing position.
        mMainPlayer.StopMove();
        SingletonUnity<UIManager>.Instance.ShowUI(UIInfo.PackWorkShopRoot, delegate(bool isSuccess, object param) {
            SingletonUnity<PackWorkShopRootLogic>.Instance.Reset(DataManager.GetBuildingDataById(GameDefine.BagPorduceBuildingId), mMainPlayer.PlayerFacePos);

            CheckTutorialEvent(TUTORIAL_STEP.CLICK_WORK_SHOP_BTN);
            CheckTutorialEvent(TUTORIAL_STEP.CLICK_WORK_SHOP_BTN_PICKAXE);

        }, null);
    }

    public void UpdateProduceTip() {
        List<int> useIdList = new List<int>();
        List<int> enableIdList = new List<int>();

        // Fills enableIdList with the bag recipes that can be made now. The badge shows their
        // count, so 2 makeable items read "2", and no makeable items hide it.
        WorkShopRootLogic.GetEnableItemIdList(PlayerData.BagProduceItemIdList, enableIdList, useIdList);
        if (enableIdList.Count > 0) {
            NGUITools.SetActive(ProduceTipRoot, true);
            ProduceTipLabel.text = enableIdList.Count.ToString();
        }
        else {
            NGUITools.SetActive(ProduceTipRoot, false);
        }
    }
    #endregion

    #region shop


    public void OnClickShopRootBtn() {
        // Reports event id 913 through Platform before opening the shop on its booster tab.
        Platform.flurryLogEventMap(913);
        SingletonUnity<UIManager>.Instance.ShowUI(UIInfo.ShopRoot, delegate(bool isSuccess, object param) {
            SingletonUnity<ShopRootLogic>.Instance.Reset(SHOP_TYPE.BOOSTER);
        }, null);
    }

    public void UpdateShopBtn() {
        // Pulses the shop button while HP is below the tip threshold. The active checks mean the
        // tween starts or stops only on a change, not on every call.
        if (PlayerData.AttributeGameData.CurHp < GameDefine.HpTipVal) {
            if (!ShopEffect.activeInHierarchy) {
                NGUITools.SetActive(ShopEffect, true);
                ShopEffectTw.ResetToBeginning();
                ShopEffectTw.enabled = true;
                ShopEffectTw.PlayForward();
            }
        }
        else {
            if (ShopEffect.activeInHierarchy) {
                NGUITools.SetActive(ShopEffect, false);
                ShopEffectTw.ResetToBeginning();
                ShopEffectTw.enabled = false;
            }
        }
    }

    #endregion



    /// <summary>
    /// Reveals the roots hidden during the tutorial. The item button stays hidden until
    /// UpdateEquipItem decides to show it, and the shop pulse stays off until UpdateShopBtn runs.
    /// </summary>
    public void ShowAllBtn()
    {
        FireBtnRoot.gameObject.SetActive(true);
        ItemBtnRoot.gameObject.SetActive(false);
        BagRoot.gameObject.SetActive(true);
        CollectBtnRoot.SetActive(true);
        WorkShopRoot.gameObject.SetActive(true);
        ShopRoot.SetActive(true);
        FireBtnRoot.SetActive(true);


        ShopEffect.SetActive(false);
        ShopEffectTw.ResetToBeginning();
        ShopEffectTw.enabled = false;
    }
}
