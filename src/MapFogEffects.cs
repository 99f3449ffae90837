/*
 * Post-processes the attached camera's image with a fog material and reports whether a world point
 * lies in a revealed part of the fog texture. Init must succeed once before either does anything.
 * Until then, OnRenderImage copies the image unchanged and IsVisibleInMap reports every point
 * visible. After that, each frame sends the camera's frustum corner rays, the fog texture and the
 * fog color to the material.
 */
using UnityEngine;
using System.Collections.Generic;

public class MapFogEffects : MonoBehaviour
{
    public Texture2D mFogPic;

    [SerializeField]
    private int mFogPicSize;
    [SerializeField]
    private int mFogLineSize;

    [SerializeField]
    private Color mFogColor;

    public int MapSizeX;
    public int MapSizeY;
    public Shader effectShader;

    Camera mCamera;
    bool mIsInit = false;
    public Material mEffectMaterial;

    public Texture2D GetFogPic(List<Vector2> posList)
    {
        return GenerateFOVPic.CreatePic(posList, mFogLineSize, mFogPicSize);
    }

    public void Init(List<Vector2> posList)
    {
        if (mIsInit) return;
        if (effectShader == null || !effectShader.isSupported)
        {
            return;
        }
        mCamera = gameObject.GetComponent<Camera>();
        // An early return leaves mIsInit false, so a later call can try again.
        if (mCamera == null) return;
        mEffectMaterial = new Material(effectShader);
        mCamera.depthTextureMode = mCamera.depthTextureMode | DepthTextureMode.Depth;

        mFogPic = GetFogPic(posList);
        fov = mCamera.fieldOfView;
        near = mCamera.nearClipPlane;
        aspect = mCamera.aspect;
        // Half the near plane's height: with fov 60 and near 0.3 it is 0.3 × tan 30° ≈ 0.17. These
        // values are cached once, so later camera changes are not picked up.
        halfHeight = near * Mathf.Tan(fov * 0.5f * Mathf.Deg2Rad);
        mIsInit = true;
    }

    public bool IsVisibleInMap(Vector3 position)
    {
        if (mFogPic == null) return true;
        if (!mIsInit) return true;
        // Maps world x and z, centered on the origin, to texture pixels: with MapSizeX 100 and
        // mFogPicSize 256, x = 0 gives (0 + 50) / 100 × 256 = 128.
        int x = Mathf.FloorToInt((position.x + MapSizeX / 2) / MapSizeX * mFogPicSize);
        int y = Mathf.FloorToInt((position.z + MapSizeY / 2) / MapSizeY * mFogPicSize);
        return mFogPic.GetPixel(x, y).a > 0;
    }

    float fov;
    float near;
    float aspect;
    float halfHeight;

    void OnRenderImage(RenderTexture src, RenderTexture dst)
    {
        if (!mIsInit)
        {
            Graphics.Blit(src, dst);
        }
        else
        {
            //FrustumCorners: world                        
            Matrix4x4 frustumCorners = Matrix4x4.identity;
            Vector3 toRight = mCamera.transform.right * halfHeight * aspect;
            Vector3 toTop = mCamera.transform.up * halfHeight;

            Vector3 topLeft = mCamera.transform.forward * near + toTop - toRight;
            // Dividing by near gives each ray a forward component of 1, so scaling a ray by a view
            // depth reaches the point at that depth. By symmetry all four corners share this
            // length.
            float scale = topLeft.magnitude / near;
            topLeft.Normalize();
            topLeft *= scale;

            Vector3 topRight = mCamera.transform.forward * near + toRight + toTop;
            topRight.Normalize();
            topRight *= scale;

            Vector3 bottomLeft = mCamera.transform.forward * near - toTop - toRight;
            bottomLeft.Normalize();
            bottomLeft *= scale;

            Vector3 bottomRight = mCamera.transform.forward * near + toRight - toTop;
            bottomRight.Normalize();
            bottomRight *= scale;
            // bottomLeft, bottomRight, topRight, topLeft
            frustumCorners.SetRow(0, bottomLeft);
            frustumCorners.SetRow(1, bottomRight);
            frustumCorners.SetRow(2, topRight);
            frustumCorners.SetRow(3, topLeft);
            mEffectMaterial.SetMatrix("_FrustumCorners", frustumCorners);
            if (mFogPic != null)
            {
                mEffectMaterial.SetTexture("_FogTex", mFogPic);
                mEffectMaterial.SetTexture("_MainTex", src);
                mEffectMaterial.SetColor("_FogColor", mFogColor);
                Graphics.Blit(src, dst, mEffectMaterial);
            }
            else
            {
                Graphics.Blit(src, dst);
            }
        }
    }
}
