/*
 * Moves the player marker along a curved path between the current and target map points while a
 * move is in progress, and keeps the footstep line and remaining-time label in step. Travel events
 * are raised as move progress passes evenly spaced thresholds. Reset caches the shared location
 * data and must run first. DrawLine builds the footstep line from the same curve that GetPlayerPos
 * samples. Update drives positioning every frame and CheckEvent about once a second.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerChooseMapObj : SingletonUnity<PlayerChooseMapObj>
{
    private PlayerLocationData mPlayerLocationData;

    public GameObject PlayerObj;
    public FollowTargetUIPic PlayerFollowPic;

    public LineRenderer LineRender;

    public FootStepLineCtl StepLine;

    Transform mCameraTransform;

    List<Vector3> mPlayerMovePosList;

    public void Reset()
    {
        mPlayerLocationData = SingletonDontDestoryUnity<GameManager>.Instance.PlayerData.LocationData;
        mCameraTransform = Camera.main.transform;
        ResetLine();
        CheckEvent();
    }

    /// <summary>
    /// Builds the footstep path only if a move is already underway, then places the marker.
    /// </summary>
    public void ResetLine()
    {
        if (mPlayerLocationData.IsMoving)
        {
            DrawLine();
        }
        UpdatePlayerPos();
    }

    float prePercent;
    float preTime;

    public void UpdatePlayerPos()
    {
        if (mPlayerLocationData.IsMoving)
        {
            float percent = mPlayerLocationData.GetMovePercent();
            prePercent = percent;
            preTime = Time.time;

            Vector3 tempForward = new Vector3();
            Vector3 pos = GetPlayerPos(percent, ref tempForward);
            StepLine.UpdateLine(percent);
            // Below full progress the marker moves halfway toward the curve point on each call,
            // which smooths its motion; at full progress it snaps exactly.
            if (percent < 1)
            {
                PlayerObj.transform.position = Vector3.Lerp(PlayerObj.transform.position, pos, 0.5f);
            }
            else
            {
                PlayerObj.transform.position = pos;
            }
            PlayerObj.transform.forward = tempForward;

            if (PlayerFollowPic != null)
            {
                PlayerFollowPic.ShowLabel(TimeTools.GetMinSecStr(mPlayerLocationData.RemainTime));
            }
        }
        else
        {
            // When idle, the marker sits at the current map, the label hides and pending events
            // are checked.
            PlayerObj.transform.position = mPlayerLocationData.CurChooseMapData.Pos;
            if (PlayerFollowPic != null)
            {
                PlayerFollowPic.HideLabel();
            }
            CheckEvent();
        }
    }

    public void DrawLine()
    {
        Vector3 startPos = mPlayerLocationData.CurChooseMapData.V3Pos;
        Vector3 endPos = mPlayerLocationData.TargetChooseMapData.V3Pos;
        Vector3 tempDir = (endPos - startPos).normalized;
        // The control point sits 5 units to one side of the midpoint, perpendicular in the XZ
        // plane. For example, start (0,0,0) and end (10,0,0) give direction (1,0,0), a side offset
        // of (0,0,-5) and control (5,0,-5). GetPlayerPos uses the same formula.
        Vector3 controlPos = new Vector3(tempDir.z, 0, -tempDir.x) * 5 + Vector3.Lerp(endPos, startPos, 0.5f);
        mPlayerMovePosList = Bezier.GetBezierPointList(startPos, controlPos, endPos, 10);

        List<Vector3> forwards = new List<Vector3>();
        RaycastHit outHit;
        for (int i = 0; i < mPlayerMovePosList.Count; i++)
        {
            // Each sample is dropped onto the surface hit by a ray cast from 100 units above, over
            // 200 units, against the layer mask, then lifted 1 unit. The forwards list gets a
            // normal only for hits, so it can be shorter than the point list.
            if (Physics.Raycast(mPlayerMovePosList[i]+ Vector3.up * 100, Vector3.down, out outHit, 200, 512))
            {
                mPlayerMovePosList[i] = outHit.point + Vector3.up;
                forwards.Add(outHit.normal);
            }
        }

        StepLine.ResetLine(mPlayerMovePosList, forwards);
    }

    public void ClearLine()
    {
        StepLine.ClearLine();
    }

    public Vector3 GetPlayerPos(float percent, ref Vector3 forward)
    {
        Vector3 startPos = mPlayerLocationData.CurChooseMapData.V3Pos;
        Vector3 endPos = mPlayerLocationData.TargetChooseMapData.V3Pos;
        Vector3 tempDir = (endPos - startPos).normalized;
        Vector3 controlPos = new Vector3(tempDir.z, 0, -tempDir.x) * 5 + Vector3.Lerp(endPos, startPos, 0.5f);
        Vector3 des = Bezier.CalculateCubicBezierPoint(percent, startPos, controlPos, endPos);
        forward = Bezier.CalculateCubicBezierDir(percent, startPos, controlPos, endPos);
        // The point is raised 2 units above the curve and, unlike DrawLine's points, is not
        // snapped to the ground.
        return des + Vector3.up * 2;
    }

    float timeCount = 0;

    /// <summary>
    /// Position updates every frame while moving. CheckEvent is throttled to about once per second,
    /// with the remainder kept in timeCount.
    /// </summary>
    void Update()
    {
        if (mPlayerLocationData.IsMoving)
        {
            UpdatePlayerPos();
            timeCount += Time.deltaTime;
            if (timeCount > 1)
            {
                timeCount--;
                CheckEvent();
            }
        }
        else if (PlayerFollowPic != null)
        {
            PlayerFollowPic.HideLabel();
        }
    }

    public void CheckEvent()
    {
        if (mPlayerLocationData.EventIndex < mPlayerLocationData.EventDataList.Count)
        {
            // With N events the thresholds fall at 1/(N+1), 2/(N+1) and so on up to N/(N+1) of the
            // move. For N=3 the step is 0.25, so progress 0.6 gives floor(2.4)=2 due events.
            float deltaPercent = 1.0f / (mPlayerLocationData.EventDataList.Count+1);
            int showCount = Mathf.FloorToInt(mPlayerLocationData.GetMovePercent() / deltaPercent);
            if (showCount > mPlayerLocationData.EventIndex)
            {
                // Due events run from EventIndex up to showCount, capped at the list length;
                // EventIndex itself is not advanced here.
                showCount = Mathf.Min(showCount, mPlayerLocationData.EventDataList.Count);
                List<EventData> showDataList = new List<EventData>();
                for (int i = mPlayerLocationData.EventIndex; i < showCount; i++)
                {
                    showDataList.Add(mPlayerLocationData.EventDataList[i]);
                }
                // If the tip UI is not open, it is opened with the due events. Otherwise they are
                // appended only when the UI's current list count plus EventIndex falls short of
                // showCount.
                if (!SingletonUnity<EventTipRootLogic>.Exists || !SingletonUnity<EventTipRootLogic>.Instance.gameObject.activeInHierarchy)
                {
                    SingletonUnity<UIManager>.Instance.ShowUI(UIInfo.EventTipRoot, delegate(bool a, object b)
                    {
                        SingletonUnity<EventTipRootLogic>.Instance.Reset(showDataList);
                    }, null);
                }
                else
                {
                    if (SingletonUnity<EventTipRootLogic>.Instance.CurEventDataList.Count + mPlayerLocationData.EventIndex < showCount)
                    {
                        for (int i = 0; i < showDataList.Count; i++)
                        {
                            SingletonUnity<EventTipRootLogic>.Instance.AddEvent(showDataList[i]);
                        }
                    }
                }
            }
        }
    }
}
