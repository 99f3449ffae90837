/*
 * Shows and hides three screen overlays (blood, cold and poison). Each overlay is a root object
 * with a list of alpha tweens that restart from the beginning when the overlay is shown. The close
 * methods only deactivate the root and leave the tweens as they are.
 */
using System.Collections.Generic;
using UnityEngine;

public class BloodRootLogic : UIBase<BloodRootLogic>
{
    public List<TweenAlpha> BloodTweenList;

    public List<TweenAlpha> ColdTweenList;

    public List<TweenAlpha> PoisonTweenList;

    public GameObject BloodRoot;

    public GameObject ColdRoot;

    public GameObject PoisonRoot;

    public void ShowBlood()
    {
        // Blood restarts its tweens only when the root was inactive, so repeated calls while it is
        // showing do not restart the fade; cold and poison restart on every call.
        if (!BloodRoot.activeInHierarchy)
        {
            BloodRoot.SetActive(true);
            for (int i = 0; i < BloodTweenList.Count; i++)
            {
                BloodTweenList[i].ResetToBeginning();
                BloodTweenList[i].PlayForward();
            }
        }
    }

    public void CloseBlood()
    {
        BloodRoot.SetActive(false);
    }

    public void ShowCold()
    {
        ColdRoot.SetActive(true);
        for (int i = 0; i < ColdTweenList.Count; i++)
        {
            ColdTweenList[i].gameObject.SetActive(true);
            ColdTweenList[i].ResetToBeginning();
            ColdTweenList[i].PlayForward();
        }
    }

    public void CloseCold()
    {
        ColdRoot.SetActive(false);
    }

    public void TweenFinish(GameObject obj)
    {
    }

    public void ShowPoison()
    {
        PoisonRoot.SetActive(true);
        for (int i = 0; i < PoisonTweenList.Count; i++)
        {
            PoisonTweenList[i].gameObject.SetActive(true);
            PoisonTweenList[i].ResetToBeginning();
            PoisonTweenList[i].PlayForward();
        }
    }

    public void ClosePoison()
    {
        PoisonRoot.SetActive(false);
    }
}
