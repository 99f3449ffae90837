/*
 * Yes/no dialog that freezes game time while enabled and restores normal speed when disabled;
 * Reset sets both labels and the callbacks the buttons run.
 */
using UnityEngine;

public class RelifeRootLogic : UIBase<RelifeRootLogic> {
	public UILabel TitleLabel;
	public UILabel MessageLabel;

	public DelegateDefine.NoParamDelegate OnClickYes;
	public DelegateDefine.NoParamDelegate OnClickNo;

	void OnEnable() {
		Time.timeScale = 0f;
	}

	void OnDisable() {
		Time.timeScale = 1f;
	}

	public void Reset(string title, string text, DelegateDefine.NoParamDelegate clickYes, DelegateDefine.NoParamDelegate clickNo)
	{
		TitleLabel.text = title;
		MessageLabel.text = text;

		OnClickYes = clickYes;
		OnClickNo = clickNo;
	}

	public void OnClickYesBtn()
	{
		// A null callback makes its button do nothing.
		if(OnClickYes != null)
			OnClickYes();
	}

	public void OnClickNoBtn()
	{
		if(OnClickNo != null)
			OnClickNo();
	}
}
