/*
 * Sends the player out of the scene once the living main player comes within EnterRadius of an
 * active teleport point. mIsLeaving is only ever set, so this fires once. ShowEffect and
 * HideEffect switch all points on or off.
 */
using UnityEngine;
using System.Collections.Generic;

public class TeleportController : SingletonUnity<TeleportController>
{
    public List<Transform> TeleportList = new List<Transform>();
    public float EnterRadius = 1.5f;
    private bool mIsLeaving;

    public void ShowEffect()
    {
        SetTeleportActive(true);
    }

    public void HideEffect()
    {
        SetTeleportActive(false);
    }

    private void SetTeleportActive(bool active)
    {
        for (int i = 0; i < TeleportList.Count; i++)
        {
            TeleportList[i].gameObject.SetActive(active);
        }
    }

    void Update()
    {
        MainPlayerCtl player = Singleton<ObjManager>.Instance.MainPlayer;
        if (mIsLeaving || player == null || player.IsDie)
        {
            return;
        }
        for (int i = 0; i < TeleportList.Count; i++)
        {
            // Height is ignored, so a point 1 unit away sideways but 5 units below still counts
            // with a radius of 1.5.
            if (TeleportList[i].gameObject.activeInHierarchy && VectorXZ.Distance(TeleportList[i].position, player.Position) < EnterRadius)
            {
                mIsLeaving = true;
                SingletonDontDestoryUnity<GameManager>.Instance.NormalLeaveGameScene();
                return;
            }
        }
    }
}
