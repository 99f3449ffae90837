/*
 * Hands out screen buttons from a pool, moving the first idle one into the in-use list and cloning
 * a new one when none are idle.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChooseMapScreenBtnRoot : SingletonUnity<ChooseMapScreenBtnRoot>
{
    public List<ChooseMapScreenBtn> EnableBtnList;
    public List<ChooseMapScreenBtn> DisableBtnList;

    public ChooseMapScreenBtn GetChooseMapScreenBtn()
    {
        if (DisableBtnList.Count == 0)
        {
            // A clone of the first in-use button sits under the same parent and starts at the
            // origin with unit scale, so EnableBtnList must hold at least one button.
            GameObject obj = Instantiate(EnableBtnList[0].gameObject);            
            obj.transform.parent = EnableBtnList[0].transform.parent;
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localScale = Vector3.one;
            DisableBtnList.Add(obj.GetComponent<ChooseMapScreenBtn>());
        }

        ChooseMapScreenBtn result = DisableBtnList[0];
        DisableBtnList.RemoveAt(0);

        EnableBtnList.Add(result);
        return result;
    }
}
