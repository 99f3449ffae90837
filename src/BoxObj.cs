/*
 * A building object whose Awake creates a 20-slot box container, which either Reset overload then
 * fills, from an item list passed in or from the drop list for the item's resource id.
 */
using System.Collections.Generic;
using UnityEngine;

//获得箱子物品情况
public class BoxObj : BuildingItemObj
{
    private ItemContainer mBoxContainer;
    public ItemContainer BoxContainer
    {
        get
        {
            return mBoxContainer;
        }
        set
        {
            mBoxContainer = value;
        }
    }

	void Awake()
	{
		Init();
	}
	
	//初始化加载背包资源
	void Init()
	{
		mBoxContainer = new ItemContainer(20, ITEM_CONTAINER_TYPE.BOX);
	}
	
    //初始化任务箱子
    public void Reset(SceneItemGameData data, List<ItemDataGameData> itemList, int id = -1)
    {
        // This overload sets data, type, position and ID itself instead of calling base.Reset, so
        // the icon and mesh setup in BuildingItemObj.Reset does not run for it.
        mCurData = data;
        mObjType = mCurData.ItemData.SceneItemType;

        transform.position = data.Pos;
        ID = id;

        for (int i = 0; i < itemList.Count; i++)
        {
            mBoxContainer.AddItem(itemList[i]);
        }
    }

    public override void Reset(SceneItemGameData data)
    {
	    base.Reset(data);
        List<ItemDataGameData> itemList = DropTools.GetDropItemList(data.ItemData.ResourceItemId);
        for (int i = 0; i < itemList.Count; i++)
        {
            mBoxContainer.AddItem(itemList[i]);
        }

    }

	void OnEnable()
	{
	}
	
	void OnDisable()
	{
	}
	
}
