/*
 * Shows floating health-change labels from a pool. Each label is placed at a world position, rises
 * at 1 unit per second for 1 second, then is deactivated and put back on the free list to be used
 * again. The active labels and their remaining times sit in two lists kept at the same index, and
 * Update advances and retires them each frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class DamageBoardManager : MonoBehaviour
{
    private const float ShowTime = 1f;
    private const float RiseSpeed = 1f;
    /// <summary>
    /// mBoardList and mBoardTimeList are always added to and removed from together, so index i
    /// describes the same label in both.
    /// </summary>
    private List<UILabel> mBoardList = new List<UILabel>();
    private List<float> mBoardTimeList = new List<float>();
    private List<UILabel> mFreeBoardList = new List<UILabel>();

    /// <summary> delta>0 掉血 "-N"，delta<0 加血 "+N" </summary>
    public void ShowDamageBoard(Vector3 pos, int delta, bool isMainPlayer)
    {
        UILabel board;
        if (mFreeBoardList.Count > 0)
        {
            // A free label is reused before a new child is made. The pool never shrinks.
            board = mFreeBoardList[0];
            mFreeBoardList.RemoveAt(0);
        }
        else
        {
            GameObject obj = new GameObject("DamageBoard");
            obj.transform.parent = transform;
            board = obj.AddComponent<UILabel>();
        }
        board.gameObject.SetActive(true);
        board.transform.position = pos;
        // 15 gives "-15" and -8 gives "+8". Zero shows as "+0".
        board.text = delta > 0 ? string.Format("-{0}", delta) : string.Format("+{0}", -delta);
        // Heals are green. Damage is red on the main player and white on anyone else.
        board.color = delta < 0 ? Color.green : (isMainPlayer ? Color.red : Color.white);
        mBoardList.Add(board);
        mBoardTimeList.Add(ShowTime);
    }

    void Update()
    {
        // The loop runs backwards so a label retired in mid-loop does not shift the ones still to
        // visit.
        for (int i = mBoardList.Count - 1; i >= 0; i--)
        {
            mBoardTimeList[i] -= Time.deltaTime;
            mBoardList[i].transform.position += Vector3.up * RiseSpeed * Time.deltaTime;
            if (mBoardTimeList[i] <= 0)
            {
                mBoardList[i].gameObject.SetActive(false);
                mFreeBoardList.Add(mBoardList[i]);
                mBoardList.RemoveAt(i);
                mBoardTimeList.RemoveAt(i);
            }
        }
    }
}
