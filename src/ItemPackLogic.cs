/*
 * Runs one grid of item cells. It draws a list of item data into the cells, remembers the
 * container the list came from, and passes cell clicks up to its parent screen. The parent calls
 * Init with its click handlers, while Start wires each cell to this component's forwarding
 * methods, so clicks that arrive before Init are dropped. The filter and sort buttons rebuild the
 * view from the remembered container, so Reset must have run first.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemPackLogic : MonoBehaviour
{
    private List<ItemDataGameData> mCurItemDataList;
    public List<ItemRootLogic> ItemUIList;

    DelegateDefine.OnClickItemUIDelegate onClickItem;
    DelegateDefine.OnClickItemUIDelegate onDoubleClickItem;

    /// <summary>
    /// Set by Reset and read by the filter and sort buttons.
    /// </summary>
    ItemContainer mCurContainer;

    public int CellWith;
    public int CellHeight;

    public int LineNumCount;

    public int LineCount;

    public void Init(DelegateDefine.OnClickItemUIDelegate clickItem,DelegateDefine.OnClickItemUIDelegate doubleClick)
    {
        onClickItem = clickItem;
        onDoubleClickItem = doubleClick;
    }

    void Start()
    {
        for (int i = 0; i < ItemUIList.Count; i++)
        {
            ItemUIList[i].Init (OnClickItem, OnDoubleClickItem);
        }
    }

    public void OnClickItem(ItemRootLogic item)
    {
        if (onClickItem != null)
        {
            onClickItem (item);
        }
    }

    public void OnDoubleClickItem(ItemRootLogic item)
    {
        if (onDoubleClickItem != null)
        {
            onDoubleClickItem (item);
        }
    }

    public void Reset(List<ItemDataGameData> itemDataList,ItemContainer curContainer)
    {
        // A null list clears every cell; otherwise cell i shows item i and any surplus cells are
        // cleared.
        if (itemDataList == null)
        {
            for(int i = 0;i < ItemUIList.Count;i++)
            {
                ItemUIList[i].Reset(null);
            }
        }else
        {
            for (int i = 0; i < ItemUIList.Count; i++)
            {
                if (i < itemDataList.Count)
                {
                    ItemUIList [i].Reset (itemDataList [i]);
                } else
                {
                    ItemUIList [i].Reset (null);
                }
            }
        }

        mCurContainer = curContainer;
    }

    public void OnClickShowAllBtn()
    {
        Reset (mCurContainer.ItemList,mCurContainer);
    }

    public void OnClickShowEquipBtn()
    {
        List<int> subTypeList = new List<int>();
        
        // Sub types 3, 0, 1, 2 and 4 are listed by the equipment button, and sub type 5 by the
        // items button.
        subTypeList.Add(3);
        subTypeList.Add(0);
        subTypeList.Add(1);
        subTypeList.Add(2);
        subTypeList.Add(4);

        Reset (ItemContainerTools.GetTargetTypeSubTypeItem (mCurContainer, ITEM_TYPE.EQUIP,subTypeList),mCurContainer);
    }

    public void OnClickShowItemBtn()
    {
        List<int> subTypeList = new List<int>();
        subTypeList.Add (5);

        Reset (ItemContainerTools.GetTargetTypeSubTypeItem (mCurContainer, ITEM_TYPE.EQUIP,subTypeList),mCurContainer);
    }

    public void OnClickShowMaterialBtn()
    {
        Reset (ItemContainerTools.GetTargetTypeItem (mCurContainer, ITEM_TYPE.RESOURCE),mCurContainer);
    }

    public void OnClickSortBtn()
    {
        // Sorts the container's own list in place, so the new order persists after the view is
        // redrawn.
        ItemContainerTools.SortItemList (mCurContainer.ItemList);
        Reset (mCurContainer.ItemList,mCurContainer);
    }

    [ContextMenu("ResetItemUI")]
    public void ResetItemUI()
    {
        // Rebuilds the grid in the editor: all children of ItemRoot but the first are destroyed,
        // and the first serves as the template for a LineCount by LineNumCount grid.
        ItemUIList.Clear ();
        
        Transform root = transform.FindChild (@"ItemRoot");
        
        if (root.childCount > 1)
        {
            for (int i = root.childCount - 1; i > 0; i--)
            {
                DestroyImmediate (root.GetChild (i).gameObject);
            }
        }
        
        for (int i = 0; i < LineCount; i++)
        {
            for (int j = 0; j < LineNumCount; j++)
            {
                GameObject go = null;
                if (i == 0 && j == 0)
                {
                    go = root.GetChild (0).gameObject;
                } else
                {
                    go = Instantiate (root.GetChild (0).gameObject);
                }
                
                go.transform.parent = root;
                // Cells are added row by row, so list index i*LineNumCount+j matches the item
                // index used in Reset. For example, a CellWith of 80 puts cell (1, 2) at x 160,
                // one CellHeight down.
                go.transform.localPosition = new Vector3 (j * CellWith, -i * CellHeight, 0);
                go.transform.localScale = Vector3.one;
                
                ItemUIList.Add (go.GetComponent<ItemRootLogic> ());
            }
        }
    }
}
