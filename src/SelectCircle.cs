/*
 * Marks the selected Obj with a circle scaled to twice its Radius(). UpdateSelectTarget makes the
 * circle transform if none is set, hides it for null, and otherwise sizes and places it at once;
 * LateUpdate keeps it 0.05 above the target.
 */
using UnityEngine;

public class SelectCircle : SingletonUnity<SelectCircle>
{
    public Transform CircleObj;
    private Obj mTarget;

    public void UpdateSelectTarget(Obj target)
    {
        mTarget = target;
        if (CircleObj == null)
        {
            CircleObj = new GameObject("CircleObj").transform;
            CircleObj.parent = transform;
        }
        CircleObj.gameObject.SetActive(target != null);
        if (target != null)
        {
            CircleObj.localScale = Vector3.one * target.Radius() * 2;
            LateUpdate();
        }
    }

    void LateUpdate()
    {
        if (mTarget != null)
        {
            CircleObj.position = mTarget.Position + Vector3.up * 0.05f;
        }
    }
}
