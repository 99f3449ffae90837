/*
 * Holds one mail: a text id resolved lazily to MailTextData, lists of reward item ids and counts,
 * a new flag, a receive time and a deletable flag. The constructor copies the given lists so later
 * changes to the caller's lists do not affect the mail; a null list stays null.
 */
using System.Collections.Generic;

public class MailGameData
{
    public int MailTextID = -1;

    private MailTextData mTextData;

    /// <summary>
    /// The two lists are read in parallel, with the count at each index belonging to the id at the
    /// same index.
    /// </summary>
    public List<int> ItemIdList;
    public List<int> ItemNumList;

    public bool IsNew;

    public long ReceiveTime;

    public bool IsCanDelete = true;

    public MailGameData(int mailId, List<int> idList, List<int> numList, bool isNew, long receiveTime, bool isCanDelete)
    {
        MailTextID = mailId;
        if (idList != null)
        {
            //待领取列表
            ItemIdList = new List<int>(idList);
        }
        else
        {
            ItemIdList = null;
        }
        if (numList != null)
        {
            //待领取列表
            ItemNumList = new List<int>(numList);
        }
        else
        {
            ItemNumList = null;
        }
        IsNew = isNew;
        ReceiveTime = receiveTime;
        IsCanDelete = isCanDelete;
    }

    public MailTextData TextData
    {
        get
        {
            // A lookup that returns null is tried again on the next access.
            if (mTextData == null)
            {
                mTextData = DataManager.GetMailTextDataById(MailTextID);
            }
            return mTextData;
        }
    }
}
