/*
 * Shows MessageBoxUI through UIManager and fills in labels and handlers inside the shown-callback,
 * so they land on the live instance. Either button copies its handler, clears both handlers and
 * the wait time, closes the box, and only then calls the copy. A handler can therefore open a new
 * box without its settings being wiped afterwards. A wait time of zero or more starts a countdown
 * in Update.
 */
using UnityEngine;

// Text dialog (prefab MessageBoxUIRoot) with OK, or OK and Cancel; the wait box presses OK itself
// when its time runs out.
public class MessageBoxLogic : SingletonUnity<MessageBoxLogic>
{
	public UILabel TitleLabel;
	public UILabel MessageLabel;
	public UILabel OKBtnLabel;
	public UILabel CancelBtnLabel;
	public GameObject OKBtnRoot;
	public GameObject CancelBtnRoot;
	public UIGrid BtnGride;

	private DelegateDefine.NoParamDelegate mOnClickOK;
	private DelegateDefine.NoParamDelegate mOnClickCancel;
	/// <summary>
	/// -1 means no countdown, and Update does nothing while the value is negative.
	/// </summary>
	private float mWaitTime = -1;

	public static void OpenOKBox(string message, string title, DelegateDefine.NoParamDelegate onOK = null)
	{
		Open(message, title, onOK, null, false, -1, null, null);
	}

	public static void OpenOKCancelBox(string message, string title, DelegateDefine.NoParamDelegate onOK, DelegateDefine.NoParamDelegate onCancel, string okText = null, string cancelText = null, object param = null)
	{
		Open(message, title, onOK, onCancel, true, -1, okText, cancelText);
	}

	public static void OpenOKCancelWaitBox(string message, string title, float waitTime, DelegateDefine.NoParamDelegate onOK, DelegateDefine.NoParamDelegate onCancel, string okText = null, string cancelText = null, object param = null)
	{
		Open(message, title, onOK, onCancel, true, waitTime, okText, cancelText);
	}

	private static void Open(string message, string title, DelegateDefine.NoParamDelegate onOK, DelegateDefine.NoParamDelegate onCancel, bool hasCancel, float waitTime, string okText, string cancelText)
	{
		SingletonUnity<UIManager>.Instance.ShowUI(UIInfo.MessageBoxUI, (b, p) =>
		{
			MessageBoxLogic box = Instance;
			box.TitleLabel.text = title;
			box.MessageLabel.text = message;
			// Null button texts fall back to OK and CANCEL.
			box.OKBtnLabel.text = okText ?? "OK";
			box.CancelBtnLabel.text = cancelText ?? "CANCEL";
			box.mOnClickOK = onOK;
			box.mOnClickCancel = onCancel;
			box.mWaitTime = waitTime;
			NGUITools.SetActive(box.OKBtnRoot, true);
			NGUITools.SetActive(box.CancelBtnRoot, hasCancel);
			box.BtnGride.Reposition();
		});
	}

	void Update()
	{
		if (mWaitTime < 0) return;
		// Unscaled time keeps the countdown running while Time.timeScale is zero.
		mWaitTime -= Time.unscaledDeltaTime;
		// Example: with 2.3 seconds left the label reads OK(3), and the Max keeps it from showing
		// a negative number.
		OKBtnLabel.text = string.Format("OK({0})", Mathf.CeilToInt(Mathf.Max(0, mWaitTime)));
		if (mWaitTime <= 0)
		{
			OnClickOKBtn();
		}
	}

	public void OnClickOKBtn()
	{
		DelegateDefine.NoParamDelegate onOK = mOnClickOK;
		Close();
		if (onOK != null) onOK();
	}

	public void OnClickCancelBtn()
	{
		DelegateDefine.NoParamDelegate onCancel = mOnClickCancel;
		Close();
		if (onCancel != null) onCancel();
	}

	private void Close()
	{
		mOnClickOK = null;
		mOnClickCancel = null;
		mWaitTime = -1;
		SingletonUnity<UIManager>.Instance.CloseUI(UIInfo.MessageBoxUI);
	}
}
