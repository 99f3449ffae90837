/*
 * Plays one floating number: Reset sets text and start position, restarts its three tweens, and
 * returns it to the ReduceHpUILogic pool when the position tween ends.
 */
using UnityEngine;

public class ReduceHpLine : MonoBehaviour {
	public TweenPosition TwPos;
	public TweenAlpha TwAlph;
	public TweenScale TwScale;
	public UILabel NumLabel;
	public float MovePos;
	public void Reset(Vector3 pos, int num)
	{
		transform.localPosition = pos;
		// The shown sign is flipped: -5 appears as "+5", while 12 appears as "-12".
		if(num < 0)
			NumLabel.text = string.Format("+{0}", Mathf.Abs(num));
		else
			NumLabel.text = string.Format("-{0}", num);

		TwPos.from = pos;
		TwPos.to = pos + (Vector3.up * MovePos);
		TwPos.ResetToBeginning();
		TwPos.PlayForward();
		TwAlph.ResetToBeginning();
		TwAlph.PlayForward();
		TwScale.ResetToBeginning();
		TwScale.PlayForward();
		TwPos.AddOnFinished(new EventDelegate.Callback(delegate () {
			ReduceHpUILogic.Instance.RecycleLine(this);
		}));
	}
}
