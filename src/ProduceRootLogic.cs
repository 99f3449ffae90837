/*
 * Fills a building's production panel. Recipe lines come from the building's ProduceIdList, and
 * in-production lines come from the player's production list for the building's type. When a list
 * has more entries than lines, the first line is cloned as a template, and surplus lines are
 * hidden instead of destroyed. Clicking a line selects one recipe and one production line at a
 * time. The produce button passes the selected recipe and its quantity to PlayerData.ProduceItem
 * and rebuilds the whole panel if that call returns true.
 */
using UnityEngine;
using System.Collections.Generic;

public class ProduceLine : MonoBehaviour 
{
    public UISprite IconPic;
    public UILabel RestTimeLabel;
    public UILabel ProduceNumLabel;

    public UISprite BottomPic;

    public delegate void ClickLineDelegate(ProduceLine line);

    private ProduceDataGameData mCurData;
    public ProduceDataGameData CurData{get{return mCurData;}}

    private ClickLineDelegate onClickLine;

    /// <summary>
    /// Collects frame time so the labels refresh about once per second instead of every frame.
    /// </summary>
    private float timeCount = 0;

    public void Reset(ProduceDataGameData data,ClickLineDelegate onClick)
    {
        mCurData = data;
        onClickLine = onClick;

        // The icon is set only here, while the count and remaining-time labels are refreshed by
        // UpdateState.
        IconPic.spriteName = data.ItemData.BackPackIcon;

        UpdateState();
    }

    public void UpdateState()
    {
        // Shown as current/target, e.g. "2/5".
        ProduceNumLabel.text = string.Format("{0}/{1}" , mCurData.GetCurProduceNum() , mCurData.TargetProduceNum);
        RestTimeLabel.text = TimeTools.GetMinSecStr(mCurData.GetRemainTime());
    }

    void Update()
    {
        // Subtracting 1 keeps the leftover fraction, e.g. 1.03 becomes 0.03. A single 2.5s frame
        // refreshes once and leaves 1.5, so the next frame refreshes again.
        timeCount += Time.deltaTime;
        if (timeCount >= 1)
        {
            timeCount -= 1;
            UpdateState();
        }
    }

    public void OnClickLine()
    {
        if (onClickLine != null)
        {
            onClickLine(this);
        }
    }

    public void SelectLine()
    {
        // Yellow marks the selected line and gray an unselected one; the panel's click handlers
        // keep at most one line per list yellow.
        BottomPic.color = Color.yellow;
    }

    public void UnSelectLine()
    {
        BottomPic.color = Color.gray;
    }
}

public class ProduceRootLogic : UIBase<ProduceRootLogic>
{
    public List<Recipeline> RecipeLineList;
    public List<ProduceLine> ProduceLineList;

    public UIGrid RecipeGride;
    public UIGrid ProduceGride;

    public Recipeline CurRecipeLine;
    public ProduceLine CurProduceLine;

    private SceneItemGameData mCurSceneItemGameData;

	public void Reset(SceneItemGameData curData)
    {
        List<int> itemIdList = curData.BuildingData.ProduceIdList;
        List<ProduceDataGameData> produceList = SingletonDontDestoryUnity<GameManager>.Instance.PlayerData.GetProduceDataGameDataList(curData.ItemData.BuildingType);

        mCurSceneItemGameData = curData;

        int lineExpand = itemIdList.Count - RecipeLineList.Count;
        if(lineExpand > 0)
        {
            for (int i = 0; i < lineExpand; i++)
            {
                GameObject lineObj = GameObject.Instantiate(RecipeLineList[0].gameObject);
                lineObj.gameObject.name = RecipeLineList.Count.ToString();

                // Clones share the template's parent and get unit scale, and the grid is
                // repositioned once after all clones are added.
                lineObj.transform.parent = RecipeLineList[0].transform.parent;
                lineObj.transform.localScale = Vector3.one;

                RecipeLineList.Add(lineObj.GetComponent<Recipeline>());
                // A clone copies the template's current colour, which may be the selected yellow,
                // so it is set to gray.
                RecipeLineList[RecipeLineList.Count - 1].UnSelectLine();
            }

            RecipeGride.Reposition();
        }

        // Every visible recipe line restarts at quantity 1 with the panel's click handler. Lines
        // past the id count are only hidden, so the pool never shrinks.
        for (int i = 0; i < RecipeLineList.Count; i++)
        {
            if (i < itemIdList.Count)
            {
                NGUITools.SetActive(RecipeLineList[i].gameObject , true);
                RecipeLineList[i].Reset(itemIdList[i] , 1 , OnClickRecipeLine);
            }
            else
            {
                NGUITools.SetActive(RecipeLineList[i].gameObject , false);
            }
        }

        // The production list follows the same clone, fill and hide steps as the recipe list.
        lineExpand = produceList.Count - ProduceLineList.Count;
        if (lineExpand > 0)
        {
            for (int i = 0; i < lineExpand; i++)
            {
                GameObject lineObj = GameObject.Instantiate(ProduceLineList[0].gameObject);
                lineObj.gameObject.name = ProduceLineList.Count.ToString();

                lineObj.transform.parent = ProduceLineList[0].transform.parent;
                lineObj.transform.localScale = Vector3.one;

                ProduceLineList.Add(lineObj.GetComponent<ProduceLine>());
                ProduceLineList[ProduceLineList.Count - 1].UnSelectLine();
            }

            ProduceGride.Reposition();
        }

        for (int i = 0; i < ProduceLineList.Count; i++)
        {
            if (i < produceList.Count)
            {
                NGUITools.SetActive(ProduceLineList[i].gameObject, true);
                ProduceLineList[i].Reset(produceList[i], OnClickProduceLine);
            }
            else
            {
                NGUITools.SetActive(ProduceLineList[i].gameObject, false);
            }
        }
	}

    public void OnClickRecipeLine(Recipeline curLine)
    {
        // The previous line is deselected before the new one is selected. Clicking the selected
        // line again leaves it yellow.
        if (CurRecipeLine != null)
        {
            CurRecipeLine.UnSelectLine();
        }

        CurRecipeLine = curLine;

        CurRecipeLine.SelectLine();
    }

    public void OnClickProduceLine(ProduceLine curLine)
    {
        if (CurProduceLine != null)
        {
            CurProduceLine.UnSelectLine();
        }

        CurProduceLine = curLine;

        CurProduceLine.SelectLine();
    }

    public void OnClickProduceBtn()
    {
        if (CurRecipeLine != null)
        {
            // The building's ID is cast to BUILDING_TYPE. A successful call rebuilds both lists
            // and sets recipe quantities back to 1, while CurRecipeLine and CurProduceLine keep
            // pointing at the same line objects.
            if (PlayerData.ProduceItem(CurRecipeLine.CurItemData, CurRecipeLine.CurProduceNum, (BUILDING_TYPE)mCurSceneItemGameData.BuildingData.ID))
            {
                Reset(mCurSceneItemGameData);
            }
        }
    }

    public void OnClickCollectBtn()
    {
        if (CurProduceLine != null)
        {
            
        }
    }

    public void OnClickCloseBtn()
    {
        // Closing goes through UIManager with the panel's UIInfo entry.
        UIManager.Instance.CloseUI(UIInfo.ProduceRoot);
    }
}
