/*
 * Fades a renderer's materials out. Reset switches each material to a transparent diffuse shader
 * at opaque white, and Update then sets alpha to remaining time over total time every frame until
 * it reaches zero.
 */
using DG.Tweening;
using UnityEngine;

public class DisappearTreeObj : MonoBehaviour
{
    public Material[] DisMat;
    public float DisTime;

    private bool mEnable;
    private float mFullT;

    public void Reset(float t)
    {
        DisMat = gameObject.renderer.materials;
        DisTime = t;
        mFullT = t;
        for (int i = 0; i < DisMat.Length; i++)
        {
            DisMat[i].shader = Shader.Find("Transparent/Diffuse");
            DisMat[i].SetColor("_Color", Color.white);
        }
        mEnable = true;
    }

    private void Update()
    {
        if (mEnable)
        {
            // Unscaled time keeps the fade running while Time.timeScale is zero or slowed.
            DisTime -= Time.unscaledDeltaTime;
            float t = DisTime/mFullT;
            for (int i = 0; i < DisMat.Length; i++)
            {
                DisMat[i].SetColor("_Color", new Color(1, 1, 1, t));
            }
            if (t <= 0)
                mEnable = false;
        }
    }
}
