/*
 * Tracks one production order for an item: how many units are wanted, when production started, and
 * how many have finished so far. Progress is measured two ways: against TimeTools system ticks in
 * ProduceStartTime, and against Unity's realtimeSinceStartup captured in mProduceSetTime. Both are
 * divided by the item's ProduceTime. Setting ItemId loads mItemData, which every calculation
 * reads, so the item must be set before any getter or Collect runs. Collect hands out finished
 * units and shifts the start time and target so the rest keeps counting.
 */
using UnityEngine;

public class ProduceDataGameData
{
    private int mItemId;
    public int TargetProduceNum;
    public long ProduceStartTime;
    float mProduceSetTime;
    ItemData mItemData;

    public ProduceDataGameData(int itemId, int targetNum, long startTime)
    {
        ItemId = itemId;
        TargetProduceNum = targetNum;
        ProduceStartTime = startTime;
        mProduceSetTime = Time.realtimeSinceStartup;
    }

    public int ItemId
    {
        set
        {
            mItemId = value;
            // Loaded here so that the constructor, which assigns through this setter, leaves
            // mItemData ready for the time calculations.
            mItemData = DataManager.GetItemDataById(mItemId);
        }
        get
        {
            return mItemId;
        }
    }

    public ItemData ItemData
    {
        get
        {
            return mItemData;
        }
    }

    /// <summary>
    /// 获取当前生产出来物品数量
    /// </summary>
    public int GetCurProduceNum()
    {
        int num = (int)(TimeTools.GetCurSystemTimeTicks() - ProduceStartTime) / mItemData.ProduceTime;
        if (num > TargetProduceNum)
        {
            num = TargetProduceNum;
        }

        return num;
    }

    public int GetCurProduceNumReal()
    {
        int num = (int)(Time.realtimeSinceStartup - mProduceSetTime) / mItemData.ProduceTime;
        if (num > TargetProduceNum)
        {
            num = TargetProduceNum;
        }

        return num;
    }

    /// <summary>
    /// 获取生产时长
    /// </summary>
    public long GetProduceTime()
    {
        return mItemData.ProduceTime * TargetProduceNum;
    }

    /// <summary>
    /// 获取当前生产进度(0~1)
    /// </summary>
    public float GetProducePercent()
    {
        return Mathf.Clamp01((float)(TimeTools.GetCurSystemTimeTicks() - ProduceStartTime) / (float)GetProduceTime());
    }

    public float GetProducePercentReal()
    {
        return Mathf.Clamp01((Time.realtimeSinceStartup - mProduceSetTime) / (float)GetProduceTime());
    }

    /// <summary>
    /// 生产剩余时间
    /// </summary>
    public int GetRemainTime()
    {
        int ret = (int)(ProduceStartTime + GetProduceTime() - TimeTools.GetCurSystemTimeTicks());
        if (ret < 0)
        {
            ret = 0;
        }
        return ret;
    }

    /// <summary>
    /// 收集产出
    /// </summary>
    public int Collect()
    {
        var curNum = GetCurProduceNum();
        if (curNum > 0)
        {
            var remain = GetRemainTime();
            if (remain > 0)
            {
                // Example: ProduceTime 10, target 5, start 0 and now 23 give 2 finished and 27
                // remaining, so the start becomes 0 + 2 * 10 = 20, the target becomes 3, and 2 is
                // returned.
                ProduceStartTime += curNum * mItemData.ProduceTime;
                mProduceSetTime = Time.realtimeSinceStartup;
                TargetProduceNum -= curNum;
                return curNum;
            }
        }
        return 0;
    }
}
