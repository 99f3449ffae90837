/*
 * Configuration row for a building, with values stored as integers in tenths and converted on
 * read: position and radius become metres, and animation time becomes seconds. Produced item ids
 * and resource outputs are kept as delimited strings. They are parsed on first access into cached
 * lists, so later edits to Produce or Resource are not seen.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuildingData
{
    public int ID = -1;//ID
    public int PosX;//X坐标
    public int PosY;//Y坐标
    public int PosZ;//Z坐标
    public int AngleX;//X方向角度
    public int AngleY;//Y方向角度
    public int AngleZ;//Z方向角度
    public int Radius;//物体半径
    public string Produce = string.Empty;//生产的物品
    List<int> mProduceIdList;//生产的物品的ID列表
    public string Resource;//建筑的产出
    List<int> mResourceIdList;//建筑产出物品ID列表
    List<int> mResourceNumList;//建筑产出物品数量列表
    public string Desc;//描述
    public string Name;//名字
    public int UnlockLevel;
    public int BuildingType;
    public int UnlockAnim;//建造过程播放的动作
    public int AnimTime;//播放时间

    /// <summary>
    /// 建筑半径 m
    /// </summary>
    public float RadiusMeter
    {
        get
        {
            // Example: Radius 25 gives 2.5.
            return Radius / 10f;
        }
    }

    /// <summary>
    /// 坐标
    /// </summary>
    public Vector3 Pos
    {
        get
        {
            // Each axis is divided by 10, so PosX 15 gives x = 1.5. The angles below are used as
            // stored, without scaling.
            return new Vector3(PosX / 10f, PosY / 10f, PosZ / 10f);
        }
    }

    /// <summary>
    /// 角度
    /// </summary>
    public Vector3 Angle
    {
        get
        {
            return new Vector3(AngleX, AngleY, AngleZ);
        }
    }

    /// <summary>
    /// 生产的物品
    /// </summary>
    public List<int> ProduceIdList
    {
        get
        {
            if (mProduceIdList == null)
            {
                mProduceIdList = new List<int>();
                // The format is ids joined by ';', so "101;102" gives [101, 102]. An empty string
                // gives an empty list. Any non-integer entry, such as an empty one after a
                // trailing ';', makes int.Parse throw.
                if (!string.IsNullOrEmpty(Produce))
                {
                    string[] temp = Produce.Split(';');
                    for (int i = 0, imax = temp.Length; i < imax; i++)
                    {
                        mProduceIdList.Add(int.Parse(temp[i]));
                    }
                }
            }
            return mProduceIdList;
        }
    }

    /// <summary>
    /// 初始化
    /// </summary>
    private void InitResource()
    {
        if (mResourceIdList == null)
        {
            // Both lists are built in one pass, so index i in each refers to the same output. Each
            // entry is id_count, so "5_3;6_1" gives ids [5, 6] and counts [3, 1]. An entry without
            // '_' throws on temp[1].
            mResourceIdList = new List<int>();
            mResourceNumList = new List<int>();
            if (!string.IsNullOrEmpty(Resource))
            {
                string[] resList = Resource.Split(';');
                for (int i = 0; i < resList.Length; i++)
                {
                    string[] temp = resList[i].Split('_');
                    mResourceIdList.Add(int.Parse(temp[0]));
                    mResourceNumList.Add(int.Parse(temp[1]));
                }
            }
        }
    }

    /// <summary>
    /// 建筑产出物品
    /// </summary>
    public List<int> ResourceIdList
    {
        get
        {
            InitResource();
            return mResourceIdList;
        }
    }

    /// <summary>
    /// 建筑产出数量
    /// </summary>
    public List<int> ResourceNumList
    {
        get
        {
            InitResource();
            return mResourceNumList;
        }
    }

    public BUILDING_FUNCTION_TYPE BuildingFunctionTypeE
    {
        get
        {
            // Plain cast with no range check; a number not in the enum gives a value with no name.
            return (BUILDING_FUNCTION_TYPE)BuildingType;
        }
    }

    /// <summary>
    /// 动画持续时间(秒)
    /// </summary>
    public float AnimTimeS
    {
        get { return AnimTime / 10f; }
    }
}
