/*
 * Keeps this object at the follow target's position, raised by HeightOffset and shifted by XOffset
 * along the main camera's right vector, every frame. With no target it adopts ObjManager's
 * MainPlayer once one exists. On that frame only, it copies the player's rotation and calls
 * ResetPos on the SmoothFollow of CameraCtl's object.
 */
using UnityEngine;

public class CameraTargetObj : MonoBehaviour
{
    public Transform FollowTarget;
    public float XOffset;
    public float HeightOffset = 1.5f;
    private MainPlayerCtl mMainPlayer;
    private Transform mCamTrans;

    private MainPlayerCtl MainPlayer
    {
        get
        {
            if (mMainPlayer == null)
            {
                mMainPlayer = ObjManager.Instance.MainPlayer;
            }
            return mMainPlayer;
        }
    }
    // Use this for initialization
    void Start ()
    {
        // UpdatePos reads mCamTrans, so Camera.main must be cached here before the first call.
        mCamTrans = Camera.main.transform;
        UpdatePos();
	}

	// Update is called once per frame
	void Update () 
    {
        UpdatePos();
	}

    public void UpdatePos()
    {
        if (FollowTarget != null)
        {
            // Example: with the target at the origin, HeightOffset 1.5 and XOffset 0.5, the point
            // is 1.5 up and half a unit toward the camera's right.
            Vector3 pos = FollowTarget.position + Vector3.up * HeightOffset + mCamTrans.right * XOffset;
            transform.position = pos;
        }
        else
        {
            if (MainPlayer != null)
            {
                FollowTarget = MainPlayer.transform;
                Vector3 pos = FollowTarget.position + Vector3.up * HeightOffset + mCamTrans.right * XOffset;
                transform.position = pos;
                transform.eulerAngles = FollowTarget.eulerAngles;
                CameraCtl.Instance.gameObject.GetComponent<SmoothFollow>().ResetPos();
            }
        }
    }
}
