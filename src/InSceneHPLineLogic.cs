/*
 * Shows an enemy health bar above its target for three seconds after each change, turned to face
 * the camera. Each UpdateHPLine call reactivates the bar and restarts the countdown.
 */
using UnityEngine;

public class InSceneHPLineLogic : MonoBehaviour
{
    private float HP_SHOW_TIME = 3.0f;
    public Transform TargetObj;
    public HpLineLogic HpLine;

    private float mShowTimeCount;
    private Transform mCameraTransform;

	// Use this for initialization
	void Start ()
	{
	    mCameraTransform = Camera.main.transform;
    }
	
    public void UpdateHPLine(float newVal, float curVal)
    {
        NGUITools.SetActive(gameObject, true);
        mShowTimeCount = HP_SHOW_TIME;
        HpLine.UpdateHp(newVal, curVal);
    }
	// Update is called once per frame
	void LateUpdate ()
	{
	    if (mShowTimeCount > 0)
	    {
	        // Placed 1.8 units above the target. When the countdown ends the bar deactivates
	        // itself, so nothing runs until the next UpdateHPLine call.
	        transform.position = TargetObj.position + Vector3.up * 1.8f;

	        transform.localRotation = Quaternion.LookRotation(Vector3.forward, Vector3.up);
	        var upVec = mCameraTransform.rotation*Vector3.up;
	        transform.LookAt(transform.position + mCameraTransform.rotation*Vector3.back, upVec);

	        mShowTimeCount -= Time.deltaTime;
	        if (mShowTimeCount <= 0)
	        {
                NGUITools.SetActive(gameObject, false);
            }
	    }
	}
}
