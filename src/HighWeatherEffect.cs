/*
 * Draws fog with noise and an optional rain layer over the camera image as a post-process.
 * EnableEffect turns on the depth texture and caches the camera's field of view, near plane and
 * aspect. ResetWeather copies fog color, distance and density from the current effect data and
 * picks the rain and noise textures. Each OnRenderImage builds four corner rays from the cached
 * values and sends them, with the fog fields, to the material before blitting.
 */
using UnityEngine;

public class HighWeatherEffect : WeatherEffectBase {
    public Texture RainPic;

    public Texture FogNoiseTexture;
    [Range(0.1f, 3.0f)]
    public float FogDensity = 1.0f;

    public Color FogColor = Color.white;
    public Color FloorFogColor = Color.white;

    public float LineFogStart;
    public float LineFogEnd = 2.0f;

    public float FloorFogStart;
    public float FloorFogEnd = 1.5f;
    
    [Range(-0.5f, 0.5f)]
    public float fogXSpeed = 0.1f;
    [Range(-0.5f, 0.5f)]
    public float fogYSpeed = 0.1f;
    [Range(0.0f, 3.0f)]
    public float noiseAmount = 1.0f;
    
    private MainPlayerCtl mMainPlayer;
    /// <summary>
    /// Looks up the main player only while the cache is null, so it retries on every call until a
    /// player exists; with no player the fog target is the world origin.
    /// </summary>
    public Vector3 targetPos
    {
        get
        {
            if (mMainPlayer == null)
            {
                mMainPlayer = Singleton<ObjManager>.Instance.MainPlayer;
            }
            if (mMainPlayer!=null)
            {
                return mMainPlayer.transform.position;
            }
            return Vector3.zero;
        }
    }

    public float noFogDis = 1;
    public Vector3 targetForward = Vector3.zero;
    public float viewAngle = 180f;
    public float fogType = 0;

    private float fov;
    private float near;
    private float aspect;
    private float halfHeight;

    public override void InitShader()
    {
        base.InitShader();

        ShaderName = "MyShader/Fog With Noise";
    }

    public override void InitEffectMaterial()
    {
        base.InitEffectMaterial();
    }

    public override void EnableEffect()
    {
        base.EnableEffect();
        CurCamera.depthTextureMode = DepthTextureMode.Depth;
        
        fov = CurCamera.fieldOfView;
        near = CurCamera.nearClipPlane;
        aspect = CurCamera.aspect;
        // Half the near-plane height: near 0.3 and field of view 60 give 0.3 * tan(30°) ≈ 0.173.
        // These cached values are only refreshed when EnableEffect runs again.
        halfHeight = near * Mathf.Tan(fov * 0.5f * Mathf.Deg2Rad);
    }

    public override void DisableEffect()
    {
        base.DisableEffect();
    }

    public override void ResetWeather(WEATHER_TYPE type)
    {
        base.ResetWeather(type);

        // Built-in scene fog is turned off; the fog values are instead sent to this material every
        // frame.
        RenderSettings.fog = false;
        FogColor = mCurEffectData.CFogColor;
        FloorFogColor = mCurEffectData.CFloorFogColor;
        LineFogEnd = mCurEffectData.FogDis;
        FogDensity = mCurEffectData.FogDensity;

        if (EffectMaterial!=null)
        { 
            if (type == WEATHER_TYPE.RAIN || type == WEATHER_TYPE.SNOW)
            {
                // The rain texture is set only for rain or snow weather in scenes whose name lacks
                // "snow"; every other case clears it.
                if (!SingletonDontDestoryUnity<GameManager>.Instance.CurSceneManager.CurMapData.SceneName.Contains("snow"))
                {
                    RainPic = ResourcesManager.Load("Texture/rain") as Texture;
                    EffectMaterial.SetTexture("_RainPic", RainPic);
                }
                else
                {
                    EffectMaterial.SetTexture("_RainPic", null);
                }
            }
            else
            {
                EffectMaterial.SetTexture("_RainPic", null);
            }
        }

        // The noise texture is loaded once and bound to the material only in the call that loads
        // it.
        if (FogNoiseTexture == null)
        {
            FogNoiseTexture = ResourcesManager.Load("Texture/fog_noise") as Texture;
            if (EffectMaterial != null)
            {
                EffectMaterial.SetTexture("_NoiseTex", FogNoiseTexture);
            }
        }
    }

    /// <summary>
    /// The attribute runs this pass after opaque geometry and before transparent objects.
    /// </summary>
    [ImageEffectOpaque]
    void OnRenderImage(RenderTexture src, RenderTexture dest)
    {
        if (EffectMaterial != null)
        {
            Matrix4x4 frustumCorners = Matrix4x4.identity;
            Vector3 cameraRight = CameraTransform.right * halfHeight * aspect;
            Vector3 cameraUp = CameraTransform.up * halfHeight;

            Vector3 topLeft = CameraTransform.forward * near + cameraUp - cameraRight;
            // Each corner ray's length is the distance covered per unit of forward depth: with
            // half-width 0.308, half-height 0.173 and near 0.3, the corner is about 0.464 away, so
            // scale ≈ 1.545. The four corners are symmetric, so one scale fits all of them.
            float scale = topLeft.magnitude / near;
            topLeft.Normalize();
            topLeft *= scale;

            Vector3 topRight = CameraTransform.forward * near + cameraRight + cameraUp;
            topRight.Normalize();
            topRight *= scale;

            Vector3 bottomLeft = CameraTransform.forward * near - cameraUp - cameraRight;
            bottomLeft.Normalize();
            bottomLeft *= scale;

            Vector3 bottomRight = CameraTransform.forward * near + cameraRight - cameraUp;
            bottomRight.Normalize();
            bottomRight *= scale;

            // fogType 0 keeps the player's position; fogType 1 moves the target 2 units back along
            // the camera's forward direction.
            Vector3 finalTargetPos = targetPos - CameraTransform.forward * 2 * fogType;

            // Rows run bottom-left, bottom-right, top-right, top-left, each with w set to 0, so no
            // identity entries remain.
            frustumCorners.SetRow(0, bottomLeft);
            frustumCorners.SetRow(1, bottomRight);
            frustumCorners.SetRow(2, topRight);
            frustumCorners.SetRow(3, topLeft);

            EffectMaterial.SetMatrix("_FrustumCornersRay", frustumCorners);
            EffectMaterial.SetFloat("_FogDensity", FogDensity);
            EffectMaterial.SetColor("_FogColor", FogColor);
            EffectMaterial.SetColor("_FloorFogColor", FloorFogColor);
            EffectMaterial.SetFloat("_FogStart", FloorFogStart);
            EffectMaterial.SetFloat("_FogEnd", FloorFogEnd);
            EffectMaterial.SetFloat("_FogLineStart", LineFogStart);
            EffectMaterial.SetFloat("_FogLineEnd", LineFogEnd);
            EffectMaterial.SetFloat("_FogXSpeed", fogXSpeed);
            EffectMaterial.SetFloat("_FogYSpeed", fogYSpeed);
            EffectMaterial.SetFloat("_NoiseAmount", noiseAmount);
            EffectMaterial.SetFloat("_NoFogDis", noFogDis);
            EffectMaterial.SetVector("_TargetPos", finalTargetPos);
            EffectMaterial.SetVector("_TargetForward", targetForward);
            EffectMaterial.SetFloat("_ViewAngle", viewAngle);
            EffectMaterial.SetFloat("_FogType", fogType);
            // Unscaled seconds since startup, so this keeps increasing even when time scale is
            // zero.
            EffectMaterial.SetFloat("_RainDensity", Time.realtimeSinceStartup);


            Graphics.Blit(src, dest, EffectMaterial);
        }
        else
        {
            Graphics.Blit(src, dest);
        }
    }
}
