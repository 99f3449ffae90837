/*
 * Builds the upgrade screen's two tabs, strength and genius, from the upgrade table and the
 * player's owned upgrade IDs. Table rows are grouped once by SkillType (1 into the strength map, 2
 * into the genius map) and then by SkillClass. Each Flash...ShowData call picks one row per class
 * for the player's progress, marks it finished and locked or not, and sorts the result. FlashPage
 * binds a sorted list to a pool of UpgradeLineRoot rows that grows by cloning and never shrinks.
 * Init or GetTargetUpgradeData must fill the maps first; until then both show lists come out
 * empty.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The screen's singleton-style logic; the tab handlers, the close button and the rows' data all
/// pass through this class.
/// </summary>
public class UpgradeRootLogic : UIBase<UpgradeRootLogic>
{
    /// <summary>
    /// Row pool; element 0 is the clone template, so the list must hold at least one row before
    /// FlashPage runs.
    /// </summary>
    public List<UpgradeLineRoot> UpgradeLineList;
    public UIGrid LineGrid;
    public UIScrollView ScrollView;
    public UIToggle StrengthTog;
    public UIToggle GeniusTog;

    /// <summary>
    /// SkillClass to its rows in table order; list position i is taken as level i+1, since a level
    /// counts as finished when SubClass equals the list's Count.
    /// </summary>
    private Dictionary<int, List<UpgradeData>> mCurStrengthDic = new Dictionary<int, List<UpgradeData>>();
    private Dictionary<int, List<UpgradeData>> mCurGeniusDic = new Dictionary<int, List<UpgradeData>>();

    /// <summary>
    /// Rebuilt on every flash, one entry per SkillClass, already sorted for display.
    /// </summary>
    private List<PlayerUpgradeTempData> mStrengthShowList = new List<PlayerUpgradeTempData>();
    private List<PlayerUpgradeTempData> mGeniusShowList = new List<PlayerUpgradeTempData>();

    /// <summary>
    /// Finds one level of one skill class, filling both maps on first use exactly as Init does.
    /// </summary>
    public UpgradeData GetTargetUpgradeData(int skillType, int skillClass, int subClass)
    {
        // The maps are filled only while the strength map is empty, so later calls reuse them.
        if(mCurStrengthDic.Count == 0)
        {
            List<UpgradeData> upDataList = DataManager.GetUpgradeDataList();

            for (int i = 0; i < upDataList.Count; ++i)
            {
                if (upDataList[i].SkillType == 1)
                {
                    if (!mCurStrengthDic.ContainsKey(upDataList[i].SkillClass))
                    {
                        mCurStrengthDic.Add(upDataList[i].SkillClass, new List<UpgradeData>());
                    }
                    mCurStrengthDic[upDataList[i].SkillClass].Add(upDataList[i]);
                }
                else if (upDataList[i].SkillType == 2)
                {
                    if (!mCurGeniusDic.ContainsKey(upDataList[i].SkillClass))
                    {
                        mCurGeniusDic.Add(upDataList[i].SkillClass, new List<UpgradeData>());
                    }
                    mCurGeniusDic[upDataList[i].SkillClass].Add(upDataList[i]);
                }
            }
        }

        // Any skillType other than 1 is looked up in the genius map.
        if(skillType == 1)
        {
            // The dictionary indexer throws KeyNotFoundException for an unknown skillClass; null
            // comes back only when the class exists but no row has that SubClass.
            List<UpgradeData> tempList = mCurStrengthDic[skillClass];

            for(int i = 0; i < tempList.Count; ++i)
            {
                if(tempList[i].SubClass == subClass)
                {
                    return tempList[i];
                }
            }
        }
        else
        {
            List<UpgradeData> tempList = mCurGeniusDic[skillClass];

            for (int i = 0; i < tempList.Count; ++i)
            {
                if (tempList[i].SubClass == subClass)
                {
                    return tempList[i];
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Entry point for opening the screen: fills the maps if needed, rebuilds both show lists, then
    /// shows the strength tab.
    /// </summary>
    public void Init()
    {
        List<UpgradeData> upDataList = DataManager.GetUpgradeDataList();
        if (mCurStrengthDic.Count == 0)
        {
            for (int i = 0; i < upDataList.Count; ++i)
            {
                if (upDataList[i].SkillType == 1)
                {
                    if (!mCurStrengthDic.ContainsKey(upDataList[i].SkillClass))
                    {
                        mCurStrengthDic.Add(upDataList[i].SkillClass, new List<UpgradeData>());
                    }
                    mCurStrengthDic[upDataList[i].SkillClass].Add(upDataList[i]);
                }
                else if(upDataList[i].SkillType == 2)
                {
                    if (!mCurGeniusDic.ContainsKey(upDataList[i].SkillClass))
                    {
                        mCurGeniusDic.Add(upDataList[i].SkillClass, new List<UpgradeData>());
                    }
                    mCurGeniusDic[upDataList[i].SkillClass].Add(upDataList[i]);
                }
            }
        }
        
        FlashStrengthShowData();
        FlashGeniusShowData();
        
        // This rebuilds the strength list a second time and repositions the grid, so the screen
        // opens scrolled to the top.
        OnClickStrengthBtn();
    }

	/// <summary>
	/// Picks each class's row by walking its levels from the top down. Example with levels 101,
	/// 102, 103 and only 101 owned: i=2, 103 and 102 not owned; i=1, 102 not owned but 101 is, so
	/// 102 is shown as the next level. Owning 103 shows 103 as finished; owning none reaches i=0
	/// and shows 101.
	/// </summary>
	public void FlashStrengthShowData()
    {
        mStrengthShowList.Clear();

        foreach(KeyValuePair<int, List<UpgradeData>> kvPair in mCurStrengthDic)
        {
            for(int i = kvPair.Value.Count - 1; i >= 0; --i)
            {
                // The highest owned level wins; it counts as finished only when it is the last
                // one, for example SubClass 3 of 3.
                if (PlayerData.PlayerUpgradeDataList.Contains(kvPair.Value[i].ID))
                {
                    PlayerUpgradeTempData tempData = new PlayerUpgradeTempData();
                    tempData.data = kvPair.Value[i];
                    tempData.maxLv = kvPair.Value.Count;
                    if(kvPair.Value[i].SubClass == tempData.maxLv)
                    {
                        tempData.isFinish = true;
                    }
                    else
                    {
                        tempData.isFinish = false;
                    }
                    tempData.UpdateLock(PlayerData);
                    mStrengthShowList.Add(tempData);
                    break;
                }
                else if((i > 0))
                {
                    // The level just below is owned, so this one is the next to buy and cannot be
                    // finished yet.
                    if(PlayerData.PlayerUpgradeDataList.Contains(kvPair.Value[i-1].ID))
                    {
                        PlayerUpgradeTempData tempData = new PlayerUpgradeTempData();
                        tempData.data = kvPair.Value[i];
                        tempData.maxLv = kvPair.Value.Count;
                        tempData.isFinish = false;
                        tempData.UpdateLock(PlayerData);
                        mStrengthShowList.Add(tempData);
                        break;
                    }
                }
                else if(i == 0)
                {
                    // Reached only when no level of the class is owned, so the first level is
                    // shown.
                    PlayerUpgradeTempData tempData = new PlayerUpgradeTempData();
                    tempData.data = kvPair.Value[i];
                    tempData.maxLv = kvPair.Value.Count;
                    tempData.isFinish = false;
                    tempData.UpdateLock(PlayerData);
                    mStrengthShowList.Add(tempData);
                    break;
                }
            }
        }

        // Unfinished rows come before finished ones, unlocked before locked, and ties go by
        // ascending ID.
        mStrengthShowList.Sort((x, y) =>
        {
            if (x.isFinish && !y.isFinish)
                return 1;
            else if (!x.isFinish && y.isFinish)
                return -1;
            else if (x.isLock && !y.isLock)
                return 1;
            else if (!x.isLock && y.isLock)
                return -1;
            else
                return x.data.ID - y.data.ID;
        });
    }

    /// <summary>
    /// Same selection and ordering as FlashStrengthShowData, applied to the genius map and list.
    /// </summary>
    public void FlashGeniusShowData()
    {
        mGeniusShowList.Clear();

        foreach (KeyValuePair<int, List<UpgradeData>> kvPair in mCurGeniusDic)
        {
            for (int i = kvPair.Value.Count - 1; i >= 0; --i)
            {
                if (PlayerData.PlayerUpgradeDataList.Contains(kvPair.Value[i].ID))
                {
                    PlayerUpgradeTempData tempData = new PlayerUpgradeTempData();
                    tempData.data = kvPair.Value[i];
                    tempData.maxLv = kvPair.Value.Count;
                    if (kvPair.Value[i].SubClass == tempData.maxLv)
                    {
                        tempData.isFinish = true;
                    }
                    else
                    {
                        tempData.isFinish = false;
                    }
                    tempData.UpdateLock(PlayerData);
                    mGeniusShowList.Add(tempData);
                    break;
                }
                else if ((i > 0))
                {
                    if (PlayerData.PlayerUpgradeDataList.Contains(kvPair.Value[i - 1].ID))
                    {
                        PlayerUpgradeTempData tempData = new PlayerUpgradeTempData();
                        tempData.data = kvPair.Value[i];
                        tempData.maxLv = kvPair.Value.Count;
                        tempData.isFinish = false;
                        tempData.UpdateLock(PlayerData);
                        mGeniusShowList.Add(tempData);
                        break;
                    }
                }
                else if (i == 0)
                {
                    PlayerUpgradeTempData tempData = new PlayerUpgradeTempData();
                    tempData.data = kvPair.Value[i];
                    tempData.maxLv = kvPair.Value.Count;
                    tempData.isFinish = false;
                    tempData.UpdateLock(PlayerData);
                    mGeniusShowList.Add(tempData);
                    break;
                }
            }
        }

        mGeniusShowList.Sort((x, y) =>
        {
            if (x.isFinish && !y.isFinish)
                return 1;
            else if (!x.isFinish && y.isFinish)
                return -1;
            else if (x.isLock && !y.isLock)
                return 1;
            else if (!x.isLock && y.isLock)
                return -1;
            else
                return x.data.ID - y.data.ID;
        });
    }

    /// <summary>
    /// Tab handler: recomputes the list, so purchases made since the last flash show up, and resets
    /// the scroll.
    /// </summary>
    public void OnClickStrengthBtn()
    {
        FlashStrengthShowData();
        FlashPage(mStrengthShowList, true);
        StrengthTog.value = true;
    }

    public void OnClickGeniusBtn()
    {
        FlashGeniusShowData();
        FlashPage(mGeniusShowList, true);
        GeniusTog.value = true;
    }

    /// <summary>
    /// Redraws from the current list without recomputing it or moving the scroll, then checks the
    /// upgrade-skill tutorial step.
    /// </summary>
    public void FlashStrengthPage()
    {
        FlashPage(mStrengthShowList, false);
        StrengthTog.value = true;
        CheckTutorialEvent(TUTORIAL_STEP.CLICK_UPGRADE_SKILL_BTN);
    }

    public void FlashGeniusPage()
    {
        FlashPage(mGeniusShowList, false);
        GeniusTog.value = true;
    }
    
    /// <summary>
    /// Shows curDataList in the pooled rows, cloning the template only when the data outnumbers the
    /// pool.
    /// </summary>
    public void FlashPage(List<PlayerUpgradeTempData> curDataList, bool reposition)
    {
        int extraCount = curDataList.Count - UpgradeLineList.Count;
        if (extraCount > 0)
        {
            for (int i = 0; i < extraCount; ++i)
            {
                // Each clone joins the template's parent with its transform reset and is named by
                // its pool index, for example "3" for the fourth row.
                GameObject go = Object.Instantiate(UpgradeLineList[0].gameObject);
                go.transform.parent = UpgradeLineList[0].transform.parent;
                go.transform.localPosition = Vector3.zero;
                go.transform.localScale = Vector3.one;
                go.transform.localRotation = Quaternion.identity;
                go.name = UpgradeLineList.Count.ToString();

                UpgradeLineRoot root = go.GetComponent<UpgradeLineRoot>();
                UpgradeLineList.Add(root);
            }
        }

        // Rows past the data count are hidden, not destroyed, so a longer list later reuses them.
        for (int i = 0; i < UpgradeLineList.Count; ++i)
        {
            if (i < curDataList.Count)
            {
                NGUITools.SetActive(UpgradeLineList[i].gameObject, true);
                UpgradeLineList[i].Reset(curDataList[i]);
            }
            else
            {
                NGUITools.SetActive(UpgradeLineList[i].gameObject, false);
            }
        }

        // Repositioning only when asked keeps the scroll in place for in-page refreshes.
        if(reposition)
        {
            LineGrid.Reposition();
            ScrollView.ResetPosition();
        }
    }

    public void OnClickCloseBtn()
    {
        // The main menu's upgrade tip is updated before closing, and only if that menu is active.
        if(MainSceneMenuRootLogic.IsActive)
        {
            MainSceneMenuRootLogic.Instance.UpdateUpgradeTip();
        }
        UIManager.Instance.CloseUI(UIInfo.UpgradeRoot);
    }

    /// <summary>
    /// The Platform feature view is shown while this screen is enabled and hidden again in
    /// OnDisable.
    /// </summary>
    void OnEnable()
    {
        Platform.showFeatureView();
    }

    void OnDisable()
    {
        Platform.hideFeatureView();
    }
}

/// <summary>
/// One display row: the chosen level, the class's level count and its finished and locked flags.
/// </summary>
public class PlayerUpgradeTempData
{
    public UpgradeData data;
    public int maxLv;
    public bool isFinish;
    public bool isLock;
    
    /// <summary>
    /// Sets isLock from the row's unlock rule; unlock types other than LEVEL and SKILL leave it as
    /// it was, false on a new instance.
    /// </summary>
    public void UpdateLock(PlayerDataManager playerData)
    {
        if(data.UnlockTypeE == SKILL_UNLOCK_TYPE.LEVEL)
        {
            // Locked while the player's level is below UnlockValue: with UnlockValue 10, level 9
            // is locked and level 10 is not.
            if(playerData.Level < data.UnlockValue)
            {
                isLock = true;
            }
            else
            {
                isLock = false;
            }
        }
        else if (data.UnlockTypeE == SKILL_UNLOCK_TYPE.SKILL)
        {
            // For SKILL, UnlockValue is an upgrade ID that must already be in the player's owned
            // list.
            if(playerData.PlayerUpgradeDataList.Contains(data.UnlockValue))
            {
                isLock = false;
            }
            else
            {
                isLock = true;
            }
        }
    }
}
