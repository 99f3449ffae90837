/*
 * Shows one recipe: the target item's icon, each resource's need against the backpack's stack, the
 * total time and the chosen quantity. Need and time are the per-unit values multiplied by the
 * quantity. The add and reduce buttons rebuild the line with the new quantity and then report a
 * click, so the panel also selects this line.
 */
using UnityEngine;
using System.Collections.Generic;

public class Recipeline : MonoBehaviour 
{
    public delegate void ClickLineDelegate(Recipeline line);

	public UISprite TargetItemIcon;

    public List<UISprite> ResourceIconList;
    public List<UILabel> ResourceNumLabelList;
    public UISprite BottomPic;

    public UILabel CostTimeLabel;
    public UILabel ProduceNumLabel;

    /// <summary>
    /// False when any shown resource needs more than the backpack holds at the current quantity.
    /// </summary>
    private bool mIsCanProduce;
    public bool IsCanProduce{get{return mIsCanProduce;}}

    private ItemData mCurItemData;
    public ItemData CurItemData{get{return mCurItemData;}}

    private ItemContainer mBackPackContainer;
    private int mCurProduceNum;
    public int CurProduceNum { get { return mCurProduceNum; } }

    private ClickLineDelegate onClickLine;

    public void Reset(int recipeId, int produceNum , ClickLineDelegate clickLine)
    {
        // The two-argument Reset leaves onClickLine unchanged, so add and reduce keep the panel's
        // handler.
        Reset(recipeId, produceNum);
        onClickLine = clickLine;
    }

    public void Reset(int recipeId , int produceNum)
    {
        mCurProduceNum = produceNum;

        // The backpack is fetched again on each Reset, so the counts match current holdings.
        mBackPackContainer = SingletonDontDestoryUnity<GameManager>.Instance.PlayerData.GetItemContainerByType(ITEM_CONTAINER_TYPE.BACK_PACK);

        mCurItemData = DataManager.GetItemDataById(recipeId);
        TargetItemIcon.spriteName = mCurItemData.BackPackIcon;

        mIsCanProduce = true;

        // ResourceIconList sets the number of slots, so recipe resources beyond that count are
        // neither shown nor checked. ResourceNumLabelList needs at least as many entries, and the
        // three resource lists are read by the same index.
        for (int i = 0 , iMax = ResourceIconList.Count; i < iMax; i++)
        {
            if (i < mCurItemData.ResourceItemDataList.Count)
            {
                NGUITools.SetActive(ResourceIconList[i].gameObject, true);
                ResourceIconList[i].spriteName = mCurItemData.ResourceItemDataList[i].BackPackIcon;

                NGUITools.SetActive(ResourceNumLabelList[i].gameObject , true);
                // Example: 3 per unit at quantity 2 against 5 held shows "6/5" in red and clears
                // mIsCanProduce.
                int resourceNeedNum = mCurItemData.ResourceNumList[i] * mCurProduceNum;
                int resourceBagNum = mBackPackContainer.GetItemStackNumById(mCurItemData.ResourceIdList[i]);
                ResourceNumLabelList[i].text = string.Format("{0}/{1}", resourceNeedNum, resourceBagNum);

                if (resourceNeedNum > resourceBagNum)
                {
                    mIsCanProduce = false;
                    ResourceNumLabelList[i].color = Color.red;
                }
                else
                {
                    ResourceNumLabelList[i].color = Color.white;
                }
            }
            else
            {
                NGUITools.SetActive(ResourceIconList[i].gameObject, false);
                NGUITools.SetActive(ResourceNumLabelList[i].gameObject , false);
            }
        }
               
        CostTimeLabel.text = TimeTools.GetMinSecStr(mCurItemData.ProduceTime * mCurProduceNum);
        ProduceNumLabel.text = mCurProduceNum.ToString();		
	}

    public void OnClickAddBtn()
    {
        // The check uses the quantity before adding. If 2 units are affordable, pressing at 2
        // raises the quantity to 3, which then shows red and blocks a further add.
        if (mIsCanProduce)
        {
            Reset(mCurItemData.ID, mCurProduceNum + 1);
        }
        OnClickLine();
    }

    public void OnClickReduceBtn()
    {
        // The quantity never drops below 1.
        Reset(mCurItemData.ID, mCurProduceNum - 1 < 1 ? 1 : mCurProduceNum - 1);
        OnClickLine();
    }

    public void OnClickLine()
    {
        if (onClickLine != null)
        {
            onClickLine(this);
        }
    }

    public void SelectLine()
    {
        BottomPic.color = Color.yellow;
    }

    public void UnSelectLine()
    {
        BottomPic.color = Color.gray;
    }
}
