/*
 * Builds a preview character under a parent from part models for head, body, leg and bag, each
 * slot indexed by EQUIP_PART_TYPE. The parts load from bundles and arrive through
 * OnLoadPartFinished. A part whose id is unchanged since the last call is kept. The others are
 * destroyed and loaded again. mLoadingNum counts pending loads, and onLoadFinished fires once it
 * reaches zero, straight away if nothing needs loading. A load that arrives after its slot's id
 * has changed is thrown away. The weapon is loaded separately through ResourcesManager and swapped
 * only when its prefab name changes.
 */
using UnityEngine;

public class FakeObjLogic
{
    private GameObject mFakeObj;
    /// <summary>
    /// Holds the id last requested for each slot, which is compared to skip reloading a part that
    /// has not changed.
    /// </summary>
    private string[] mPartNames = new string[4];
    private GameObject[] mPartObjs = new GameObject[4];
    private string mWeaponName = string.Empty;
    private GameObject mWeaponObj;
    private int mLoadingNum;
    private DelegateDefine.NoParamDelegate mOnLoadFinished;

    public GameObject FakeObj
    {
        get { return mFakeObj; }
    }

    public void InitFakeObj(string bagId, string headId, string bodyId, string legId, Transform parent, DelegateDefine.NoParamDelegate onLoadFinished, string name)
    {
        if (mFakeObj == null)
        {
            mFakeObj = new GameObject(name);
            mFakeObj.transform.parent = parent;
            mFakeObj.transform.localPosition = Vector3.zero;
            mFakeObj.transform.localRotation = Quaternion.identity;
            mFakeObj.transform.localScale = Vector3.one;
            mFakeObj.layer = parent.gameObject.layer;
            // Cleared when the root is created, so every given part loads.
            mPartNames = new string[4];
            mWeaponName = string.Empty;
        }
        mFakeObj.SetActive(true);
        mOnLoadFinished = onLoadFinished;

        string[] partIds = new string[4];
        partIds[(int)EQUIP_PART_TYPE.HEAD] = headId;
        partIds[(int)EQUIP_PART_TYPE.BODY] = bodyId;
        partIds[(int)EQUIP_PART_TYPE.LEG] = legId;
        partIds[(int)EQUIP_PART_TYPE.BAG] = bagId;
        for (int i = 0; i < partIds.Length; i++)
        {
            if (partIds[i] == mPartNames[i])
            {
                continue;
            }
            if (mPartObjs[i] != null)
            {
                GameObject.Destroy(mPartObjs[i]);
                mPartObjs[i] = null;
            }
            mPartNames[i] = partIds[i];
            if (!string.IsNullOrEmpty(partIds[i]))
            {
                mLoadingNum++;
                // The slot index and id travel as parameters and come back as param[0] and
                // param[1].
                DoodleSimpleBundleTool.LoadBundleInList(partIds[i], DoodleSimpleBundleTool.ModelBundlePath, OnLoadPartFinished, null, i, partIds[i]);
            }
        }
        CheckLoadFinished();
    }

    private void OnLoadPartFinished(object objBundle, object[] param)
    {
        mLoadingNum--;
        int index = (int)param[0];
        GameObject part = objBundle as GameObject;
        // A load is stale if its slot was asked for another id meanwhile or the root is gone. For
        // example, HEAD asks for "a" then "b", and "a" is destroyed when it arrives.
        if (mPartNames[index] != (string)param[1] || mFakeObj == null)
        {
            GameObject.Destroy(part);
            return;
        }
        SetChild(part);
        mPartObjs[index] = part;
        CheckLoadFinished();
    }

    private void CheckLoadFinished()
    {
        // The callback is cleared before it is called, so it fires at most once for each
        // InitFakeObj.
        if (mLoadingNum <= 0 && mOnLoadFinished != null)
        {
            DelegateDefine.NoParamDelegate onLoadFinished = mOnLoadFinished;
            mOnLoadFinished = null;
            onLoadFinished();
        }
    }

    private void SetChild(GameObject obj)
    {
        obj.transform.parent = mFakeObj.transform;
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localRotation = Quaternion.identity;
        obj.transform.localScale = Vector3.one;
        // The part and all its children take the root's layer, which was copied from the parent.
        NGUITools.SetLayer(obj, mFakeObj.layer);
    }

    public void InitWeapon(ItemDataGameData weaponItem)
    {
        // A null or empty item means no weapon. An unchanged prefab name leaves the weapon as it
        // is.
        string weaponName = (weaponItem == null || weaponItem.IsEmpty()) ? string.Empty : weaponItem.EquipData.PrefabName;
        if (weaponName == mWeaponName)
        {
            return;
        }
        if (mWeaponObj != null)
        {
            GameObject.Destroy(mWeaponObj);
            mWeaponObj = null;
        }
        mWeaponName = weaponName;
        if (!string.IsNullOrEmpty(weaponName))
        {
            mWeaponObj = ResourcesManager.LoadAndInstantiate("WeaponPrefab/" + weaponName) as GameObject;
            SetChild(mWeaponObj);
        }
    }
}
