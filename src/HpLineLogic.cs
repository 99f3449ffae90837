/*
 * Animates a two-layer health bar: UpdateHp snaps one slider to the new value and Update eases the
 * other toward it. It runs on unscaled time, so it keeps moving while Time.timeScale is 0.
 */
using UnityEngine;

public class HpLineLogic : MonoBehaviour {
	
    public UISlider TopPicSlider;
    public UISlider BottomPicSlider;

    private float mLerpTime;
    private bool mAddFlag;
    public void UpdateHp(float newHp, float curHp)
    {
        // On a gain the top bar starts at the old value and rises; on a loss the top bar drops at
        // once and the bottom bar trails.
        if (newHp > curHp)
        {
            mAddFlag = true;
            TopPicSlider.value = curHp;
            BottomPicSlider.value = newHp;
            mLerpTime = 0;
        }
        else
        {
            mAddFlag = false;
            TopPicSlider.value = newHp;
            BottomPicSlider.value = curHp;
            mLerpTime = 0;
        }
    }

    void Update()
    {
        if (mLerpTime < 1)
        {
            if (mAddFlag)
            {
                // t reaches 1 after about 0.625 s here and 0.5 s on a loss; lerping from the
                // current value eases the motion out, and it lands exactly when t clamps to 1.
                mLerpTime += Time.unscaledDeltaTime * 1.6f;
                TopPicSlider.value = Mathf.Lerp(TopPicSlider.value, BottomPicSlider.value, Mathf.Clamp01(mLerpTime));
            }
            else
            {
                mLerpTime += Time.unscaledDeltaTime * 2;
                BottomPicSlider.value = Mathf.Lerp(BottomPicSlider.value, TopPicSlider.value, Mathf.Clamp01(mLerpTime));
            }
        }
    }
}
