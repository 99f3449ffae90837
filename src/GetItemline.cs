/*
 * Shows one notice line with the item's backpack icon and a "+ N" label, restarting both tweens
 * from the start so a reused line plays again.
 */
using UnityEngine;

public class GetItemline : MonoBehaviour
{
    public TweenPosition TwPos;
    public TweenAlpha TwA;
    public UILabel NumLabel;
    public UISprite IconPic;

    public void ResetLine(int itemId,int Val)
    {
        IconPic.spriteName = DataManager.GetItemDataById(itemId).BackPackIcon;
        NumLabel.text = string.Format("+ {0}", Val);

        NGUITools.SetActive(gameObject, true);

        TwPos.ResetToBeginning();
        TwA.ResetToBeginning();

        TwPos.PlayForward();
        TwA.PlayForward();
    }
}
