/*
 * Drives the storehouse screen, which shows the player's backpack beside one of several storehouse
 * boxes. Opening it pauses game time, and closing it restores time and clears
 * PlayerData.CurBoxContainer. Reset picks which box is current and then redraws. Clicks select an
 * item, double-clicks move it between backpack and box when there is room, and the buttons delete,
 * sort, switch boxes or unlock the next box for diamonds. StoreHouseTopBtnLine holds the per-box
 * tab labels and lock pictures.
 */
using UnityEngine;

public class StoreHouseRootLogic : UIBase<StoreHouseRootLogic>
{
    public ItemPackLogic BackPackRoot;
    public ItemPackLogic BoxRoot;
    public StoreHouseTopBtnLine[] TopBtnObj;

    private int mCurIndex;
    private ItemRootLogic mCurChooseItem;

    public ItemRootLogic CurChooseItem {
        get{ return mCurChooseItem;}
        set{ mCurChooseItem = value;}
    }

    /// <summary>
    /// Set again on each enable, so the backpack is sorted once per opening, on the first Reset.
    /// </summary>
    private bool  sortFlag = true;


    void Start () {
		BackPackRoot.Init (OnClickItem, OnDoubleClickItem);
        BoxRoot.Init(OnClickItem, OnDoubleClickItem);
	}

    void OnEnable()
    {
        // Pausing the time scale also stops anything driven by scaled Time.deltaTime while the
        // screen is open.
        Time.timeScale = 0;
        sortFlag = true;
    }

    void OnDisable()
    {
        Time.timeScale = 1;
        PlayerData.CurBoxContainer = null;
        if (CtlBtnLogic.IsActive) {
            CtlBtnLogic.Instance.Refresh ();
        }
    }

    public void Reset(int index)
    {
        mCurIndex = index;
        // The box container has to be set before Refresh, which reads CurBoxContainer.
        PlayerData.CurBoxContainer = PlayerData.StoreHouseContainer [mCurIndex];
        if (sortFlag)
        {
            sortFlag = false;
            ItemContainerTools.SortItemList(PlayerData.BackPackContainer.ItemList);
        }
        Refresh ();
    }

    public void Refresh()
    {
        SetTopBtn ();
        BackPackRoot.Reset (PlayerData.BackPackContainer.ItemList,PlayerData.BackPackContainer);
        BoxRoot.Reset (PlayerData.CurBoxContainer.ItemList,PlayerData.CurBoxContainer);
        // Reselects the previous choice after a redraw, but only if it still holds a non-empty
        // item.
        if (mCurChooseItem != null && mCurChooseItem.ItemGameData !=null && !mCurChooseItem.ItemGameData.IsEmpty ()) {
            mCurChooseItem.SelectItem();
        }
    }

    public void SetTopBtn()
    {
        // Only the tab line matching the current box is visible. In it, each other box shows its
        // label if unlocked and its lock picture otherwise. Example: current index 1 with 2 boxes
        // unlocked shows a label for 0 and pictures for 2 and 3. BtnPic must be at least as long
        // as BtnLabel.
        for (int i = 0; i < TopBtnObj.Length; i++) {
            if(i == mCurIndex)
            {
                TopBtnObj[i].gameObject.SetActive(true);
                for(int j=0;j<TopBtnObj[i].BtnLabel.Length;j++)
                {
                    if(j != mCurIndex)
                    {
                        if(j < PlayerData.StoreHouseContainerNum)
                        {
                            TopBtnObj[i].BtnLabel[j].gameObject.SetActive(true);
                            TopBtnObj[i].BtnPic[j].gameObject.SetActive(false);
                        }
                        else
                        {
                            TopBtnObj[i].BtnLabel[j].gameObject.SetActive(false);
                            TopBtnObj[i].BtnPic[j].gameObject.SetActive(true);
                        }
                    }
                }
            }
            else
            {
                TopBtnObj[i].gameObject.SetActive(false);
            }
        }
    }

    public void OnClickCloseBtn()
    {
        UIManager.Instance.CloseUI (UIInfo.StoreHouseRoot);
    }

    public void OnDoubleClickItem(ItemRootLogic item)
    {
        // A backpack item goes to the current box and any other item goes to the backpack, and
        // only when the destination has room; otherwise nothing changes.
        if (item.ItemGameData.ContainerType == ITEM_CONTAINER_TYPE.ITEM_BACKPACK) {
            if (PlayerData.CurBoxContainer.IsContainerHaveEnoughSize (item.ItemGameData)) {
                PlayerData.CurBoxContainer.ForceAddItem (item.ItemGameData,0);
                Refresh ();
            }
        }
        else if(PlayerData.BackPackContainer.IsContainerHaveEnoughSize(item.ItemGameData))
        {
            PlayerData.BackPackContainer.ForceAddItem(item.ItemGameData,0);
            Refresh();
        }
    }

    public void OnClickItem(ItemRootLogic item)
    {
        // Clicking an empty slot leaves the current selection alone.
        if (item.ItemGameData.IsEmpty ()) {
            return;
        }
        if (mCurChooseItem != null) {
            mCurChooseItem.UnSelectItem();
        }
        mCurChooseItem = item;
        mCurChooseItem.SelectItem();
    }

    /// <summary>
    /// The first box can only be opened, never unlocked from here.
    /// </summary>
    public void OnClickBox1Btn()
    {
        if (0 < PlayerData.StoreHouseContainerNum) {
            Reset (0);
        }
    }

    public void OnClickBox2Btn()
    {
        if (1 < PlayerData.StoreHouseContainerNum) {
            Reset (1);
        }
        else
        {
            UnlockStoreHouse();
        }
    }

    public void UnlockStoreHouse()
    {
        // The target is the next locked slot, taken when the dialog opens, not the button pressed:
        // with 2 boxes unlocked, the Box4 button unlocks index 2.
        int unlockIndex = PlayerData.StoreHouseContainerNum;
        MessageBoxLogic.OpenOKCancelBox (string.Format(DataManager.GetTextById(5008),GameDefine.UnlockStoreHouseDiamond),DataManager.GetTextById(5007),delegate() {
            // The box is added and shown only if the diamond charge succeeds.
            if ( PlayerData.ConsumeDiamond(GameDefine.UnlockStoreHouseDiamond) ) {
                PlayerData.AddStoreHouse(unlockIndex);
                Reset(unlockIndex);
            }
        },null);
    }

    public void OnClickBox3Btn()
    {
        if (2 < PlayerData.StoreHouseContainerNum) {
            Reset (2);
        }
        else
        {
            UnlockStoreHouse();
        }
    }

    public void OnClickBox4Btn()
    {
        if (3 < PlayerData.StoreHouseContainerNum) {
            Reset (3);
        }
        else
        {
            UnlockStoreHouse();
        }
    }

    public void OnClickDeleteBtn()
    {
        if (mCurChooseItem != null) {
            MessageBoxLogic.OpenOKCancelBox (DataManager.GetTextById(5006), DataManager.GetTextById(5005), delegate() {
                    // Removes the item from whichever container its ContainerType names, then
                    // resets to the current box so both panels redraw without the selection.
                    PlayerData.GetItemContainerByType (mCurChooseItem.ItemGameData.ContainerType).RemoveItem (mCurChooseItem.ItemGameData);
                    mCurChooseItem = null;
                    Reset (mCurIndex);
                }, null);
            }
    }
    public void OnClickSortBtn()
    {
        // Sorts and redraws only the current box; the backpack is left unchanged.
        ItemContainerTools.SortItemList (PlayerData.CurBoxContainer.ItemList);
        BoxRoot.Reset(PlayerData.CurBoxContainer.ItemList,PlayerData.CurBoxContainer);
    }

}

/// <summary>
/// Parallel per-box arrays for one tab line: SetTopBtn indexes BtnLabel and BtnPic with the same
/// box index.
/// </summary>
public class StoreHouseTopBtnLine : MonoBehaviour
{
    public UILabel[] BtnLabel;
    public UISprite[] BtnPic;
}
