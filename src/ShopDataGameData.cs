/*
 * One shop slot: a ShopData row and its sold-out flag, both replaced together by Reset.
 */
using UnityEngine;

public class ShopDataGameData
{
    public ShopData Data;
    public bool IsSoldOut;

    public void Reset(ShopData data, bool isSold = false)
    {
        Data = data;
        IsSoldOut = isSold;
    }
}
