/*
 * Keeps an item container as a list of slot objects, one per slot, where an emptied slot stays in
 * the list and reports IsEmpty(), so slot indices stay stable. Adding an item first tops up
 * existing stacks of the same item id and then fills empty slots from the lowest index. AddItem
 * checks capacity before it changes any slot, while ForceAddItem places what it can and leaves the
 * remainder in the incoming item's StackNum. Removals reset slots in place, and resizing appends
 * or strips slots at the end. The equipment-pack helpers read fixed slots 0–3 to pick model names.
 * ItemContainerTools filters a container's live slot objects and orders them with one shared
 * comparator.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ItemContainer
{
    /// <summary>
    /// <para>物品栏初始尺寸</para>
    /// </summary>
    private int mContainerSize = 0;


    /// <summary>
    /// One entry per slot. Empty slots are still objects, so indexing by slot never needs a null
    /// check inside the valid range.
    /// </summary>
    private List<ItemDataGameData> mItemList = new List<ItemDataGameData>();

    /// <summary>
    /// <para>物品栏类型</para>
    /// </summary>
    private ITEM_CONTAINER_TYPE mContainerType = ITEM_CONTAINER_TYPE.INVALID;
    /// <summary>
    /// These sizes are static fields, not constants, so any code can reassign them at run time.
    /// </summary>
    public static int EQUIPPACK_SIZE = 7;
    public static  int BACK_PACK_MAX_SIZE = 32;
    public static int STOREHOUSE_SIZE = 16;
    public static int STOREHOUSE_MAX_NUM = 4;
    
    //物品列表
    public List<ItemDataGameData> ItemList
    {
        get
        {
            // Returns the live list itself, so callers that edit it edit the container.
            return mItemList;
        }
    }

    //物品栏尺寸
    public int ContainerSize
    {
        get
        {
            return mContainerSize;
        }
        set
        {
            mContainerSize = value;
        }
    }
    //物品栏类型
    public ITEM_CONTAINER_TYPE ContainerType
    {
        get
        {
            return mContainerType;
        }
        set
        {
            mContainerType = value;
        }
    }


    public ItemContainer(int size,ITEM_CONTAINER_TYPE type)
    {
        // Each of the size slots starts as an empty ItemDataGameData tagged with the container
        // type. A size of zero or less adds no slots but is still stored as given.
        mContainerSize = size;
        mContainerType = type;

        for (int i = 0; i < mContainerSize; i++)
        {
            mItemList.Add(new ItemDataGameData(type));
        }
    }
    public ItemContainer(List<ItemDataGameData> list, ITEM_CONTAINER_TYPE type)
    {
        // A non-null list is adopted by reference and the container takes its size from it, so the
        // caller and the container share one list. A null list leaves the initial empty list and a
        // size of 0.
        if (list != null)
        {
            mContainerSize = list.Count;
            mItemList = list;
        }
        else
        {
            mContainerSize = 0;
        }
        mContainerType = type;
    }


    /// <summary>
    /// <para>增加物品栏尺寸</para>
    /// </summary>
    public void AddContainerSize(int addNum)
    {
        // New empty slots go at the end, so existing indices keep their contents. For example,
        // size 16 with addNum 4 adds slots 16–19.
        mContainerSize += addNum;

        for (int i = 0; i < addNum; i++)
        {
            mItemList.Add(new ItemDataGameData(mContainerType));
        }
    }
    /// <summary>
    /// <para>减少物品栏尺寸</para>
    /// </summary>
    public void ReduceContainerSize(int num)
    {
        // Strips num slots from the end. An occupied slot is first copied into the first empty
        // slot of the kept range [0, cnt - num) before it is removed. The kept range needs an
        // empty slot for each occupied slot stripped.
        mContainerSize -= num;
        int cnt = mItemList.Count;
        // Walking backwards means RemoveAt(i) never shifts a slot that is still to be visited. For
        // example, cnt 10 and num 2 visits 9 and then 8, and searches slots 0–7 for space.
        for (int i = cnt - 1; i >= cnt - num; i--)
        {
            if (!mItemList[i].IsEmpty())
            {
                mItemList[mItemList.FindIndex(0, cnt - num, item => item.IsEmpty())].UpdateItem(mItemList[i]);
            }
            mItemList.RemoveAt(i);
        }
    }

    #region 根据物品ID，位置，唯一ID(UUID)获得道具
    /// <summary>
    /// <para>根据物品ID ，找到物品栏中所有该物品</para>
    /// </summary>
    public List<ItemDataGameData> GetItemByItemId(int id)
    {
        // A negative id gives null rather than an empty list. Any other id gives the matching live
        // slot objects in index order, possibly none.
        if (id < 0)
        {
            return null;
        }

        List<ItemDataGameData> result = new List<ItemDataGameData>();

        for (int i = 0; i < mItemList.Count; i++)
        {
            if (mItemList[i].ItemId == id)
            {
                result.Add(mItemList[i]);
            }
        }

        return result;
    }

    /// <summary>
    /// <para>根据位置 找到对应得物品</para>
    /// </summary>
    public ItemDataGameData GetItemByIndex(int index)
    {
        // An out-of-range index returns null instead of throwing.
        if (index >= 0 && index < mItemList.Count)
        {
            return mItemList[index];
        }

        return null;
    }
    public void SetItemByIndex(int index,ItemDataGameData itemData)
    {
        // IsInBag is set before the range check, so an out-of-range index still flags the item
        // while storing nothing. An in-range slot keeps its object and is updated from itemData.
        if(ContainerType== ITEM_CONTAINER_TYPE.BACK_PACK)
        {
            itemData.IsInBag = true;
        }
        if(index>=0&&index<mItemList.Count)
        {
            mItemList[index].UpdateItem(itemData);
        }
    }

    /// <summary>
    /// <para>根据物品唯一ID获得物品</para>
    /// </summary>
    public ItemDataGameData GetItemByUUID(long uuId)
    {
        // Linear search that returns the first slot whose UUId matches, or null.
        for (int i = 0; i < mItemList.Count; i++)
        {
            if (mItemList[i].UUId == uuId)
            {
                return mItemList[i];
            }
        }
        return null;
    }
    #endregion

    /// <summary>
    /// <para>获取物品栏当前存放道具的数量</para>
    /// </summary>
    public int GetItemCount()
    {
        int num = 0;
        // Counts occupied slots across the whole list. This count drives GetContainerEmptyNum and
        // the usage percentage.
        for (int i = 0; i < mItemList.Count; i++)
        {
            if (!mItemList[i].IsEmpty())
            {
                num++;
            }
        }
        return num;
    }
    /// <summary>
    /// <para>获取物品栏中空位的数量</para>
    /// </summary>
    public int GetContainerEmptyNum()
    {
        // Empty slots are derived from mContainerSize, not from the list length. For example, size
        // 16 with 5 occupied slots gives 11.
        return mContainerSize - GetItemCount();
    }
    /// <summary>
    /// 还有没有剩余空间，有返回Fale,没有返回True
    /// </summary>
    /// <returns></returns>
    public bool IsFull()
    {
        // Returns true as soon as no empty slot is found, so an empty list counts as full.
        for (int i = 0; i < mItemList.Count; i++)
        {
            if (mItemList[i].IsEmpty())
            {
                return false;
            }
        }

        return true;
    }
    /// <summary>
    /// <para>获取拥有物品栏中指定物品的数量</para>
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public int GetItemStackNumById(int id)
    {
        int count = 0;
        // Sums StackNum over every slot with this id. For example, stacks of 20 and 7 give 27.
        for (int i = 0; i < mItemList.Count; i++)
        {
            if (mItemList[i].ItemId == id)
            {
                count += mItemList[i].StackNum;
            }
        }
        return count;
    }

    /// <summary>
    /// <para>获取物品栏中第一个空位的位置，没有空位返回-1</para>
    /// </summary>
    public int GetFirstEmptyItemIndex()
    {
        // Scanning from index 0 makes every fill loop use the lowest free slot first. It returns
        // -1 when no slot is empty.
        for (int i = 0; i < mItemList.Count; i++)
        {
            if (mItemList[i].IsEmpty())
            {
                return i;
            }
        }
        return -1;
    }


    #region 向背包中添加道具
    /// <summary>
    /// <para>向背包中添加道具</para>
    /// </summary>
    /// <param name="itemGameData"></param>
    /// <returns></returns>
    public void AddItemByIndex(ItemDataGameData itemGameData,int index)
    {
        if(ContainerType== ITEM_CONTAINER_TYPE.BACK_PACK)
        {
            itemGameData.IsInBag = true;
        }

        
        // An in-range index overwrites that slot through UpdateItem whatever it holds. Any other
        // index falls back to AddItem, and that method's bool result is dropped.
        if (index >= 0 && index < mItemList.Count)
        {
            mItemList[index].UpdateItem(itemGameData);
        }
        else
        {
            AddItem(itemGameData);
        }
    }
    /// <summary>
    /// Tries targetIndex first, then other stacks of the same id, then empty slots, lowering
    /// itemGameData.StackNum as units are placed. There is no capacity check first. On false,
    /// placements already made stay and StackNum holds the amount not placed.
    /// </summary>
    public bool ForceAddItem(ItemDataGameData itemGameData,int targetIndex)
    {
        ItemData itemData = itemGameData.ItemData;
        if (itemData == null)
        {
            Debug.Log("itemData == null");
            return false;
        }
        int resultIndex = -1;

        if(targetIndex>=0&& targetIndex<mItemList.Count)
        {
            // An empty target takes the item only if the whole amount fits one stack. Otherwise
            // the target is skipped and the amount goes on to the merge and fill steps.
            if (mItemList[targetIndex].IsEmpty() && itemGameData.StackNum <= itemData.Stack)
            {
                mItemList[targetIndex].UpdateItem(itemGameData);
                itemGameData.StackNum = 0 ;
                if(ContainerType== ITEM_CONTAINER_TYPE.BACK_PACK)
                {
                    itemGameData.IsInBag = true;
                }

                return true;
            }
            else if (!mItemList[targetIndex].IsEmpty() && mItemList[targetIndex].ItemData.ID == itemGameData.ItemData.ID)
            {
                {
                    // A target with the same id is topped up. For example, with Stack 20, a target
                    // holding 15 and 8 incoming, the left space of 5 is less than 8, so the
                    // incoming amount drops to 3 and the target is set to 20.
                    if (mItemList[targetIndex].GetItemLeftSpace() >= itemGameData.StackNum)
                    {
                        mItemList[targetIndex].StackNum += itemGameData.StackNum;
                        itemGameData.StackNum = 0 ;
                        if(ContainerType== ITEM_CONTAINER_TYPE.BACK_PACK)
                        {
                            itemGameData.IsInBag = true;
                        }

                        return true;
                    }
                    else
                    {
                        itemGameData.StackNum -= mItemList[targetIndex].GetItemLeftSpace();
                        mItemList[targetIndex].StackNum = mItemList[targetIndex].ItemData.Stack;
                    }
                }
            }
        }
        

        // Only stackable items merge. The list can include the target slot again, but it is full
        // by now, so IsFull skips it.
        if (itemData.Stack > 1)
        {
            List<ItemDataGameData> list = GetItemByItemId(itemData.ID);

            if (list != null && list.Count > 0)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    if (!list[i].IsFull())
                    {
                        if (list[i].GetItemLeftSpace() >= itemGameData.StackNum)
                        {
                            list[i].StackNum += itemGameData.StackNum;
                            itemGameData.StackNum = 0 ;
                            if(ContainerType== ITEM_CONTAINER_TYPE.BACK_PACK)
                            {
                                itemGameData.IsInBag = true;
                            }

                            return true;
                        }
                        else
                        {
                            // The remaining amount is lowered before the slot is filled, because
                            // GetItemLeftSpace reads the slot's current StackNum and would give 0
                            // afterwards.
                            itemGameData.StackNum -= list[i].GetItemLeftSpace();
                            list[i].StackNum += list[i].GetItemLeftSpace();

                            if(ContainerType== ITEM_CONTAINER_TYPE.BACK_PACK)
                            {
                                itemGameData.IsInBag = true;
                            }

                        }
                    }
                }
            }
        }
        // Each empty slot gets a full stack until the rest fits one slot, which is then set
        // through UpdateItem. For example, with Stack 20 and 45 left: 20 → 25 left, 20 → 5 left,
        // then the last slot takes 5.
        while (itemGameData.StackNum > 0)
        {
            resultIndex = GetFirstEmptyItemIndex();
            if (resultIndex == -1)
            {
                Debug.Log("Container Is Full");
                return false;
            }

            if (itemGameData.StackNum <= itemData.Stack)
            {
                mItemList[resultIndex].UpdateItem(itemGameData);
                // Zeroing marks the incoming item as fully consumed for the caller.
                itemGameData.StackNum = 0;
                if(ContainerType== ITEM_CONTAINER_TYPE.BACK_PACK)
                {
                    itemGameData.IsInBag = true;
                }

                return true;
            }
            else
            {
                // Full-stack split slots get only ItemId and StackNum here. AddItem also copies
                // Endurance.
                mItemList[resultIndex].ItemId = itemGameData.ItemId;
                mItemList[resultIndex].StackNum = itemData.Stack;

                itemGameData.StackNum -= itemData.Stack;
            }
        }
        return false;
    }

    /// <summary>
    /// Marks backpack items IsInBag, handles three special ids outside the slots, checks capacity,
    /// then merges and fills. A merge that absorbs everything returns without zeroing
    /// itemGameData.StackNum, while partial merges and splits do lower it.
    /// </summary>
    public bool AddItem(ItemDataGameData itemGameData)
    {
        if(ContainerType== ITEM_CONTAINER_TYPE.BACK_PACK)
        {
            itemGameData.IsInBag = true;
        }

        ItemData itemData = itemGameData.ItemData;
        if (itemData == null)
        {
            Debug.Log("itemData == null");
            return false;
        }

        // Diamonds and gold become player currency by their StackNum and never use a slot, so they
        // succeed even in a full container.
        if (itemData.ID == GameDefine.DiamondItemId)
        {
            //直接添加钻石
           GameManager.Instance.PlayerData.AddDiamond(itemGameData.StackNum);
            return true;
        }
        if (itemData.ID == GameDefine.GoldItemId)
        {
            //直接添加金币
            GameManager.Instance.PlayerData.AddGold(itemGameData.StackNum);
            return true;
        }
        // The fire item spawns a fire at the main player's position and ignores StackNum.
        if (itemData.ID == GameDefine.FireItemId)
        {
            //直接在玩家脚下生成火堆
            GameManager.Instance.CurSceneManager.CreateFire(Singleton<ObjManager>.Instance.MainPlayer.transform.position);
            return true;
        }

        // Capacity is checked before any slot changes, so a refusal leaves the container
        // untouched.
        if (!IsContainerHaveEnoughSizeAddItem(itemGameData))
        {
            Debug.Log("No Space For Item");
            return false;
        }

        int resultIndex = -1;

        
        // The merge step tops up stacks of the same id in index order before any empty slot is
        // used.
        if (itemData.Stack > 1)
        {
            List<ItemDataGameData> list = GetItemByItemId(itemData.ID);

            if (list != null && list.Count > 0)
            {

                for (int i = 0; i < list.Count; i++)
                {
                    if (!list[i].IsFull())
                    {
                        if (list[i].GetItemLeftSpace() >= itemGameData.StackNum)
                        {
                            list[i].StackNum += itemGameData.StackNum;

                            return true;
                        }
                        else
                        {
                            itemGameData.StackNum -= list[i].GetItemLeftSpace();
                            list[i].StackNum += list[i].GetItemLeftSpace();



                        }
                    }
                }

                
            }
        }

        // Uses the same split-by-stack fill as ForceAddItem, but this check has already confirmed
        // the space.
        while (itemGameData.StackNum > 0)
        {
            resultIndex = GetFirstEmptyItemIndex();
            if (resultIndex == -1)
            {
                Debug.Log("Container Is Full");
                return false;
            }
            if (itemGameData.StackNum <= itemData.Stack)
            {
                mItemList[resultIndex].UpdateItem(itemGameData);

                return true;
            }
            else
            {
                mItemList[resultIndex].ItemId = itemGameData.ItemId;
                mItemList[resultIndex].StackNum = itemData.Stack;
                // Each full-stack split slot also carries the incoming Endurance.
                mItemList[resultIndex].Endurance = itemGameData.Endurance;

                itemGameData.StackNum -= itemData.Stack;
            }
        }
        return false;
    }
    #endregion

    #region 检测物品栏容量
    /// <summary>
    /// Mirrors the stack and non-stack branches of IsContainerHaveEnoughSize, without the
    /// special-id and bullet rules. For example, with Stack 20, 3 empty slots and 70 incoming: 70
    /// &gt; 60 leaves 10, and stacks with 8 and 5 left space bring it to -3, so the result is true.
    /// </summary>
    private bool IsContainerHaveEnoughSizeAddItem(ItemDataGameData itemGameData)
    {
        ItemData itemData = itemGameData.ItemData;
        if (itemData == null)
        {
            Debug.Log("itemData == null");
            return false;
        }

        if (itemData.Stack > 1)
        {
            //获得空位可以添加的数量
            if (itemGameData.StackNum <= GetContainerEmptyNum() * itemData.Stack)
            {
                return true;
            }
            //空位不够放，检查背包里面有没有已有的此类物品
            int remainNum = itemGameData.StackNum - GetContainerEmptyNum() * itemData.Stack;
            List<ItemDataGameData> sameItemList = GetItemByItemId(itemData.ID);
            for (int i = 0; i < sameItemList.Count; i++)
            {
                remainNum -= sameItemList[i].GetItemLeftSpace();

                if (remainNum <= 0)
                {
                    return true;
                }

            }

            return false;
        }
        else
        {
            // A non-stackable item only needs one empty slot, whatever its StackNum.
            if (GetFirstEmptyItemIndex() == -1)
            {
                return false;
            }
            return true;
        }
    }
    /// <summary>
    /// 是否能够添加对应数量的物品
    /// </summary>
    /// <param name="itemId"></param>
    /// <param name="stack"></param>
    /// <returns></returns>
    public bool IsContainerHaveEnoughSize(int itemId, int stack)
    {
        //钻石，金币，提示道具消耗的不检测容量
        if (itemId == GameDefine.DiamondItemId || itemId == GameDefine.GoldItemId || itemId == GameDefine.FireItemId)
        {
            return true;
        }
        // Wraps the id and count in a temporary INVALID-typed item so the object overload can run
        // the same rules.
        ItemDataGameData itemGameData = new ItemDataGameData(ITEM_CONTAINER_TYPE.INVALID);
        itemGameData.ItemId = itemId;
        itemGameData.StackNum = stack;
        return IsContainerHaveEnoughSize(itemGameData);
    }
    public bool IsContainerHaveEnoughSize(ItemDataGameData itemGameData)
    {
        ItemData itemData = itemGameData.ItemData;
        if (itemData == null)
        {
            Debug.Log("itemData == null");
            return false;
        }

        //钻石，金币，提示道具消耗的不检测容量
        if (itemGameData.ItemId == GameDefine.DiamondItemId || itemGameData.ItemId == GameDefine.GoldItemId||itemGameData.ItemId== GameDefine.FireItemId)
        {
            return true;
        }
        

        //如果是放入装备栏子弹类型的物品，这边需要检测   背包栏位数量   减去 已有的该子弹的数量
        if (mContainerType == ITEM_CONTAINER_TYPE.BACK_PACK && itemGameData.ContainerType == ITEM_CONTAINER_TYPE.EQUIP_PACK && itemData.ItemTypeE == ITEM_TYPE.EQUIPMENT && itemData.SubType == (int)EQUIP_TYPE.EQUIP_BULLET)
        {
            // A bullet equipment item coming from the equip pack into the backpack needs strictly
            // more empty slots than its BulletNum. For example, 5 empty slots with BulletNum 4
            // gives true, and BulletNum 5 gives false.
            if (GetContainerEmptyNum() - itemGameData.EquipData.BulletNum > 0)
            {
                return true;
            }
            return false;
        }

        // Empty slots count as full stacks, and existing stacks of the same id make up any
        // shortfall with their left space.
        if (itemData.Stack > 1)
        {
            //获得空位可以添加的数量
            if (itemGameData.StackNum <= GetContainerEmptyNum() * itemData.Stack)
            {
                return true;
            }
            //空位不够放，检查背包里面有没有已有的此类物品
            int remainNum = itemGameData.StackNum - GetContainerEmptyNum() * itemData.Stack;
            List<ItemDataGameData> sameItemList = GetItemByItemId(itemData.ID);
            for (int i = 0; i < sameItemList.Count; i++)
            {
                remainNum -= sameItemList[i].GetItemLeftSpace();

                if (remainNum <= 0)
                {
                    return true;
                }

            }

            return false;
        }
        else
        {
            if (GetFirstEmptyItemIndex() == -1)
            {
                return false;
            }
            return true;
        }

    }
    #endregion

    #region 容器内部移除道具
    /// <summary>
    /// <para>移除物品栏中某一位置的物品</para>
    /// </summary>
    /// <returns></returns>
    public bool RemoveItem(int index)
    {
        // No range check is made, so index must be valid. It returns false only when the slot was
        // already empty.
        if (!mItemList[index].IsEmpty())
        {
            mItemList[index].Reset();
            return true;
        }
        return false;
    }

    /// <summary>
    /// <para>根据物品数据持有属性对象移除物品, 注意此方法每次只会移除一个.</para>
    /// </summary>
    /// <returns></returns>
    public bool RemoveItem(ItemDataGameData item)
    {
        //找到物品在数据列表中的位置信息.
        int index = mItemList.IndexOf(item);
        //如果没有找到则最后出来找一遍.
        if ((index < 0) || (index > mItemList.Count))
        {
            // This fallback matches by UUId and, since the loop never breaks, keeps the last
            // match.
            for (int i = 0; i < mItemList.Count; i++)
            {
                if (mItemList[i].UUId == item.UUId)
                {
                    index = i;
                }
            }
        }
        //如果最后还是没有找到.
        if ((index < 0) || (index > mItemList.Count))
        {
            return false;
        }
        else
        {
            // Delegates to the index overload, which resets the slot and keeps it in the list.
            return RemoveItem(index);
        }
    }

    /// <summary>
    /// <para>根据传入的物品ID与数量信息移除物品</para>
    /// </summary>
    /// <param name="itemId">物品Id</param>
    /// <param name="itemNum">剩余还需要移除的数量</param>
    /// <returns></returns>
    public bool RemoveItem(int itemId, ref int itemNum)
    {
        // Takes itemNum units from slots of this id in index order and returns true once the
        // request is met. Only slots that are fully drained lower itemNum. For example, stacks of
        // 5 and 8 with a request of 10: the first is reset and itemNum becomes 5, then the second
        // drops to 3. On false, itemNum holds the amount still missing.
        for (int i = 0; i < mItemList.Count; i++)
        {
            if (mItemList[i].ItemId == itemId)
            {
                if (mItemList[i].StackNum > itemNum)
                {
                    mItemList[i].StackNum = mItemList[i].StackNum - itemNum;
                    return true;
                }
                else if (mItemList[i].StackNum == itemNum)
                {
                    mItemList[i].Reset();
                    return true;
                }
                else
                {
                    itemNum = itemNum - mItemList[i].StackNum;
                    mItemList[i].Reset();
                }
            }
        }
        return false;
    }


    /// <summary>
    /// <para>清空物品栏中的所有物品</para>
    /// </summary>
    public void ClearContainer()
    {
        // Resets every slot but keeps the slot count.
        for (int i = 0; i < mItemList.Count; i++)
        {
            mItemList[i].Reset();
        }
    }
    #endregion

    /// <summary>
    /// <para>打印物品栏中每一个物品的属性信息</para>
    /// </summary>
    public void PrintContainer()
    {
        // PrintItem itself skips empty slots.
        for (int i = 0; i < mItemList.Count; i++)
        {
            if (!mItemList[i].IsEmpty())
            {
            }
            PrintItem(mItemList[i]);
        }
    }
    public void PrintItem(ItemDataGameData item)
    {
        if (item.IsEmpty())
        {
            return;
        }
        else
        {
            ItemData itemData = DataManager.GetItemDataById(item.ItemId);
        }

    }

    #region 装备物品栏相关方法
    public string[] GetEquipModelList()
    {
        // Returns null unless this is an equipment pack, which needs at least four slots. Slots
        // 0–3 map to head, body, leg and bag. An empty slot takes GameDefine.DefaultModel at the
        // same index, and array entries 4 and 5 stay null.
        if (mContainerType == ITEM_CONTAINER_TYPE.EQUIP_PACK)
        {
            string[] data = new string[6];

            //头部
            ItemDataGameData headItem = GetItemByIndex(0);
            if (headItem.IsEmpty())
            {
                data[0] = GameDefine.DefaultModel[0];
            }
            else
            {
                data[0] = headItem.EquipData.PrefabName;
            }

            //身体
            ItemDataGameData bodyItem = GetItemByIndex(1);
            if (bodyItem.IsEmpty())
            {
                data[1] = GameDefine.DefaultModel[1];
            }
            else
            {
                data[1] = bodyItem.EquipData.PrefabName;
            }

            //腿部
            ItemDataGameData legItem = GetItemByIndex(2);
            if (legItem.IsEmpty())
            {
                data[2] = GameDefine.DefaultModel[2];
            }
            else
            {
                data[2] = legItem.EquipData.PrefabName;
            }

            //背包
            ItemDataGameData bagItem = GetItemByIndex(3);
            if (bagItem.IsEmpty())
            {
                data[3] = GameDefine.DefaultModel[3];
            }
            else
            {
                data[3] = bagItem.EquipData.PrefabName;
            }

            return data;
        }
        return null;
    }
    public Dictionary<EQUIP_PART_TYPE,string> GetEquipModelDic()
    {
        // Same slot-to-model rule as GetEquipModelList, keyed by body, leg and bag part with no
        // head entry.
        if (mContainerType == ITEM_CONTAINER_TYPE.EQUIP_PACK)
        {
            Dictionary<EQUIP_PART_TYPE, string> data = new Dictionary<EQUIP_PART_TYPE, string>();

            //身体
            ItemDataGameData bodyItem = GetItemByIndex(1);
            if (bodyItem.IsEmpty())
            {
                data.Add(EQUIP_PART_TYPE.BODY, GameDefine.DefaultModel[1]);
            }
            else
            {
                data.Add(EQUIP_PART_TYPE.BODY, bodyItem.EquipData.PrefabName);
            }

            //腿部
            ItemDataGameData legItem = GetItemByIndex(2);
            if (legItem.IsEmpty())
            {
                data.Add(EQUIP_PART_TYPE.LEG, GameDefine.DefaultModel[2]);
            }
            else
            {
                data.Add(EQUIP_PART_TYPE.LEG, legItem.EquipData.PrefabName);
            }

            //背包
            ItemDataGameData bagItem = GetItemByIndex(3);
            if (bagItem.IsEmpty())
            {
                data.Add(EQUIP_PART_TYPE.BAG, GameDefine.DefaultModel[3]);
            }
            else
            {
                data.Add(EQUIP_PART_TYPE.BAG, bagItem.EquipData.PrefabName);
            }

            return data;
        }
        return null;
    }

    #endregion

    public int GetItemIndex(ItemDataGameData data)
    {
        // Matches by UUId rather than reference and returns -1 when nothing matches.
        for (int i = 0; i < mItemList.Count; i++)
        {
            if (data.UUId == mItemList[i].UUId)
            {
                return i;
            }
        }
        return -1;
    }

    public void SwapItem(ItemDataGameData item1, ItemDataGameData item2)
    {
        // The temporary copy keeps item1's old contents while item1 is overwritten. Both slot
        // objects stay in place and exchange contents, so references held elsewhere see the swap.
        ItemDataGameData temp = new ItemDataGameData(item1);
        item1.UpdateItem(item2);
        item2.UpdateItem(temp);
    }

    /// <summary>
    /// 获得物品栏使用率
    /// </summary>
    public float GetContainerUsePercent()
    {
        // Fraction of slots occupied, or 0 for a zero-size container. For example, size 16 with 12
        // empty gives (16 - 12) / 16 = 0.25.
        return ContainerSize == 0 ? 0f : (float)(ContainerSize - GetContainerEmptyNum()) / ContainerSize;
    }
}

/// <summary>
/// Static filters over an ItemContainer's live slot objects. Each result is ordered by
/// SortItemList.
/// </summary>
public class ItemContainerTools
{
    /// <summary>
    /// 获取容器内指定物品类型的一组数据
    /// </summary>
    public static List<ItemDataGameData> GetTargetTypeItem(ItemContainer Container,ITEM_TYPE TargetType,bool includeEmpty=false)
    {
        List<ItemDataGameData> result = new List<ItemDataGameData>();
        // Iterates up to ContainerSize through GetItemByIndex, so ContainerSize must not exceed
        // the list length.
        for (int i = 0; i < Container.ContainerSize; i++)
        {
            ItemDataGameData item = Container.GetItemByIndex(i);
            if (!item.IsEmpty())
            {
                if (item.ItemData.ItemTypeE == TargetType)
                {
                    result.Add(item);
                }
                
            }
            else
            {
                // Empty slots are added only on request, and the sort places them after all
                // occupied ones.
                if(includeEmpty)//包含空数据
                {
                    result.Add(item);
                }
                
            }


        }
        return SortItemList(result);
    }
    /// <summary>
    /// 获取容器内指定物品类型的一组数据
    /// </summary>
    public static List<ItemDataGameData> GetTargetTypeLevelItem(ItemContainer Container,ITEM_TYPE TargetType=ITEM_TYPE.COUNT,int level=0)
    {
        List<ItemDataGameData> result = new List<ItemDataGameData>();
        for (int i = 0; i < Container.ContainerSize; i++)
        {
            ItemDataGameData item = Container.GetItemByIndex(i);
            if (!item.IsEmpty())
            {
                // Keeps items of the target type whose MinLevel is at most level. With the
                // defaults COUNT and 0, only type COUNT items with MinLevel 0 or less qualify.
                if (item.ItemData.ItemTypeE == TargetType && item.ItemData.MinLevel <= level)
                {
                    result.Add(item);
                }
            }
        }
        return SortItemList(result);
    }
    /// <summary>
    /// 物品列表中是否有这个物品
    /// </summary>
    /// <param name="itemList"></param>
    /// <param name="item"></param>
    /// <returns></returns>
    public static bool IsContainItem(List<ItemDataGameData> itemList,ItemDataGameData item)
    {
        // Compares by UUId. A null or empty list gives false.
        if (itemList != null && itemList.Count > 0)
        {
            for (int i = 0; i < itemList.Count; i++)
            {
                if (itemList[i].UUId == item.UUId)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// 获取容器内指定物品类型和子类型的一组数据
    /// </summary>
    public static List<ItemDataGameData> GetTargetTypeSubTypeItem(ItemContainer Container, ITEM_TYPE TargetType,List<int> subTypeList,bool includeEmpty=false)
    {
        List<ItemDataGameData> result = new List<ItemDataGameData>();
        for (int i = 0; i < Container.ContainerSize; i++)
        {
            ItemDataGameData item = Container.GetItemByIndex(i);

            if (!item.IsEmpty())
            {
                ItemData data = item.ItemData;
                // An item must match the type and have its SubType in subTypeList.
                if (data.ItemTypeE == TargetType && subTypeList.Contains(data.SubType))
                {
                    result.Add(item);
                }
            }
            else
            {
                if(includeEmpty)
                {
                    result.Add(item);
                }
            }


        }
        return SortItemList(result);
    }

    /// <summary>
    /// 获取容器内指定物品类型以外类型的一组数据
    /// </summary>
    public static List<ItemDataGameData> GetOtherTypeItem(ItemContainer Container, ITEM_TYPE TargetType =  ITEM_TYPE.COUNT)
    {
        // Keeps every occupied slot whose type differs from TargetType. With the default COUNT,
        // that is most items.
        List<ItemDataGameData> result = new List<ItemDataGameData>();
        for (int i = 0; i < Container.ContainerSize; i++)
        {
            ItemDataGameData item = Container.GetItemByIndex(i);
            if (!item.IsEmpty())
            {
                if (item.ItemData.ItemTypeE != TargetType)
                {
                    result.Add(item);
                }
            }


        }
        return SortItemList(result);
    }

    public static List<ItemDataGameData> SortItemList(List<ItemDataGameData> itemList)
    {
        // Sorts in place and returns the same list. Occupied slots come before empty ones, then
        // ItemType ascends. Equipment goes on by SubType ascending, higher MinLevel first,
        // Endurance ascending, then ItemId. Other items go on by higher MinLevel first, then
        // ItemId. List.Sort is not stable.
        itemList.Sort((ItemDataGameData block1, ItemDataGameData block2) =>
        {
            if((block1.IsEmpty())&&!(block2.IsEmpty()))
            {
                return 1;
            }
            if(!(block1.IsEmpty())&&(block2.IsEmpty()))
            {
                return -1;
            }
            if((block1.IsEmpty())&&(block2.IsEmpty()))
            {
                return 0;
            }

            //物品类型
            if (block1.ItemData.ItemType > block2.ItemData.ItemType)
            {
                return 1;
            }
            if (block1.ItemData.ItemType < block2.ItemData.ItemType)
            {
                return -1;
            }
            //如果是装备的话
            if(block1.ItemData.ItemTypeE== ITEM_TYPE.EQUIPMENT)
            {
                // ItemType is already equal at this point, so checking only block1 for equipment
                // covers both items.
                if (block1.ItemData.SubType > block2.ItemData.SubType)
                {
                    return 1;
                }
                if (block1.ItemData.SubType < block2.ItemData.SubType)
                {
                    return -1;
                }
                //物品等级
                if (block1.ItemData.MinLevel > block2.ItemData.MinLevel)
                {
                    return -1;
                }
                if (block1.ItemData.MinLevel < block2.ItemData.MinLevel)
                {
                    return 1;
                }
                //物品耐久
                if (block1.Endurance > block2.Endurance)
                {
                    return 1;
                }
                if (block1.Endurance < block2.Endurance)
                {
                    return -1;
                }
                //最后按照ItemID来
                return block1.ItemId.CompareTo(block2.ItemId);
            }
            else
            {
                //物品等级
                if (block1.ItemData.MinLevel > block2.ItemData.MinLevel)
                {
                    return -1;
                }
                if (block1.ItemData.MinLevel < block2.ItemData.MinLevel)
                {
                    return 1;
                }
                //最后按照ItemID来
                return block1.ItemId.CompareTo(block2.ItemId);


            }


        });

        return itemList;

    }

    public static ItemDataGameData IsHaveTargetResourceWeapon(ItemContainer container,RESOURCE_TYPE targetType)
    {
        // Returns the first occupied equipment slot in index order whose EquipData.ResourceTypeE
        // equals targetType, or null if none does.
        for (int i = 0; i < container.ContainerSize; i++)
        {
            if (container.ItemList[i].IsEmpty())
            {
                continue;
            }
            //查询装备的资源类型
            if (container.ItemList[i].ItemData.ItemTypeE == ITEM_TYPE.EQUIPMENT)
            {
                if (container.ItemList[i].EquipData.ResourceTypeE == targetType)
                {
                    return container.ItemList[i];
                }
            }
        }
        return null;
    }
}
