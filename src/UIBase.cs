using UnityEngine;

// Base of the game's screens: shortcuts to the game manager and player data, and the tutorial hook.
public class UIBase<T> : SingletonUnity<T> where T : MonoBehaviour
{
	protected TutorialManager.OnClickTutorialBtn mOnClickTutorialBtn;

	public GameManager GameManager
	{
		get { return SingletonDontDestoryUnity<GameManager>.Instance; }
	}

	public PlayerDataManager PlayerData
	{
		get { return GameManager.PlayerData; }
	}

	public void RegisterTutorialEvent(TutorialManager.OnClickTutorialBtn tutorialEvent)
	{
		mOnClickTutorialBtn = tutorialEvent;
	}

	protected void CheckTutorialEvent(TUTORIAL_STEP targetStep)
	{
		if (mOnClickTutorialBtn != null && TutorialManager.CurStep == targetStep)
		{
			TutorialManager.OnClickTutorialBtn tempEvent = mOnClickTutorialBtn;
			mOnClickTutorialBtn = null;
			tempEvent(false);
		}
	}

}
