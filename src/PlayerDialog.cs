/*
 * Shows a spoken word through UIManager and closes the bubble when a countdown of ShowTime seconds
 * runs out; showing again while open restarts the count, so the bubble stays 3 seconds after the
 * latest word.
 */
using UnityEngine;

// The player's speech bubble (prefab PlayerDialog), shown for a few seconds.
public class PlayerDialog : SingletonUnity<PlayerDialog>
{
	public UILabel WordLabel;
	public float ShowTime = 3f;

	private float mTimeCount;

	public static void StaticShowWord(string word)
	{
		SingletonUnity<UIManager>.Instance.ShowUI(UIInfo.PlayerDialogRoot, (b, p) =>
		{
			Instance.WordLabel.text = word;
			Instance.mTimeCount = Instance.ShowTime;
		});
	}

	void Update()
	{
		mTimeCount -= Time.deltaTime;
		if (mTimeCount <= 0)
		{
			SingletonUnity<UIManager>.Instance.CloseUI(UIInfo.PlayerDialogRoot);
		}
	}
}
