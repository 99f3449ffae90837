/*
 * Describes one map block type as pairs of ids and counts. The comma-and-semicolon text is parsed
 * into two parallel lists the first time either list is read.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MapBlockData
{
    public int ID = -1;
    public string BlockData = String.Empty;

    private List<int> mBlockDataIdList = null;
    private List<int> mBlockDataNumList = null;

    public List<int> BlockDataIdList
    {
        get
        {
            InitBlockData();
            return mBlockDataIdList;
        }
    }

    public List<int> BlockDataNumList
    {
        get
        {
            InitBlockData();
            return mBlockDataNumList;
        }
    }

    private void InitBlockData()
    {
        // An empty BlockData skips parsing, so both properties then return null rather than empty
        // lists.
        if (!BlockData.Equals(string.Empty))
        {
            if (null == mBlockDataIdList || null == mBlockDataNumList)
            {
                mBlockDataIdList = new List<int>();
                mBlockDataNumList = new List<int>();

                // The format is "id,num;id,num": "12,3;15,1" gives ids [12, 15] and counts [3, 1].
                // A part without a comma makes pair[1] throw IndexOutOfRangeException.
                string[] idAndNum = BlockData.Split(';');
                for (int i = 0; i < idAndNum.Length; ++i)
                {
                    string[] pair = idAndNum[i].Split(',');
                    mBlockDataIdList.Add(int.Parse(pair[0]));
                    mBlockDataNumList.Add(int.Parse(pair[1]));
                }
            }
        }
    }
}
