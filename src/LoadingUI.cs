/*
 * Each frame it shows the loading progress from LoadingSceneCtl and stores the whole percentage in
 * LastChangePercent. ChangeSceneLoading resumes its counter from that value.
 */
using UnityEngine;

public class LoadingUI : SingletonUnity<LoadingUI>
{
    public UILabel PercentLabel;

    public float LoadingProgress;

    public UILabel LoadingTipsLabel;

    public UISlider LoadingSlider;

    public UITexture LoadingPic;

    private void Awake()
    {
        LoadingTipsData loadingTipData = DataManager.GetLoadingTips();
        LoadingTipsLabel.text = loadingTipData.TIPS;
        // Stores the chosen tip's id so ChangeSceneLoading can look up and show the same tip.
        LoadingSceneCtl.TipsId = loadingTipData.ID;
        if (SingletonDontDestoryUnity<GameManager>.Instance.LoadingPic != null)
        {
            LoadingPic.mainTexture = SingletonDontDestoryUnity<GameManager>.Instance.LoadingPic;
        }
    }

    private void Update()
    {
        // Floor, so 0.999 shows 99 and 100 appears only at full progress.
        int percent = Mathf.FloorToInt(LoadingSceneCtl.LoadingProgress * 100f);
        PercentLabel.text = string.Format("LOADING...{0}%", percent);
        LoadingSceneCtl.LastChangePercent = percent;
        LoadingSlider.value = LoadingSceneCtl.LoadingProgress;
    }
}
