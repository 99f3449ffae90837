/*
 * Base component for a weather effect on a camera: it lazily finds a shader by name, builds a
 * material from it, and caches the camera found on the same object. Awake turns the component off
 * when the platform lacks image effects or render textures. ResetWeather loads the data for a
 * weather type. One random coin flip then picks a matching set of per-scene lightmaps and sky
 * dome, and the scene's directional light takes the weather's color. Subclasses hook in through
 * InitShader, InitEffectMaterial and the virtual enable, disable and reset methods.
 */
using UnityEngine;
using System;


/// <summary>
/// 全局特效基类
/// </summary>
public class WeatherEffectBase : MonoBehaviour {
    
    //--shader名-----
    public string ShaderName;

    #region 全局字段

    /// 特效Shader 
    private Shader mEffectShader;
    /// 特效材质
    protected Material mEffectMaterial;
    /// 当前相机
    private Camera mCurCamera;
    /// 当前相机transform
    private Transform mCameraTransform;
    /// 当前特效数据
    protected WeatherEffectData mCurEffectData;


    #endregion

    #region Property

    /// 根据ShaderName获取Shader
    public Shader EffectShader
    {
        get
        {
            // Shader.Find is tried again on each read for as long as it returns null.
            if (mEffectShader == null)
            {
                mEffectShader = Shader.Find(ShaderName);
            }

            return mEffectShader;
        }
    }

    /// 根据shader生成材质
    public Material EffectMaterial
    {
        get
        {
            if (mEffectMaterial == null)
            {
                // InitShader runs before EffectShader is read, so an override can still set
                // ShaderName; InitEffectMaterial runs after, once the material exists. If no
                // material can be made, the getter returns null and repeats all three steps on the
                // next read.
                InitShader();
                mEffectMaterial = CheckShaderAndCreateMaterial(EffectShader, mEffectMaterial);
                InitEffectMaterial();
            }

            return mEffectMaterial;
        }
    }

    public Camera CurCamera
    {
        get
        {
            if (mCurCamera == null)
            {
                // Looks only on this GameObject, so the component must share an object with a
                // Camera, as the manager's AddComponent on the main camera does.
                mCurCamera = GetComponent<Camera>();
            }
            return mCurCamera;
        }
    }

    public Transform CameraTransform
    {
        get
        {
            if (mCameraTransform == null)
            {
                mCameraTransform = CurCamera.transform;
            }
            return mCameraTransform;
        }
    }

    public WeatherEffectData CurEffectData
    {
        get
        {
            return mCurEffectData;
        }
        set
        {
            mCurEffectData = value;
        }
    }

    #endregion Property

    #region 公用方法

    /// <summary>
    /// 材质效果检测
    /// </summary>
    protected void CheckResources()
    {
        bool isSupported = CheckSupport();

        if (isSupported == false)
        {
            NotSupported();
        }
    }

    /// <summary>
    /// 检验系统环境
    /// </summary>
    /// <returns>是否支持</returns>
    protected bool CheckSupport()
    {
        if (!SystemInfo.supportsImageEffects || !SystemInfo.supportsRenderTextures)
        {
            Debug.Log("This platform does not support image effects or render textures. !!!!!!!!!!!!!!!!!!!!!!!");
            return false;
        }

        return true;
    }

    /// <summary>
    /// 该特效无法使用
    /// </summary>
    protected void NotSupported()
    {
        enabled = false;
    }

    #endregion 公用方法

    #region MonoBehaviour函数

    protected void Awake()
    {
        CheckResources();
    }
    #endregion MonoBehaviour函数

    #region 工具方法

    /// <summary>
    /// 每个特效的独有材料控制
    /// </summary>
    public virtual void InitEffectMaterial() { }

    protected Material CheckShaderAndCreateMaterial(Shader shader, Material material)
    {
        if (shader == null)
        {
            return null;
        }

        // An existing material is reused only if the shader is supported and is already on it;
        // EffectMaterial always passes null here, so it always gets a new one.
        if (shader.isSupported && material && material.shader == shader)
            return material;

        if (!shader.isSupported)
        {
            return null;
        }
        else
        {
            material = new Material(shader);
            material.hideFlags = HideFlags.DontSaveInEditor;
            if (material)
                return material;
            else
                return null;
        }
    }

    public virtual void InitShader() { }

    #endregion 工具方法

    #region 控制函数

    public virtual void EnableEffect()
    {
        enabled = true;
    }

    public virtual void DisableEffect()
    {
        enabled = false;
    }

    public virtual void ResetWeather(WEATHER_TYPE type)
    {
        mCurEffectData = DataManager.GetWeatherEffectDataByType(type);

        MapData curMapData = GameManager.Instance.CurSceneManager.CurMapData;
        string sceneName = curMapData.SceneName;
        int lightMapNum = curMapData.LightMapNum;

        // With int bounds Range leaves out the maximum, so this is 0 or 1, and it picks both
        // lightmaps and sky dome to keep them matched: 1 gives LightMap1 and Skymap1, 0 gives
        // LightMap2 and Skymap2.
        int coinFlip = UnityEngine.Random.Range(0, 2);

        for (int lightMapIndex = 0; lightMapIndex < lightMapNum; lightMapIndex++)
        {
            string lightMapName = coinFlip > 0 ? mCurEffectData.LightMap1 : mCurEffectData.LightMap2;
            // With LightMapNum 2 in scene A this loads A_set_0 and A_set_1, where set is the
            // chosen lightmap name.
            DoodleSimpleBundleTool.LoadBundleInList(string.Format("{0}_{1}_{2}", sceneName, lightMapName, lightMapIndex), "LightMap",
                (object objBundle, object[] paramArray) =>
                {
                    Texture2D lightmap = objBundle as Texture2D;

                    // Each loaded texture becomes one new far lightmap after those already set; a
                    // larger array is built and assigned back, because resizing the returned copy
                    // would not change the scene.
                    LightmapData[] tempLightmaps = LightmapSettings.lightmaps;
                    LightmapData[] addLightmaps = null;
                    if (tempLightmaps != null && tempLightmaps.Length > 0)
                    {
                        addLightmaps = new LightmapData[tempLightmaps.Length + 1];

                        for (int tempLightMapIndex = 0; tempLightMapIndex < addLightmaps.Length - 1; tempLightMapIndex++)
                        {
                            addLightmaps[tempLightMapIndex] = tempLightmaps[tempLightMapIndex];
                        }

                        addLightmaps[addLightmaps.Length - 1] = new LightmapData();
                        addLightmaps[addLightmaps.Length - 1].lightmapFar = lightmap;
                    }
                    else
                    {
                        addLightmaps = new LightmapData[] { new LightmapData() };
                        addLightmaps[0].lightmapFar = lightmap;
                    }
                    LightmapSettings.lightmaps = addLightmaps;
                }, null);
        }

        string skymapName = coinFlip > 0 ? mCurEffectData.Skymap1 : mCurEffectData.Skymap2;
        GameObject skyDomeGo = ResourcesManager.LoadAndInstantiate(string.Format("skymap/{0}", skymapName)) as GameObject;
        skyDomeGo.transform.position = Vector3.zero;
        skyDomeGo.transform.rotation = Quaternion.identity;

        // The light is found by its exact object name, and if no object has that name the tint is
        // skipped.
        GameObject lightGo = GameObject.Find("Directional light");
        if (lightGo != null)
        {
            Light dirLight = lightGo.GetComponent<Light>();
            dirLight.color = mCurEffectData.CLightColor;
        }
    }
    #endregion 控制函数
}
