using UnityEngine;

public class ExitUIRoot : SingletonUnity<ExitUIRoot>
{
	public Transform BtnRoot;
	public Transform LabelRoot;

	public void ShowAdsPage()
	{
		#if UNITY_ANDROID && !UNITY_EDITOR
		if (Platform.currentActivity != null) {
			if(Platform.getDailyBonusDay() != -2 && !Platform.getAdFree())
			{
				BtnRoot.transform.localPosition = new Vector3(0, -215, 0);
				LabelRoot.transform.localPosition = new Vector3(0, 206, 0);
				Platform.showFullScreenSmallExit();
			}
			else
			{
				ShowNoAdsPage();
			}
		}
		else
		{
			ShowNoAdsPage();
		}
		#else
			ShowNoAdsPage();
		#endif
		Platform.hideFeatureView();
		
	}
	
	public void ShowNoAdsPage()
	{
		BtnRoot.transform.localPosition = new Vector3(0, -70, 0);
		LabelRoot.transform.localPosition = new Vector3(0, 55, 0);
	}
	
	public void OnClickYesBtn()
	{
		Application.Quit();
	}
	
	public void OnClickNoBtn()
	{
		#if UNITY_ANDROID && !UNITY_EDITOR
		Platform.hideFullScreenSmall();
		#endif
		UIManager.Instance.CloseUI(UIInfo.ExitRoot);
	}

	public void OnClickMoreGamesBtn()
	{
		Platform.showMoreGames();
		OnClickNoBtn();
	}
}
