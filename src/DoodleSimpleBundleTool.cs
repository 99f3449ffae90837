/*
 * Resolves bundle files to URLs and loads them through a queue. A copy under persistent data is
 * preferred over the streaming assets copy. LoadBundleInList queues a request unless
 * ResourcesManager already returns the object, and each LoadBundleListUpdate call starts one
 * queued request as a coroutine. While a URL is loading, later requests for it wait in
 * mWaitingBundleDic and are answered from the same download. One scene bundle stays cached between
 * LoadScene calls, and IsCanUnloadBundle gates both the queue and every unload.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using System.Text;
using UnityEngine;


public class DoodleSimpleBundleTool
{
    public delegate void OnLoadBundleFinish(object objBundle, object[] paramArray);
    public delegate void OnLoadBundleFail();
    public delegate void OnLoadSceneFinish(bool isSuccess, string sceneName, AssetBundle sceneBundle);

    /// <summary>
    /// One queued request: ID lets a caller cancel it with RemoveFromLoadBundleList while it is
    /// still queued, and ParamArray is handed back unchanged to the finish callback.
    /// </summary>
    public class LoadBundleData
    {
        public string BundleName = string.Empty;
        public string BundlePath = string.Empty;
        public OnLoadBundleFinish OnLoadFinished;
        public OnLoadBundleFail OnLoadFail;
        public object[] ParamArray;
        public long ID;

        private string mLoadURL = string.Empty;

        public LoadBundleData(string bundleName, string bundlePath,
            OnLoadBundleFinish onFinished = null, OnLoadBundleFail onLoadFail = null, object[] paramArray = null)
        {
            BundleName = bundleName;
            BundlePath = bundlePath;
            OnLoadFinished = onFinished;
            OnLoadFail = onLoadFail;
            ParamArray = paramArray;
            ID = UUID.GenUUID();
        }

        /// <summary>
        /// Resolved on first read and then kept, so a bundle copied to persistent storage after
        /// that read is not picked up by this request.
        /// </summary>
        public string LoadURL
        {
            get
            {
                if (string.IsNullOrEmpty(mLoadURL))
                {
                    mLoadURL = GetLoadUrl();
                }
                return mLoadURL;
            }
        }

        private string GetLoadUrl()
        {
            return GetLocalUrl(BundlePath, BundleName);
        }
    }

    protected const string Separator = "/";
    protected const string BundleSuffix = ".bundle";
    protected const string FilePrefix = "file:///";
    protected const string SceneRoot = "/Scene";

    public static bool IsCanUnloadBundle = true;	//是否可回收AssetBundle
    public static string ModelBundlePath = "Model";
    public static string BundleRootPath = "Bundle";
    public static StringBuilder sb = new StringBuilder(512);
    public static string LocalPathRoot = string.Empty;
    /// <summary>
    /// Pending requests in arrival order; LoadBundleListUpdate always takes index 0.
    /// </summary>
    private static List<LoadBundleData> mLoadBundleList = new List<LoadBundleData>();
    /// <summary>
    /// URLs with a download in flight; a URL stays here from the start of its WWW until it succeeds
    /// or fails.
    /// </summary>
    private static List<string> mLoadingBundle = new List<string>();
    /// <summary>
    /// Requests that arrived for a URL already in mLoadingBundle, keyed by that URL; drained when
    /// that download succeeds or fails.
    /// </summary>
    private static Dictionary<string, List<LoadBundleData>> mWaitingBundleDic = new Dictionary<string, List<LoadBundleData>>();
    /// <summary>
    /// Only one scene bundle is kept; mCacheSceneName is empty whenever nothing is cached.
    /// </summary>
    private static AssetBundle mSceneBundleCache = null;
    private static string mCacheSceneName = string.Empty;

    public static List<string> LoadingBundleList
    {
        get
        {
            return mLoadingBundle;
        }
    }

    //检查本地是否存在ab文件
    public static string GetLocalUrl(string folderPath, string fileName)
    {
        // sb is shared by every method here, so its length is reset before each use.
        sb.Length = 0;
        fileName = sb.AppendFormat("{0}{1}", fileName, BundleSuffix).ToString();
        // Only one leading and one trailing separator is stripped, so "/Scene" becomes "Scene".
        if (folderPath.EndsWith(Separator))
        {
            folderPath = folderPath.Substring(0, folderPath.Length - 1);
        }
        if (folderPath.StartsWith(Separator))
        {
            folderPath = folderPath.Substring(1, folderPath.Length - 1);
        }

        sb.Length = 0;
        sb.AppendFormat("{0}{1}{2}{3}{4}", GetLocalPathRoot(), Separator, folderPath, Separator, fileName);
        string persistentPath = sb.ToString();
        if (File.Exists(persistentPath))
        {
            sb.Length = 0;
            return sb.AppendFormat("{0}{1}", FilePrefix, persistentPath).ToString();
        }
        // Otherwise the streaming assets path is returned, with no file prefix added.
        sb.Length = 0;
        return sb.AppendFormat("{0}/{1}/{2}{3}{4}",
            Application.streamingAssetsPath, BundleRootPath, folderPath, Separator, fileName).ToString();
    }

    public static string GetLocalPathRoot()
    {
        // Built lazily; once set, later changes to BundleRootPath do not affect it.
        if (string.IsNullOrEmpty(LocalPathRoot))
        {
            LocalPathRoot = string.Format("{0}/{1}", Application.persistentDataPath, BundleRootPath);
        }
        return LocalPathRoot;
    }

    //清空mLoadBundleList
    public static void CleanmLoadBundleList()
    {
        mLoadBundleList.Clear();
    }

    //加载单个对象到加载列表
    public static LoadBundleData LoadBundleInList(string bundleName, string bundlePath,
        OnLoadBundleFinish onFinished, OnLoadBundleFail onLoadFail, params object[] paramArray)
    {
        sb.Length = 0;
        sb.AppendFormat("{0}{1}{2}", bundlePath, Separator, bundleName);
        // If ResourcesManager yields an object for bundlePath/bundleName, the callback runs at
        // once and null is returned instead of a request, so callers must handle a null result.
        var loadObj = ResourcesManager.LoadAndInstantiate(sb.ToString());
        if (loadObj != null)
        {
            if (onFinished != null)
            {
                onFinished(loadObj, paramArray);
            }
            return null;
        }
        LoadBundleData bundleData = new LoadBundleData(bundleName, bundlePath, onFinished, onLoadFail, paramArray);
        mLoadBundleList.Add(bundleData);
        return bundleData;
    }

    //load update
    public static void LoadBundleListUpdate(MonoBehaviour mono)
    {
        if (mono == null)
        {
            return;
        }
        // The queue is left untouched while IsCanUnloadBundle is false, so requests resume in
        // order once it is set again.
        if (!IsCanUnloadBundle)
        {
            return;
        }
        if (mLoadBundleList.Count <= 0)
        {
            return;
        }
        // Only one request is started per call; duplicate URLs are merged later inside the
        // coroutine.
        LoadBundleData curData = mLoadBundleList[0];
        mLoadBundleList.RemoveAt(0);
        if (mono.gameObject.activeInHierarchy)
        {
            mono.StartCoroutine(LoadBundleFromList(curData));
        }
    }

    //加载单个对象从加载列表
    private static IEnumerator LoadBundleFromList(LoadBundleData curData)
    {
        string loadUrl = curData.LoadURL;
        // The first request for a URL downloads it; a request arriving while that URL is still
        // listed as loading is parked in mWaitingBundleDic by the else branch.
        if (!mLoadingBundle.Contains(loadUrl))
        {
            mLoadingBundle.Add(loadUrl);

            WWW www = new WWW(loadUrl);
            yield return www;
            // Success is judged by the bundle being non-null.
            if (www.assetBundle != null)
            {
                // Parked requests are served before curData, all from this one download.
                if (mWaitingBundleDic.ContainsKey(loadUrl))
                {
                    for (int i = 0; i < mWaitingBundleDic[loadUrl].Count; ++i)
                    {
                        LoadBundleData waitingData = mWaitingBundleDic[loadUrl][i];
                        if (waitingData.OnLoadFinished != null)
                        {
                            // A Texture main asset is passed as-is and shared; anything else is
                            // instantiated per callback, so each requester gets its own copy.
                            if (www.assetBundle.mainAsset is Texture)		//bundle资源别名要和加载时资源名相同
                            {
                                waitingData.OnLoadFinished(www.assetBundle.mainAsset, waitingData.ParamArray);
                            }
                            else
                            {
                                waitingData.OnLoadFinished(UnityEngine.Object.Instantiate(www.assetBundle.mainAsset), waitingData.ParamArray);
                            }
                        }
                    }
                    mWaitingBundleDic.Remove(loadUrl);
                }

                if (curData.OnLoadFinished != null)
                {
                    if (www.assetBundle.mainAsset is Texture)		//bundle资源别名要和加载时资源名相同
                    {
                        curData.OnLoadFinished(www.assetBundle.mainAsset, curData.ParamArray);
                    }
                    else
                    {
                        curData.OnLoadFinished(UnityEngine.Object.Instantiate(www.assetBundle.mainAsset), curData.ParamArray);
                    }
                }
                // Unload(false) releases the bundle but keeps the objects already taken from it,
                // which the callbacks now hold.
                UnloadBundle(www.assetBundle, false);
                if (mLoadingBundle.Contains(loadUrl))
                {
                    mLoadingBundle.Remove(loadUrl);
                }
            }
            else
            {
                // On failure OnLoadFail runs for the parked requests for this URL, then for curData.
                Debug.Log("load bundle fail : " + curData.LoadURL);
                if (mLoadingBundle.Contains(loadUrl))
                {
                    mLoadingBundle.Remove(loadUrl);
                }
                if (mWaitingBundleDic.ContainsKey(loadUrl))
                {
                    for (int i = 0; i < mWaitingBundleDic[loadUrl].Count; ++i)
                    {
                        if (mWaitingBundleDic[loadUrl][i].OnLoadFail != null)
                        {
                            mWaitingBundleDic[loadUrl][i].OnLoadFail();
                        }
                    }
                    mWaitingBundleDic.Remove(loadUrl);
                }
                if (curData.OnLoadFail != null)
                {
                    curData.OnLoadFail();
                }
            }
        }
        else
        {
            if (!mWaitingBundleDic.ContainsKey(loadUrl))
            {
                mWaitingBundleDic.Add(loadUrl, new List<LoadBundleData>());
            }
            mWaitingBundleDic[loadUrl].Add(curData);
        }
    }

    //从加载列表移除
    public static void RemoveFromLoadBundleList(long loadingDataId)
    {
        // -1 is ignored; only requests not yet started can be removed, and only the first entry
        // with that ID.
        if (loadingDataId != -1)
        {
            for (int i = 0; i < mLoadBundleList.Count; ++i)
            {
                if (mLoadBundleList[i].ID == loadingDataId)
                {
                    mLoadBundleList.RemoveAt(i);
                    break;
                }
            }
        }
    }

    //释放bundle资源包
    public static bool UnloadBundle(AssetBundle curBundle, bool unloadAllLoadedObjects)
    {
        // Returns true even for a null bundle when unloading is allowed; unloadAllLoadedObjects true also destroys
        // objects loaded from the bundle, while false keeps them.
        if (IsCanUnloadBundle)
        {
            if (curBundle != null)
            {
                curBundle.Unload(unloadAllLoadedObjects);
            }
            return true;
        }
        Debug.Log("Can't Unload Bundle!!!!!!!!!!!!!!!");
        return false;
    }

    #region Actor

    public static bool ResetShader(Transform obj, string shaderName)
    {
        // Reading renderer.material gives this renderer its own material instance, so the shader
        // change affects only this object.
        if (obj.renderer != null && obj.renderer.material != null)
        {
            Material material = obj.renderer.material;
            if (!string.IsNullOrEmpty(shaderName))
            {
                // An unknown shader name leaves the material's shader as it was and logs a line;
                // an empty name leaves it unchanged without a log.
                Shader shader = Shader.Find(shaderName);
                if (shader != null)
                {
                    material.shader = shader;
                }
                else
                {
                    Debug.Log("unable to refresh shader: " + shaderName + " in material " + material.name);
                }
            }

            // The search stops at the first node with a material: that node's children are not
            // visited.
            return true;
        }
        else
        {
            // Without a renderer, every child subtree is searched depth-first.
            for (int i = 0; i < obj.childCount; ++i)
            {
                ResetShader(obj.transform.GetChild(i), shaderName);
            }
        }
        return false;
    }

    public static void RebuildBones(GameObject root, GameObject skineObject)
    {
        Dictionary<string, Transform> boneDic = null;
        // The bone map comes from a TransDicts on root; if that component is missing or its
        // TransDict is null, the first TransDicts found by GetComponentInChildren is used.
        var dict = root.GetComponent<TransDicts>();
        if (dict != null)
        {
            boneDic = root.GetComponent<TransDicts>().TransDict;
            if (boneDic == null)
            {
                boneDic = root.GetComponentInChildren<TransDicts>().TransDict;
            }
        }
        else
        {
            boneDic = root.GetComponentInChildren<TransDicts>().TransDict;
        }
        RebuildBones(boneDic, skineObject);
    }

    /// <summary>
    /// Maps each bone name in the skin's BoneSave list to a Transform from boneDic, in list order.
    /// </summary>
    public static void RebuildBones(Dictionary<string, Transform> boneDic, GameObject skineObject)
    {
        BoneSave boneSave = skineObject.GetComponent<BoneSave>();
        List<string> boneList = boneSave.list;
        List<Transform> bones = new List<Transform>();
        for (int i = 0; i < boneList.Count; i++)
        {
            Transform tempTrans;
            boneDic.TryGetValue(boneList[i], out tempTrans);
            // Names missing from boneDic are logged and left out of the array.
            if (tempTrans != null)
            {
                bones.Add(tempTrans);
            }
            else
            {
                Debug.Log("Find bone erro=" + boneList[i]);
            }
        }
        SkinnedMeshRenderer smr = skineObject.GetComponent<SkinnedMeshRenderer>();
        smr.bones = bones.ToArray();
        // The renderer is enabled only after its bones are assigned, and updateWhenOffscreen keeps
        // it skinning even when off screen.
        smr.enabled = true;
        smr.updateWhenOffscreen = true;
    }

    #endregion
    #region Scene

    public static IEnumerator LoadScene(string sceneName, OnLoadSceneFinish onLoadFinish)
    {
        // A repeat request for the cached scene reuses the bundle: LoadAll runs again and the
        // callback reports success without a download.
        if (mCacheSceneName.Equals(sceneName))
        {
            mSceneBundleCache.LoadAll();
            if (onLoadFinish != null)
            {
                onLoadFinish(true, sceneName, mSceneBundleCache);
            }
            yield break;
        }

        // A different scene unloads the cached bundle with true, destroying objects loaded from
        // it, and clears the cache before downloading, so a failed download leaves nothing cached.
        UnloadBundle(mSceneBundleCache, true);
        mSceneBundleCache = null;
        mCacheSceneName = string.Empty;

        // Resolves to Bundle/Scene/<sceneName>.bundle under persistent data if present, else under
        // streaming assets.
        string loadPath = GetLocalUrl(SceneRoot, sceneName);

        WWW www = new WWW(loadPath);
        yield return www;
        bool isSuccess = false;
        AssetBundle assetBundle = null;
        // On error, or when the file is no bundle, the callback still runs, with false and a null bundle.
        if (string.IsNullOrEmpty(www.error) && www.assetBundle != null)
        {
            assetBundle = www.assetBundle;
            assetBundle.LoadAll();
            mCacheSceneName = sceneName;
            mSceneBundleCache = assetBundle;
            isSuccess = true;

        }
        else
        {
            Debug.Log(www.error);
        }
        if (onLoadFinish != null)
        {
            onLoadFinish(isSuccess, sceneName, assetBundle);
        }
    }

    #endregion
}
