/*
 * One recipe slot in a workshop list: Reset binds it to an item ID and an optional running
 * production and toggles its lock, new-tip and producing icons. SelectItem and UnSelectItem toggle
 * the highlight. A click is forwarded to whichever workshop screen exists and is active, and that
 * screen reads CurItemData and CurProduceData back to fill its info page.
 */
using UnityEngine;

public class WorkShopItemObj : MonoBehaviour {

    public UISprite ItemPic;

    public GameObject LockPic;

    public UISprite ItemTipPic;

    public UISprite SelectPic;

    public UISprite ProducingPic;

    private ProduceDataGameData mCurProduceData;
    /// <summary>
    /// Null when the slot's item is not being produced.
    /// </summary>
    public ProduceDataGameData CurProduceData
    {
        get { return mCurProduceData; }
    }

    private ItemData mCurItemData;
    public ItemData CurItemData
    {
        get { return mCurItemData; }
    }

    public void Reset(int recipeId, ProduceDataGameData produceData, bool isLock, bool isNew)
    {
        if (produceData != null)
        {
            mCurProduceData = produceData;
            NGUITools.SetActive(ProducingPic.gameObject, true);
        }
        else
        {
            mCurProduceData = null;
            NGUITools.SetActive(ProducingPic.gameObject, false);
        }

        // Item data is looked up from the recipe ID on every Reset, so a reused slot always shows
        // its current item.
        mCurItemData = DataManager.GetItemDataById(recipeId);
        ItemPic.spriteName = mCurItemData.BackPackIcon;

        if (!isLock)
        {
            NGUITools.SetActive(LockPic.gameObject, false);
        }
        else
        {
            NGUITools.SetActive(LockPic.gameObject, true);
        }

        if (isNew)
        {
            NGUITools.SetActive(ItemTipPic.gameObject, true);
        }
        else
        {
            NGUITools.SetActive(ItemTipPic.gameObject, false);
        }
    }

    public void UnSelectItem()
    {
        NGUITools.SetActive(SelectPic.gameObject, false);
    }

    public void SelectItem()
    {
        NGUITools.SetActive(SelectPic.gameObject, true);
    }

    public void OnClickItem()
    {
        // WorkShopRootLogic is checked first; if neither screen is active, the click does nothing.
        if (SingletonUnity<WorkShopRootLogic>.Exists && SingletonUnity<WorkShopRootLogic>.Instance.gameObject.activeInHierarchy)
        {
            SingletonUnity<WorkShopRootLogic>.Instance.OnClickItemObj(this);
        }
        else if (SingletonUnity<PackWorkShopRootLogic>.Exists && SingletonUnity<PackWorkShopRootLogic>.Instance.gameObject.activeInHierarchy)
        {
            SingletonUnity<PackWorkShopRootLogic>.Instance.OnClickItemObj(this);
        }
    }
}
