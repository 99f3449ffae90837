/*
 * Spreads four crosshair parts apart according to the main player's current recoil rate. Each
 * frame the target offset is lerped toward MaxDis, and each part moves 80% of the way to it. With
 * no player, the parts snap back to the centre.
 */
using UnityEngine;

public class FireTargetLogic : MonoBehaviour {

    public Transform Up;
    public Transform Down;
    public Transform Left;
    public Transform Right;

    public int MaxDis;


    MainPlayerCtl mMainPlayer;
    MainPlayerCtl MainPlayer {
        get {
            if (mMainPlayer == null) {
                mMainPlayer = Singleton<ObjManager>.Instance.MainPlayer;
            }
            return mMainPlayer;
        }
    }
    float mTargetDis;
	// Update is called once per frame
	void Update () {
        if (MainPlayer != null) {
            float recoilRate = mMainPlayer.GetCurRecoilRate();

            // Lerp clamps the rate to 0–1, so with MaxDis 40 a rate of 0.5 gives 20 and a rate of
            // 2 gives 40.
            mTargetDis = Mathf.Lerp(0, MaxDis, recoilRate);
            // Moving 80% of the remaining gap each frame makes the easing depend on frame rate.
            Up.localPosition = Vector3.Lerp(Up.localPosition, Vector3.up * mTargetDis, 0.8f);
            Down.localPosition = Vector3.Lerp(Down.localPosition, Vector3.down * mTargetDis, 0.8f);
            Left.localPosition = Vector3.Lerp(Left.localPosition, Vector3.left * mTargetDis, 0.8f);
            Right.localPosition = Vector3.Lerp(Right.localPosition, Vector3.right * mTargetDis, 0.8f);
        }
        else {
            Up.localPosition = Vector3.zero; ;
            Down.localPosition = Vector3.zero; ;
            Left.localPosition = Vector3.zero; ;
            Right.localPosition = Vector3.zero; ;
        }
	}
}
