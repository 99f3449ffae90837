/*
 * A scene building that can show one floating icon above itself. Clicking the icon walks the main
 * player to the building, and on arrival it opens a UI page or plays a looping collect animation,
 * chosen by function type and building type. BuildingFinishAction then either removes a DISAPPEAR
 * object or refreshes a NORMAL building and counts build-task progress. Completion (HP above 50)
 * picks the mesh shader and the icon. The icon is destroyed in OnDisable, and a one-shot tutorial
 * callback can hook the build page opening.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BuildingItemObj : SceneItemObj
{
	/// <summary>
	/// The single floating icon, created on demand in EnableBtn, parented under the scene's
	/// DamageBoardRoot and destroyed in OnDisable.
	/// </summary>
	private InSceneIcon mProduceBtn;
	private InSceneFoodBtn mFoodBtn;

	public Transform BuildingCamPos;
	public Transform PlayerPos;

	public InSceneIcon ProduceBtn
	{
		get { return mProduceBtn; }
	}
	public List<Renderer> RenderList;

	public bool IsComplete
	{
		get {
			// Strict threshold: HP 51 counts as complete, HP 50 does not.
			return mCurData.HP > 50;
		}
	}
	
	
	public override void Reset(SceneItemGameData data)
	{
		base.Reset(data);
		// BOX and ORNAMENT buildings get no icon; of the rest, only NORMAL buildings also have
		// their mesh retinted.
		if(data.BuildingData.BuildingFunctionTypeE != BUILDING_FUNCTION_TYPE.BOX
		   && data.BuildingData.BuildingFunctionTypeE != BUILDING_FUNCTION_TYPE.ORNAMENT)
		{
			EnableBtn();
			if(data.BuildingData.BuildingFunctionTypeE == BUILDING_FUNCTION_TYPE.NORMAL)
			{
				ResetMesh();
			}
		}
	}
	
	public void ResetMesh()
	{
		Material mat = null;
		for (int i = 0; i < RenderList.Count; i++)
		{	
			// Reading Renderer.material gives this renderer its own material instance, so the
			// shader change affects only this building. Complete buildings get grey Diffuse;
			// incomplete ones get a dim additive tint.
			mat = RenderList[i].material;
			if (IsComplete)
			{
				mat.shader = Shader.Find("Diffuse");
				mat.SetColor("_Color", Color.gray);
			}
			else {
				mat.shader = Shader.Find("Particles/Additive");
				mat.SetColor("_TintColor", new Color(0.2f, 0.2f, 0.2f, 0.2f));
			}
		}
	}
	
	//有太多详细的逻辑需要控制，所以直接写在这里，不写成控制脚本了
	//开启按钮
	void EnableBtn()
	{
		// A complete building gets an icon only if it has a building type and no icon exists yet.
		// An incomplete one gets "Buildicon_Open" for DISAPPEAR and "Buildicon_Block" otherwise.
		if (IsComplete)
		{
			//可以生产物体
			if(CurData.ItemData.BuildingType != BUILDING_TYPE.NONE && mProduceBtn == null)
			{
				GameObject btn = ResourcesManager.LoadAndInstantiate("UI/UIItem/InSceneIcon") as GameObject;
                // The icon's layer is set to 19 one frame later by the coroutine, not at once.
                StartCoroutine(delaySetLayer(btn));
				
                btn.transform.parent = SingletonDontDestoryUnity<GameManager>.Instance.CurSceneManager.DamageBoardRoot.transform;
                mProduceBtn = btn.GetComponent<InSceneIcon>();
				// The icon sits 1.5 units above the building. GetBuildingIconName returns an empty
				// name for types it does not map.
				mProduceBtn.Reset(transform, new Vector3(0.0f, 1.5f, 0.0f), GetBuildingIconName(CurData.ItemData.BuildingType), string.Empty,OnClickProduceBtn);
			}
		}
		else {
			if(mProduceBtn == null)
			{
				GameObject btn = ResourcesManager.LoadAndInstantiate("UI/UIItem/InSceneIcon") as GameObject;
                StartCoroutine(delaySetLayer(btn));
				
                btn.transform.parent = SingletonDontDestoryUnity<GameManager>.Instance.CurSceneManager.DamageBoardRoot.transform;
                mProduceBtn = btn.GetComponent<InSceneIcon>();
				
				if(CurData.BuildingData.BuildingFunctionTypeE == BUILDING_FUNCTION_TYPE.DISAPPEAR)
				{
					mProduceBtn.Reset(transform, new Vector3(0.0f, 1.5f, 0.0f), "Buildicon_Open", string.Empty,OnClickProduceBtn);
				}
				else {
					mProduceBtn.Reset(transform, new Vector3(0.0f, 1.5f, 0.0f), "Buildicon_Block",string.Empty,OnClickProduceBtn);
				}
			}
		}
	}
	
	IEnumerator delaySetLayer(GameObject btn)
	{
		yield return null;
		NGUITools.SetLayer(btn, 19);
	}
	
	void OnDisable()
	{
		if (mProduceBtn != null)
		{
			GameObject.Destroy(mProduceBtn.gameObject);
			// Clearing the field lets a later Reset create a fresh icon.
			mProduceBtn = null;
		}
	}
	
	public void OnClickProduceBtn()
	{
		//点击后寻路到位置，否则客户端将寻路回调作为触发条件，做特殊的事情 
		//客户端连续点而建筑的时候应当取消之前点击的寻路事件
		MainPlayerCtl mainPlayer = Singleton<ObjManager>.Instance.MainPlayer;
		// With PlayerPos set, the player walks there with stop distance 0.1 and then faces
		// PlayerPos.forward. Otherwise the target lies one unit from the building toward the
		// player, the stop distance is the building's RadiusMeter, and the player ends facing the
		// building.
		if(PlayerPos != null)
		{
			mainPlayer.MoveTo(PlayerPos.position, 0.1f, () => {
				mainPlayer.transform.forward = PlayerPos.forward;
				ArrivedAction();
            });
		}
		else
		{
			//取得建筑物到玩家的方向
			Vector3 dir = (mainPlayer.transform.position - transform.position).normalized;
			// Example: building at (0,0,0) and player at (5,0,0) give dir (1,0,0), target (1,0,0),
			// and a final facing of (-1,0,0).
			Vector3 targetPos = transform.position + dir;
			
			mainPlayer.MoveTo(targetPos , CurData.BuildingData.RadiusMeter, () => {
	            mainPlayer.transform.forward = -dir;
				ArrivedAction();
			});
		}
	}
	
	//到达目标点的后续行动
	void ArrivedAction()
	{
		// Incomplete NORMAL buildings open the build page; complete ones open the page for their
		// building type, and a type not listed opens nothing.
		if(mCurData.BuildingData.BuildingFunctionTypeE == BUILDING_FUNCTION_TYPE.NORMAL)
		{
			if (!IsComplete)
			{
				SingletonUnity<UIManager>.Instance.ShowUI(UIInfo.BuildingRoot, (a, b) =>
				{
					SingletonUnity<BuildingRootLogic>.Instance.Reset(CurData, this);
					// The tutorial callback is checked only on this path, after the build page has
					// loaded.
					CheckTutorialEvent(TUTORIAL_STEP.WAIT_BUILD_PAGE_OPEN);
				});
			}
			else if (mCurData.ItemData.BuildingType == BUILDING_TYPE.STORE_HOUSE)
			{
				SingletonUnity<UIManager>.Instance.ShowUI(UIInfo.StoreHouseRoot, (a, b) =>
				{
					SingletonUnity<StoreHouseRootLogic>.Instance.Reset(0);
				});
			}
			else if (mCurData.ItemData.BuildingType == BUILDING_TYPE.MAIL_BOX)
			{
				SingletonUnity<UIManager>.Instance.ShowUI(UIInfo.MailBoxRoot, (a, b) =>
				{
                    SingletonUnity<MailBoxRootLogic>.Instance.Reset(mProduceBtn.IconPic);
				});
			}
			else if (mCurData.ItemData.BuildingType == BUILDING_TYPE.IRON_HOUSE)
			{
				SingletonUnity<UIManager>.Instance.ShowUI(UIInfo.WorkShopRoot, (a, b) =>
				{
					SingletonUnity<WorkShopRootLogic>.Instance.Reset(mCurData.BuildingData, BuildingCamPos);
				});
			}
			else if (mCurData.ItemData.BuildingType == BUILDING_TYPE.ITEM_HOUSE)
			{
				SingletonUnity<UIManager>.Instance.ShowUI(UIInfo.PackWorkShopRoot, (a, b) =>
				{
					SingletonUnity<PackWorkShopRootLogic>.Instance.Reset(mCurData.BuildingData, BuildingCamPos);
				});
			}
		}
		else if(mCurData.BuildingData.BuildingFunctionTypeE == BUILDING_FUNCTION_TYPE.DISAPPEAR)
		{
			// With no resource ids required, the looping animation plays with text 1004 and then
			// calls the player's finish action. Otherwise the build page opens.
			if(mCurData.BuildingData.ResourceIdList.Count == 0)
			{
				MainPlayerCtl mainPlayer = Singleton<ObjManager>.Instance.MainPlayer;
				mainPlayer.PlayBuildingLoopAnim(mCurData.BuildingData, () =>
				{
					mainPlayer.BuildingFinishAction(this);
                }, DataManager.GetTextById(1004));

            }
			else {
				SingletonUnity<UIManager>.Instance.ShowUI(UIInfo.BuildingRoot, (a, b) =>
				{
					SingletonUnity<BuildingRootLogic>.Instance.Reset(CurData, this);
				});
			}
		}
		else if(mCurData.BuildingData.BuildingFunctionTypeE == BUILDING_FUNCTION_TYPE.BOX)
		{
			// Same flow as DISAPPEAR, but with text 1002.
			if(mCurData.BuildingData.ResourceIdList.Count == 0)
			{
				MainPlayerCtl mainPlayer = Singleton<ObjManager>.Instance.MainPlayer;
				mainPlayer.PlayBuildingLoopAnim(mCurData.BuildingData, () =>
				{
					mainPlayer.BuildingFinishAction(this);
                }, DataManager.GetTextById(1002));
            }
			else {
				SingletonUnity<UIManager>.Instance.ShowUI(UIInfo.BuildingRoot, (a, b) =>
				{
					SingletonUnity<BuildingRootLogic>.Instance.Reset(CurData, this);
				});
			}
		}
	}
	
	void OnClickUpgradeBtn()
	{
	}
	
	//收集完资源之后调用
	public void BuildingFinishAction()
	{
		if(mCurData.BuildingData.BuildingFunctionTypeE == BUILDING_FUNCTION_TYPE.DISAPPEAR)
		{
			// Uses the legacy animation component; the object is destroyed once the "UnlockItem"
			// clip length has passed, or at once if there is no component.
			if(animation != null)
			{
				animation.Play("UnlockItem");
				vp_Timer.In(animation["UnlockItem"].length, ()=>{
					GameObject.Destroy(gameObject);
				});
			}
			else
			{
				GameObject.Destroy(gameObject);
			}
		}
		else if(mCurData.BuildingData.BuildingFunctionTypeE == BUILDING_FUNCTION_TYPE.NORMAL)
		{
			ResetMesh();
			// Once built, the mesh switches to the complete look and the icon changes from the
			// block icon to the type icon.
			mProduceBtn.Reset(transform, new Vector3(0.0f, 1.5f, 0.0f), GetBuildingIconName(CurData.ItemData.BuildingType), string.Empty, OnClickProduceBtn);
		
			//建造任务计数
			PlayerDataManager playerData = SingletonDontDestoryUnity<GameManager>.Instance.PlayerData;
			// Task progress goes up by 1 only when the current task is a BUILD task whose TaskItem
			// equals this building's ID.
			if (playerData.CurTaskInfoData != null)
			{
				if(playerData.CurTaskInfoData.TaskTypeE == TASK_TYPE.BUILD)
				{
					if(CurData.BuildingData.ID == playerData.CurTaskInfoData.TaskItem)
					{
						playerData.AddTaskVal(1);
					}
				}
			}
		}
	}
	
	
	protected TutorialManager.OnClickTutorialBtn mOnClickTutorialBtn;
	public void RegisterTutorialEvent(TutorialManager.OnClickTutorialBtn tutorialEvent)
    {
        mOnClickTutorialBtn = tutorialEvent;
    }
	/// <summary>
	/// The callback fires only when the tutorial is at targetStep, then it is cleared, so each
	/// registration runs at most once.
	/// </summary>
	protected void CheckTutorialEvent(TUTORIAL_STEP targetStep)
	{
		if (mOnClickTutorialBtn != null && TutorialManager.CurStep == targetStep)
		{
			mOnClickTutorialBtn(false);
			mOnClickTutorialBtn = null;
		}
	}
    public void ClearTutorialEvent()
    {
        mOnClickTutorialBtn = null;
    }
	/// <summary>
	/// Maps a building type to an icon name. MAIL_BOX asks the player data for its picture; any
	/// other unlisted type gives an empty string.
	/// </summary>
	public static string GetBuildingIconName(BUILDING_TYPE type)
	{
		if (type == BUILDING_TYPE.STORE_HOUSE)
		{
			return "Buildicon_Box";
		}
		if (type == BUILDING_TYPE.ITEM_HOUSE)
		{
			return "Buildicon_ItemHouse";
		}
		if (type == BUILDING_TYPE.IRON_HOUSE)
		{
			return "Buildicon_IronHouse";
		}
		if (type == BUILDING_TYPE.MAIL_BOX)
		{
            return SingletonDontDestoryUnity<GameManager>.Instance.PlayerData.GetMailPic();
		}
		return string.Empty;
	}
}
