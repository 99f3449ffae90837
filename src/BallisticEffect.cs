/*
 * Traces a gravity-affected arc from a start point along a direction and speed, then shows it.
 * Reset samples positions every half time unit via GetPos and raycasts between consecutive samples
 * until one hits something or 20 samples are taken. It then stores the end point, elapsed time and
 * velocity, moves the target transform there and draws every sample with the line renderer.
 */
using System.Collections.Generic;
using UnityEngine;

public class BallisticEffect : MonoBehaviour
{
    public LineRenderer EffectLineRender;
    public Vector3 FinalPos;
    public Vector3 StartPos;
    public Transform TargetPos;
    public float MoveTime;
    public Vector3 SpeedDir;

   public  void Reset(Vector3 startPos, Vector3 dir, float speed)
    {
        StartPos = startPos;

        List<Vector3> listPos = new List<Vector3>();
        listPos.Add(startPos);

        float t = 0;
        float tStep = 0.5f;
        SpeedDir = dir * speed;
        RaycastHit hit;
        bool isCollision = false;
        Vector3 finalPos = Vector3.zero;
        Vector3 lastPos = Vector3.zero;
        Vector3 newPos = Vector3.zero;
        Vector3 v = Vector3.zero;

        // int.MaxValue has every bit set except bit 31, so the raycast tests all layers except
        // layer 31.
        int checkMask = int.MaxValue;

       
        while (!isCollision)
        {
            t += tStep;
               
            finalPos = GetPos(startPos, SpeedDir, t);
            lastPos = listPos[listPos.Count - 1];
            v = finalPos - lastPos;
            // The ray runs from the previous sample toward the new one and is limited to their
            // distance, so a hit always lies on the drawn segment.
            if (Physics.Raycast(lastPos, v,out hit, v.magnitude, checkMask))
            {
                finalPos = hit.point;
                isCollision = true;
            }

            listPos.Add(finalPos);

            // The list starts with the start point, so this stops after 20 samples (t = 10) even
            // if nothing was hit; FinalPos is then the last sampled point.
            if(listPos.Count>20)
            {
                break;
            }

        }

        FinalPos = finalPos;
        MoveTime = t;
        TargetPos.position = FinalPos;
        EffectLineRender.SetVertexCount(listPos.Count);
        for(int i= 0;i< listPos.Count;i++)
        {
            EffectLineRender.SetPosition(i, listPos[i]);
        }
    }

    public Vector3 GetPos(Vector3 startPos,Vector3 speed,float t)
    {
        // Standard projectile motion, p = start + v·t + g·t²/2; with zero speed and gravity (0,
        // -9.81, 0), t = 1 gives a drop of 4.905.
        Vector3 v = speed * t + Physics.gravity* t*t /2;

        return startPos + v;
    }
}
