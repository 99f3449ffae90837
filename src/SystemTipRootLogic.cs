/*
 * Queues short text notices and shows them one at a time on pooled line objects, with at least
 * half a second of real time between two notices. ShowTips asks UIManager to open the tip root
 * when no instance exists, then queues the text. Update calls CheckList every frame so the queue
 * keeps draining. ShowLine takes a line from the idle pool MessageLineRootList and moves it to
 * UsingLineList, and the shown code never moves a line back to the idle pool.
 */
using UnityEngine;
using System.Collections.Generic;

public class SystemTipLine : MonoBehaviour
{
    public TweenPosition TwPos;
    public TweenAlpha TwA;
    public UILabel TipLabel;
    public UISprite BottomPic;

    public void ResetLine(string tipMessage)
    {
        TipLabel.text = tipMessage;

        // The background is 10 pixels larger than the label in each direction, e.g. a 200x30 label
        // gives a 210x40 background.
        BottomPic.width = TipLabel.width + 10;
        BottomPic.height = TipLabel.height + 10;

        NGUITools.SetActive(this.gameObject, true);

        // Both tweens are rewound before they play forward, so a reused line restarts its move and
        // fade from the beginning even if it was mid-fade.
        TwPos.ResetToBeginning();
        TwA.ResetToBeginning();

        TwPos.PlayForward();
        TwA.PlayForward();
    }
}

public class SystemTipRootLogic : SingletonUnity<SystemTipRootLogic>
{
    public List<SystemTipLine> MessageLineRootList;
    public List<SystemTipLine> UsingLineList;

    private List<string> showList = new List<string>();

    private float lastShowTime = 0;

    /// <summary>
    /// The text is queued right after the open request, without waiting for the callback; the
    /// callback's Reset hides every line still in the idle pool.
    /// </summary>
    public static void ShowTips(string tips)
    {
        if (!SingletonUnity<SystemTipRootLogic>.Exists)
        {
            UIManager.OnOpenUIDelegate onOpenUI = delegate(bool success, System.Object obj)
            {
                SingletonUnity<SystemTipRootLogic>.Instance.Reset();
            };
            SingletonUnity<UIManager>.Instance.ShowUI(UIInfo.SystemTipRoot, onOpenUI, null);
        }

        SingletonUnity<SystemTipRootLogic>.Instance.ShowMessage(tips);
    }

    public void Reset()
    {
        for (int i = 0; i < MessageLineRootList.Count; i++)
        {
            NGUITools.SetActive(MessageLineRootList[i].gameObject, false);
        }
    }

    public void ShowMessage(string tips)
    {
        showList.Add(tips);
        CheckList();
    }

    public void ShowLine(string tips)
    {
        SystemTipLine line = null;
        // When no idle line remains, the oldest line in use is hidden and reused, so the newest
        // notice replaces the oldest. The oldest sits at index 0 because lines are always appended
        // at the end.
        if (MessageLineRootList.Count <= 0)
        {
            NGUITools.SetActive(UsingLineList[0].gameObject, false);
            line = UsingLineList[0];
            
            UsingLineList.RemoveAt(0);
        }
        else
        {
            line = MessageLineRootList[0];
            MessageLineRootList.RemoveAt(0);
        }

        line.ResetLine(tips);

        UsingLineList.Add(line);
    }

    public void CheckList()
    {
        // realtimeSinceStartup is not affected by timeScale, and the test is strictly greater. For
        // example, after a notice at 10.2s the next one can show once the time passes 10.7s.
        if (showList.Count > 0 && Time.realtimeSinceStartup - lastShowTime > 0.5f)
        {
            ShowLine(showList[0]);
            showList.RemoveAt(0);

            lastShowTime = Time.realtimeSinceStartup;
        }
    }

    /// <summary>
    /// Polling every frame lets queued notices come out after the gap even when no new ShowMessage
    /// call arrives.
    /// </summary>
    void Update()
    {
        CheckList();
    }
}
