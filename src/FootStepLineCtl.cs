/*
 * Places a copy of StepObj at each path point, turned toward the next point and tilted to match
 * that point's normal. UpdateLine then hides the footprints behind a fraction of progress along
 * the path.
 */
using UnityEngine;
using System.Collections.Generic;

public class FootStepLineCtl : MonoBehaviour
{
    public GameObject StepObj;
    private List<GameObject> mStepList = new List<GameObject>();

    // 每个路径点放一个脚印，朝向下一个点，贴合地面法线
    public void ResetLine(List<Vector3> posList, List<Vector3> normalList)
    {
        ClearLine();
        for (int i = 0; i < posList.Count; i++)
        {
            GameObject step = Instantiate(StepObj);
            step.transform.parent = transform;
            step.transform.position = posList[i];
            // The last point faces along the previous segment. A single point gives a zero vector,
            // so the copy keeps its prefab rotation.
            Vector3 forward = i + 1 < posList.Count ? posList[i + 1] - posList[i] : posList[i] - posList[Mathf.Max(i - 1, 0)];
            // Points without a matching normal use world up.
            Vector3 up = i < normalList.Count ? normalList[i] : Vector3.up;
            if (forward != Vector3.zero)
            {
                step.transform.rotation = Quaternion.LookRotation(forward, up);
            }
            step.SetActive(true);
            mStepList.Add(step);
        }
    }

    // 已走过的部分隐藏
    public void UpdateLine(float percent)
    {
        for (int i = 0; i < mStepList.Count; i++)
        {
            // Step i stays visible while i/(n-1) >= percent. With 5 steps and 0.5, steps 0 and 1
            // hide and steps 2 to 4 show, and a single step always shows.
            mStepList[i].SetActive(mStepList.Count <= 1 || (float)i / (mStepList.Count - 1) >= percent);
        }
    }

    public void ClearLine()
    {
        for (int i = 0; i < mStepList.Count; i++)
        {
            Destroy(mStepList[i]);
        }
        mStepList.Clear();
    }
}
