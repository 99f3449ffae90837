/*
 * Queues item-received notices and plays them on pooled lines at most once every half second, and
 * also credits a matching collection task. ShowGetItem appends to showList, and CheckList, called
 * right away and from Update every frame, shows the head once more than 0.5 s of real time has
 * passed. ShowLine takes a free line from ItemLineRootList and moves it to the end of
 * UsingLineList.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 获得物品ui
/// </summary>
public class GetItemTipLogic : SingletonUnity<GetItemTipLogic>
{
    /// <summary>
    /// Free lines; Reset hides every line still in this list.
    /// </summary>
    public List<GetItemline> ItemLineRootList;
    public List<GetItemline> UsingLineList;

    /// <summary>
    /// Pending (item id, count) pairs, shown in arrival order.
    /// </summary>
    private List<KeyValuePair<int,int>> showList = new List<KeyValuePair<int, int>>();

    private float lastShowTime;

    /// <summary>
    /// 静态调用方法
    /// </summary>
    public static void GetItem(int itemId,int num, bool isNew=true)
    {
        if (!Exists)
        {
            SingletonUnity<UIManager>.Instance.ShowUI(UIInfo.GetItemUIRoot, (a, obj) =>
            {
                Instance.Reset();
            });
        }
        Instance.ShowGetItem(itemId, num);

        // Only new items count, and only when the current task is a collection task for this same
        // item id.
        if (isNew)
        {
            PlayerDataManager playerData = SingletonDontDestoryUnity<GameManager>.Instance.PlayerData;
            if (playerData.CurTaskInfoData!=null&&
                playerData.CurTaskInfoData.TaskTypeE==TASK_TYPE.COLLECT&&
                playerData.CurTaskInfoData.TaskItem==itemId)
            {
                playerData.AddTaskVal(num);
            }
        }
    }

    private static UIManager.OnOpenUIDelegate pc;
    public void Reset()
    {
        for (int i = 0; i < ItemLineRootList.Count; i++)
        {
            NGUITools.SetActive(ItemLineRootList[i].gameObject, false);
        }
    }

    public void ShowGetItem(int itemId,int num)
    {
        showList.Add(new KeyValuePair<int, int>(itemId,num));
        CheckList();
    }

    public void ShowLine(int itemId, int num)
    {
        GetItemline line = null;
        // When every line is busy, the oldest shown line is hidden and reused, so its notice is
        // cut short.
        if (ItemLineRootList.Count <= 0)
        {
            NGUITools.SetActive(UsingLineList[0].gameObject, false);
            line = UsingLineList[0];
            UsingLineList.RemoveAt(0);
        }
        else
        {
            line=ItemLineRootList[0];
            ItemLineRootList.RemoveAt(0);
        }
        line.ResetLine(itemId,num);
        UsingLineList.Add(line);
    }

    public void CheckList()
    {
        // Example: three items arriving together at t=10 appear at about 10, just after 10.5 and
        // just after 11. Real time is used, so notices still advance when the game's time scale is
        // zero.
        if (showList.Count > 0&&Time.realtimeSinceStartup-lastShowTime>0.5f)
        {
            ShowLine(showList[0].Key, showList[0].Value);
            showList.RemoveAt(0);
            lastShowTime = Time.realtimeSinceStartup;
        }
    }



    void Update()
    {
        CheckList();
    }
}
