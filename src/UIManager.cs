/*
 * Each UIPathData maps to one screen instance, loaded from Resources under UI/ the first time and
 * reparented here; later shows only activate it, and a destroyed instance is loaded again. ShowUI
 * reports through its callback, false if the prefab is missing and true once active, so callers
 * fill a screen there. Start picks the base screens by map type.
 */
using System.Collections.Generic;
using UnityEngine;

// Lives on the UIRoot prefab: loads each screen once under itself, shows and hides it, and opens
// the base screens and the loading screen of the scene it starts in.
public class UIManager : SingletonUnity<UIManager>
{
	public delegate void OnOpenUIDelegate(bool isSuccess, object param);

	/// <summary>
	/// Keys compare by reference, since UIPathData overrides no equality, so a screen must be shown
	/// and closed with the same object.
	/// </summary>
	private Dictionary<UIPathData, GameObject> mUIDict = new Dictionary<UIPathData, GameObject>();

	public bool IsHideBaseUI
	{
		get
		{
			foreach (KeyValuePair<UIPathData, GameObject> pair in mUIDict)
			{
				// Only screens with activeSelf count, so a closed screen stops hiding the base
				// screens.
				if (pair.Key.IsHideBaseUI && pair.Value != null && pair.Value.activeSelf) return true;
			}
			return false;
		}
	}

	void Start()
	{
		SceneManager sceneManager = SingletonDontDestoryUnity<GameManager>.Instance.CurSceneManager;
		MAP_TYPE mapType = sceneManager.CurMapData.MapTypeE;
		if (mapType == MAP_TYPE.MAIN_SCENE)
		{
			ShowUI(UIInfo.MainSceneMenuRoot, (b, p) => SingletonUnity<MainSceneMenuRootLogic>.Instance.Reset());
			ShowUI(UIInfo.MainSceneTopLineRoot, (b, p) => SingletonUnity<MainSceneTopLineRootLogic>.Instance.Reset());
		}
		else if (mapType == MAP_TYPE.CHOOSE_MAP)
		{
			ShowUI(UIInfo.ChooseMapBottomRoot);
			ShowUI(UIInfo.ChooseMapScreenBtnRoot);
			ShowUI(UIInfo.ChooseMapBaseRoot, (b, p) => SingletonUnity<ChooseMapBaseRootLogic>.Instance.Reset());
		}
		else
		{
			ShowUI(UIInfo.BottomRoot);
			ShowUI(UIInfo.MiniMapRoot, (b, p) => SingletonUnity<MiniMapUILogic>.Instance.Reset());
			ShowUI(UIInfo.PlayerInfoRoot);
			ShowUI(UIInfo.JoyStickRoot);
			ShowUI(UIInfo.PlayerCtlRoot);
			TaskInfoData task = SingletonDontDestoryUnity<GameManager>.Instance.PlayerData.CurTaskInfoData;
			if (task != null)
			{
				ShowUI(UIInfo.TaskInfoRoot, (b, p) => SingletonUnity<TaskInfoRootLogic>.Instance.Reset(task));
			}
		}
		// Every map type ends by showing the loading screen.
		ShowUI(UIInfo.ChangeSceneLoadingRoot);
	}

	public void ShowUI(UIPathData pathData, OnOpenUIDelegate onOpenUI = null, object param = null)
	{
		GameObject ui;
		if (!mUIDict.TryGetValue(pathData, out ui) || ui == null)
		{
			ui = ResourcesManager.LoadAndInstantiate("UI/" + pathData.Path) as GameObject;
			if (ui == null)
			{
				if (onOpenUI != null) onOpenUI(false, param);
				return;
			}
			// Setting the parent keeps the world pose, so position and scale are reset to sit at
			// this root's origin at unit size.
			ui.transform.parent = transform;
			ui.transform.localPosition = Vector3.zero;
			ui.transform.localScale = Vector3.one;
			mUIDict[pathData] = ui;
		}
		// Activating before the callback lets a new screen's Awake set its Instance, which the
		// callbacks read.
		ui.SetActive(true);
		if (onOpenUI != null) onOpenUI(true, param);
	}

	public void CloseUI(UIPathData pathData)
	{
		GameObject ui;
		if (mUIDict.TryGetValue(pathData, out ui) && ui != null)
		{
			ui.SetActive(false);
		}
	}

	public void CloseAllPOPUI()
	{
		foreach (KeyValuePair<UIPathData, GameObject> pair in new List<KeyValuePair<UIPathData, GameObject>>(mUIDict))
		{
			if (pair.Key.Type == UIPathData.UIType.TYPE_BASE_POP || pair.Key.Type == UIPathData.UIType.TYPE_MENU_POP)
			{
				CloseUI(pair.Key);
			}
		}
	}

	public void UpdateBackPackUI()
	{
		if (BackPackRootLogic.IsActive) BackPackRootLogic.Instance.Reset();
		if (BoxRootLogic.IsActive) BoxRootLogic.Instance.Refresh();
		if (StoreHouseRootLogic.IsActive) StoreHouseRootLogic.Instance.Refresh();
	}
}
