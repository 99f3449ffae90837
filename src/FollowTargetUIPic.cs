/*
 * Places a UI marker at a world target's screen position each frame, clamped inside border
 * margins, and rotates an arrow toward the target when the marker is pinned at an edge. Awake
 * computes the width of a coordinate space 480 units high, and LateUpdate converts the target's
 * viewport point into that space. ShowMoveTarget sets a new target and positions the marker at
 * once. The label can be filled or blanked separately.
 */
using UnityEngine;

public class FollowTargetUIPic : MonoBehaviour {

    public Transform FollowTarget;

    public Transform TargetPicRoot;
    public Transform OutsidePicRoot;
    public UILabel RemainTimeLabel;

    public float leftBorder;
    public float rightBorder;
    public float upBorder;
    public float downBorder;
    public float DeltaPos;

    private int screenWidth;

    private Camera mMainCamera;

    void Awake() 
	{
        // Width is scaled by the aspect ratio so x and y share units; e.g. 1920x1080 gives 480 *
        // 1.778, about 853.
        screenWidth = Mathf.RoundToInt((480) * ((float)Screen.width / Screen.height));
        mMainCamera = Camera.main;
        HideLabel();
	}

    public void ShowMoveTarget(Transform target)
    {
        FollowTarget = target;
        // Called directly so the marker jumps to the new target in the same frame instead of the
        // next one.
        LateUpdate();
    }

    public void ShowLabel(string str)
    {
        if (RemainTimeLabel != null)
        {
            RemainTimeLabel.text = str;
        }
    }

    public void HideLabel()
    {
        if (RemainTimeLabel != null)
        {
            RemainTimeLabel.text = string.Empty;
        }
    }

    void LateUpdate()
    {
        if (null != FollowTarget)
        {
            Vector3 screenPos = mMainCamera.WorldToViewportPoint(FollowTarget.position);
            Vector3 finalPos = Vector3.zero;

            // Positive z means the target is in front of the camera.
            if (screenPos.z > 0) 
            {
                finalPos = new Vector3(Mathf.Clamp(screenPos.x * screenWidth, leftBorder, screenWidth - rightBorder), Mathf.Clamp(screenPos.y * 480 + DeltaPos, downBorder, upBorder), 0);
            }
            else 
            {
                // Behind the camera the viewport x comes out mirrored, so it is flipped and the
                // marker is pinned low at y 10.
                screenPos.x = 1-screenPos.x;
                finalPos = new Vector3(Mathf.Clamp(screenPos.x * screenWidth, leftBorder, screenWidth - rightBorder), 10, 0);
            }
            screenPos = new Vector3(screenPos.x * screenWidth, screenPos.y * 480, 0);

            float angle = 0;
            bool isLerpOutsideBox = false;
            // Being within 2 units of any clamp edge counts as pinned, and only then is the arrow
            // angle computed.
            if (finalPos.x > screenWidth - rightBorder - 2 || finalPos.x < leftBorder + 2 || finalPos.y < downBorder + 2 || finalPos.y > upBorder - 2)
            {
                isLerpOutsideBox = true;
            }

            if (isLerpOutsideBox)
            {
                // Direction runs from the marker's position before this frame's move to the
                // unclamped target point; the angle is measured from straight down and signed by
                // which side x falls on.
                Vector2 toTargetDir = (new Vector2(screenPos.x, screenPos.y) - new Vector2(TargetPicRoot.transform.localPosition.x, TargetPicRoot.transform.localPosition.y)).normalized;
                Vector2 downDir = new Vector2(0, -1);
                if (toTargetDir.x > 0)
                {
                    angle = Vector2.Angle(downDir, toTargetDir); // 得到夹角    
                }
                else
                {
                    angle = -Vector2.Angle(downDir, toTargetDir); // 得到夹角    
                }
            }
            
            TargetPicRoot.transform.localPosition = finalPos;
            // The angle stays 0 while the marker is inside the box.
            OutsidePicRoot.transform.localEulerAngles = new Vector3(0, 0, angle);
        }
    }
}
