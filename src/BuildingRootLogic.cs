/*
 * A modal panel that shows a building's picture, name, description and each required resource's
 * backpack count against the amount needed, while game time is frozen. Reset must be called with
 * the building's data and scene object before the build button is used. Reset also decides whether
 * building is allowed. A permitted click then starts the player's building animation, whose
 * callback consumes the resources and finishes the building, and closes the panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BuildingRootLogic : UIBase<BuildingRootLogic>
{
    #region UI组件定义
    
    public UISprite BuildingPic;

    public UILabel NameLabel;

    public UILabel InfoLabel;

    /// <summary>
    /// Read in parallel with ResourceIconList and ResourceNumLabelList by the same index. Its count
    /// is the number of resource slots.
    /// </summary>
    public List<GameObject> ResourRootList; // 建造材料

    public List<UISprite> ResourceIconList;

    public List<UILabel> ResourceNumLabelList;

    public UIGrid ResourceGride;

    public UIWidget BuildBtnWidget;

    #endregion;

    SceneItemGameData mCurData;

    BuildingItemObj mCurSceneObj; // 当前选中的建筑Obj

    /// <summary>
    /// Cleared by Reset when any required resource is short.
    /// </summary>
    bool mCanBuild = true;

    private void OnEnable()
    {
        // A time scale of 0 halts scaled time while the panel is enabled.
        Time.timeScale = 0;
    }

    private void OnDisable()
    {
        // Resets the time scale to 1 rather than to whatever it was before opening.
        Time.timeScale = 1;
    }

    public void Reset(SceneItemGameData data,BuildingItemObj sceneObj)
    {
        mCurData = data;

        mCanBuild = true;

        mCurSceneObj = sceneObj;

        // The sprite is looked up as "Build_" followed by the prefab name, then resized to the
        // sprite's native size.
        BuildingPic.spriteName = string.Format("Build_{0}", data.ItemData.PrefabName );
        BuildingPic.MakePixelPerfect();

        // Iterates over the UI slots, not the recipe. Slots past the recipe's length are hidden,
        // and ResourceNumList is read with the same index as ResourceIdList.
        for (int i = 0; i < ResourRootList.Count; i++)
        {
            if (i < mCurData.BuildingData.ResourceIdList.Count)
            {
                int resourceId = mCurData.BuildingData.ResourceIdList[i];
                int resourceNum = mCurData.BuildingData.ResourceNumList[i];
                NGUITools.SetActive(ResourRootList[i].gameObject, true);
                ResourceIconList[i].spriteName = DataManager.GetItemDataById(resourceId).BackPackIcon;

                int packHas = PlayerData.BackPackContainer.GetItemStackNumById(resourceId);

                // For example, needing 5 with 3 held shows "3/5" with the 3 in red, and building
                // is blocked.
                if(resourceNum > packHas)
                {
                    ResourceNumLabelList[i].text = string.Format("[ff0000]{0}[-]/{1}",packHas,resourceNum);
                    mCanBuild = false;
                }
                else
                {
                    ResourceNumLabelList[i].text = string.Format("{0}/{1}", packHas, resourceNum);
                }
            }
            else
            {
                NGUITools.SetActive(ResourRootList[i].gameObject, false);
            }
        }

        // Re-lays out the grid after slots were shown or hidden.
        ResourceGride.Reposition();

        NameLabel.text = mCurData.BuildingData.Name;
        InfoLabel.text = mCurData.BuildingData.Desc;
    }

    public void OnClickCloseBtn()
    {
        UIManager.Instance.CloseUI(UIInfo.BuildingRoot);
    }

    public void OnClickBuildBtn()
    {
        // When a resource is short, the click does nothing and the panel stays open.
        if(mCanBuild)
        {
            if(mCurData.BuildingData.BuildingFunctionTypeE == BUILDING_FUNCTION_TYPE.NORMAL)
            {
                MainPlayerCtl mainPlayer = ObjManager.Instance.MainPlayer;

                // Resources are spent only when the animation's callback runs. The three branches
                // differ only in the text id passed.
                mainPlayer.PlayBuildingLoopAnim(mCurData.BuildingData, () =>
                {
                    for (int i = 0; i < mCurData.BuildingData.ResourceIdList.Count; i++)
                    {
                        PlayerData.UseAllContainerItem(mCurData.BuildingData.ResourceIdList[i], mCurData.BuildingData.ResourceNumList[i]);
                    }

                    mainPlayer.BuildingFinishAction(mCurSceneObj);
                },DataManager.GetTextById(1003));
            }
            else if (mCurData.BuildingData.BuildingFunctionTypeE == BUILDING_FUNCTION_TYPE.BOX)
            {
                MainPlayerCtl mainPlayer = ObjManager.Instance.MainPlayer;

                mainPlayer.PlayBuildingLoopAnim(mCurData.BuildingData, () =>
                {
                    for (int i = 0; i < mCurData.BuildingData.ResourceIdList.Count; i++)
                    {
                        PlayerData.UseAllContainerItem(mCurData.BuildingData.ResourceIdList[i], mCurData.BuildingData.ResourceNumList[i]);
                    }

                    mainPlayer.BuildingFinishAction(mCurSceneObj);
                }, DataManager.GetTextById(1002));
            }
            else if (mCurData.BuildingData.BuildingFunctionTypeE == BUILDING_FUNCTION_TYPE.DISAPPEAR)
            {
                MainPlayerCtl mainPlayer = ObjManager.Instance.MainPlayer;

                mainPlayer.PlayBuildingLoopAnim(mCurData.BuildingData, () =>
                {
                    for (int i = 0; i < mCurData.BuildingData.ResourceIdList.Count; i++)
                    {
                        PlayerData.UseAllContainerItem(mCurData.BuildingData.ResourceIdList[i], mCurData.BuildingData.ResourceNumList[i]);
                    }

                    mainPlayer.BuildingFinishAction(mCurSceneObj);
                }, DataManager.GetTextById(1004));
            }

            // Building types other than these three skip the animation but still reach the
            // tutorial check and the close.
            CheckTutorialEvent(TUTORIAL_STEP.CLICK_BUILD_BTN);

            // The panel closes right away. The callback reads mCurData and mCurSceneObj when it
            // eventually runs.
            OnClickCloseBtn();
        }
    }
}
