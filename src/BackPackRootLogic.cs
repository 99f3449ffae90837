/*
 * Drives the backpack screen, which pauses game time while open and shows the player's backpack
 * and equipped items in two item panes. Both panes send clicks back here. A click selects one
 * item, and UpdateActBtn turns that selection into the action button's label and enabled state.
 * Acting on or deleting an item goes through the main player or the player data containers, then
 * calls Reset, which redraws both panes and restores the selection. The static Update methods pass
 * stat changes to the player panel only while this screen is active.
 */
using UnityEngine;

public class BackPackRootLogic : UIBase<BackPackRootLogic>
{
    public ItemPackLogic BackPackRoot;
    public ModelUIRootLogic PlayerModelUIRoot;
    public UILabel ActBtnLabel;
    public UIButton ActBtn;
    public UIWidget ActBtnRootWidget;
    public UIWidget CloseRootWidget;
    public UIWidget CloseBtnWidget;

    /// <summary>
    /// The single selected cell. It is cleared on close and after a delete, and Reset reselects it
    /// while its data stays non-empty.
    /// </summary>
    private ItemRootLogic mCurChooseItem;

    public ItemRootLogic CurChooseItem{
        get{return mCurChooseItem;}
        set{mCurChooseItem = value;}
    }

    void Awake()
    {
        base.Awake ();
    }

    void Start()
    {
        // Both panes forward single and double clicks to the same handlers, so one selection is
        // shared across them.
        BackPackRoot.Init (OnClickItem, OnDoubleClickItem);
        PlayerModelUIRoot.Init (OnClickItem, OnDoubleClickItem);
    }

    void OnEnable()
    {
        // Game time stands still while the screen is open, and OnDisable restores it to 1. The
        // sort flag makes the next RefreshBackPack sort the backpack once.
        Time.timeScale = 0;
        sortFlag = true;
    }

    void OnDisable()
    {
        Time.timeScale = 1;
        // Lets the control buttons catch up with changes made while the screen was open.
        if (CtlBtnLogic.IsActive)
        {
            CtlBtnLogic.Instance.Refresh ();
        }
    }

    public static void UpdateHp(int newVal, int curVal)
    {
        // Does nothing while the screen is closed.
        if (BackPackRootLogic.IsActive)
        {
            BackPackRootLogic.Instance.PlayerModelUIRoot.UpdateHPUI (newVal, curVal);
        }
    }

    public static void UpdateHungry(int newVal, int curVal)
    {
        if (BackPackRootLogic.IsActive)
        {
            BackPackRootLogic.Instance.PlayerModelUIRoot.UpdateHungryUI (newVal, curVal);
        }
    }

    public static void UpdateThirsty(int newVal, int curVal)
    {
        if (BackPackRootLogic.IsActive)
        {
            BackPackRootLogic.Instance.PlayerModelUIRoot.UpdateThirstyUI (newVal, curVal);
        }
    }

    public void Reset()
    {
        RefreshBackPack ();
        RefreshEquipPack ();

        // Re-running OnClickItem unselects and reselects the same cell, so its highlight returns
        // after the panes are redrawn. A cell whose data is now empty is skipped, and UpdateActBtn
        // then disables the button.
        if (mCurChooseItem != null)
        {
            if (mCurChooseItem.ItemGameData != null && mCurChooseItem.ItemGameData.IsEmpty () == false)
            {
                mCurChooseItem.OnClickItem ();
            }
        }

        UpdateActBtn ();
    }

    /// <summary>
    /// Set on each enable, so sorting happens once per opening rather than on every refresh.
    /// </summary>
    bool sortFlag = false;
    public void RefreshBackPack()
    {
        if (sortFlag)
        {
            sortFlag = false;

            OnClickSortBtn ();
        }
        
        // The pane shows the list from GetItemContainerByType but keeps BackPackContainer for its
        // own filter and sort buttons.
        BackPackRoot.Reset (PlayerData.GetItemContainerByType (ITEM_CONTAINER_TYPE.BACK_PACK).ItemList, PlayerData.BackPackContainer);
    }

    public void RefreshEquipPack()
    {
        PlayerModelUIRoot.Reset (PlayerData.GetItemContainerByType (ITEM_CONTAINER_TYPE.EQUIP_PACK).ItemList,true,true);
    }

    public void OnClickCloseBtn()
    {
        mCurChooseItem = null;

        CheckTutorialEvent (TUTORIAL_STEP.CLICK_CLOSE_BACKPACK_BTN);

        UIManager.Instance.CloseUI (UIInfo.BackPackRoot);
    }

    public void OnClickItem(ItemRootLogic item)
    {
        // Empty cells are ignored, leaving the current selection in place.
        if (item.ItemGameData == null || item.ItemGameData.IsEmpty ())
            return;
        
        if (mCurChooseItem != null)
        {
            mCurChooseItem.UnSelectItem ();
        }
        
        mCurChooseItem = item;
        
        mCurChooseItem.SelectItem ();
        
        UpdateActBtn ();

        CheckTutorialEvent (TUTORIAL_STEP.CLICK_ITEM);
    }
    

    public void OnDoubleClickItem(ItemRootLogic item)
    {
        if (item.ItemGameData == null || item.ItemGameData.IsEmpty ())
            return;
        
        if (mCurChooseItem != null)
        {
            mCurChooseItem.UnSelectItem ();
        }

        mCurChooseItem = item;
                
        mCurChooseItem.SelectItem ();
        
        UpdateActBtn ();

        // The action runs only when UpdateActBtn enabled the button, so double clicking an item
        // that is not of type EQUIP only selects it.
        if (ActBtn.isEnabled)
        {
            OnClickActionBtn ();
        }
    }

    void UpdateActBtn()
    {
        // If nothing is chosen or the data is empty, the button shows a disabled USE. An equipped
        // item gives UNFIX. A backpack item of type EQUIP gives USE for potions and traps and
        // EQUIP otherwise. Any other backpack item gives a disabled USE.
        if (mCurChooseItem == null || mCurChooseItem.ItemGameData == null || mCurChooseItem.ItemGameData.IsEmpty ())
        {
            ActBtnLabel.text = "USE";

            ActBtn.isEnabled = false;
        }
        else
        {
            if (mCurChooseItem.ItemGameData.ContainerType == ITEM_CONTAINER_TYPE.EQUIP_PACK)
            {
                ActBtn.isEnabled = true;
                ActBtnLabel.text = "UNFIX";
            } else 
            {
                if (mCurChooseItem.ItemGameData.ItemData.ItemTypeE == ITEM_TYPE.EQUIP)
                {
                    ActBtn.isEnabled = true;
                    if (mCurChooseItem.ItemGameData.EquipData.WeaponTypeE == WEAPON_TYPE.POTION || mCurChooseItem.ItemGameData.EquipData.WeaponTypeE == WEAPON_TYPE.TRAP)
                    {
                        ActBtnLabel.text = "USE";
                    }else
                    {
                        ActBtnLabel.text = "EQUIP";
                    }

                }else
                {
                    ActBtnLabel.text = "USE";

                    ActBtn.isEnabled = false;
                }
            }
        }
    }

    public void OnClickGoldBtn()
    {

    }

    public void OnClickDiamondBtn()
    {

    }

    public void OnClickActionBtn()
    {
        if (mCurChooseItem != null)
        {
            // The branches follow the labels set by UpdateActBtn: UNFIX unequips, USE uses a
            // potion or trap, and EQUIP equips. Reset then redraws the panes and refreshes the
            // button.
            if (mCurChooseItem.ItemGameData.ContainerType == ITEM_CONTAINER_TYPE.EQUIP_PACK)
            {
                ObjManager.Instance.MainPlayer.UnEquipItem (mCurChooseItem.ItemGameData);
            } else
            {
                if(mCurChooseItem.ItemGameData.EquipData.WeaponTypeE == WEAPON_TYPE.POTION || mCurChooseItem.ItemGameData.EquipData.WeaponTypeE == WEAPON_TYPE.TRAP)
                {
                    ObjManager.Instance.MainPlayer.UseItem (mCurChooseItem.ItemGameData);
                }else
                {
                    ObjManager.Instance.MainPlayer.EquipItem (mCurChooseItem.ItemGameData);
                    CheckTutorialEvent (TUTORIAL_STEP.CLICK_EQUIP_BTN);
                }
            }

            Reset ();
        }
    }

    public void OnClickDeleteBtn()
    {
        // Deleting stays blocked until the start tutorial is finished.
        if (GameManager.IsTutorialFinish (TUTORIAL_TYPE.START_TUTORIAL) == false)
            return;

        if (mCurChooseItem != null)
        {
            // Runs only when the message box invokes it, and reads mCurChooseItem at that moment.
            // Equipped items go through UnEquipItem with its extra arguments, while others are
            // removed from their own container.
            DelegateDefine.NoParamDelegate deleteDelegate = delegate() {

                if (mCurChooseItem.ItemGameData.ContainerType == ITEM_CONTAINER_TYPE.EQUIP_PACK)
                {
                    ObjManager.Instance.MainPlayer.UnEquipItem (mCurChooseItem.ItemGameData,null,true);
                } else
                {
                    PlayerData.GetItemContainerByType (mCurChooseItem.ItemGameData.ContainerType).RemoveItem (mCurChooseItem.ItemGameData);
                }

                mCurChooseItem = null;
            
                Reset ();
            };

            IconMessageBoxLogic.ShowBox ("DELETE", "YOU SURE YOU WANNA DELETE?",mCurChooseItem.ItemGameData.ItemData.BackPackIcon, true, deleteDelegate,null,mCurChooseItem.ItemGameData.StackNum,true,true);
        }
    }

    public void OnClickSortBtn()
    {

        // Sorts the backpack list in place, then redraws the pane from it.
        ItemContainerTools.SortItemList (PlayerData.BackPackContainer.ItemList);
        BackPackRoot.Reset (PlayerData.BackPackContainer.ItemList, PlayerData.BackPackContainer);
    }
}
