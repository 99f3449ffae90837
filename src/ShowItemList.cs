/*
 * Fills a grid of item entries from parallel lists of IDs, target counts and optional held counts.
 * More entries are cloned from the first one when needed, and extra entries are hidden.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShowItemList : MonoBehaviour {

    public UIGrid RootGride;

    public List<ShowItemRootLogic> ItemList;

    public void Reset(List<int> idList, List<int> targetNumList, List<int> hasNumList = null)
    {
        // Growing requires at least one existing entry; clones get identity local transforms so
        // the grid alone decides their placement.
        int interval = idList.Count - ItemList.Count;
        if (interval > 0)
        {
            for (int i = 0; i < interval; i++ )
            {
                GameObject temp = Instantiate(ItemList[0].gameObject);
                temp.transform.parent = ItemList[0].transform.parent;
                temp.transform.localScale = Vector3.one;
                temp.transform.localPosition = Vector3.zero;
                temp.transform.localRotation = Quaternion.identity;
                ShowItemRootLogic tempLogic = temp.GetComponent<ShowItemRootLogic>();
                ItemList.Add(tempLogic);
            }
        }

        // targetNumList, and hasNumList when given, must be at least as long as idList; without
        // hasNumList each entry receives -1 as its held count.
        for (int i = 0; i < ItemList.Count; i++)
        {
            if (i < idList.Count)
            {
                NGUITools.SetActive(ItemList[i].gameObject, true);
                if (hasNumList != null)
                {
                    ItemList[i].Reset(idList[i], targetNumList[i], 0, hasNumList[i]);
                }
                else
                {
                    ItemList[i].Reset(idList[i], targetNumList[i], 0, -1);
                }
            }
            else
            {
                NGUITools.SetActive(ItemList[i].gameObject, false);
            }
        }
        // The grid is laid out again after clones are added and entries are shown or hidden.
        RootGride.Reposition();
    }
}
