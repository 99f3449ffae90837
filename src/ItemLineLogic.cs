/*
 * Fills one row of item cells: cell i shows item i, and cells past the list's end are cleared with
 * null.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemLineLogic : MonoBehaviour {

    public List<ItemRootLogic> ItemList;

    public void Reset(List<ItemDataGameData> itemDataList)
    {
        for(int i = 0;i < ItemList.Count;i++)
        {
            if(i < itemDataList.Count)
            {
                ItemList[i].Reset(itemDataList[i]);
            }else
            {
                ItemList[i].Reset(null);
            }
        }
    }
}
