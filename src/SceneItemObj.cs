/*
 * Base for placed scene items: Reset stores the item data, takes the object type from it and
 * positions the object with yaw only; Radius reads the prefab radius from the same data.
 */
using UnityEngine;

public class SceneItemObj : Obj
{
    protected SceneItemGameData mCurData;

    public SceneItemGameData CurData { get { return mCurData; } }

    public override float Radius ()
    {
        return mCurData.ItemData.PrefabRadiusMeter;
    }

    public virtual void Reset (SceneItemGameData data)
    {
        base.Reset ();

        mCurData = data;

        mObjType = mCurData.ItemData.SceneItemType;

        transform.position = data.Pos;
        transform.eulerAngles = new Vector3 (0f, data.AnglesY, 0f);
    }
}
