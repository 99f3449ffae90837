/*
 * Drives one selectable map point on the map-choosing screen: Reset loads its model under this
 * transform, places it from the map's config, and pairs it with an on-screen button whose run and
 * enter callbacks lead back to ClickMapRunBtn and ClickMapEnterBtn. UpdateBtn compares the shared
 * player location data with this map to show the button, hide it, or show a countdown. For BONUS
 * and ONCE maps it can also hand this object back to the scene manager for recycling. Update
 * re-runs UpdateBtn about once a second while this map is the move target or is a BONUS map. Reset
 * has to run before Update, since both rely on mCurData and mPlayerData.
 */
using UnityEngine;
using System.Collections;

public class MapItemObj : MonoBehaviour {

    public ChooseMapGameData mCurData;
    public GameObject MeshObj;
    public GameObject CurWeatherEffect;

    public ChooseMapScreenBtn mInSceneMapBtn;

    private PlayerDataManager mPlayerData;

    /// <summary>
    /// Can run again on a recycled object. The button is fetched only when none is held, so its
    /// lock and new pictures are set only on that first fetch. Later changes go through
    /// UpdateLockPic and UpdateNewPic.
    /// </summary>
    public void Reset(ChooseMapGameData curData, int layer)
    {
        mCurData = curData;
        mCurData.OnChangeWeather(new DelegateDefine.NoParamDelegate(OnChangeWeather));
        transform.position = mCurData.ChooseMapData.Pos;
        transform.localScale = new Vector3(mCurData.ChooseMapData.ModelScale, mCurData.ChooseMapData.ModelScale, mCurData.ChooseMapData.ModelScale);
        transform.eulerAngles = new Vector3(0f, mCurData.ChooseMapData.AngleY, 0f);
        // The model is looked up by the config's ModelName under the MapItemObj resource folder.
        // It is parented here with zeroed local position and rotation, so the position, scale and
        // Y angle set above carry over to it.
        MeshObj = ResourcesManager.LoadAndInstantiate("MapItemObj/" + mCurData.ChooseMapData.ModelName)as GameObject;
        MeshObj.transform.parent = transform;
        MeshObj.transform.localPosition = Vector3.zero;
        MeshObj.transform.localRotation = Quaternion.identity;

        // NGUITools.SetLayer applies the layer to the model and all of its children.
        NGUITools.SetLayer(MeshObj, layer);

        OnChangeWeather();

        if (mInSceneMapBtn == null)
        {
            mInSceneMapBtn = SingletonUnity<ChooseMapScreenBtnRoot>.Instance.GetChooseMapScreenBtn();
            mInSceneMapBtn.Reset(transform, new DelegateDefine.NoParamDelegate(ClickMapRunBtn), new DelegateDefine.NoParamDelegate(ClickMapEnterBtn));
            // For a locked map only the lock picture is set; the new picture keeps whatever state
            // the button already had.
            if (curData.IsLock)
            {
                mInSceneMapBtn.UpdateLockPic(true);
            }
            else
            {
                mInSceneMapBtn.UpdateLockPic(false);
                if (curData.IsNew)
                {
                    mInSceneMapBtn.UpdateNewPic(true);
                }
                else
                {
                    mInSceneMapBtn.UpdateNewPic(false);
                }
            }
        }

        // Cached after the button setup, yet UpdateBtn, ClickMapRunBtn and Update all read this
        // field, so it must be set before any of them runs.
        mPlayerData = SingletonDontDestoryUnity<GameManager>.Instance.PlayerData;
        UpdateBtn();
    }

    public void UpdateLockPic()
    {
        if (mCurData.IsLock)
        {
            mInSceneMapBtn.UpdateLockPic(true);
        }
        else
        {
            mInSceneMapBtn.UpdateLockPic(false);
        }
    }

    /// <summary>
    /// The new picture shows only for a map that is both unlocked and new; a locked map always
    /// hides it, whatever IsNew says.
    /// </summary>
    public void UpdateNewPic()
    {
        if (!mCurData.IsLock)
        {
            if (mCurData.IsNew)
            {
                mInSceneMapBtn.UpdateNewPic(true);
            }
            else
            {
                mInSceneMapBtn.UpdateNewPic(false);
            }
        }
        else
        {
            mInSceneMapBtn.UpdateNewPic(false);
        }
    }

    /// <summary>
    /// The button is obtained from ChooseMapScreenBtnRoot rather than created by this object, so it
    /// is destroyed here explicitly when this map point goes away.
    /// </summary>
    void OnDestroy()
    {
        if (mInSceneMapBtn != null && mInSceneMapBtn.gameObject != null)
        {
            Destroy(mInSceneMapBtn.gameObject);
        }
    }

    /// <summary>
    /// Records this map as arrived and as the last entered map, clears the buff list, refreshes
    /// player info and saves location data, all before a scene loads. The day or night variant is
    /// then chosen from GameManager.IsNight, and the current weather type is passed on to
    /// LoadScene.
    /// </summary>
    public void ClickMapEnterBtn()
    {
        GameManager gameManager = SingletonDontDestoryUnity<GameManager>.Instance;
        gameManager.PlayerData.AddArrivedMap(mCurData.ChooseMapData.ID);

        gameManager.PlayerData.LocationData.LastEnterChooseMapId = mCurData.ChooseMapData.ID;
        gameManager.PlayerData.BuffList.Clear();

        gameManager.PlayerData.FreshPlayerInfo();

        LocalDataSaveManager.SetPlayerLocationData();

        if (gameManager.IsNight)
        {
            // The analytics event is logged with the id of the variant that is actually loaded.
            Platform.flurryLogEventMap(1001, mCurData.ChooseMapData.NightMapData.ID.ToString());
            gameManager.LoadScene(mCurData.ChooseMapData.NightMapData.ID, mCurData.CurWeatherType, false);
        }
        else
        {
            Platform.flurryLogEventMap(1001, mCurData.ChooseMapData.DayMapData.ID.ToString());
            gameManager.LoadScene(mCurData.ChooseMapData.DayMapData.ID, mCurData.CurWeatherType, false);
        }
    }

    /// <summary>
    /// Asks the location data to start a move toward TargetChooseMapId, running from the player
    /// marker's position to this map's position. When StartRunMove returns false, BuyEnergy is
    /// called instead.
    /// </summary>
    public void ClickMapRunBtn()
    {
        GameManager gameManager = SingletonDontDestoryUnity<GameManager>.Instance;

        if (!gameManager.PlayerData.LocationData.StartRunMove(gameManager.PlayerData.LocationData.TargetChooseMapId, 
            SingletonUnity<PlayerChooseMapObj>.Instance.PlayerObj.transform.position, transform.position))
        {
            mPlayerData.BuyEnergy();
        }
    }

    /// <summary>
    /// Returns early until Reset has fetched a button. During a move the outcome depends on whether
    /// this map is the target; when idle, it depends on whether the player stands here.
    /// </summary>
    public void UpdateBtn()
    {
        if (mInSceneMapBtn == null)
        {
            return;
        }

        if (mPlayerData.LocationData.IsMoving)
        {
            if (mPlayerData.LocationData.TargetChooseMapId == mCurData.ChooseMapData.ID)
            {
                // Only a move with IsRun false shows the button with a cost; a move with IsRun
                // true hides it.
                if (!mPlayerData.LocationData.IsRun)
                {
                    if (SingletonUnity<PlayerChooseMapObj>.Exists && SingletonUnity<PlayerChooseMapObj>.Instance.gameObject.activeInHierarchy)
                    {   
                        PlayerChooseMapObj tempPlayerObj = SingletonUnity<PlayerChooseMapObj>.Instance;
                        // Heights are zeroed so only horizontal placement reaches
                        // GetRunTimeEnergy. For example, the player at (0,5,0) and the map at
                        // (3,0,4) are passed as (0,0,0) and (3,0,4).
                        Vector3 pos1 = new Vector3(tempPlayerObj.PlayerObj.transform.position.x, 0, tempPlayerObj.PlayerObj.transform.position.z);
                        Vector3 pos2 = new Vector3(transform.position.x, 0, transform.position.z);
                        mInSceneMapBtn.UpdateBtn(true, PlayerLocationData.GetRunTimeEnergy(pos1, pos2, mCurData.ChooseMapData.WalkParamF));
                    }
                }
                else
                {
                    mInSceneMapBtn.HideBtn();
                }
                // While the player heads to this BONUS map, its countdown tip is hidden.
                if (mCurData.ChooseMapData.MapTypeE == CHOOSE_MAP_TYPE.BONUS)
                {
                    SingletonUnity<ChooseMapBaseRootLogic>.Instance.TipsPic.HideLabel();
                }
            }
            else
            {
                mInSceneMapBtn.HideBtn();
                if (mCurData.ChooseMapData.MapTypeE == CHOOSE_MAP_TYPE.BONUS)
                {
                    // The countdown shows only while the player is not already at this bonus map.
                    // Once RestTime reaches zero or below, the arrived entry is dropped and saved,
                    // and the object is recycled even though a move is underway.
                    if (mPlayerData.LocationData.CurChooseMapId != mCurData.ChooseMapData.ID)
                    {
                        int restTime = mCurData.RestTime;
                        if (restTime > 0)
                        {
                            SingletonUnity<ChooseMapBaseRootLogic>.Instance.TipsPic.ShowLabel(TimeTools.GetMinSecStr(restTime));
                        }
                        else
                        {
                            mPlayerData.ArrivedChooseMapIdList.Remove(mCurData.ChooseMapData.ID);
                            LocalDataSaveManager.SetArrivedMap();
                            ChooseMapSceneManager chooseMapSceneManager = SingletonDontDestoryUnity<GameManager>.Instance.CurSceneManager as ChooseMapSceneManager;
                            chooseMapSceneManager.RecycleMapItemObj(this);
                        }
                    }
                    else
                    {
                        SingletonUnity<ChooseMapBaseRootLogic>.Instance.HideTipTarget();
                    }
                }
            }
        }
        else
        {
            if (mPlayerData.LocationData.CurChooseMapId == mCurData.ChooseMapData.ID)
            {
                // When idle on this map, the button is shown only if this is not the last entered
                // map; otherwise the button is left as it was.
                if (mPlayerData.LocationData.LastEnterChooseMapId != mCurData.ChooseMapData.ID)
                {
                    mInSceneMapBtn.UpdateBtn(false, 0);
                }
            }
            else 
            {
                mInSceneMapBtn.HideBtn();
                // Idle elsewhere on a BONUS map with time left: the map is recycled if already
                // arrived, after dropping it from both the arrived and shown lists and saving;
                // otherwise its countdown shows. With no time left it is recycled without touching
                // the lists.
                if (mCurData.ChooseMapData.MapTypeE == CHOOSE_MAP_TYPE.BONUS)
                {
                    int restTime = mCurData.RestTime;
                    if (restTime > 0)
                    {
                        if (mPlayerData.ArrivedChooseMapIdList.Contains(mCurData.ChooseMapData.ID))
                        {
                            mPlayerData.ArrivedChooseMapIdList.Remove(mCurData.ChooseMapData.ID);
                            mPlayerData.ShowChooseMapIdList.Remove(mCurData.ChooseMapData.ID);
                            LocalDataSaveManager.SetArrivedMap();
                            ChooseMapSceneManager chooseMapSceneManager = SingletonDontDestoryUnity<GameManager>.Instance.CurSceneManager as ChooseMapSceneManager;
                            chooseMapSceneManager.RecycleMapItemObj(this);
                        }
                        else
                        {
                            SingletonUnity<ChooseMapBaseRootLogic>.Instance.TipsPic.ShowLabel(TimeTools.GetMinSecStr(restTime));
                        }
                    }
                    else
                    {
                        ChooseMapSceneManager chooseMapSceneManager = SingletonDontDestoryUnity<GameManager>.Instance.CurSceneManager as ChooseMapSceneManager;
                        chooseMapSceneManager.RecycleMapItemObj(this);
                    }
                }
                else if (mCurData.ChooseMapData.MapTypeE == CHOOSE_MAP_TYPE.ONCE)
                {
                    if (mPlayerData.ArrivedChooseMapIdList.Contains(mCurData.ChooseMapData.ID))
                    {
                        ChooseMapSceneManager chooseMapSceneManager = SingletonDontDestoryUnity<GameManager>.Instance.CurSceneManager as ChooseMapSceneManager;
                        chooseMapSceneManager.RecycleMapItemObj(this);
                    }
                }
            }
        }
    }

    IEnumerator delaySetLayer(GameObject btn)
    {
        yield return null;
        NGUITools.SetLayer(btn, 19);
    }

    public void OnChangeWeather()
    {
    }

    /// <summary>
    /// Clicking an unlocked map clears its new flag in mCurData and on the button. The camera move
    /// and info panel follow only when the player is idle and this is not the current map. The
    /// new-user map additionally requires that the last entered map equals the current one.
    /// </summary>
    public void OnClickItem()
    {
        if (!mCurData.IsLock)
        {
            mCurData.IsNew = false;
            mInSceneMapBtn.UpdateNewPic(false);
        }

        PlayerLocationData playerLocationData = SingletonDontDestoryUnity<GameManager>.Instance.PlayerData.LocationData;
        if (!playerLocationData.IsMoving && playerLocationData.CurChooseMapData.ID != mCurData.ChooseMapData.ID)
        {
            if (mCurData.ChooseMapData.ID != GameDefine.NewUserChooseMapId)
            {
                SingletonUnity<ChooseMapCamMoveCtl>.Instance.MoveTo(transform.position, null);
                SingletonUnity<UIManager>.Instance.ShowUI(UIInfo.MapInfoRoot,
                    delegate(bool a, object b)
                    {
                        // Runs as the ShowUI callback, so MapInfoRootLogic is reset once the panel
                        // is available.
                        SingletonUnity<MapInfoRootLogic>.Instance.Reset(mCurData);
                    }, null);
            }
            else if (playerLocationData.LastEnterChooseMapId == playerLocationData.CurChooseMapId)
            {
                SingletonUnity<ChooseMapCamMoveCtl>.Instance.MoveTo(transform.position, null);
                SingletonUnity<UIManager>.Instance.ShowUI(UIInfo.MapInfoRoot,
                    delegate(bool a, object b)
                    {
                        SingletonUnity<MapInfoRootLogic>.Instance.Reset(mCurData);
                    }, null);
            }
        }
    }

    /// <summary>
    /// Shared by both branches of Update. Subtracting 1 instead of zeroing keeps the remainder:
    /// 1.02 seconds leaves 0.02 toward the next tick.
    /// </summary>
    float mTimeCount = 0;

    /// <summary>
    /// Throttles UpdateBtn to roughly once per second while this map is a move target or is BONUS,
    /// so countdown labels and recycling checks advance without per-frame work.
    /// </summary>
    void Update()
    {
        if (mPlayerData.LocationData.TargetChooseMapId == mCurData.ChooseMapData.ID && mPlayerData.LocationData.IsMoving)
        {
            mTimeCount += Time.deltaTime;
            if (mTimeCount > 1)
            {
                mTimeCount--;
                UpdateBtn();
            }
        }
        else if (mCurData.ChooseMapData.MapTypeE == CHOOSE_MAP_TYPE.BONUS)
        {
            mTimeCount += Time.deltaTime;
            if (mTimeCount > 1)
            {
                mTimeCount--;
                UpdateBtn();
            }
        }
    }
}
