/*
 * Keeps a projector transform, made on first use as a child aimed straight down, ProjectorHeight
 * units back along its own forward axis from the target; with the default aim and a height of 10,
 * it sits 10 units above the target. Reset switches the target and moves the projector at once,
 * and UpdateRotation turns it to the light.
 */
using UnityEngine;

public class RealTimeShadow : SingletonUnity<RealTimeShadow>
{
    private Transform mShadowProjector;
    private Transform mTarget;
    private Color mShadowColor = new Color(0, 0, 0, 1);
    public float ProjectorHeight = 10f;

    public Transform ShadowProjector
    {
        get
        {
            if (mShadowProjector == null)
            {
                mShadowProjector = new GameObject("ShadowProjector").transform;
                mShadowProjector.parent = transform;
                mShadowProjector.rotation = Quaternion.Euler(90, 0, 0);
            }
            return mShadowProjector;
        }
    }

    public void Reset(GameObject target)
    {
        mTarget = target != null ? target.transform : null;
        LateUpdate();
    }

    public void UpdateRotation(Quaternion lightRotation)
    {
        ShadowProjector.rotation = lightRotation;
    }

    public void UpdateColor(float alpha)
    {
        mShadowColor.a = alpha;
    }

    void LateUpdate()
    {
        if (mTarget != null)
        {
            ShadowProjector.position = mTarget.position - ShadowProjector.forward * ProjectorHeight;
        }
    }
}
