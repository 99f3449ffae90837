/*
 * Runtime state of one object placed in the scene: its config row, position, rotation, surface
 * normal, block coordinates, hit points and a save flag.
 */
using UnityEngine;

public class SceneItemGameData
{
    private SceneItemData mItemData;               //场景物体配置数据
    private BuildingData mBuildingData;             //建筑配置数据
    private int mHP;                                 //血量

    public Vector3 Pos;                             //位置
    public float AnglesY;                              //角度

    public Vector3 UpDir;                           //物体的朝向   法线方向
       
    public  int BlockX;//建筑的坐标
    public int BlockY; //只有建筑才有



    /// <summary>
    /// Defaults to false, so a new item is not saved until a caller sets it.
    /// </summary>
    public bool IsNeedSave = false;//是否需要保存

    public SceneItemGameData()
    {
        
    }
    /// <summary>
    /// 场景物体配置数据
    /// </summary>
    public SceneItemData ItemData
    {
        get 
        {
            return mItemData;
        }
        set 
        {
            mItemData = value;
        }
    }


    /// <summary>
    /// 建筑配置数据
    /// </summary>
    public BuildingData BuildingData
    {
        get
        {
         
           
            // Lazy lookup that caches only for BUILDING-type items; other items get null on every
            // call. ItemData must be set first, since its type is read here.
            if (mBuildingData == null)
            if (mItemData.SceneItemType == OBJ_TYPE.BUILDING)
            {
                mBuildingData = DataManager.GetBuildingDataById(mItemData.ID);
            }

            return mBuildingData;
        }
    }

    /// <summary>
    /// 血量
    /// </summary>  
    public int HP
    {
        get 
        {
            return mHP;
        }
        set 
        {
            mHP = value;
        }
    }
}
