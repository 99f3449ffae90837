/*
 * Tracks food and water that build up over real time for the player, up to ten units each, and
 * moves them into the backpack when collected. Each resource keeps an item id, a count and the
 * tick at which its last unit was produced, while the production interval comes from the current
 * level's FoodSpeed or WaterSpeed. UpdateFoodInfo turns elapsed ticks into whole units at most
 * once per frame and advances the last-produced tick by exactly the time those units took, so
 * partial progress carries over. CollectFood and CollectWater hand the count to the backpack and
 * reset it. The remaining-time and percent methods report progress toward the next unit.
 */
using UnityEngine;

public class PlayerFoodData
{
    private int mCurFoodNum = 0;
    private int mCurFoodId = 0;
    private long mLastFoodTimeTick = 0;

    private int mCurWaterNum = 0;
    private int mCurWaterId = 0;
    private long mLastWaterTimeTick = 0;

    private PlayerDataManager mPlayerData = null;
    public PlayerFoodData(PlayerDataManager playerData)
    {
        mPlayerData = playerData;
    }

    public int CurFoodNum
    {
        get { return mCurFoodNum; }
        set { mCurFoodNum = value; }
    }

    public int CurFoodId
    {
        get { return mCurFoodId; }
        set { mCurFoodId = value; }
    }

    public int CurFoodMaxNum
    {
        // Fixed cap of ten units; production stops once the count reaches it.
        get { return 10; }
    }

    public long LastFoodTimeTick
    {
        get { return mLastFoodTimeTick; }
        set { mLastFoodTimeTick = value; }
    }


    public int CurWaterNum
    {
        get { return mCurWaterNum; }
        set { mCurWaterNum = value; }
    }

    public int CurWaterId
    {
        get { return mCurWaterId; }
        set { mCurWaterId = value; }
    }

    public int CurWaterMaxNum
    {
        get { return 10; }
    }

    public long LastWaterTimeTick
    {
        get { return mLastWaterTimeTick; }
        set { mLastWaterTimeTick = value; }
    }

    /// <summary>
    /// Restarts food production from zero with the level's food id and the current time.
    /// </summary>
    public void ResetFoodData()
    {
        mCurFoodId = mPlayerData.CurLevelData.FoodId;
        mCurFoodNum = 0;
        mLastFoodTimeTick = TimeTools.GetCurSystemTimeTicks();
    }

    public void ResetWaterData()
    {
        mCurWaterId = mPlayerData.CurLevelData.WaterId;
        mCurWaterNum = 0;
        mLastWaterTimeTick = TimeTools.GetCurSystemTimeTicks();
    }

    public int GetFoodRemainTime()
    {
        // Example: FoodSpeed 60 with 45 ticks elapsed leaves 15; the value goes negative when
        // whole units are pending that UpdateFoodInfo has not yet counted.
        return mPlayerData.CurLevelData.FoodSpeed - (int)(TimeTools.GetCurSystemTimeTicks() - LastFoodTimeTick);
    }

    public float GetFoodProducePercent()
    {
        // A full store reports complete progress, since its timer stops advancing while full.
        if (mCurFoodNum == CurFoodMaxNum)
        {
            return 1f;
        }
        // Clamped to 0..1 because the elapsed time can span more than one interval before an
        // update runs.
        return Mathf.Clamp01((float)(TimeTools.GetCurSystemTimeTicks() - LastFoodTimeTick) / (float)mPlayerData.CurLevelData.FoodSpeed);
    }

    public int GetWaterRemainTime()
    {
        return mPlayerData.CurLevelData.WaterSpeed - (int)(TimeTools.GetCurSystemTimeTicks() - LastWaterTimeTick);
    }

    public float GetWaterProducePercent()
    {
        if (mCurWaterNum == CurWaterMaxNum)
        {
            return 1f;
        }
        // Unlike the food version this is not clamped, so it can exceed 1 when more than one
        // interval has passed without an update.
        return (float)(TimeTools.GetCurSystemTimeTicks() - LastWaterTimeTick) / (float)mPlayerData.CurLevelData.WaterSpeed;
    }
    long mLastUpdateFrame = 0;
    //获取时刷新数据
    public void UpdateFoodInfo()
    {
        // Guards against counting production twice in the same frame.
        if (mLastUpdateFrame == Time.frameCount)
        {
            return;
        }
        mLastUpdateFrame = Time.frameCount;
        ///更新玩家采食信息
        if (mCurFoodNum == 0)
        {
            CurFoodId = mPlayerData.CurLevelData.FoodId;
        }
        if (CurFoodNum < CurFoodMaxNum)
        {
            //计算采集数
            int producedNum = (int)(TimeTools.GetCurSystemTimeTicks() - LastFoodTimeTick) / mPlayerData.CurLevelData.FoodSpeed;
            if (producedNum >= 1)
            {
                // The count is capped at the maximum, so production beyond it is lost while the
                // tick still advances.
                CurFoodNum = Mathf.Min(CurFoodNum + producedNum, CurFoodMaxNum);
                LastFoodTimeTick = LastFoodTimeTick + producedNum * mPlayerData.CurLevelData.FoodSpeed;
            }
        }

        // A level whose WaterId is -1 produces no water, and water state is left untouched.
        if(mPlayerData.CurLevelData.WaterId != -1)
        {
            ///更新玩家采水信息
            if (mCurWaterNum == 0)
            {
                CurWaterId = mPlayerData.CurLevelData.WaterId;
            }
            if (CurWaterNum < CurWaterMaxNum)
            {
                //计算采集水
                int producedNum = (int)(TimeTools.GetCurSystemTimeTicks() - LastWaterTimeTick) / mPlayerData.CurLevelData.WaterSpeed;
                if (producedNum >= 1)
                {
                    CurWaterNum = Mathf.Min(CurWaterNum + producedNum, CurWaterMaxNum);
                    LastWaterTimeTick = LastWaterTimeTick + producedNum * mPlayerData.CurLevelData.WaterSpeed;
                }
            }
        }
    }

    //获取自然采集食物数量
    public void CollectFood()
    {
        if (mCurFoodNum > 0)
        {
            // The collected units are packed into one new item instance with the stored id and
            // count before being added to the backpack.
            ItemDataGameData foodItem = new ItemDataGameData(ITEM_CONTAINER_TYPE.BOX);
            foodItem.ItemId = mCurFoodId;
            foodItem.StackNum = mCurFoodNum;
            mPlayerData.BackPackContainer.ForceAddItem(foodItem, 0);
            // While full the timer stops advancing, so collection restarts it from now; below the
            // cap the partial progress since the last unit is kept.
            if (mCurFoodNum == CurFoodMaxNum)
            {
                mLastFoodTimeTick = TimeTools.GetCurSystemTimeTicks();
            }
            // The next batch uses the level's current food id.
            mCurFoodId = mPlayerData.CurLevelData.FoodId;
            mCurFoodNum = 0;
        }
    }

    //获取自然采集水数量
    public void CollectWater()
    {
        if (mCurWaterNum > 0)
        {
            ItemDataGameData waterItem = new ItemDataGameData(ITEM_CONTAINER_TYPE.BOX);
            waterItem.ItemId = mCurWaterId;
            waterItem.StackNum = mCurWaterNum;
            mPlayerData.BackPackContainer.ForceAddItem(waterItem, 0);
            // Same restart rule as food: only a full store restarts the timer from now.
            if (mCurWaterNum == CurWaterMaxNum)
            {
                mLastWaterTimeTick = TimeTools.GetCurSystemTimeTicks();
            }
            mCurWaterId = mPlayerData.CurLevelData.WaterId;
            mCurWaterNum = 0;
        }
    }
}
