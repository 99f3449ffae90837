/*
 * Task panel: Reset shows the task text and progress, and a click either claims a completed task
 * or, for certain unfinished tasks, opens the workshop for building 2001.
 */
using UnityEngine;

public class TaskInfoRootLogic : UIBase<TaskInfoRootLogic> 
{
	public UILabel TaskTitleLabel;
	public UILabel TaskInfoLabel;

	public UIWidget RootWidget;
	public GameObject CompleteFlag;

	TaskInfoData mCurInfoData;

	public void Reset(TaskInfoData data)
	{
		mCurInfoData = data;
		TaskTitleLabel.text = mCurInfoData.TaskInfo;
		// Progress reads as current over target, e.g. 3 of 10 shows "3/10".
		TaskInfoLabel.text = string.Format("{0}/{1}", PlayerData.CurTaskVal, mCurInfoData.TaskValue);
		if(PlayerData.IsTaskComplete())
		{
			CompleteFlag.SetActive(true);
		}
		else
		{
			CompleteFlag.SetActive(false);
		}
	}

	public void OnClickTaskInfo()
	{
		if(PlayerData.IsTaskComplete())
		{
			// Tutorial steps advance only when FinishTask returns true; all three step checks run
			// in order.
			if(PlayerData.FinishTask())
			{
				CheckTutorialEvent(TUTORIAL_STEP.CLICK_AXE_TASK_INFO);
				CheckTutorialEvent(TUTORIAL_STEP.CLICK_PICKAXE_TASK_INFO);
				CheckTutorialEvent(TUTORIAL_STEP.CLICK_NPC_TASK_INFO);
			}
		}
		else
		{
			// Tasks 70005 and 70006 open the workshop; 70001 does so only after the start tutorial
			// is finished.
			if(mCurInfoData.ID == 70005 || mCurInfoData.ID == 70006)
			{
				SingletonUnity<UIManager>.Instance.ShowUI(UIInfo.PackWorkShopRoot, delegate(bool b, object obj) {
					SingletonUnity<PackWorkShopRootLogic>.Instance.Reset(DataManager.GetBuildingDataById(2001), Singleton<ObjManager>.Instance.MainPlayer.PlayerFacePos);
				}, null);
			}
			else if(mCurInfoData.ID == 70001 && GameManager.IsTutorialFinish(TUTORIAL_TYPE.START_TUTORIAL))
			{
				SingletonUnity<UIManager>.Instance.ShowUI(UIInfo.PackWorkShopRoot, delegate(bool b, object obj) {
					SingletonUnity<PackWorkShopRootLogic>.Instance.Reset(DataManager.GetBuildingDataById(2001), Singleton<ObjManager>.Instance.MainPlayer.PlayerFacePos);
				}, null);
			}
		}
	}
}
