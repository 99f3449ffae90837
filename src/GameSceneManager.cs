/*
 * Builds and runs a game scene on top of SceneManager. Init loads the map data and allocates a
 * block grid of item lists and a byte bitmap of occupied placement cells. It then spawns scene
 * items and NPCs: from map config on the first visit, and from saves plus refreshable config
 * positions on later visits, with random resources and monsters added per block on every visit.
 * Finally it creates the player and the weather. The load callbacks register objects in
 * mCurSceneItemObjList, the block grid and mCurSceneNpcList, which the nearest-target queries and
 * recycle methods read. Update refreshes the pre-selected target and drains the player's hunger,
 * thirst, HP and cold over time.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class GameSceneManager : SceneManager
{
    /// <summary>
    /// Squared distance, so GetNearestItemObj accepts items within 8 world units when it compares
    /// against sqrMagnitude.
    /// </summary>
    const float MIN_CHECK_DIS = 8 * 8;

    /// <summary>
    /// Init uses this fraction of max HP for mReduceHPVal; for example MaxHp 100 gives floor(5.0) =
    /// 5. The HP tick in UpdatePlayerValue rebuilds mReduceHPVal from zero each time, so this value
    /// is replaced on the first tick.
    /// </summary>
    private float mReduceHPValuePercent = 0.05f;

    /// <summary>
    /// Holds at most one fire object through this field, because CreateFire destroys the previous
    /// one before loading a new one.
    /// </summary>
    SceneFireObj mCurSceneFireObj = null;

    //当前检查玩家预选目标间隔
    float mCheckTimeInterval = 0;

    /// <summary>
    /// 减少玩家状态时间间隔
    /// </summary>
    float mReduceStateTimeCount = 0;
    //reduce state per time

    //Hungry state reduce value
    int mHungryStateReduceVal = 0;
    //Thirsty state reduce value
    int mThistyStateReduceVal = 0;
    //reduce HP time interval
    float mReduceHPTimeCount = 0;
    //need to update reduceHP state
    bool mIsNeedReduceHp = false;

    //player reduce hp value
    int mReduceHPVal = 0;

    /// <summary>
    /// Accumulates time only while the map's ColdValue is above zero; one ColdValTimeInterval is
    /// subtracted per cold tick.
    /// </summary>
    float mColdValTimeCount = 0;

    /// <summary>
    /// Order matters here: map data, the enter count, the block grid and the placement bitmap must
    /// exist before any spawning. Spawned objects register themselves through the load callbacks.
    /// The player and the weather are created last.
    /// </summary>
    public override void Init(int mapId)
    {
        base.Init(mapId);

        SingletonDontDestoryUnity<GameManager>.Instance.ChangeTime();

        // Reuses a damage board root found in the scene by this exact name. When none is found,
        // one is instantiated from the prefab and scaled to 0.02.
        DamageBoardRoot = GameObject.Find("DamageBoadRoot");
        if (DamageBoardRoot == null)
        {
            DamageBoardRoot = ResourcesManager.LoadAndInstantiate("UIRoot/DamageBoardRoot") as GameObject;
            DamageBoardRoot.transform.localScale = Vector3.one * 0.02f;
        }

        // Adds the DamageBoardManager component only when none is held yet, so a repeated Init
        // does not stack components.
        if (mDamageBoardManger == null)
        {
            mDamageBoardManger = DamageBoardRoot.AddComponent<DamageBoardManager>();
        }

        NGUITools.SetLayer(DamageBoardRoot, 0);

        mCurMapData = DataManager.GetMapDataById(mapId);

        // Counts visits: the stored count plus one. A value of 1 marks the first visit, which
        // selects the spawn-from-config branches below; any later value selects the
        // restore-from-save branches.
        mSceneEnterCount = LocalDataSaveManager.GetSceneEnterCount(mapId) + 1;
        LocalDataSaveManager.SetSceneEnterCount();

        //创建Block
        mCurSceneBlockItemData = new BlockItemObjData[mCurMapData.BlockNum][];
        // The block grid is BlockNum by BlockNum. Cells stay null until OnLoadSceneItemFinished or
        // CreateBox registers an object in them, so every reader checks for null.
        for (int i = 0; i < mCurSceneBlockItemData.Length; i++)
        {
            mCurSceneBlockItemData[i] = new BlockItemObjData[mCurMapData.BlockNum];
        }

        // The placement bitmap has one byte per 0.1 world unit, indexed by world coordinate times
        // 10 plus half the map size. SetResourcePos ORs PosType bits into it, and random resource
        // spawning reads those bits back.
        mSceneItemPosData = new byte[mCurMapData.MapSizeX][];
        for (int i = 0; i < mCurMapData.MapSizeX; i++)
        {
            mSceneItemPosData[i] = new byte[mCurMapData.MapSizeY];
        }

        // Four empty roots sit at the origin, each on its own layer (21 to 24).
        // OnLoadSceneItemFinished and the create methods parent objects under one of them and copy
        // that root's layer onto the object.
        CullDis20Root = new GameObject("CullDis20Root").transform;
        CullDis20Root.gameObject.layer = 21;
        CullDis20Root.transform.position = Vector3.zero;
        CullDis20Root.transform.rotation = Quaternion.identity;

        CullDis50Root = new GameObject("CullDis50Root").transform;
        CullDis50Root.gameObject.layer = 22;
        CullDis50Root.transform.position = Vector3.zero;
        CullDis50Root.transform.rotation = Quaternion.identity;

        CullDis100Root = new GameObject("CullDis100Root").transform;
        CullDis100Root.gameObject.layer = 23;
        CullDis100Root.transform.position = Vector3.zero;
        CullDis100Root.transform.rotation = Quaternion.identity;

        NoCullRoot = new GameObject("NoCullRoot").transform;
        NoCullRoot.gameObject.layer = 24;
        NoCullRoot.transform.position = Vector3.zero;
        NoCullRoot.transform.rotation = Quaternion.identity;

        List<SceneItemGameData> otherSceneBuildingData = null;
        // In a village map, the saved items of the paired village are loaded; the paired id is
        // picked by swapping between the two ids in the code. This list is used below to share
        // building state between the two villages.
        if (CurMapData.MapTypeE == MAP_TYPE.VILLAGE)
        {
            int otherId = CurMapData.ID == 600000 ? 600001 : 600000;
            otherSceneBuildingData = LocalDataSaveManager.GetSceneItemData(otherId);
        }

        // First visit: every fixed item from the map config is created and marked for saving, and
        // the save is written once after the loop.
        if (mSceneEnterCount == 1)
        {
            // 进入第一次生成可交互物件
            if (mCurMapData.TargetPosItemIdList != null)
            {
                //固实对象
                for (int i = 0; i < mCurMapData.TargetPosItemIdList.Count; ++i)
                {
                    SceneItemData data = DataManager.GetSceneItemDataById(mCurMapData.TargetPosItemIdList[i]);

                    // A DISAPPEAR building is skipped unless the same item id is present in the
                    // other village's save.
                    if (otherSceneBuildingData != null && data.SceneItemType == OBJ_TYPE.BUILDING)
                    {
                        if (DataManager.GetBuildingDataById(data.ID).BuildingFunctionTypeE == BUILDING_FUNCTION_TYPE.DISAPPEAR)
                        {
                            bool isExist = false;
                            for (int j = 0; j < otherSceneBuildingData.Count; j++)
                            {
                                if (data.ID == otherSceneBuildingData[j].ItemData.ID)
                                {
                                    isExist = true;
                                    break;
                                }
                            }

                            // 这种类型建筑物只存在一个，所以另一个场景没有，就不创建了
                            if (!isExist)
                                continue;
                        }
                    }

                    float xPos = mCurMapData.TargetPosItemPosList[i].x;
                    float zPos = mCurMapData.TargetPosItemPosList[i].z;
                    // World to bitmap cell conversion. For example, xPos 12.34 with MapSizeX 1000
                    // gives (int)123.4 = 123, plus 500, which is cell 623. The cast truncates
                    // toward zero.
                    int x = (int)(xPos * 10) + mCurMapData.MapSizeX / 2;
                    int y = (int)(zPos * 10) + mCurMapData.MapSizeY / 2;
                    //search collider to create left
                    RaycastHit hitInfo;
                    // Items are placed on whatever the downward scene hit finds. When no hit is
                    // found the item is skipped entirely, and its area is not reserved either.
                    if (SceneManager.GetSceneHitInfo(xPos, zPos, out hitInfo, -1))
                    {
                        SceneItemGameData sceneItemGameData = new SceneItemGameData();
                        sceneItemGameData.Pos = hitInfo.point;
                        sceneItemGameData.AnglesY = mCurMapData.TargetPosItemAngleList[i];
                        sceneItemGameData.UpDir = hitInfo.normal;
                        sceneItemGameData.ItemData = data;
                        sceneItemGameData.HP = data.MaxHP;

                        // A NORMAL building takes the larger of its config max HP and the HP saved
                        // in the other village. For example, MaxHP 100 and a saved HP of 150 give
                        // 150.
                        if (otherSceneBuildingData != null && data.SceneItemType == OBJ_TYPE.BUILDING)
                        {
                            if (sceneItemGameData.BuildingData.BuildingFunctionTypeE == BUILDING_FUNCTION_TYPE.NORMAL)
                            {
                                for (int j = 0; j < otherSceneBuildingData.Count; j++)
                                {
                                    if (data.ID == otherSceneBuildingData[j].ItemData.ID)
                                    {
                                        if (sceneItemGameData.HP < otherSceneBuildingData[j].HP)
                                        {
                                            sceneItemGameData.HP = otherSceneBuildingData[j].HP;
                                        }
                                        break;
                                    }
                                }
                            }
                        }

                        sceneItemGameData.BlockX = mCurMapData.GetBlockX(xPos);
                        sceneItemGameData.BlockY = mCurMapData.GetBlockY(zPos);

                        // Marked for saving so LocalDataSaveManager keeps it. Refreshable and
                        // random items below are marked false and are rebuilt from config on each
                        // visit instead.
                        sceneItemGameData.IsNeedSave = true;
                        //load scene item obj
                        Singleton<ObjManager>.Instance.GetSceneItemObj(sceneItemGameData, OnLoadSceneItemFinished);

                        // Reserves the surrounding bitmap cells so that later random resources
                        // keep their distance from this item.
                        SetResourcePos(x, y, data);
                    }
                }

                LocalDataSaveManager.SetSceneInfoData();
            }
        }
        else
        {
            // 读取保存的变化信息
            List<SceneItemGameData> saveItemData = LocalDataSaveManager.GetSceneItemData(mapId);
            // Later visits rebuild items from the saved list, after the same DISAPPEAR filter and
            // the same HP merge used on the first visit.
            if (saveItemData != null)
            {
                for (int i = 0; i < saveItemData.Count; ++i)
                {
                    if (otherSceneBuildingData != null && saveItemData[i].ItemData.SceneItemType == OBJ_TYPE.BUILDING)
                    {
                        if (saveItemData[i].BuildingData.BuildingFunctionTypeE == BUILDING_FUNCTION_TYPE.DISAPPEAR)
                        {
                            bool isExist = false;
                            for (int j = 0; j < otherSceneBuildingData.Count; j++)
                            {
                                if (saveItemData[i].ItemData.ID == otherSceneBuildingData[j].ItemData.ID)
                                {
                                    isExist = true;
                                    break;
                                }
                            }

                            // 这种类型建筑物只存在一个，所以另一个场景没有，就不创建了
                            if (!isExist)
                                continue;
                        }
                    }
                    RaycastHit hitInfo;
                    if (SceneManager.GetSceneHitInfo(saveItemData[i].Pos.x, saveItemData[i].Pos.z, out hitInfo, -1))
                    {
                        // A saved resource with HP at or below zero is not recreated.
                        if (saveItemData[i].ItemData.SceneItemType == OBJ_TYPE.RESOURCE && saveItemData[i].HP <= 0)
                        {
                            continue;
                        }

                        // Saved positions are snapped to the current ground again, and the block
                        // indices are recomputed from the snapped position.
                        saveItemData[i].Pos = hitInfo.point;
                        saveItemData[i].UpDir = hitInfo.normal;
                        saveItemData[i].BlockX = mCurMapData.GetBlockX(saveItemData[i].Pos.x);
                        saveItemData[i].BlockY = mCurMapData.GetBlockY(saveItemData[i].Pos.z);

                        if (otherSceneBuildingData != null && saveItemData[i].ItemData.SceneItemType == OBJ_TYPE.BUILDING)
                        {
                            if (saveItemData[i].BuildingData.BuildingFunctionTypeE == BUILDING_FUNCTION_TYPE.NORMAL)
                            {
                                for (int j = 0; j < otherSceneBuildingData.Count; j++)
                                {
                                    if (saveItemData[i].ItemData.ID == otherSceneBuildingData[j].ItemData.ID)
                                    {
                                        if (saveItemData[i].HP < otherSceneBuildingData[j].HP)
                                        {
                                            saveItemData[i].HP = otherSceneBuildingData[j].HP;
                                        }
                                        break;
                                    }
                                }
                            }
                        }

                        //load scene item obj
                        Singleton<ObjManager>.Instance.GetSceneItemObj(saveItemData[i], OnLoadSceneItemFinished);

                        int x = (int)(saveItemData[i].Pos.x * 10) + mCurMapData.MapSizeX / 2;
                        int y = (int)(saveItemData[i].Pos.z * 10) + mCurMapData.MapSizeY / 2;
                        SetResourcePos(x, y, saveItemData[i].ItemData);
                    }
                }
            }

            // 创建非固实对象
            if (mCurMapData.FlashPosItemIdList != null)
            {
                // Refreshable config items are recreated on every later visit, at full MaxHP and
                // without saving. FlashPosItemPosList and FlashPosItemAngleList are read by the
                // same index as the id list.
                for (int i = 0; i < mCurMapData.FlashPosItemIdList.Count; i++)
                {
                    SceneItemData data = DataManager.GetSceneItemDataById(mCurMapData.FlashPosItemIdList[i]);

                    // 都是限时才可刷新，在这生成更新
                    float xPos = mCurMapData.FlashPosItemPosList[i].x;
                    float zPos = mCurMapData.FlashPosItemPosList[i].z;
                    int x = (int)(xPos * 10) + mCurMapData.MapSizeX / 2;
                    int y = (int)(zPos * 10) + mCurMapData.MapSizeY / 2;
                    //search collider to create left
                    RaycastHit hitInfo;
                    if (SceneManager.GetSceneHitInfo(xPos, zPos, out hitInfo, -1))
                    {
                        SceneItemGameData sceneItemGameData = new SceneItemGameData();
                        sceneItemGameData.Pos = hitInfo.point;
                        sceneItemGameData.AnglesY = mCurMapData.FlashPosItemAngleList[i];
                        sceneItemGameData.UpDir = hitInfo.normal;
                        sceneItemGameData.ItemData = data;
                        sceneItemGameData.HP = data.MaxHP;
                        sceneItemGameData.BlockX = mCurMapData.GetBlockX(xPos);
                        sceneItemGameData.BlockY = mCurMapData.GetBlockY(zPos);

                        sceneItemGameData.IsNeedSave = false;
                        //load scene item obj
                        Singleton<ObjManager>.Instance.GetSceneItemObj(sceneItemGameData, OnLoadSceneItemFinished);

                        SetResourcePos(x, y, data);
                    }
                }
            }
        }

        //load dynamic resource item
        //create data for block
        if (mCurMapData.ResourceBlockGameData != null && SingletonDontDestoryUnity<GameManager>.Instance.IsTutorialFinish(TUTORIAL_TYPE.START_TUTORIAL))
        {
            // Random resources are generated on every visit, but only when the map has resource
            // blocks and the start tutorial is finished. None of them are saved.
            SceneItemData resourceData = null;
            for (int i = 0; i < mCurMapData.ResourceBlockGameData.Count; i++)
            {
                // Turns block indices into bitmap cell ranges. For example, BlockSizeX 100 and X 3
                // give 300 up to 400; the integer Random.Range excludes the maximum, so 300 to
                // 399.
                int xStart = mCurMapData.BlockSizeX * mCurMapData.ResourceBlockGameData[i].X;
                int xMax = mCurMapData.BlockSizeX * (mCurMapData.ResourceBlockGameData[i].X + 1);

                int yStart = mCurMapData.BlockSizeY * mCurMapData.ResourceBlockGameData[i].Y;
                int yMax = mCurMapData.BlockSizeY * (mCurMapData.ResourceBlockGameData[i].Y + 1);

                List<int> ids = mCurMapData.ResourceBlockGameData[i].BolckData.BlockDataIdList;
                List<int> nums = mCurMapData.ResourceBlockGameData[i].BolckData.BlockDataNumList;
                // ids and nums are parallel lists: nums[j] is how many of resource ids[j] to place
                // in this block.
                for (int j = 0; j < ids.Count; j++)
                {
                    resourceData = DataManager.GetSceneItemDataById(ids[j]);

                    // Failure counters for one resource id. They are never reset on success, so
                    // they count all failures for that id within this block.
                    int createFailedCount = 0;
                    int rayFailedCount = 0;

                    // A failed attempt runs k-- so the same slot is tried again. Only one counter
                    // grows for a given resource: createFailedCount when PosType is set,
                    // rayFailedCount when it is 0. So placing that id stops after 21 or 41
                    // failures respectively, even if fewer than nums[j] were placed.
                    for (int k = 0; k < nums[j]; k++)
                    {
                        //get x , the range in block
                        int x = UnityEngine.Random.Range(xStart, xMax);
                        int y = UnityEngine.Random.Range(yStart, yMax);

                        // A cell is usable when the resource has no PosType, or when the cell does
                        // not already contain all of its bits. For example, PosType 0b0010 is
                        // rejected on cell 0b0011 but accepted on cell 0b0001.
                        if (resourceData.PosType == 0 || (mSceneItemPosData[x][y] & resourceData.PosType) != resourceData.PosType)
                        {
                            // Inverse of the cell conversion. For example, x 623 with MapSizeX
                            // 1000 gives (623 - 500) / 10 = 12.3.
                            float xPos = (x - mCurMapData.MapSizeX / 2) / 10f;
                            float zPos = (y - mCurMapData.MapSizeY / 2) / 10f;

                            RaycastHit hitInfo;
                            if (SceneManager.GetSceneHitInfo(xPos, zPos, out hitInfo, -1))
                            {
                                //先判断这个点下面的layer是否为regionCollider，如果是则创建，不是则
                                if (hitInfo.collider.gameObject.layer == (int)LAYER_TYPE.REGION_COLLIDER)
                                {
                                    SceneItemGameData sceneItemGameData = new SceneItemGameData();
                                    sceneItemGameData.Pos = hitInfo.point;
                                    // Gives a random yaw from 0 to 359, because the integer
                                    // Random.Range excludes the maximum.
                                    sceneItemGameData.AnglesY = UnityEngine.Random.Range(0, 360);
                                    sceneItemGameData.UpDir = hitInfo.normal;
                                    sceneItemGameData.ItemData = resourceData;
                                    sceneItemGameData.HP = resourceData.MaxHP;
                                    // The block indices come from the resource block itself rather
                                    // than from GetBlockX/GetBlockY.
                                    sceneItemGameData.BlockX = mCurMapData.ResourceBlockGameData[i].X;
                                    sceneItemGameData.BlockY = mCurMapData.ResourceBlockGameData[i].Y;

                                    sceneItemGameData.IsNeedSave = false;
                                    Singleton<ObjManager>.Instance.GetSceneItemObj(sceneItemGameData, OnLoadSceneItemFinished);
                                    SetResourcePos(x, y, resourceData);
                                }
                                else
                                {
                                    k--;
                                    if (resourceData.PosType != 0)
                                    {
                                        createFailedCount++;
                                    }
                                    else
                                    {
                                        rayFailedCount++;
                                    }
                                    if (createFailedCount > 20)
                                        break;
                                    if (rayFailedCount > 40)
                                        break;
                                }
                            }
                            else
                            {
                                //一定要添加i--，否则如果创建失败 则会漏掉这个id的资源点的创建
                                k--;
                                if (resourceData.PosType != 0)
                                {
                                    createFailedCount++;
                                }
                                else
                                {
                                    rayFailedCount++;
                                }

                                if (createFailedCount > 20)
                                    break;
                                if (rayFailedCount > 40)
                                    break;
                            }
                        }
                        else
                        {
                            k--;
                            if (resourceData.PosType != 0)
                            {
                                createFailedCount++;
                            }
                            else
                            {
                                rayFailedCount++;
                            }
                            if (createFailedCount > 20)
                                break;
                            if (rayFailedCount > 40)
                                break;
                        }
                    }
                }
            }
        }

        //fixed monster 只有第一次进场景才生成固定机关物件
        if (mSceneEnterCount == 1)
        {
            // 只能先创建固定的
            if (mCurMapData.TargetPosMonsterIdList != null)
            {
                //固实对象
                for (int i = 0; i < mCurMapData.TargetPosMonsterIdList.Count; ++i)
                {
                    // First visit only: fixed monsters from config are created with full Hp and
                    // marked for saving, and SetSceneNpcData persists them after the loop. A
                    // monster whose position gets no ground hit is skipped.
                    NpcData data = DataManager.GetNpcDataById(mCurMapData.TargetPosMonsterIdList[i]);

                    float xPos = mCurMapData.TargetPosMonsterPosList[i].x;
                    float zPos = mCurMapData.TargetPosMonsterPosList[i].z;

                    NPCInitData initData = new NPCInitData();
                    RaycastHit hitInfo;
                    if (SceneManager.GetSceneHitInfo(xPos, zPos, out hitInfo, -1))
                    {
                        initData.Pos = hitInfo.point;
                        initData.NpcDataId = mCurMapData.TargetPosMonsterIdList[i];
                        initData.Hp = data.Hp;

                        initData.IsNeedSave = true;

                        //load scene item obj
                        Singleton<ObjManager>.Instance.GetNPC(initData, OnGetNPC);
                    }
                }

                LocalDataSaveManager.SetSceneNpcData();
            }
        }
        else
        {
            // Later visits restore the saved NPCs, snapped back to the ground. A saved NPC with no
            // ground hit is not created.
            List<NPCInitData> npcData = LocalDataSaveManager.GetSceneNpcData(mapId);
            if (npcData != null)
            {
                for (int i = 0; i < npcData.Count; i++)
                {
                    NPCInitData initData = npcData[i];
                    RaycastHit hitInfo;
                    if (SceneManager.GetSceneHitInfo(initData.Pos.x, initData.Pos.z, out hitInfo, -1))
                    {
                        initData.Pos = hitInfo.point;
                        // 加载保存过的场景逃散NPC
                        Singleton<ObjManager>.Instance.GetNPC(initData, OnGetNPC);
                    }
                }
            }

            //flash target pos monster
            if (mCurMapData.FlashPosMonsterIdList != null)
            {
                //固实对象
                for (int i = 0; i < mCurMapData.FlashPosMonsterIdList.Count; ++i)
                {
                    // Refreshable monsters are recreated from config on every later visit and are
                    // not saved.
                    NpcData data = DataManager.GetNpcDataById(mCurMapData.FlashPosMonsterIdList[i]);

                    float xPos = mCurMapData.FlashPosMonsterPosList[i].x;
                    float zPos = mCurMapData.FlashPosMonsterPosList[i].z;

                    NPCInitData initData = new NPCInitData();
                    RaycastHit hitInfo;
                    if (SceneManager.GetSceneHitInfo(xPos, zPos, out hitInfo, -1))
                    {
                        initData.Pos = hitInfo.point;
                        initData.NpcDataId = mCurMapData.FlashPosMonsterIdList[i];
                        initData.Hp = data.Hp;

                        initData.IsNeedSave = false;

                        //load scene item obj
                        Singleton<ObjManager>.Instance.GetNPC(initData, OnGetNPC);
                    }
                }
            }
        }

        //create monster  生成固定得怪物之后接着生成自动得怪物
        if (mCurMapData.MonsterBlockGameData != null)
        {
            // Random monsters are generated on every visit. Unlike resources, there is no tutorial
            // check and no bitmap check; only the REGION_COLLIDER layer test applies.
            for (int i = 0; i < mCurMapData.MonsterBlockGameData.Count; i++)
            {
                int xStart = mCurMapData.BlockSizeX * mCurMapData.MonsterBlockGameData[i].X;
                int xMax = mCurMapData.BlockSizeX * (mCurMapData.MonsterBlockGameData[i].X + 1);
                int yStart = mCurMapData.BlockSizeY * mCurMapData.MonsterBlockGameData[i].Y;
                int yMax = mCurMapData.BlockSizeY * (mCurMapData.MonsterBlockGameData[i].Y + 1);

                List<int> ids = mCurMapData.MonsterBlockGameData[i].BolckData.BlockDataIdList;
                List<int> nums = mCurMapData.MonsterBlockGameData[i].BolckData.BlockDataNumList;

                NpcData data = null;

                for (int j = 0; j < ids.Count; j++)
                {
                    // Placement of one monster id stops after 11 failed attempts (the counter must
                    // exceed 10). Successes do not reset the counter.
                    int addFailedCount = 0;

                    data = DataManager.GetNpcDataById(ids[j]);


                    for (int k = 0; k < nums[j]; k++)
                    {
                        //get x , the range in block
                        int x = UnityEngine.Random.Range(xStart, xMax);
                        int y = UnityEngine.Random.Range(yStart, yMax);

                        //get z 
                        float xPos = (x - mCurMapData.MapSizeX / 2) / 10f;
                        float zPos = (y - mCurMapData.MapSizeY / 2) / 10f;

                        //make npc init data , create npc
                        NPCInitData initData = new NPCInitData();

                        //search collider to create left
                        RaycastHit hitInfo;
                        if (SceneManager.GetSceneHitInfo(xPos, zPos, out hitInfo, -1))
                        {
                            if (hitInfo.collider.gameObject.layer == (int)LAYER_TYPE.REGION_COLLIDER)
                            {
                                initData.Pos = hitInfo.point;
                                initData.NpcDataId = ids[j];
                                initData.Hp = data.Hp;
                                initData.IsNeedSave = false;

                                //load scene item obj
                                Singleton<ObjManager>.Instance.GetNPC(initData, OnGetNPC);
                            }
                            else
                            {
                                k--;
                                addFailedCount++;
                                if (addFailedCount > 10)
                                    break;
                            }
                        }
                        else
                        {
                            //一定要添加i--，否则如果创建失败 则会漏掉这个id的资源点的创建
                            k--;
                            addFailedCount++;
                            if (addFailedCount > 10)
                                break;
                        }
                    }
                }
            }
        }

        // The player is created only after the world is spawned. mMainPlayer is cached because
        // Update, the target queries and the recycle methods all read MainPlayer.
        PlayerInitData playerInitData = new PlayerInitData(mCurMapData.PlayerPos, mCurMapData.PlayerAngle, 100);
        Singleton<ObjManager>.Instance.CreateMainPlayer(playerInitData);
        mMainPlayer = Singleton<ObjManager>.Instance.MainPlayer;

        //天气效果
        mCurWeatherManager = new WeatherEffectManager();
        mCurWeatherManager.Init();
        GameManager gameManager = SingletonDontDestoryUnity<GameManager>.Instance;
        WEATHER_TYPE type = gameManager.CurSceneWeatherType;
        // WEATHER_NIGHT_DIF is added to the weather type when IsNight is false, before
        // ResetWeather applies it.
        if (!gameManager.IsNight)
        {
            type += GameDefine.WEATHER_NIGHT_DIF;
        }
        mCurWeatherManager.ResetWeather(type);

        mReduceStateTimeCount = 0;
        // Resets the state tick timer so a fresh scene starts a full interval before the first
        // hunger or thirst reduction.
        mReduceHPVal = Mathf.FloorToInt(PlayerData.AttributeGameData.MaxHp * mReduceHPValuePercent);
    }

    /// <summary>
    /// 添加雨雾的天气
    /// </summary>
    public void EnableWeather()
    {
        // Builds the weather manager the same way Init does when none exists; otherwise it only
        // re-enables the current effect component.
        if (mCurWeatherManager == null)
        {
            mCurWeatherManager = new WeatherEffectManager();
            mCurWeatherManager.Init();
            GameManager gameManager = SingletonDontDestoryUnity<GameManager>.Instance;
            WEATHER_TYPE type = gameManager.CurSceneWeatherType;
            if (!gameManager.IsNight)
            {
                type += GameDefine.WEATHER_NIGHT_DIF;
            }
            mCurWeatherManager.ResetWeather(type);
        }
        else
        {
            mCurWeatherManager.CurWeatherEffect.enabled = true;
        }
    }

    public void DisableWeather()
    {
        // Requires mCurWeatherManager to exist already, created by Init or EnableWeather.
        mCurWeatherManager.CurWeatherEffect.enabled = false;
    }

    /// <summary>
    /// 主要用于读档后提示玩家在复活后中毒或受冻的状态
    /// 游戏过程中存活状态中毒或受冻会直接提示，而不会走到这个方法
    /// </summary>
    public override void OnLoadingFinish()
    {
        // When the BloodRoot UI is not active, it is shown first and the cold or poison notice
        // runs in its load callback; otherwise the notice is shown directly. Cold and poison are
        // checked independently, so both can be shown.
        if (PlayerData.IsCold)
        {
            if (!SingletonUnity<BloodRootLogic>.IsActive)
            {
                SingletonUnity<UIManager>.Instance.ShowUI(UIInfo.BloodRoot, (bl, obj) =>
                {
                    SingletonUnity<BloodRootLogic>.Instance.ShowCold();
                });
            }
            else
            {
                SingletonUnity<BloodRootLogic>.Instance.ShowCold();
            }
        }
        if (PlayerData.IsPoison)
        {
            if (!SingletonUnity<BloodRootLogic>.IsActive)
            {
                SingletonUnity<UIManager>.Instance.ShowUI(UIInfo.BloodRoot, (bl, obj) =>
                {
                    SingletonUnity<BloodRootLogic>.Instance.ShowPoison();
                });
            }
            else
            {
                SingletonUnity<BloodRootLogic>.Instance.ShowPoison();
            }
        }
        // The minimap reset and texture refresh run after every loading finish, whatever the
        // player's state.
        SingletonUnity<MiniMapCtl>.Instance.Reset();
        SingletonUnity<MiniMapUILogic>.Instance.UpdateTexture();
    }

    #region 创建对象
    /// <summary>
    /// 创建箱子
    /// </summary>
    /// <param name="sceneItemId"></param>
    /// <param name="pos"></param>
    /// <param name="itemList"></param>
    public override void CreateBox(int sceneItemId, Vector3 pos, List<ItemDataGameData> itemList, int npcId = -1)
    {
        //先获取INTObject预制体和它的箱子数据进行初始化
        SceneItemData data = DataManager.GetSceneItemDataById(sceneItemId);
        // The block index is computed directly from the position. For example, pos.x 12.3,
        // MapSizeX 1000 and BlockSizeX 100 give (123 + 500) / 100 = 6. The box starts with HP 200.
        SceneItemGameData gameData = new SceneItemGameData();
        gameData.ItemData = data;
        gameData.Pos = pos;
        gameData.BlockX = ((int)(pos.x * 10) + mCurMapData.MapSizeX / 2) / mCurMapData.BlockSizeX;
        gameData.BlockY = ((int)(pos.z * 10) + mCurMapData.MapSizeY / 2) / mCurMapData.BlockSizeY;
        gameData.HP = 200;

        // The box is an empty GameObject carrying a BoxObj at the given position.
        GameObject obj = new GameObject();
        obj.transform.position = pos;
        BoxObj boxObj = obj.AddComponent<BoxObj>();

        if (!string.IsNullOrEmpty(data.PrefabName))
        {
            
        }

        // After Reset, the box is parented under CullDis20Root and registered in both the item
        // list and the block grid, so GetNearestItemObj and the recycle methods treat it like any
        // loaded item.
        boxObj.Reset(gameData, itemList, npcId);
        boxObj.transform.parent = this.CullDis20Root;
        mCurSceneItemObjList.Add(boxObj);

        // The block cell is created on first use, as in OnLoadSceneItemFinished.
        if (mCurSceneBlockItemData[gameData.BlockX][gameData.BlockY] == null)
        {
            mCurSceneBlockItemData[gameData.BlockX][gameData.BlockY] = new BlockItemObjData();
        }
        mCurSceneBlockItemData[gameData.BlockX][gameData.BlockY].AddItemObj(boxObj);
    }

    public override void CreateFire(Vector3 pos)
    {
        // Any existing fire is destroyed right away, before the new one finishes loading.
        if (mCurSceneFireObj != null)
        {
            GameObject.Destroy(mCurSceneFireObj.gameObject);
            mCurSceneFireObj = null;
        }
            
        SceneItemData data = DataManager.GetSceneItemDataById(GameDefine.FireSceneItemId);
        SceneItemGameData gameData = new SceneItemGameData();
        gameData.ItemData = data;
        gameData.Pos = pos;
        gameData.BlockX = ((int)(pos.x * 10) + mCurMapData.MapSizeX / 2) / mCurMapData.BlockSizeX;
        gameData.BlockY = ((int)(pos.z * 10) + mCurMapData.MapSizeY / 2) / mCurMapData.BlockSizeY;

        // Loading is asynchronous: mCurSceneFireObj is set and PlayerData.IsNearFire becomes true
        // only when this callback runs.
        Singleton<ObjManager>.Instance.GetSceneItemObj(gameData, (GameObject obj, SceneItemGameData curData) =>
        {
            SceneFireObj fireObj = obj.GetComponent<SceneFireObj>();
            fireObj.Reset(curData);
            fireObj.transform.parent = CullDis20Root;
            mCurSceneFireObj = fireObj;

            PlayerData.IsNearFire = true;
        });
    }

    /// <summary>
    /// Wraps a loaded NPC model in a root object named "NPC" on the NPC collider layer. The root
    /// has a kinematic Rigidbody without gravity and a capsule that is 1.8 high with radius 0.4,
    /// centered at 0.9, so it spans from the root origin up to 1.8.
    /// </summary>
    private void OnGetNPC(GameObject obj, NPCInitData data)
    {
        GameObject rootObj = new GameObject();
        rootObj.name = "NPC";
        rootObj.transform.position = data.Pos;
        rootObj.layer = (int)LAYER_TYPE.NPC_COLLIDER;
        rootObj.AddComponent<Rigidbody>();
        rootObj.rigidbody.isKinematic = true;
        rootObj.rigidbody.useGravity = false;
        CapsuleCollider col = rootObj.AddComponent<CapsuleCollider>();
        col.height = 1.8f;
        col.radius = 0.4f;
        col.center = Vector3.up * 0.9f;

        // The model sits at the root's origin with no local rotation, so the root's position and
        // rotation drive it.
        obj.transform.parent = rootObj.transform;
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localRotation = Quaternion.identity;

        NPCCtl npc = rootObj.AddComponent<NPCCtl>();

        // NPCCtl lives on the root, not on the model. Adding it to mCurSceneNpcList makes the NPC
        // visible to GetNearestItemObj, GetNpcInSector, GetNpcInRange and RecycleNpcById.
        npc.Reset(data);
        mCurSceneNpcList.Add(npc);
    }

    /// <summary>
    /// 创建或者恢复后都会调用这个方法
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="itemData"></param>
    private void OnLoadSceneItemFinished(GameObject obj, SceneItemGameData itemData)
    {
        // Sets the parent and layer by type: resources with FunctionType 0 go to CullDis50Root,
        // other resources to CullDis20Root, and buildings to CullDis50Root. NGUITools.SetLayer
        // applies the layer to the object and all its children. Other item types keep their
        // current parent and layer.
        if (itemData.ItemData.SceneItemType == OBJ_TYPE.RESOURCE)
        {
            if (itemData.ItemData.FunctionType == 0)
            {
                obj.transform.parent = CullDis50Root;
                NGUITools.SetLayer(obj, CullDis50Root.gameObject.layer);
            }
            else
            {
                obj.transform.parent = CullDis20Root;
                NGUITools.SetLayer(obj, CullDis20Root.gameObject.layer);
            }
        }
        else if (itemData.ItemData.SceneItemType == OBJ_TYPE.BUILDING)
        {
            obj.transform.parent = CullDis50Root;
            NGUITools.SetLayer(obj, CullDis50Root.gameObject.layer);
        }

        // The loaded object must carry a SceneItemObj component. Reset receives the item data
        // before the object is listed.
        SceneItemObj itemObj = obj.GetComponent<SceneItemObj>();

        itemObj.Reset(itemData);

        mCurSceneItemObjList.Add(itemObj);

        // The block cell is created on first use, since the grid starts out full of nulls.
        if (mCurSceneBlockItemData[itemData.BlockX][itemData.BlockY] == null)
        {
            mCurSceneBlockItemData[itemData.BlockX][itemData.BlockY] = new BlockItemObjData();
        }
        mCurSceneBlockItemData[itemData.BlockX][itemData.BlockY].AddItemObj(itemObj);
    }
    #endregion

    #region 回收对象
    /// <summary>
    /// Clears the player's current and pre-selected targets when either points at this item, so no
    /// stale reference remains. It then removes the minimap entry, the list entry and the block
    /// entry. The GameObject itself is not destroyed here.
    /// </summary>
    public override void RescycleSceneItemObj(SceneItemObj itemObj)
    {
        //判断IntObj是否是当前预选或者选择对象，如果是要设置为null
        if (MainPlayer.CurSelectTarget == itemObj || MainPlayer.PreSelectTarget == itemObj)
        {
            MainPlayer.SelectTarget(null);
            MainPlayer.UpdatePreSelectTarget(null);
        }

        SingletonUnity<MiniMapCtl>.Instance.RecycleMinimap(itemObj.ID);

        mCurSceneItemObjList.Remove(itemObj);
        if (mCurSceneBlockItemData[itemObj.CurData.BlockX][itemObj.CurData.BlockY] != null)
        {
            mCurSceneBlockItemData[itemObj.CurData.BlockX][itemObj.CurData.BlockY].RemoveItemObj(itemObj);
        }
    }

    public override void RecycleSceneItemById(int id)
    {
        // Calls the base method first, then recycles only the first listed item with a matching
        // ID; nothing happens if none matches.
        base.RecycleSceneItemById(id);
        SceneItemObj itemObj = null;
        for (int i = 0; i < mCurSceneItemObjList.Count; i++)
        {
            if (mCurSceneItemObjList[i].ID == id)
            {
                itemObj = mCurSceneItemObjList[i];
                break;
            }
        }
        if (itemObj != null)
        {
            RescycleSceneItemObj(itemObj);
        }
    }

    public override void RecycleNpcById(int id)
    {
        // Recycles only the first NPC with a matching ID.
        for (int i = 0; i < mCurSceneNpcList.Count; i++)
        {
            if (mCurSceneNpcList[i].ID == id)
            {
                RecycleNpc(mCurSceneNpcList[i] as NPCCtl);
                break;
            }
        }
    }

    public override void RecycleNpc(NPCCtl npc)
    {
        base.RecycleNpc(npc);
        SingletonUnity<MiniMapCtl>.Instance.RecycleMinimap(npc.ID);
        mCurSceneNpcList.Remove(npc);

        // The integer Random.Range(0, 5) gives 0 to 4, so one of five lines is shown with equal
        // chance; 4 falls to the else branch.
        int randVal = UnityEngine.Random.Range(0, 5);
        if (randVal == 0)
        {
            PlayerDialog.StaticShowWord(DataManager.GetTextById(3801));
        }
        else if (randVal == 1)
        {
            PlayerDialog.StaticShowWord(DataManager.GetTextById(3802));
        }
        else if (randVal == 2)
        {
            PlayerDialog.StaticShowWord(DataManager.GetTextById(3805));
        }
        else if (randVal == 3)
        {
            PlayerDialog.StaticShowWord(DataManager.GetTextById(3804));
        }
        else
        {
            PlayerDialog.StaticShowWord(DataManager.GetTextById(3803));
        }
    }
    #endregion

    //获取最近的sceneItemObj
    public override Obj GetNearestItemObj(Vector3 pos)
    {
        //先判断NPC 的距离
        for (int i = 0; i < mCurSceneNpcList.Count; i++)
        {
            // Living NPCs take priority: the first one in list order within 3 units is returned,
            // even if it is not the closest, and items are not checked at all.
            if (!mCurSceneNpcList[i].IsDie)
            {
                if (Vector3.Distance(mCurSceneNpcList[i].Position, pos) < 3)
                    return mCurSceneNpcList[i];
            }
        }

        // Computes the block index of pos. pos must map inside the grid, because this block is
        // indexed without a bounds check.
        int x = ((int)(pos.x * 10) + mCurMapData.MapSizeX / 2) / mCurMapData.BlockSizeX;
        int z = ((int)(pos.z * 10) + mCurMapData.MapSizeY / 2) / mCurMapData.BlockSizeY;

        // The block center in world units. For example, block 6 with BlockSizeX 100 and MapSizeX
        // 1000 gives (600 - 500 + 50) / 10 = 15.
        Vector3 blockCenter = new Vector3((x * mCurMapData.BlockSizeX - mCurMapData.MapSizeX / 2 + mCurMapData.BlockSizeX / 2) / 10f, 0, (z * mCurMapData.BlockSizeY - mCurMapData.MapSizeY / 2 + mCurMapData.BlockSizeY / 2) / 10f);
        List<List<SceneItemObj>> checkList = new List<List<SceneItemObj>>();

        if (mCurSceneBlockItemData[x][z] != null)
        {
            checkList.Add(mCurSceneBlockItemData[x][z].ItemList);
        }

        // Only the neighbor on the side of the center where pos lies is added, because nearer
        // items across the other edge are farther than the 8-unit limit allows for most of the
        // block. For example, pos.x 12 is below 15, so column x - 1. At most four blocks are
        // searched: own, side, diagonal and vertical.
        int checkPosX = 0;
        int checkPosZ = 0;
        if (pos.x < blockCenter.x)
        {
            checkPosX = x - 1;
        }
        else
        {
            checkPosX = x + 1;
        }
        if (pos.z < blockCenter.z)
        {
            checkPosZ = z - 1;
        }
        else
        {
            checkPosZ = z + 1;
        }

        // The diagonal block is used only when both neighbor indices are in range. When the side
        // column is out of range, only the vertical neighbor is added.
        if (checkPosX >= 0 && checkPosX < mCurMapData.BlockNum)
        {
            if (mCurSceneBlockItemData[checkPosX][z] != null && mCurSceneBlockItemData[checkPosX][z] != null)
            {
                checkList.Add(mCurSceneBlockItemData[checkPosX][z].ItemList);
            }

            if (checkPosZ >= 0 && checkPosZ < mCurMapData.BlockNum)
            {
                if (mCurSceneBlockItemData[checkPosX][checkPosZ] != null)
                {
                    checkList.Add(mCurSceneBlockItemData[checkPosX][checkPosZ].ItemList);
                }
                if (mCurSceneBlockItemData[x][checkPosZ] != null)
                {
                    checkList.Add(mCurSceneBlockItemData[x][checkPosZ].ItemList);
                }
            }
        }
        else if (checkPosZ >= 0 && checkPosZ < mCurMapData.BlockNum)
        {
            if (mCurSceneBlockItemData[x][checkPosZ] != null)
            {
                checkList.Add(mCurSceneBlockItemData[x][checkPosZ].ItemList);
            }
        }


        ////初始设为最大
        float curMinSqrDis = float.MaxValue;
        float sqrDis = float.MaxValue;
        SceneItemObj obj = null;
        for (int i = 0; i < checkList.Count; i++)
        {
            for (int j = 0; j < checkList[i].Count; j++)
            {
                sqrDis = (pos - checkList[i][j].transform.position).sqrMagnitude;
                // Only items within the 8-unit limit count, so null comes back when nothing is
                // that close.
                if (sqrDis < MIN_CHECK_DIS && sqrDis < curMinSqrDis)
                {
                    curMinSqrDis = sqrDis;
                    obj = checkList[i][j];
                }
            }
        }

        return obj;
    }

    /// <summary>
    /// 查找需要区别ItemId，类似查找tree，resource等
    /// </summary>
    /// <param name="pos"></param>
    /// <param name="type"></param>
    public override Obj GetNearestItemObjByType(Vector3 pos, int type, int functionType)
    {
        // Uses the same block and neighbor scheme as GetNearestItemObj, but picks the side from
        // the remainder inside the block. For example, cell 623 % 100 = 23 is below 50, so column
        // x - 1.
        int x = ((int)(pos.x * 10) + mCurMapData.MapSizeX / 2) / mCurMapData.BlockSizeX;
        int z = ((int)(pos.z * 10) + mCurMapData.MapSizeY / 2) / mCurMapData.BlockSizeY;

        List<List<SceneItemObj>> checkList = new List<List<SceneItemObj>>();
        if (mCurSceneBlockItemData[x][z] != null)
        {
            checkList.Add(mCurSceneBlockItemData[x][z].ItemList);
        }

        int checkPosX = 0;
        int checkPosZ = 0;
        if (((int)(pos.x * 10) + mCurMapData.MapSizeX / 2) % mCurMapData.BlockSizeX < mCurMapData.BlockSizeX / 2)
        {
            checkPosX = x - 1;
        }
        else
        {
            checkPosX = x + 1;
        }
        if (((int)(pos.z * 10) + mCurMapData.MapSizeY / 2) % mCurMapData.BlockSizeY < mCurMapData.BlockSizeY / 2)
        {
            checkPosZ = z - 1;
        }
        else
        {
            checkPosZ = z + 1;
        }

        if (checkPosX >= 0 && checkPosX < mCurMapData.BlockNum)
        {
            if (mCurSceneBlockItemData[checkPosX][z] != null && mCurSceneBlockItemData[checkPosX][z] != null)
            {
                checkList.Add(mCurSceneBlockItemData[checkPosX][z].ItemList);
            }

            if (checkPosZ >= 0 && checkPosZ < mCurMapData.BlockNum)
            {
                if (mCurSceneBlockItemData[checkPosX][checkPosZ] != null)
                {
                    checkList.Add(mCurSceneBlockItemData[checkPosX][checkPosZ].ItemList);
                }
                if (mCurSceneBlockItemData[x][checkPosZ] != null)
                {
                    checkList.Add(mCurSceneBlockItemData[x][checkPosZ].ItemList);
                }
            }
        }
        else if (checkPosZ >= 0 && checkPosZ < mCurMapData.BlockNum)
        {
            if (mCurSceneBlockItemData[x][checkPosZ] != null)
            {
                checkList.Add(mCurSceneBlockItemData[x][checkPosZ].ItemList);
            }
        }

        ////初始设为最大
        float curMinSqrDis = float.MaxValue;
        float sqrDis = float.MaxValue;
        SceneItemObj obj = null;
        for (int i = 0; i < checkList.Count; i++)
        {
            for (int j = 0; j < checkList[i].Count; j++)
            {
                // Items must match both ItemType and FunctionType. There is no distance limit
                // here, so the closest match in the searched blocks is returned, however far away.
                if (checkList[i][j].CurData.ItemData.ItemType != type || checkList[i][j].CurData.ItemData.FunctionType != functionType)
                {
                    continue;
                }

                sqrDis = (pos - checkList[i][j].transform.position).sqrMagnitude;
                if (sqrDis < curMinSqrDis)
                {
                    curMinSqrDis = sqrDis;
                    obj = checkList[i][j];
                }
            }
        }

        return obj;
    }

    /// <summary>
    /// 查找具体王槽目标
    /// </summary>
    public override Obj GetTargetItemObjByType(int type, int functionType)
    {
        // Scans the whole grid and returns the first item in grid order (by i, then j) that
        // matches both ItemType and FunctionType, or null if none matches. Distance plays no part.
        List<List<SceneItemObj>> checkList = new List<List<SceneItemObj>>();

        for (int i = 0; i < mCurSceneBlockItemData.Length; i++)
        {
            for (int j = 0; j < mCurSceneBlockItemData[i].Length; j++)
            {
                if (mCurSceneBlockItemData[i][j] != null)
                {
                    checkList.Add(mCurSceneBlockItemData[i][j].ItemList);
                }
            }
        }

        SceneItemObj obj = null;
        bool isChoose = false;
        for (int i = 0; i < checkList.Count; i++)
        {
            for (int j = 0; j < checkList[i].Count; j++)
            {
                if (checkList[i][j].CurData.ItemData.ItemType != type || checkList[i][j].CurData.ItemData.FunctionType != functionType)
                {
                    continue;
                }

                obj = checkList[i][j];
                isChoose = true;
                break;
            }

            if (isChoose)
            {
                break;
            }
        }

        return obj;
    }

    /// <summary>
    /// 设置资源碰撞
    /// </summary>
    /// <param name="x"></param>
    /// <param name="y"></param>
    /// <param name="data"></param>
    private void SetResourcePos(int x, int y, SceneItemData data)
    {
        // Marks a diamond of cells around (x, y) with i + j below SameTypeRadius, mirrored into
        // all four quadrants. Cells with i + j below AllTypeRadius get POSTYPE.ALL, and the rest
        // get data.PosType. For example, SameTypeRadius 3 and AllTypeRadius 1 give ALL at the
        // center and PosType at the five cells (1,0), (0,1), (2,0), (1,1) and (0,2), mirrored.
        // Axis cells are written more than once, which has no effect because the bits are ORed.
        if (data.PosType == 0)
        {
            return;
        }
        for (int i = 0; i < data.SameTypeRadius; i++)
        {
            //从左下开始算，以x,y点画一个菱形
            for (int j = 0; j < data.SameTypeRadius - i; j++)
            {
                byte posType = 0;
                if (i + j < data.AllTypeRadius)
                {
                    posType = (byte)POSTYPE.ALL;
                }
                else
                {
                    posType = data.PosType;
                }

                if (x + i < mSceneItemPosData.Length && y + j < mSceneItemPosData[0].Length)
                {
                    mSceneItemPosData[x + i][y + j] |= posType;
                }
                if (x + i < mSceneItemPosData.Length && y - j > 0)
                {
                    mSceneItemPosData[x + i][y - j] |= posType;
                }
                if (x - i > 0 && y + j < mSceneItemPosData[0].Length)
                {
                    mSceneItemPosData[x - i][y + j] |= posType;
                }
                if (x - i > 0 && y - j > 0)
                {
                    mSceneItemPosData[x - i][y - j] |= posType;
                }
            }
        }
    }

    public override void Update()
    {
        // The pre-select search runs at most every 0.5 seconds and only while nothing is selected.
        // The timer resets only when the search runs, so after a deselect the search happens on
        // the next frame.
        mCheckTimeInterval += Time.deltaTime;
        if (mCheckTimeInterval > 0.5f && MainPlayer.CurSelectTarget == null)
        {
            mCheckTimeInterval = 0;
            Obj newObj = GetNearestItemObj(MainPlayer.transform.position);
            MainPlayer.UpdatePreSelectTarget(newObj);
        }

        // Player stats advance every frame, whatever the selection state.
        UpdatePlayerValue();
    }

    /// <summary>
    /// 更新玩家状态
    /// </summary>
    private void UpdatePlayerValue()
    {
        // While the player is dead, all stat timers stop, so no hunger, HP or cold ticks pile up.
        if (MainPlayer.IsDie)
        {
            return;
        }

        mReduceStateTimeCount += Time.deltaTime;
        // Subtracting the interval keeps the leftover time, but at most one tick happens per
        // frame.
        if (mReduceStateTimeCount > GameDefine.ReduceStateTimeInterval)
        {
            mReduceStateTimeCount -= GameDefine.ReduceStateTimeInterval;

            // The reduction is the normal amount plus the sick and cold extras, scaled by
            // LoseCondition and floored. For example, a sum of 3 times 1.5 gives floor(4.5) = 4.
            mHungryStateReduceVal = GameDefine.NormalStateHungryReduceVal;
            mThistyStateReduceVal = GameDefine.NormalStateThistyReduceVal;
            if (PlayerData.IsSick)
            {
                mHungryStateReduceVal += GameDefine.SickStateHungryReduceVal;
                mThistyStateReduceVal += GameDefine.SickStateThistyReduceVal;
            }

            if (PlayerData.IsCold)
            {
                mHungryStateReduceVal += GameDefine.ColdStateHungryReduceVal;
                mThistyStateReduceVal += GameDefine.ColdStateThistyReduceVal;
            }

            // Values are only reduced while positive, so one tick can push them below zero. The HP
            // tick then clamps them back to 0.
            if (PlayerData.Thirsty > 0)
            {
                PlayerData.Thirsty -= Mathf.FloorToInt(mThistyStateReduceVal * PlayerData.LoseCondition);
            }

            if (PlayerData.Hungry > 0)
            {
                PlayerData.Hungry -= Mathf.FloorToInt(mHungryStateReduceVal * PlayerData.LoseCondition);
            }
        }

        mReduceHPTimeCount += Time.deltaTime;

        if (mReduceHPTimeCount > GameDefine.ReduceHPTimeInterval)
        {
            mReduceHPTimeCount -= GameDefine.ReduceHPTimeInterval;
            // HP loss is rebuilt every tick from poison, zero thirst and zero hunger; nothing is
            // taken when none of these apply.
            mReduceHPVal = 0;
            if (PlayerData.IsPoison)
            {
                mReduceHPVal += GameDefine.PoisonStateReduceHPVal;
            }

            if (PlayerData.Thirsty <= 0)
            {
                PlayerData.Thirsty = 0;
                mReduceHPVal += GameDefine.ThistyStateReduceHPVal;
            }

            if (PlayerData.Hungry <= 0)
            {
                PlayerData.Hungry = 0;
                mReduceHPVal += GameDefine.HungryStateReduceHPVal;
            }

            if (mReduceHPVal > 0)
            {
                // The damage label follows a fixed priority: poison, sick, cold, zero hunger, zero
                // thirst. Sick and cold add no HP loss themselves, but they can still label damage
                // caused by hunger or thirst.
                DAMAGE_TYPE type = DAMAGE_TYPE.HUNGRY;
                if (PlayerData.IsPoison)
                { type = DAMAGE_TYPE.POISON; }
                else if (PlayerData.IsSick)
                { type = DAMAGE_TYPE.SICK; }
                else if (PlayerData.IsCold)
                { type = DAMAGE_TYPE.COLD; }
                else if (PlayerData.Hungry == 0)
                { type = DAMAGE_TYPE.HUNGRY; }
                else if (PlayerData.Thirsty == 0)
                { type = DAMAGE_TYPE.THIRSTY; }
                // Passes the new absolute HP, the current HP minus the loss, rather than a delta.
                MainPlayer.ChangeHP(MainPlayer.AttributeGameData.CurHp - mReduceHPVal, type, 0);    
            }
        }
        // Cold rises only on maps with a positive ColdValue and only while ColdVal is below
        // ColdDefVal. For example, 95 plus 10 reaches 105, past 100, and InCold is called; after
        // that, no more cold is added, so InCold fires once per crossing.
        if (mCurMapData.ColdValue > 0)
        {
            mColdValTimeCount += Time.deltaTime;
            if (mColdValTimeCount > GameDefine.ColdValTimeInterval)
            {
                mColdValTimeCount -= GameDefine.ColdValTimeInterval;
                if (PlayerData.ColdVal < PlayerData.ColdDefVal)
                {
                    PlayerData.ColdVal += mCurMapData.ColdValue;
                    if (PlayerData.ColdVal >= PlayerData.ColdDefVal)
                    {
                        MainPlayer.InCold();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns every living NPC that AreaCheckTool places inside the sector in front of
    /// sourceTrans, given the distance and angle.
    /// </summary>
    public override List<CharacterRootCtl> GetNpcInSector(Transform sourceTrans, float angle, float dis)
    {
        List<CharacterRootCtl> targetList = new List<CharacterRootCtl>();

        for (int i = 0; i < mCurSceneNpcList.Count; i++)
        {
            if (mCurSceneNpcList[i].IsDie)
                continue;

            if (AreaCheckTool.CheckInSector(mCurSceneNpcList[i].Position, sourceTrans, dis, angle))
            {
                targetList.Add(mCurSceneNpcList[i]);
            }
        }

        return targetList;
    }

    public override List<CharacterRootCtl> GetNpcInRange(Vector3 center, float dis)
    {
        List<CharacterRootCtl> targetList = new List<CharacterRootCtl>();

        // Compares squared distances to avoid square roots. The bound is strict, so an NPC exactly
        // at distance dis is left out.
        float checkRadius = dis * dis;
        for (int i = 0; i < mCurSceneNpcList.Count; i++)
        {
            if (mCurSceneNpcList[i].IsDie)
                continue;

            if ((mCurSceneNpcList[i].Position - center).sqrMagnitude < checkRadius)
            {
                targetList.Add(mCurSceneNpcList[i]);
            }
        }

        return targetList;
    }
}
