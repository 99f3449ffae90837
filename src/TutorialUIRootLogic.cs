/*
 * Three static entry points pass into Show, which opens the overlay through UIManager and fills
 * it: tip text, the hand on the target or hidden, the tip at the hand plus an offset, and the Next
 * button and mask as asked. Next, an allowed mask tap, or a registration after closing calls the
 * event through FireEvent; the auto-close timer only closes the window.
 */
using System.Collections.Generic;
using UnityEngine;

// Tutorial overlay (prefab TutorialUIRoot): a tip and a pointing hand at the target, a Next button,
// and a full-screen mask that may be clicked anywhere; both fire the registered tutorial event.
public class TutorialUIRootLogic : UIBase<TutorialUIRootLogic>
{
	public UILabel TipLabel;
	public Transform HandRoot;
	public GameObject NextBtnRoot;
	public GameObject MaskRoot;

	private bool mClickAnywhereClose;
	private float mAutoCloseTime = -1;

	public static void ShowChangePannelTutorial(GameObject target, List<UIWidget> widgetList, int width, int height, string tip, SCREEN_DIRECTION dir, bool autoNext, bool clickAnywhereClose = false, bool fitCamera = false, bool showNextBtnFlag = false, bool caredCameraSize = false)
	{
		// Passes -1, so this overlay never closes by itself.
		Show(target, Vector3.zero, tip, dir, -1, clickAnywhereClose, showNextBtnFlag);
	}

	public static void ShowTutorial(GameObject target, int width, int height, string tip, SCREEN_DIRECTION dir, int autoCloseTime = -1, bool autoNext = false, bool clickAnywhereClose = false, bool showNextBtnFlag = false, bool caredCameraSize = false)
	{
		Show(target, Vector3.zero, tip, dir, autoCloseTime, clickAnywhereClose, showNextBtnFlag);
	}

	public static void ShowTutorialPos(Vector3 offset, int width, int height, string tip, SCREEN_DIRECTION dir, bool hasTarget, bool autoNext, bool clickAnywhereClose)
	{
		// With no target the hand is hidden, so the tip sits at the hand's last local position
		// plus the offset.
		Show(null, offset, tip, dir, -1, clickAnywhereClose, false);
	}

	private static void Show(GameObject target, Vector3 offset, string tip, SCREEN_DIRECTION dir, float autoCloseTime, bool clickAnywhereClose, bool showNextBtn)
	{
		SingletonUnity<UIManager>.Instance.ShowUI(UIInfo.TutorialUIRoot, (b, p) =>
		{
			TutorialUIRootLogic ui = Instance;
			ui.TipLabel.text = tip;
			NGUITools.SetActive(ui.HandRoot.gameObject, target != null);
			if (target != null)
			{
				ui.HandRoot.position = target.transform.position;
			}
			ui.TipLabel.transform.localPosition = ui.HandRoot.localPosition + offset;
			NGUITools.SetActive(ui.NextBtnRoot, showNextBtn);
			NGUITools.SetActive(ui.MaskRoot, clickAnywhereClose);
			ui.mClickAnywhereClose = clickAnywhereClose;
			ui.mAutoCloseTime = autoCloseTime;
		});
	}

	public static void CloseWindow()
	{
		if (IsActive)
		{
			SingletonUnity<UIManager>.Instance.CloseUI(UIInfo.TutorialUIRoot);
		}
	}

	// A step registered after its window was closed (by a tap that came first) goes on at once.
	public void RegisterTutorialEvent(TutorialManager.OnClickTutorialBtn tutorialEvent, int step)
	{
		mOnClickTutorialBtn = tutorialEvent;
		if (!gameObject.activeInHierarchy)
		{
			FireEvent();
		}
	}

	void Update()
	{
		// Values of 0 or below, such as the default -1, mean no timer; unscaled time keeps the
		// count running while timeScale is 0.
		if (mAutoCloseTime > 0)
		{
			mAutoCloseTime -= Time.unscaledDeltaTime;
			if (mAutoCloseTime <= 0)
			{
				CloseWindow();
			}
		}
	}

	public void OnClickNextBtn()
	{
		FireEvent();
	}

	public void OnClickMask()
	{
		if (mClickAnywhereClose)
		{
			FireEvent();
		}
	}

	private void FireEvent()
	{
		// The event is cleared before it runs, so a second tap finds nothing, and the event can
		// register a new step without that step being wiped.
		TutorialManager.OnClickTutorialBtn tempEvent = mOnClickTutorialBtn;
		mOnClickTutorialBtn = null;
		CloseWindow();
		if (tempEvent != null)
		{
			tempEvent(false);
		}
	}
}
