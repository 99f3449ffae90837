/*
 * Runs the resource update screen. Awake adds a FileUpdateHelper and starts its resource check,
 * passing OnChangeUpdateStep as the step callback. Each step sets a target width for the progress
 * bar, and Update grows the bar toward it while refreshing the percent and size labels. The
 * download stage maps helper progress into the 30 to 70 percent band. A failed finish retries
 * automatically up to GameDefine.AutoReDownloadTimes before asking the user. When the bar fills
 * after a successful finish and data init, the screen closes itself.
 */
using System.Text;
using UnityEngine;

public class DownLoadResRootLogic : SingletonUnity<DownLoadResRootLogic>
{
    public UILabel ProgressPercentLabel;

    /// <summary>
    /// Cleared with Length = 0 and reused for each percent label update.
    /// </summary>
    private StringBuilder percentSb = new StringBuilder(512);

    private string percentFormat = "{0}";

    private float startDownloadTime;

    /// <summary>
    /// Counts automatic retries after failed finishes; it is reset only in Awake.
    /// </summary>
    private int curAutoReDownloadTimes;

    public GameObject ProgressRoot;

    public UISprite ProgressLinePic;

    /// <summary>
    /// Target bar width in pixels; Update grows the bar toward it, and a forced step sets it at
    /// once.
    /// </summary>
    private int mProgressTargetWidth;

    public UILabel ProgressInfoLabel;

    /// <summary>
    /// Full bar width after it is fitted to the screen in Awake; -1 until then.
    /// </summary>
    private int mProgressLineWidth = -1;

    private StringBuilder downloadSb = new StringBuilder(512);

    private string downloadFormat = "{0:N1}/{1:N1}{2}";

    private string mCurLocalVersion = string.Empty;

    private string mCurApkVersion = string.Empty;

    private FileUpdateHelper updateHelper;

    private UPDATE_STEP mLastUpdateStep;

    private float mNeedDownLoadSize;

    private string mDownLoadUnit;

    /// <summary>
    /// Last fraction passed to SetProgressLineVal; the downloaded-size text multiplies the total by
    /// it.
    /// </summary>
    private float curProgress;

    /// <summary>
    /// Set when the bar fills at the FINISH step.
    /// </summary>
    public bool DownLoadFinishFlag;

    private float downloadFinishTime;

    public void OnClickDownLoadBtn()
    {
        StartDownload();

        NGUITools.SetActive(ProgressPercentLabel.gameObject, true);
        startDownloadTime = Time.realtimeSinceStartup;
    }

    protected override void Awake()
    {
        base.Awake();
        curAutoReDownloadTimes = 0;
        DownLoadFinishFlag = false;
        // Fit the bar first, record that as the full width, shift the bar left by half of it, then
        // empty it; later width changes use the recorded full width as 100 percent.
        ProgressLinePic.width = UIWidgetControl.GetFitWidth(ProgressLinePic.width);
        mProgressLineWidth = ProgressLinePic.width;
        ProgressLinePic.transform.localPosition = new Vector3(-ProgressLinePic.width / 2, 0, 0);
        SetProgressLineWidth(0);
        updateHelper = base.gameObject.AddComponent<FileUpdateHelper>();
        NGUITools.SetActive(ProgressPercentLabel.gameObject, true);
        // Shows 2% before any step arrives, matching the minimum of 2 that Update applies outside
        // the download step.
        ProgressPercentLabel.text = "2%";
        updateHelper.IsNeedCopyRes = true;

        BeginDownload();
    }

    private void SetProgressLineWidth(int width)
    {
        ProgressLinePic.width = width;
    }

    private void BeginDownload()
    {
        updateHelper.StartCheckRes(updateHelper.mServerUrl, OnChangeUpdateStep, true, true);
    }

    public void OnChangeUpdateStep(UPDATE_STEP newStep)
    {
        // Ignores callbacks that arrive once the screen object is gone or inactive, so the labels
        // of a closed screen are not touched.
        if (gameObject == null || !gameObject.activeInHierarchy)
        {
            return;
        }
        OnChangeUpdateStep(newStep, false);
    }

    /// <summary>
    /// Maps each step to a fixed fraction of the bar. With isForce false only the target changes
    /// and Update animates toward it; with isForce true the bar and percent label jump at once.
    /// </summary>
    public void OnChangeUpdateStep(UPDATE_STEP newStep, bool isForce)
    {
        switch (newStep)
        {
            case UPDATE_STEP.CHECK_VERSION:
                SetProgressLineVal(0.1f, isForce);
                ProgressInfoLabel.text = "CheckVersion";
                break;
            case UPDATE_STEP.GET_FILELIST:
                SetProgressLineVal(0.2f, isForce);
                ProgressInfoLabel.text = "GetFileList";
                break;
            case UPDATE_STEP.COMPARE_RES:
                SetProgressLineVal(0.3f, isForce);
                ProgressInfoLabel.text = "COMPARE_RES";
                break;
            case UPDATE_STEP.CHECK_IS_DOWNLOAD:
                // Sizes above 1048576 bytes are shown in MB, others in KB; example: 3145728 bytes
                // gives 3.0 MB, and 524288 bytes gives 512.0 KB.
                if (updateHelper.NeedDownloadSize > 1048576)
                {
                    mNeedDownLoadSize = (float)updateHelper.NeedDownloadSize / 1024f / 1024f;
                    mDownLoadUnit = "MB";
                }
                else
                {
                    mNeedDownLoadSize = (float)updateHelper.NeedDownloadSize / 1024f;
                    mDownLoadUnit = "KB";
                }
                CheckDownloadRes();
                break;
            case UPDATE_STEP.DOWNLOAD_RES:
                // Without isForce this case does nothing here; Update keeps polling the helper's
                // progress while this is the last step.
                if (isForce)
                {
                    if (updateHelper.NeedDownloadSize > 1048576)
                    {
                        mNeedDownLoadSize = (float)updateHelper.NeedDownloadSize / 1024f / 1024f;
                        mDownLoadUnit = "MB";
                    }
                    else
                    {
                        mNeedDownLoadSize = (float)updateHelper.NeedDownloadSize / 1024f;
                        mDownLoadUnit = "KB";
                    }
                    SetProgressLineVal(GetDownloadProgress(), isForce);
                    downloadSb.Length = 0;
                    downloadSb.AppendFormat(downloadFormat, mNeedDownLoadSize * curProgress, mNeedDownLoadSize, mDownLoadUnit);
                    ProgressInfoLabel.text = downloadSb.ToString();
                }
                break;
            case UPDATE_STEP.CHECK_RES:
                SetProgressLineVal(0.8f, isForce);
                ProgressInfoLabel.text = "CHECK_RES";
                break;
            case UPDATE_STEP.COPY_RES:
                SetProgressLineVal(0.9f, isForce);
                ProgressInfoLabel.text = "COPY_RES";
                break;
            case UPDATE_STEP.CLEAR_CACHE:
                SetProgressLineVal(0.93f, isForce);
                ProgressInfoLabel.text = "CLEAR_CACHE";
                break;
            case UPDATE_STEP.FINISH:
                if (updateHelper.CurUpdateResult==UPDATE_RESULT.SUCCESS)
                {
                    ProgressInfoLabel.text = "SUCCESS";
                    SetProgressLineVal(0.95f, isForce);
                }
                else
                {
                    // A failed finish drops the bar target back to the compare stage's 0.3.
                    SetProgressLineVal(0.3f, isForce);
                    // Retries automatically until the counter reaches
                    // GameDefine.AutoReDownloadTimes, then asks the user to retry or quit; a retry
                    // chosen by the user does not raise the counter.
                    if (curAutoReDownloadTimes < GameDefine.AutoReDownloadTimes)
                    {
                        curAutoReDownloadTimes++;
                        ReDownLoad();
                    }
                    else
                    {
                        MessageBoxLogic.OpenOKCancelBox("Download failed", "Download", ReDownLoad, OnClickExitGame, "Retry", "Exit");
                    }
                }
                break;
            default:
                Debug.Log("CURSTATE :: " + newStep);
                break;
        }

        // Stored after the switch so Update knows which stage the bar animation belongs to.
        mLastUpdateStep = newStep;
    }

    private void CheckDownloadRes()
    {
        // OK starts the download and Cancel quits the application; the size and unit come from the
        // CHECK_IS_DOWNLOAD step.
        MessageBoxLogic.OpenOKCancelWaitBox(string.Format("Download:{0:N1}{1}", mNeedDownLoadSize, mDownLoadUnit), "Download", 10f, OnClickDownLoadBtn, OnClickExitGame, null, null, null);
    }

    private void OnClickExitGame()
    {
        Application.Quit();
    }

    public void StartDownload()
    {
        // Shows zero of the total before the helper reports any progress.
        ProgressInfoLabel.text = string.Format("{0:N1}/{1:N1}{2}", 0f, mNeedDownLoadSize, mDownLoadUnit);
        updateHelper.DownloadFileList();
    }

    public void ContinueDownLoad()
    {
        updateHelper.ContinueDownload();
    }

    public void ReDownLoad()
    {
        // Empties the bar before restarting the whole check, so the animation rises again from
        // zero.
        SetProgressLineWidth(0);
        updateHelper.StartCheckRes(updateHelper.mServerUrl, OnChangeUpdateStep, true, true);
    }

    /// <summary>
    /// Stores the target width and fraction; example: val 0.5 with a full width of 600 gives a
    /// target of 300, and with isForce the label shows 50.
    /// </summary>
    private void SetProgressLineVal(float val, bool isForce = false)
    {
        mProgressTargetWidth = (int)(val * (float)mProgressLineWidth);
        curProgress = val;
        if (isForce)
        {
            SetProgressLineWidth(mProgressTargetWidth);
            percentSb.Length = 0;
            percentSb.AppendFormat(percentFormat, (int)((float)mProgressTargetWidth / (float)mProgressLineWidth * 100));
            ProgressPercentLabel.text = percentSb.ToString();
        }
    }

    public float GetDownloadProgress()
    {
        // Maps the helper's download fraction into 0.3 to 0.7; example: half downloaded gives 0.5
        // * 0.4 + 0.3 = 0.5.
        return updateHelper.GetDownloadProgress() * 0.4f + 0.3f;
    }

    private void Update()
    {
        if (mLastUpdateStep == UPDATE_STEP.DOWNLOAD_RES)
        {
            // Polled every frame during download, because that step's callback only moves the bar
            // when forced.
            SetProgressLineVal(GetDownloadProgress());
        }
        // The target becomes the full bar only once the update succeeded and game data finished
        // initialising.
        if (mLastUpdateStep == UPDATE_STEP.FINISH && updateHelper.CurUpdateResult ==UPDATE_RESULT.SUCCESS && DataManager.DataInitFinishFlag)
        {
            SetProgressLineVal(1f);
        }
        // Update only grows the bar, by at most 40 pixels per frame and never past the target;
        // example: width 580 toward 600 becomes 600, not 620.
        if (ProgressLinePic.width < mProgressTargetWidth)
        {
            int newWidth = ProgressLinePic.width + 40;
            if (newWidth > mProgressTargetWidth)
            {
                newWidth = mProgressTargetWidth;
            }
            SetProgressLineWidth(newWidth);
            percentSb.Length = 0;
            if (mLastUpdateStep == UPDATE_STEP.DOWNLOAD_RES)
            {
                percentSb.AppendFormat(percentFormat, (int)((float)newWidth / (float)mProgressLineWidth * 100f));
            }
            else
            {
                // Outside the download step, the percent shown is clamped to at least 2.
                percentSb.AppendFormat(percentFormat, Mathf.Clamp((int)((float)newWidth / (float)mProgressLineWidth * 100f), 2, 100));
            }
            ProgressPercentLabel.text = percentSb.ToString();
            if (mLastUpdateStep == UPDATE_STEP.DOWNLOAD_RES)
            {
                downloadSb.Length = 0;
                downloadSb.AppendFormat(downloadFormat, mNeedDownLoadSize * curProgress, mNeedDownLoadSize, mDownLoadUnit);
                ProgressInfoLabel.text = downloadSb.ToString();
            }
            // Reaching the full width at FINISH marks the download done and closes the screen.
            if (ProgressLinePic.width >= mProgressLineWidth)
            {
                if (mLastUpdateStep == UPDATE_STEP.FINISH)
                {
                    DownLoadFinishFlag = true;
                    ResetDownloadSuccess();
                    downloadFinishTime = Time.time;
                }
                else if (mLastUpdateStep == UPDATE_STEP.CHECK_IS_DOWNLOAD)
                {
                    CheckDownloadRes();
                }
            }
        }
    }

    public void ResetDownloadSuccess()
    {
        NGUITools.SetActive(ProgressRoot, true);
        ProgressPercentLabel.text = "100%";
        // Forces the full width even if the bar has not reached it.
        ProgressLinePic.width = mProgressLineWidth;
        SingletonUnity<UIManager>.Instance.CloseUI(UIInfo.DownloadResRoot);
    }

    public void OnClickDownloadFinishBtn()
    {
    }
}
