/*
 * Holds the player's position on the map-selection screen and the state of a trip between two map
 * points. CurChooseMapId and TargetChooseMapId each load their ChooseMapData when set, and the
 * player counts as moving while the two differ. StartWalkMove or StartRunMove records the start
 * times and calls StartMove, which sets the target, computes the walk time and, at most once per
 * game-process step, draws a list of travel events from a weighted pool built by InitEventPool.
 * GetMovePercent reports progress and calls ArriveTarget once the elapsed time passes NeedTime.
 * Walk and run durations come from flat map distance, the day count and the player's WorldSpeed.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 地点及移动信息
/// </summary>
public class PlayerLocationData
{
    public int LastEnterChooseMapId = -1;
    /// <summary>
    /// 当前所在地图座位id
    /// </summary>
    private int mCurChooseMapId;

    public int CurChooseMapId
    {
        get
        {
            return mCurChooseMapId;
        }
        set
        {
            mCurChooseMapId = value;
            // Setting the id also loads its table data, so CurChooseMapData always matches the
            // latest id.
            mCurChooseMapData = DataManager.GetChooseMapDataById(mCurChooseMapId);
        }
    }

    /// <summary>
    /// 目标移动id
    /// </summary>
    private int mTargetChooseMapId;
    public int TargetChooseMapId
    {
        get
        {
            return mTargetChooseMapId;
        }
        set
        {
            mTargetChooseMapId = value;
            // Loaded here so that TargetChooseMapData is ready for StartMove, which sets this id
            // before reading the target's position.
            mTargetChooseMapData = DataManager.GetChooseMapDataById(mTargetChooseMapId);
        }
    }

    private ChooseMapData mCurChooseMapData;
    public ChooseMapData CurChooseMapData
    {
        get
        {
            return mCurChooseMapData;
        }
    }

    private ChooseMapData mTargetChooseMapData;

    public ChooseMapData TargetChooseMapData
    {
        get
        {
            return mTargetChooseMapData;
        }
    }

    /// <summary>
    /// 上次操作座位图标提示时间
    /// </summary>
    public int LastBonusMapShowTime;

    /// <summary>
    /// 是否正在移动
    /// </summary>
    public bool IsMoving
    {
        get
        {
            // A trip ends only when ArriveTarget copies the target into the current id.
            return CurChooseMapId != TargetChooseMapId;
        }
    }
    /// <summary>
    /// 从游戏开始计算,从当前位置到目标位置是否移动状态
    /// </summary>
    public bool IsRun;
    /// <summary>
    /// 开始移动的逻辑时间
    /// </summary>
    public long MovingStartTime;
    /// <summary>
    /// 开始移动时的本机时间
    /// </summary>
    public float MovingStartUnityTime;
    /// <summary>
    /// unity使用的数据是ticks != time
    /// </summary>
    public long MovingStartUnityTimeTick;
    /// <summary>
    /// Target id for which mRunTime and mWalkTime were last computed; starts at 0.
    /// </summary>
    private int mCalTimeMapId = 0;
    private int mWalkTime;
    /// <summary>
    /// 从现在起 走到目标点要多久
    /// </summary>
    public int WalkTime
    {
        get
        {
            return mWalkTime;
        }
    }
    private int mRunTime;
    /// <summary>
    /// 从现在起 跑到目标点要多久
    /// </summary>
    public int NeedTime
    {
        get
        {
            // Durations are recomputed only when the target differs from the one last computed
            // for; a change of the current map alone does not refresh them.
            if (mCalTimeMapId != TargetChooseMapId)
            {
                mCalTimeMapId = TargetChooseMapId;
                mRunTime = GetMapRunTime(CurChooseMapId, TargetChooseMapId);
                mWalkTime = GetMapWalkTime(CurChooseMapId, TargetChooseMapId);
            }
            // IsRun decides which cached duration drives ArriveTime and GetMovePercent.
            if (IsRun)
            {
                return mRunTime;
            }
            return mWalkTime;
        }
    }
    private int mEventIndex;
    /// <summary>
    /// 当前赶路触发事件序号
    /// </summary>
    public int EventIndex
    {
        // Set to 0 whenever StartMove draws a new event list.
        get { return mEventIndex; }
        set { mEventIndex = value; }
    }

    private List<EventData> mEventDataList = new List<EventData>();
    public List<EventData> EventDataList
    {
        get { return mEventDataList; }
        set { mEventDataList = value; }
    }

    private int mEventProgressIndex;
    /// <summary>
    /// The game-process value for which the current event list was drawn; StartMove draws again
    /// only when the game process is higher.
    /// </summary>
    public int EventProgressIndex
    {
        get { return mEventProgressIndex; }
        set { mEventProgressIndex = value; }
    }

    /// <summary>
    /// 从开始到当前?s总共要消耗多少体力
    /// </summary>
    public static int GetRunTimeEnergy(int curId, int targetId)
    {
        // Converts the run duration between two map points into an energy cost.
        return GetRunTimeEnergy(GetMapRunTime(curId, targetId));
    }
    public static int GetRunTimeEnergy(Vector3 pos1, Vector3 pos2, float param)
    {
        // Same cost, taken from raw positions; StartRunMove uses this form when a trip is already
        // under way.
        return GetRunTimeEnergy(GetRunTime(pos1, pos2, param));
    }
    private static int GetRunTimeEnergy(int t)
    {
        // Cost is 5 plus the run time, clamped to 0..MaxRunTime; e.g. a 12-tick run costs 17 if
        // MaxRunTime allows it.
        return Mathf.Clamp(5 + t, 0, GameDefine.MaxRunTime);
    }

    /// <summary>
    /// 到达目的地剩余时间， 包括开始赶路已经过去的时间
    /// </summary>
    public int RemainTime
    {
        // Counts down to ArriveTime and turns negative after it.
        get { return (int)(ArriveTime - TimeTools.GetCurSystemTimeTicks()); }
    }
    /// <summary>
    /// 指从赶路时刻开始跑剩余时间 已经跑过的时候不算进去
    /// </summary>
    public int RemainRunTime
    {
        // Uses the cached run duration, so it is only meaningful after NeedTime has computed it
        // for the current target.
        get { return (int)(MovingStartTime + mRunTime - TimeTools.GetCurSystemTimeTicks()); }
    }

    //预计到达目标点时间
    public long ArriveTime
    {
        // Depends on IsRun through NeedTime, so switching to running moves the arrival time
        // earlier.
        get { return MovingStartTime + NeedTime; }
    }
    /// <summary>
    /// 获取当前移动百分比, 包括浮点秒计算
    /// </summary>
    public float GetMovePercent()
    {
        // Whole ticks between the logical start and the tick recorded with the real-time clock,
        // plus real seconds since MovingStartUnityTime. On a fresh trip the first part is 0; after
        // StartRunMove rescales, it carries the progress already made.
        float movedTime = (int)(MovingStartUnityTimeTick - MovingStartTime) + Time.realtimeSinceStartup - MovingStartUnityTime;
        // Crossing the total duration finishes the trip as a side effect of reading progress.
        if (movedTime > NeedTime)
        {
            ArriveTarget();
            return 1f;
        }
        return movedTime / NeedTime;
    }

    public void StartWalkMove(int targetMapId)
    {
        // Starting a walk resets all three start times to now, so calling it mid-trip restarts
        // timing from the present.
        IsRun = false;
        MovingStartTime = TimeTools.GetCurSystemTimeTicks();
        MovingStartUnityTime = Time.realtimeSinceStartup;
        MovingStartUnityTimeTick = TimeTools.GetCurSystemTimeTicks();
        StartMove(targetMapId);
        // The route line is redrawn only when its object exists and is active in the scene.
        if (SingletonUnity<PlayerChooseMapObj>.Exists && SingletonUnity<PlayerChooseMapObj>.Instance.gameObject.activeInHierarchy)
        {
            SingletonUnity<PlayerChooseMapObj>.Instance.ResetLine();
        }
        // The cast result is used without a null check, so this expects the map-selection scene to
        // be current.
        ChooseMapSceneManager sceneManager = SingletonDontDestoryUnity<GameManager>.Instance.CurSceneManager as ChooseMapSceneManager;
        sceneManager.UpdateMapObjBtn();
    }

    public bool StartRunMove(int targetMapId, Vector3 pos1, Vector3 pos2)
    {
        GameManager gm = SingletonDontDestoryUnity<GameManager>.Instance;
        // Mid-trip the cost is taken from the given positions and the target's walk parameter;
        // otherwise from the two map ids. If ConsumeEnergy refuses, the method returns false with
        // no state changed.
        if (IsMoving)
        {
            if (!gm.PlayerData.ConsumeEnergy(GetRunTimeEnergy(pos1, pos2, DataManager.GetChooseMapDataById(targetMapId).WalkParamF)))
            {
                return false;
            }
        }
        else
        {
            if (!gm.PlayerData.ConsumeEnergy(GetRunTimeEnergy(CurChooseMapId, targetMapId)))
            {
                return false;
            }
        }
        // Set before the rescale below so NeedTime afterwards returns the run duration.
        IsRun = true;
        if (!IsMoving)
        {
            MovingStartTime = TimeTools.GetCurSystemTimeTicks();
            MovingStartUnityTime = Time.realtimeSinceStartup;
            MovingStartUnityTimeTick = TimeTools.GetCurSystemTimeTicks();
            StartMove(targetMapId);
        }
        else
        {
            //计算当前移动到了1 - NeedTime的百分之多少 
            float newUnityStartTimePercent = (float)(TimeTools.GetCurSystemTimeTicks() - MovingStartTime) / (float)GetMapWalkTime(CurChooseMapId, TargetChooseMapId);
            float newUnityStartTime = GetMapRunTime(CurChooseMapId, TargetChooseMapId) * newUnityStartTimePercent;
            int newUnityStartTimeTick = Mathf.FloorToInt(newUnityStartTime);

            MovingStartTime = TimeTools.GetCurSystemTimeTicks() - newUnityStartTimeTick;
            MovingStartUnityTime = Time.realtimeSinceStartup - (newUnityStartTime - newUnityStartTimeTick);
            MovingStartUnityTimeTick = TimeTools.GetCurSystemTimeTicks();
            // This branch skips StartMove, which is where the data is otherwise saved, so it saves
            // here.
            LocalDataSaveManager.SetPlayerLocationData();
        }
        if (SingletonUnity<PlayerChooseMapObj>.Exists && SingletonUnity<PlayerChooseMapObj>.Instance.gameObject.activeInHierarchy)
        {
            SingletonUnity<PlayerChooseMapObj>.Instance.ResetLine();
        }
        ChooseMapSceneManager sceneManager = SingletonDontDestoryUnity<GameManager>.Instance.CurSceneManager as ChooseMapSceneManager;
        sceneManager.UpdateMapObjBtn();
        return true;
    }

    /// <summary>
    /// Total chance of all static events, computed once when the tables are split.
    /// </summary>
    private int mStaticEventRate;

    /// <summary>
    /// Total chance of the trip-specific events in the current pool; lowered as events are drawn.
    /// </summary>
    private int mCurTempEventRate;

    /// <summary>
    /// Candidates for the current trip, rebuilt by InitEventPool each time events are drawn.
    /// </summary>
    List<EventData> mCurEventPool = new List<EventData>();

    /// <summary>
    /// The static and temporary pools hold the event table split by class and are filled only once.
    /// </summary>
    List<EventData> mStaticEventPool = new List<EventData>();

    List<EventData> mTempEventPool = new List<EventData>();

    private void StartMove(int id)
    {
        // Leaving home shows the home picture; ArriveTarget hides it again on arriving home.
        if (mCurChooseMapId == GameDefine.HomeSceneId && SingletonUnity<ChooseMapBaseRootLogic>.IsActive)
        {
            SingletonUnity<ChooseMapBaseRootLogic>.Instance.HomePic.gameObject.SetActive(true);
        }
        //此时召唤出随机事件
        TargetChooseMapId = id;
        mWalkTime = GetWalkTime(mCurChooseMapData.Pos, TargetChooseMapData.Pos, TargetChooseMapData.WalkParamF);
        // Events are drawn only after the game process has advanced; otherwise the existing list
        // and EventIndex are kept for this trip.
        if (mEventProgressIndex < SingletonDontDestoryUnity<GameManager>.Instance.CurGameProcess)
        {
            mEventProgressIndex = SingletonDontDestoryUnity<GameManager>.Instance.CurGameProcess;
            // One event per EventShowTime of walking plus one, capped at EventMaxNum; e.g. walk 50
            // with EventShowTime 20 gives 3.
            int eventNum = Mathf.Min(mWalkTime / GameDefine.EventShowTime + 1, GameDefine.EventMaxNum);
            InitEventPool();
            EventIndex = 0;
            int r = 0;
            int curN = 0;
            EventData target = null;
            mEventDataList.Clear();
            for (int i = 0; i < eventNum; i++)
            {
                // The static total is not lowered when static events are removed, so r can fall
                // past every remaining entry; then no entry matches and the fallback below takes
                // the last one.
                r = Random.Range(0, mStaticEventRate + mCurTempEventRate);
                curN = 0;
                target = null;
                for (int j = 0; j < mCurEventPool.Count; j++)
                {
                    curN += mCurEventPool[j].Chance;
                    // Chances form consecutive ranges: 10, 20 and 5 cover [0,10), [10,30) and
                    // [30,35).
                    if (r < curN)
                    {
                        target = mCurEventPool[j];
                        // The picked event leaves the pool so it cannot repeat within one trip.
                        mCurEventPool.RemoveAt(j);
                        break;
                    }
                }
                if (target == null)
                {
                    if (mCurEventPool.Count == 0)
                    {
                        // An empty pool ends drawing early, leaving fewer events than planned.
                        break;
                    }
                    target = mCurEventPool[mCurEventPool.Count - 1];
                    mCurEventPool.RemoveAt(mCurEventPool.Count - 1);
                }
                mEventDataList.Add(target);

                // Subtracted from the temporary total whichever pool the event came from.
                mCurTempEventRate -= target.Chance;
                //移除这个类型的所有事件
                if (target.EventClass == 3)
                {
                    // After one class-3 event is drawn, all other class-3 events leave the pool,
                    // so a trip gets at most one.
                    for (int j = mCurEventPool.Count - 1; j >= 0; j--)
                    {
                        if (mCurEventPool[j].EventClass == 3)
                        {
                            mCurTempEventRate -= mCurEventPool[j].Chance;
                            mCurEventPool.RemoveAt(j);
                        }
                    }
                }
            }
        }
        // Saved at the start of every trip, whether or not new events were drawn.
        LocalDataSaveManager.SetPlayerLocationData();
    }

    private void InitEventPool()
    {
        // The split runs whenever the static pool is empty, so it happens only on the first call
        // when the table has any static event.
        if (mStaticEventPool.Count == 0)
        {
            mStaticEventRate = 0;

            List<EventData> allEventList = DataManager.GetEventDataList();
            mStaticEventPool.Clear();
            mTempEventPool.Clear();
            for (int i = 0; i < allEventList.Count; i++)
            {
                if (allEventList[i].EventClass == (int)EVENT_CLASS.STATIC)
                {
                    mStaticEventPool.Add(allEventList[i]);
                    mStaticEventRate += allEventList[i].Chance;
                }
                else
                {
                    mTempEventPool.Add(allEventList[i]);
                }
            }
        }
        mCurEventPool.Clear();
        mCurTempEventRate = 0;
        // Every static event is always a candidate; temporary events join only while their trigger
        // currently holds.
        mCurEventPool.AddRange(mStaticEventPool);
        EventData temp = null;
        PlayerDataManager playerData = SingletonDontDestoryUnity<GameManager>.Instance.PlayerData;
        for (int i = 0; i < mTempEventPool.Count; i++)
        {
            temp = mTempEventPool[i];
            if (temp.Trig_TypeE == EVENT_TRIG_TYPE.DAY)
            {
                // DAY triggers need the exact day, not a range.
                if (SingletonDontDestoryUnity<GameManager>.Instance.CurDayTime == temp.Trig_Value)
                {
                    mCurEventPool.Add(temp);
                    mCurTempEventRate += temp.Chance;
                }
            }
            else if (temp.Trig_TypeE == EVENT_TRIG_TYPE.MAP)
            {
                // Relies on StartMove setting TargetChooseMapId before calling this method.
                if (TargetChooseMapId == temp.Trig_Value)
                {
                    mCurEventPool.Add(temp);
                    mCurTempEventRate += temp.Chance;
                }
            }
            else if (temp.Trig_TypeE == EVENT_TRIG_TYPE.CONDITION)
            {
                // Condition values 1, 2 and 3 check the cold, poison and sick flags respectively;
                // other values never match.
                if (temp.Trig_Value == 1 && playerData.IsCold)
                {
                    mCurEventPool.Add(temp);
                    mCurTempEventRate += temp.Chance;
                }
                else if (temp.Trig_Value == 2 && playerData.IsPoison)
                {
                    mCurEventPool.Add(temp);
                    mCurTempEventRate += temp.Chance;
                }
                else if (temp.Trig_Value == 3 && playerData.IsSick)
                {
                    mCurEventPool.Add(temp);
                    mCurTempEventRate += temp.Chance;
                }
            }
            else if (temp.Trig_TypeE == EVENT_TRIG_TYPE.HP_MORE)
            {
                // The MORE and LESS checks are inclusive, so a value equal to Trig_Value passes
                // both forms.
                if (playerData.AttributeGameData.CurHp >= temp.Trig_Value)
                {
                    mCurEventPool.Add(temp);
                    mCurTempEventRate += temp.Chance;
                }
            }
            else if (temp.Trig_TypeE == EVENT_TRIG_TYPE.HP_LESS)
            {
                if (playerData.AttributeGameData.CurHp <= temp.Trig_Value)
                {
                    mCurEventPool.Add(temp);
                    mCurTempEventRate += temp.Chance;
                }
            }
            else if (temp.Trig_TypeE == EVENT_TRIG_TYPE.HUNGRY_MORE)
            {
                if (playerData.Hungry >= temp.Trig_Value)
                {
                    mCurEventPool.Add(temp);
                    mCurTempEventRate += temp.Chance;
                }
            }
            else if (temp.Trig_TypeE == EVENT_TRIG_TYPE.HUNGRY_LESS)
            {
                if (playerData.Hungry <= temp.Trig_Value)
                {
                    mCurEventPool.Add(temp);
                    mCurTempEventRate += temp.Chance;
                }
            }
            else if (temp.Trig_TypeE == EVENT_TRIG_TYPE.WATER_MORE)
            {
                if (playerData.Thirsty >= temp.Trig_Value)
                {
                    mCurEventPool.Add(temp);
                    mCurTempEventRate += temp.Chance;
                }
            }
            else if (temp.Trig_TypeE == EVENT_TRIG_TYPE.WATER_LESS)
            {
                if (playerData.Thirsty <= temp.Trig_Value)
                {
                    mCurEventPool.Add(temp);
                    mCurTempEventRate += temp.Chance;
                }
            }
            else if (temp.Trig_TypeE == EVENT_TRIG_TYPE.COLD_MORE)
            {
                if (playerData.ColdVal >= temp.Trig_Value)
                {
                    mCurEventPool.Add(temp);
                    mCurTempEventRate += temp.Chance;
                }
            }
            else if (temp.Trig_TypeE == EVENT_TRIG_TYPE.COLD_LESS)
            {
                if (playerData.ColdVal <= temp.Trig_Value)
                {
                    mCurEventPool.Add(temp);
                    mCurTempEventRate += temp.Chance;
                }
            }
        }
    }

    /// <summary>
    /// 到达目标点
    /// </summary>
    public void ArriveTarget()
    {
        // The guard makes repeated calls harmless: once current equals target, later calls from
        // GetMovePercent do nothing.
        if (mCurChooseMapId != TargetChooseMapId)
        {
            // The setter reloads the current map data, and IsMoving becomes false from here on.
            CurChooseMapId = TargetChooseMapId;
            SingletonUnity<PlayerChooseMapObj>.Instance.ClearLine();
            ChooseMapSceneManager sceneManager = SingletonDontDestoryUnity<GameManager>.Instance.CurSceneManager as ChooseMapSceneManager;
            sceneManager.UpdateMapObjBtn();
            if (mTargetChooseMapId == GameDefine.HomeSceneId && SingletonUnity<ChooseMapBaseRootLogic>.IsActive)
            {
                SingletonUnity<ChooseMapBaseRootLogic>.Instance.HomePic.gameObject.SetActive(false);
            }
            // Arriving at a bonus map hides its tip marker.
            if (this.mTargetChooseMapData.MapTypeE == CHOOSE_MAP_TYPE.BONUS && SingletonUnity<ChooseMapBaseRootLogic>.IsActive)
            {
                SingletonUnity<ChooseMapBaseRootLogic>.Instance.HideTipTarget();
            }
        }
    }


    /// <summary>
    /// 计算从一个区域到另一个区域需要的移动时间 遵循策划公式转换
    /// </summary>
    public static int GetMapWalkTime(int sourceMapId, int targetMapId)
    {
        ChooseMapData sourceData = DataManager.GetChooseMapDataById(sourceMapId);
        ChooseMapData targetData = DataManager.GetChooseMapDataById(targetMapId);
        // Uses V3Pos and the target's walk parameter, so the map order matters.
        return GetWalkTime(sourceData.V3Pos, targetData.V3Pos, targetData.WalkParamF);
    }
    public static int GetMapRunTime(int sourceMapId, int targetMapId)
    {
        ChooseMapData sourceData = DataManager.GetChooseMapDataById(sourceMapId);
        ChooseMapData targetData = DataManager.GetChooseMapDataById(targetMapId);
        return GetRunTime(sourceData.V3Pos, targetData.V3Pos, targetData.WalkParamF);
    }

    public static int GetRunTime(Vector3 Pos1, Vector3 Pos2, float param)
    {
        // Dropping the y component makes the distance purely horizontal.
        Pos1 = Pos1 - Pos1.y * Vector3.up;
        Pos2 = Pos2 - Pos2.y * Vector3.up;
        float distance = Vector3.Distance(Pos1, Pos2);
        // (distance/MapLength*RunMax + day/5) * (1 - WorldSpeed/100), rounded up. Example: half
        // the map length with RunMax 60 gives 30, day 10 adds 2, WorldSpeed 20 scales 32 to 25.6,
        // giving 26.
        return Mathf.CeilToInt((distance / GameDefine.MapLength * GameDefine.ChooseMapRunMaxTime + SingletonDontDestoryUnity<GameManager>.Instance.CurDayTime * 1.0f /5f) * (1f - SingletonDontDestoryUnity<GameManager>.Instance.PlayerData.WorldSpeed / 100f));
    }

    public static int GetWalkTime(Vector3 Pos1, Vector3 Pos2, float param)
    {
        Pos1 = Pos1 - Pos1.y * Vector3.up;
        Pos2 = Pos2 - Pos2.y * Vector3.up;
        float distance = Vector3.Distance(Pos1, Pos2);
        // distance/MapLength*WalkMax*param*(1 + day/100)*(1 - WorldSpeed/100), rounded down.
        // Example: half the map with WalkMax 100 and param 1.2 gives 60, day 10 makes it 66,
        // WorldSpeed 20 gives 52.8, so 52.
        return Mathf.FloorToInt((distance / GameDefine.MapLength * GameDefine.ChooseMapWalkMaxTime * param * ((SingletonDontDestoryUnity<GameManager>.Instance.CurDayTime / 100f) + 1f)) * (1f - SingletonDontDestoryUnity<GameManager>.Instance.PlayerData.WorldSpeed / 100f));
    }
}
