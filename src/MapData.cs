/*
 * Describes one map: scene loading flags, its size in tenths of a metre split into a BlockNum by
 * BlockNum grid, the player's start pose, and lists of item and monster placements. Each placement
 * string is parsed the first time its property is read, then cached in private fields. Most
 * placement properties return null when their source text is empty. GetBlockX and GetBlockY turn
 * world metres into grid cells using MapSizeX, MapSizeY and BlockNum. The block lists from
 * MapResource and MapMonster use the same zero-based cell numbers.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

public class MapData
{
    public int ID = -1;
    public string SceneName = string.Empty;
    public int Snow;
    public int LightMapNum = 1;
    public int IsDirectLoad;
    public int MinLevel;
    public string Name = string.Empty;
    public string Desc = string.Empty;
    public string LoadingPic = string.Empty;
    public string MiniMapPic = string.Empty;

    /// <summary>
    /// BlockNum is the number of blocks along each axis. It divides both MapSizeX and MapSizeY, so
    /// zero makes every block-size getter and GetBlockX and GetBlockY throw DivideByZeroException.
    /// </summary>
    public int BlockNum = 1;
    public int MapType;
    public int MapSizeX;
    public int MapSizeY;
    public int MiniMapSizeX;
    public int MiniMapSizeY;

    public string MapResource = string.Empty;
    private List<MapBlockGameData> mResourceBlockGameData = null;

    public string MapMonster = string.Empty;
    private List<MapBlockGameData> mMonsterBlockGameData = null;

    public string StartPos = string.Empty;
    public string StartAngle = string.Empty;
    /// <summary>
    /// posList and angleList double as the "already parsed" flags for PlayerPos and PlayerAngle.
    /// </summary>
    private string[] posList = null;
    private string[] angleList = null;
    private Vector3 mPlayerPos = Vector3.zero;
    private Vector3 mPlayerAngle = Vector3.zero;

    public int ThreatVal;

    #region 地图物品布置
    public string PosItem = string.Empty;
    public MAP_TYPE MapTypeE
    {
        get { return (MAP_TYPE)MapType; }
    }

    /// <summary>
    /// Scales metres to tenths, shifts by half the map so the centre lands mid-grid, then divides
    /// by the block size. With MapSizeX = 2000 and BlockNum = 4, BlockSizeX is 500. Then posX =
    /// -37.5 gives (-375 + 1000) / 500 = 1, and posX = 100 gives 4, which equals BlockNum.
    /// </summary>
    public int GetBlockX(float posX)
    {
        // The cast truncates toward zero, so 12.37 becomes 123.
        int x = (int)(posX * 10);
        return (x + MapSizeX / 2) / BlockSizeX;
    }

    /// <summary>
    /// Same steps as GetBlockX on the Y axis, using MapSizeY and BlockSizeY.
    /// </summary>
    public int GetBlockY(float posY)
    {
        int y = (int)(posY * 10);
        return (y + MapSizeY / 2) / BlockSizeY;
    }

    /// <summary>
    /// Integer division drops any remainder: MapSizeX 2010 with BlockNum 4 gives 502.
    /// </summary>
    public int BlockSizeX
    {
        get
        {
            return MapSizeX / BlockNum;
        }
    }

    /// <summary>
    /// Keeps whole metres only, so a block size of 505 gives 50.
    /// </summary>
    public int BlockSizeXMeter
    {
        get
        {
            return BlockSizeX / 10;
        }
    }

    public int BlockSizeY
    {
        get
        {
            return MapSizeY / BlockNum;
        }
    }

    public int BlockSizeYMeter
    {
        get
        {
            return BlockSizeY / 10;
        }
    }

    /// <summary>
    /// MapResource entries read "x_y_blockId" with one-based x and y, so "2_3_7" becomes cell (1,
    /// 2) holding block 7 from DataManager.GetMapBlockDataById. The property stays null while
    /// MapResource is empty.
    /// </summary>
    public List<MapBlockGameData> ResourceBlockGameData
    {
        get
        {
            if (null == mResourceBlockGameData && !string.IsNullOrEmpty(MapResource))
            {
                mResourceBlockGameData = new List<MapBlockGameData>();

                string[] blockArray = MapResource.Split(';');
                for (int i = 0; i < blockArray.Length; ++i)
                {
                    string[] blockIdXY = blockArray[i].Split('_');
                    MapBlockGameData blockGameData = new MapBlockGameData();
                    // Subtracting 1 makes the cells zero-based, which matches the range GetBlockX
                    // and GetBlockY return for positions inside the map.
                    blockGameData.X = int.Parse(blockIdXY[0]) - 1;
                    blockGameData.Y = int.Parse(blockIdXY[1]) - 1;
                    blockGameData.BolckData = DataManager.GetMapBlockDataById(int.Parse(blockIdXY[2]));

                    mResourceBlockGameData.Add(blockGameData);
                }
            }
            return mResourceBlockGameData;
        }
    }

    /// <summary>
    /// Parsed exactly like ResourceBlockGameData, but from MapMonster.
    /// </summary>
    public List<MapBlockGameData> MonsterBlockGameData
    {
        get
        {
            if (null == mMonsterBlockGameData && !string.IsNullOrEmpty(MapMonster))
            {
                mMonsterBlockGameData = new List<MapBlockGameData>();

                string[] blockArray = MapMonster.Split(';');
                for (int i = 0; i < blockArray.Length; ++i)
                {
                    string[] blockIdXY = blockArray[i].Split('_');
                    MapBlockGameData blockGameData = new MapBlockGameData();
                    blockGameData.X = int.Parse(blockIdXY[0]) - 1;
                    blockGameData.Y = int.Parse(blockIdXY[1]) - 1;
                    blockGameData.BolckData = DataManager.GetMapBlockDataById(int.Parse(blockIdXY[2]));

                    mMonsterBlockGameData.Add(blockGameData);
                }
            }
            return mMonsterBlockGameData;
        }
    }

    /// <summary>
    /// True only when IsDirectLoad is 0; any other value gives false.
    /// </summary>
    public bool IsBundleSceneBool
    {
        get
        {
            return IsDirectLoad == 0;
        }
    }

    /// <summary>
    /// StartPos reads "x;y;z" in tenths, so "125;0;-40" gives (12.5, 0, -4). Unlike the placement
    /// strings, it separates coordinates with semicolons.
    /// </summary>
    public Vector3 PlayerPos
    {
        get
        {
            if (null == posList)
            {
                posList = StartPos.Split(';');
                mPlayerPos = new Vector3(int.Parse(posList[0]) / 10f, int.Parse(posList[1]) / 10f, int.Parse(posList[2]) / 10f);
            }
            return mPlayerPos;
        }
    }

    /// <summary>
    /// StartAngle also reads "x;y;z", but its values are used unscaled.
    /// </summary>
    public Vector3 PlayerAngle
    {
        get
        {
            if (null == angleList)
            {
                angleList = StartAngle.Split(';');
                mPlayerAngle = new Vector3((int.Parse(angleList[0])), (int.Parse(angleList[1])), (int.Parse(angleList[2])));
            }
            return mPlayerAngle;
        }
    }

    private List<int> mTargetPosItemIdList = null;
    private List<Vector3> mTargetPosItemPosList = null;
    private List<int> mTargetPosItemAngleList = null;
    /// <summary>
    /// TargetPosItem has no initializer, so it is null until set; InitTargetItem treats null the
    /// same as empty.
    /// </summary>
    public string TargetPosItem;
    public List<int> TargetPosItemIdList
    {
        get
        {
            InitTargetItem();
            return mTargetPosItemIdList;
        }
    }

    public List<Vector3> TargetPosItemPosList
    {
        get
        {
            InitTargetItem();
            return mTargetPosItemPosList;
        }
    }

    public List<int> TargetPosItemAngleList
    {
        get
        {
            InitTargetItem();
            return mTargetPosItemAngleList;
        }
    }

    /// <summary>
    /// Entries read "id_x_z" or "id_x_z_angle", with x and z in tenths and y always 0. So
    /// "40_155_-20_90" gives item 40 at (15.5, 0, -2) turned 90. The three lists stay
    /// index-aligned.
    /// </summary>
    private void InitTargetItem()
    {
        if (null == mTargetPosItemIdList && !string.IsNullOrEmpty(TargetPosItem))
        {
            mTargetPosItemIdList = new List<int>();
            mTargetPosItemPosList = new List<Vector3>();
            mTargetPosItemAngleList = new List<int>();

            string[] itemArray = TargetPosItem.Split(';');
            for (int i = 0; i < itemArray.Length; ++i)
            {
                string[] itemArr = itemArray[i].Split('_');
                mTargetPosItemIdList.Add(int.Parse(itemArr[0]));
                Vector3 pos = new Vector3(int.Parse(itemArr[1]) / 10f, 0, int.Parse(itemArr[2]) / 10f);
                mTargetPosItemPosList.Add(pos);
                if (itemArr.Length > 3)
                {
                    mTargetPosItemAngleList.Add(int.Parse(itemArr[3]));
                }
                else
                {
                    // Random.Range with int bounds returns 0 to 359. It runs once, at the first
                    // read, and the drawn angle is then cached with the rest.
                    mTargetPosItemAngleList.Add(UnityEngine.Random.Range(0, 360));
                }
            }
        }
    }

    private List<int> mTargetPosMonsterIdList = null;
    private List<Vector3> mTargetPosMonsterPosList = null;
    public string TargetPosMonster;
    public List<int> TargetPosMonsterIdList
    {
        get
        {
            InitTargetMonster();
            return mTargetPosMonsterIdList;
        }
    }

    public List<Vector3> TargetPosMonsterPosList
    {
        get
        {
            InitTargetMonster();
            return mTargetPosMonsterPosList;
        }
    }

    /// <summary>
    /// Uses the same "id_x_z" layout as InitTargetItem but with no angle list, so any fourth part
    /// is ignored.
    /// </summary>
    private void InitTargetMonster()
    {
        if (null == mTargetPosMonsterIdList && !string.IsNullOrEmpty(TargetPosMonster))
        {
            mTargetPosMonsterIdList = new List<int>();
            mTargetPosMonsterPosList = new List<Vector3>();

            string[] itemArray = TargetPosMonster.Split(';');
            for (int i = 0; i < itemArray.Length; ++i)
            {
                string[] itemArr = itemArray[i].Split('_');
                mTargetPosMonsterIdList.Add(int.Parse(itemArr[0]));
                Vector3 pos = new Vector3(int.Parse(itemArr[1]) / 10f, 0, int.Parse(itemArr[2]) / 10f);
                mTargetPosMonsterPosList.Add(pos);
            }
        }
    }

    private List<int> mFlashPosItemIdList = null;
    private List<Vector3> mFlashPosItemPosList = null;
    /// <summary>
    /// Unlike its siblings, this list starts empty. When PosItem is empty, FlashPosItemAngleList
    /// returns an empty list while the id and position lists are null.
    /// </summary>
    private List<int> mFlashPosItemAngleList = new List<int>();
    public List<int> FlashPosItemIdList
    {
        get
        {
            InitFlashPosItem();
            return mFlashPosItemIdList;
        }
    }

    public List<Vector3> FlashPosItemPosList
    {
        get
        {
            InitFlashPosItem();
            return mFlashPosItemPosList;
        }
    }

    public List<int> FlashPosItemAngleList
    {
        get
        {
            InitFlashPosItem();
            return mFlashPosItemAngleList;
        }
    }
    /// <summary>
    /// Parses PosItem with the same "id_x_z[_angle]" layout and random-angle fallback as
    /// InitTargetItem, replacing the initial empty angle list on the first parse.
    /// </summary>
    private void InitFlashPosItem()
    {
        if (null == mFlashPosItemIdList && !string.IsNullOrEmpty(PosItem))
        {
            mFlashPosItemIdList = new List<int>();
            mFlashPosItemPosList = new List<Vector3>();
            mFlashPosItemAngleList = new List<int>();

            string[] itemArray = PosItem.Split(';');
            for (int i = 0; i < itemArray.Length; ++i)
            {
                string[] itemArr = itemArray[i].Split('_');
                mFlashPosItemIdList.Add(int.Parse(itemArr[0]));
                Vector3 pos = new Vector3(int.Parse(itemArr[1]) / 10f, 0, int.Parse(itemArr[2]) / 10f);
                mFlashPosItemPosList.Add(pos);
                if (itemArr.Length > 3)
                {
                    mFlashPosItemAngleList.Add(int.Parse(itemArr[3]));
                }
                else
                {
                    mFlashPosItemAngleList.Add(UnityEngine.Random.Range(0, 360));
                }
            }
        }
    }
    #endregion

    public string PosMonster = string.Empty;

    private List<int> mFlashPosMonsterIdList = null;
    private List<Vector3> mFlashPosMonsterPosList = null;

    public List<int> FlashPosMonsterIdList
    {
        get
        {
            InitFlashPosMonster();
            return mFlashPosMonsterIdList;
        }
    }

    public List<Vector3> FlashPosMonsterPosList
    {
        get
        {
            InitFlashPosMonster();
            return mFlashPosMonsterPosList;
        }
    }

    /// <summary>
    /// Parses PosMonster as "id_x_z" entries in tenths with y fixed at 0. Both lists stay null
    /// while PosMonster is empty.
    /// </summary>
    private void InitFlashPosMonster()
    {
        if (null == mFlashPosMonsterIdList && !string.IsNullOrEmpty(PosMonster))
        {
            mFlashPosMonsterIdList = new List<int>();
            mFlashPosMonsterPosList = new List<Vector3>();

            string[] monsterArray = PosMonster.Split(';');
            for (int i = 0; i < monsterArray.Length; ++i)
            {
                string[] monsterArr = monsterArray[i].Split('_');
                mFlashPosMonsterIdList.Add(int.Parse(monsterArr[0]));
                Vector3 pos = new Vector3(int.Parse(monsterArr[1]) / 10f, 0, int.Parse(monsterArr[2]) / 10f);
                mFlashPosMonsterPosList.Add(pos);
            }
        }
    }

    public int ColdValue;
}
