/*
 * Configuration for a selectable map region: where its model sits on the world map, its scale and
 * walk speed factor, and the day, night and special scenes it opens. It also holds the regions it
 * connects to and what it costs to unlock. Integer fields are scaled on read: positions and
 * WalkParam by 1/10, Scale by 1/100. Delimited strings for links and unlock items are parsed
 * lazily into cached lists, which stay null when the source string is empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChooseMapData
{
    public int ID = -1;
    public string ModelName = string.Empty;
    public int PosX;
    public int PosZ;
    public float AngleY;
    public int DaySceneId = -1;
    public int NightSceneId = -1;
    public int SpecialSceneId = -1;

    MapData mDayMapData;
    MapData mNightMapData;
    MapData mSpecialMapData;

    public int Scale = 100;
    public string LinkMap = string.Empty;
    /// <summary>
    /// 连通地图的ID
    /// </summary>
    List<int> mLinkMapList;

    public int Res1 = -1;

    public int Res2 = -1;

    public int Res3 = -1;

    public int UnlockLevel;

    public int UnlockDay;

    public string UnlockItem;

    List<int> mUnlockItemIdList;

    List<int> mUnlockItemNumList;

    public int MapType;

    public int WalkParam = 10;

    /// <summary>
    /// 坐标
    /// </summary>
    public Vector3 Pos
    {
        get
        {
            // Height comes from SceneManager.GetHitHeight at the flat V3Pos, so it is recomputed
            // on each read rather than stored.
            return new Vector3(PosX / 10f, SceneManager.GetHitHeight(V3Pos), PosZ / 10f);
        }
    }

    public Vector2 V2Pos
    {
        get
        {
            return new Vector2(PosX / 10f, PosZ / 10f);
        }
    }

    public Vector3 V3Pos
    {
        get
        {
            return new Vector3(PosX / 10f, 0, PosZ / 10f);
        }
    }

    /// <summary>
    /// 模型缩放
    /// </summary>
    public float ModelScale
    {
        get
        {
            // The default Scale of 100 gives 1.0; 150 gives 1.5.
            return Scale / 100f;
        }
    }

    public MapData DayMapData
    {
        get
        {
            // Looked up from DataManager on every read, not cached.
            return DataManager.GetMapDataById(DaySceneId);
        }
    }

    public MapData NightMapData
    {
        get
        {
            return DataManager.GetMapDataById(NightSceneId);
        }
    }

    public MapData SpecialMapData
    {
        get
        {
            return DataManager.GetMapDataById(SpecialSceneId);
        }
    }

    /// <summary>
    /// 连通地图的ID
    /// </summary>
    public List<int> LinkMapList
    {
        get
        {
            // Unlike BuildingData's lists, this stays null when LinkMap is empty, so callers must
            // check for null; "3;4" gives [3, 4].
            if (mLinkMapList == null && !string.IsNullOrEmpty(LinkMap))
            {
                mLinkMapList = new List<int>();

                string[] mapList = LinkMap.Split(';');
                for (int i = 0; i < mapList.Length; i++)
                {
                    mLinkMapList.Add(int.Parse(mapList[i]));
                }
            }

            return mLinkMapList;
        }
    }

    private void InitUnlockItem()
    {
        // Each entry is id_count, so "7_10;8_2" gives ids [7, 8] and counts [10, 2]. Both lists
        // stay null when UnlockItem is empty, and an entry without '_' throws.
        if (mUnlockItemIdList == null && !string.IsNullOrEmpty(UnlockItem))
        {
            mUnlockItemIdList = new List<int>();
            mUnlockItemNumList = new List<int>();

            string[] temp = UnlockItem.Split(';');
            for (int i = 0, imax = temp.Length; i < imax; i++)
            {
                var itemData = temp[i].Split('_');
                mUnlockItemIdList.Add(int.Parse(itemData[0]));
                mUnlockItemNumList.Add(int.Parse(itemData[1]));
            }
        }
    }

    /// <summary>
    /// 资源地解锁物品ID
    /// </summary>
    public List<int> UnlockItemIdList
    {
        get
        {
            InitUnlockItem();
            return mUnlockItemIdList;
        }
    }

    /// <summary>
    /// 资源地解锁物品数量
    /// </summary>
    public List<int> UnlockItemNumList
    {
        get
        {
            InitUnlockItem();
            return mUnlockItemNumList;
        }
    }

    public CHOOSE_MAP_TYPE MapTypeE
    {
        get { return (CHOOSE_MAP_TYPE)MapType; }
    }

    /// <summary>
    /// 速度参数
    /// </summary>
    public float WalkParamF
    {
        // The default WalkParam of 10 gives 1.0.
        get { return WalkParam / 10f; }
    }
}
