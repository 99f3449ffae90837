/*
 * Drives the box screen, which pauses game time and shows the player's backpack beside the box
 * held in PlayerData.CurBoxContainer. Reset must run first: it stores the box and an optional NPC
 * id and draws both panes. Closing the screen clears the box again. Items move into the backpack
 * by double click or by the take-all button, and each move is followed by Refresh. Closing an
 * NPC's box once it is empty recycles that NPC and its scene item.
 */
using UnityEngine;

public class BoxRootLogic : UIBase<BoxRootLogic>
{
    public ItemPackLogic BackPackRoot;
    public ItemPackLogic BoxRoot;
    public UIWidget TakeAllBtnRoot;
    public UIWidget CloseBtnRoot;
    public UIWidget CloseBtnPic;

    private ItemRootLogic mCurChooseItem;

    public ItemRootLogic CurChooseItem{
        get{return mCurChooseItem;}
        set{mCurChooseItem = value;}
    }

    void OnEnable()
    {
        Time.timeScale = 0;
        sortFlag = true;
    }

    void OnDisable()
    {
        PlayerData.CurBoxContainer = null;
        Time.timeScale = 1;
        if (CtlBtnLogic.IsActive)
        {
            CtlBtnLogic.Instance.Refresh ();
        }
    }

    void Start()
    {
        BackPackRoot.Init (OnClickItem, OnDoubleClickItem);
        BoxRoot.Init (OnClickItem, OnDoubleClickItem);
    }

    /// <summary>
    /// A value of -1 means the box belongs to no NPC, so closing never recycles anything.
    /// </summary>
    int mNpcId = -1;
    public void Reset(ItemContainer curBoxContainer,int npcId = -1)
    {
        mNpcId = npcId;
        PlayerData.CurBoxContainer = curBoxContainer;

        Refresh ();
    }

    bool sortFlag = false;
    public void Refresh()
    {
        if (sortFlag)
        {
            sortFlag = false;

            OnClickSortBtn ();
        }
        
        BackPackRoot.Reset (PlayerData.BackPackContainer.ItemList, PlayerData.BackPackContainer);
        // Needs CurBoxContainer to be set, which Reset does and OnDisable undoes.
        BoxRoot.Reset (PlayerData.CurBoxContainer.ItemList, PlayerData.CurBoxContainer);

        if (mCurChooseItem != null)
        {
            if (mCurChooseItem.ItemGameData != null && mCurChooseItem.ItemGameData.IsEmpty () == false)
            {
                mCurChooseItem.SelectItem ();
            }
        }
    }

    public void OnClickCloseBtn()
    {
        if (mNpcId != -1)
        {
            // For example, after Reset(box, 7) and a take-all that empties the box, closing
            // recycles NPC 7 and scene item 7.
            if (PlayerData.CurBoxContainer.GetItemCount () <= 0)
            {
                GameManager.Instance.CurSceneManager.RecycleNpcById (mNpcId);
                GameManager.Instance.CurSceneManager.RecycleSceneItemById (mNpcId);
            }
        }

        CheckTutorialEvent (TUTORIAL_STEP.CLOSE_BOX_UI);

        UIManager.Instance.CloseUI (UIInfo.BoxRoot);
    }

    public void OnDoubleClickItem(ItemRootLogic item)
    {
        // Only items from the box pane move; double clicks on backpack items do nothing here.
        if(item.ItemGameData.ContainerType == ITEM_CONTAINER_TYPE.BOX)
        {
            if(PlayerData.BackPackContainer.IsContainerHaveEnoughSize(item.ItemGameData))
            {
                if(item.ItemGameData.IsInBag == false)
                {
                    // The pickup tip appears only for items not yet marked IsInBag.
                    GetItemTipLogic.GetItem(item.ItemGameData.ItemId,item.ItemGameData.StackNum);
                }

                PlayerData.BackPackContainer.ForceAddItem(item.ItemGameData, -1);

                Refresh();
            }
        }
    }

    public void OnClickItem(ItemRootLogic item)
    {
        // Only data that reports empty is ignored; a cell with null data can still be selected.
        if (item.ItemGameData != null)
        {
            if (item.ItemGameData.IsEmpty ())
                return;
        }
        
        if (mCurChooseItem != null)
        {
            mCurChooseItem.UnSelectItem ();
        }
        
        mCurChooseItem = item;
        
        mCurChooseItem.SelectItem ();
    }

    public void OnClickTakeAllBtn()
    {
        bool result = false;

        bool haveBoxEmpty = true;
        for (int i = 0; i < PlayerData.CurBoxContainer.ContainerSize; i++)
        {
            var item = PlayerData.CurBoxContainer.ItemList [i];
            if (item != null && item.IsEmpty () == false)
            {

                // These values are read before ForceAddItem, so the tip shows the item's values
                // from before the move.
                bool isInBag = item.IsInBag;
                int itemId = item.ItemId;
                int stackNum = item.StackNum;

                if(PlayerData.BackPackContainer.ForceAddItem(item, -1))
                {
                    result = true;

                    if(isInBag == false)
                    {
                        GetItemTipLogic.GetItem(itemId,stackNum);
                    }
                }

                haveBoxEmpty = false;
            }
        }

        // For example, a box with two items and a full backpack leaves result false and
        // haveBoxEmpty false, so the tip shows. An empty box shows nothing.
        if (result == false && haveBoxEmpty == false)
        {
            SystemTipRootLogic.ShowTips (DataManager.GetTextById (2001));
        }

        Refresh ();

        CheckTutorialEvent (TUTORIAL_STEP.CLICK_TAKE_ALL_BTN);
    }

    public void OnClickDeleteBtn()
    {
        if (mCurChooseItem != null)
        {
            // Runs only when the message box invokes it, and removes the chosen item from
            // whichever container it came from.
            DelegateDefine.NoParamDelegate deleteDelegate = delegate() {
                PlayerData.GetItemContainerByType (mCurChooseItem.ItemGameData.ContainerType).RemoveItem (mCurChooseItem.ItemGameData);
                mCurChooseItem = null;
                Refresh ();
            };
            
            IconMessageBoxLogic.ShowBox ("DELETE", "YOU SURE YOU WANNA DELETE?", mCurChooseItem.ItemGameData.ItemData.BackPackIcon, true, deleteDelegate,null,mCurChooseItem.ItemGameData.StackNum,true,true); 
        }
    }

    public void OnClickSortBtn()
    {
        ItemContainerTools.SortItemList (PlayerData.BackPackContainer.ItemList);
        BackPackRoot.Reset (PlayerData.BackPackContainer.ItemList, PlayerData.BackPackContainer);
    }
}
