/*
 * Turns a press and drag on BottomContainer into move axes on MainPlayerInputCtl. Start wires the
 * press and drag events. A press resets the offset and shows the knob at the centre. Each drag
 * adds the pixel delta to the offset, clamps it to Radius and writes offset divided by Radius to
 * HorizonRaw and VerticalRaw. A release zeroes the axes and hides the knob.
 */
using UnityEngine;

// On-screen stick (prefab JoyStickRoot): pressing and dragging BottomContainer feeds the player's move axes.
public class JoyStickLogic : UIBase<JoyStickLogic>
{
	public UIWidget BottomContainer;
	public UISprite StickPic;
	public float Radius = 60;

	private Vector2 mOffset;

	void Start()
	{
		UIEventListener listener = UIEventListener.Get(BottomContainer.gameObject);
		listener.onPress = OnPressStick;
		listener.onDrag = OnDragStick;
		HidePic();
	}

	void OnPressStick(GameObject obj, bool isPress)
	{
		if (isPress)
		{
			mOffset = Vector2.zero;
			SingletonUnity<MainPlayerInputCtl>.Instance.IsJoyStickPress = true;
			NGUITools.SetActive(StickPic.gameObject, true);
			StickPic.transform.localPosition = Vector3.zero;
		}
		else
		{
			EndMove();
			HidePic();
		}
	}

	void OnDragStick(GameObject obj, Vector2 delta)
	{
		// Example with Radius 60: an offset of (90, 0) clamps to (60, 0) and gives HorizonRaw 1,
		// while (30, 0) gives 0.5.
		mOffset = Vector2.ClampMagnitude(mOffset + delta, Radius);
		MainPlayerInputCtl input = SingletonUnity<MainPlayerInputCtl>.Instance;
		input.IsJoyStickPress = true;
		input.HorizonRaw = mOffset.x / Radius;
		input.VerticalRaw = mOffset.y / Radius;
		StickPic.transform.localPosition = new Vector3(mOffset.x, mOffset.y, 0);
		CheckTutorialEvent(TUTORIAL_STEP.SHOW_JOY_STICK);
	}

	public void EndMove()
	{
		mOffset = Vector2.zero;
		// The check lets EndMove run safely after the input singleton is gone.
		if (SingletonUnity<MainPlayerInputCtl>.Exists)
		{
			MainPlayerInputCtl input = SingletonUnity<MainPlayerInputCtl>.Instance;
			input.IsJoyStickPress = false;
			input.HorizonRaw = 0;
			input.VerticalRaw = 0;
		}
	}

	public void HidePic()
	{
		NGUITools.SetActive(StickPic.gameObject, false);
	}
}
