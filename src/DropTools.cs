/*
 * Rolls a drop table: for each of DropNum draws, one entry is picked by weight (none once no
 * weight is left) and turned into one or more item stacks. Each draw removes its entry from
 * working copies of the table, so one call never picks the same entry twice.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DropTools  
{
    public static List<ItemDataGameData> GetDropItemList(int dropId)
    {
        DropData dropData = DataManager.GetDropDataById(dropId);

        // Copies are taken because GetItem removes picked entries; the table's own lists stay
        // intact.
        List<int> itemIdList = new List<int>(dropData.ItemIdList);
        List<int> minNumList = new List<int>(dropData.MinNumList);
        List<int> maxNumList = new List<int>(dropData.MaxNumList);
        List<int> dropPercentList = new List<int>(dropData.DropPercentList);

        List<ItemDataGameData> dropItemList = new List<ItemDataGameData>();

        for (int i = 0; i < dropData.DropNum; i++)
        {
            dropItemList.AddRange(GetItem(itemIdList, minNumList, maxNumList, dropPercentList));
        }

        return dropItemList;
    }

    static List<ItemDataGameData> GetItem(List<int> itemIdList, List<int> minNumList, List<int> maxNumList, List<int> dropPercentList)
    {
        int sum = 0;
        for (int i = 0; i < dropPercentList.Count; i++)
        {
            sum += dropPercentList[i];
        }
        // Weighted pick: weights 50, 30, 20 give sum 100; a roll of 60 passes 50 and falls under
        // 80, so index 1 is chosen.
        int random = UnityEngine.Random.Range(0, sum);
        int runningSum = 0;
        int endIndex = -1;
        for (int i = 0; i < itemIdList.Count; i++)
        {
            runningSum += dropPercentList[i];
            if (random < runningSum)
            {
                endIndex = i;
                break;
            }
        }

        List<ItemDataGameData> dropItemList = new List<ItemDataGameData>();
        if (endIndex == -1)
        {
            return dropItemList;
        }
        ItemDataGameData item = new ItemDataGameData(ITEM_CONTAINER_TYPE.INVALID);
        item.ItemId = itemIdList[endIndex];
        if (item.ItemData.ItemTypeE == ITEM_TYPE.EQUIP)
        {
            item.StackNum = 1;
            // For equipment, min and max are a percentage of base endurance, and Random.Range on
            // ints excludes max; e.g. base 200 and a roll of 75 give endurance 150.
            item.Endurance = Mathf.FloorToInt(item.EquipData.Endurance * UnityEngine.Random.Range(minNumList[endIndex], maxNumList[endIndex]) / 100f);
            dropItemList.Add(item);
        }
        else
        {
            // Non-equipment counts are split into stacks no larger than the item's Stack limit,
            // e.g. a roll of 45 with limit 20 gives 20, 20 and 5.
            int stack = UnityEngine.Random.Range(minNumList[endIndex], maxNumList[endIndex]);
            if (stack > item.ItemData.Stack)
            {
                item.StackNum = item.ItemData.Stack;
            }
            else
            {
                item.StackNum = stack;
            }
            stack = stack - item.StackNum;
            dropItemList.Add(item);

            if (stack > 0)
            {
                while (stack > 0)
                {
                    // Each extra stack is built from the first item and then given its own count.
                    ItemDataGameData extraItem = new ItemDataGameData(item);

                    if (stack > extraItem.ItemData.Stack)
                    {
                        extraItem.StackNum = extraItem.ItemData.Stack;
                    }
                    else
                    {
                        extraItem.StackNum = stack;
                    }
                    stack = stack - extraItem.StackNum;
                    dropItemList.Add(extraItem);
                }
            }
        }

        itemIdList.RemoveAt(endIndex);
        minNumList.RemoveAt(endIndex);
        maxNumList.RemoveAt(endIndex);
        dropPercentList.RemoveAt(endIndex);

        return dropItemList;
    }
}
