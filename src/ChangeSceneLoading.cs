/*
 * Drives the scene-change loading screen. It resumes from the percentage the previous loading
 * screen reached and adds 3 percent each frame. At 100 it closes itself and tells GameManager that
 * loading finished.
 */
using UnityEngine;

public class ChangeSceneLoading : UIBase<ChangeSceneLoading>
{
    public int mCurPercent;

    public UILabel PercentLabel;
    public UILabel TipLabel;
    public UISlider PicSlider;
    public UITexture LoadingPic;


    private void Start()
    {
        mCurPercent = LoadingSceneCtl.LastChangePercent;
        TipLabel.text = DataManager.GetLoadingTipById(LoadingSceneCtl.TipsId);
        PicSlider.value = mCurPercent / 100f;
        if (GameManager.LoadingPic != null)
        {
            LoadingPic.mainTexture = GameManager.LoadingPic;
            GameManager.LoadingPic = null;
        }
    }

    private void Update()
    {
        if (mCurPercent < 100)
        {
            mCurPercent = Mathf.Clamp(mCurPercent + 3, 0, 100);
            // While a positive launch end time lies ahead, progress is held at 90 at most; once
            // that time passes it is set to -1 so the check is skipped afterwards. Example: 88
            // becomes 91, is held to 90, then stays at 90.
            if (Platform.mLanuchEndTime > 0f)
            {
                if (Time.realtimeSinceStartup < Platform.mLanuchEndTime)
                {
                    mCurPercent = Mathf.Min(90, mCurPercent);
                }
                else
                {
                    Platform.mLanuchEndTime = -1f;
                }
            }
            PercentLabel.text = string.Format("LOADING...{0}%", mCurPercent);
            PicSlider.value = mCurPercent / 100f;
        }
        else
        {
            SingletonUnity<UIManager>.Instance.CloseUI(UIInfo.ChangeSceneLoadingRoot);
            SingletonDontDestoryUnity<GameManager>.Instance.OnLoadingFinish();
        }
    }
}
