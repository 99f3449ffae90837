/*
 * Progress bar that fills from 0 to 1 over a set time in scaled game time, with a tip label and an
 * optional input mask.
 */
using UnityEngine;

public class ProgressLineLogic : SingletonUnity<ProgressLineLogic> {

	public UISlider Slider;

	public UILabel TipLabel;

	public GameObject MaskObj;

	float mTargetProgressTime;

	float mTimeCount;

	public void ResetLabel(string str){
		TipLabel.text = str;
	}
	
	public void UpdateVal(float val){
		Slider.value = val;
	}

	public void SetTargetProgressTime(float t,bool isShowMask = true){
		UpdateVal(0);
		mTargetProgressTime = t;
		mTimeCount = 0;
		if(isShowMask){
			MaskObj.SetActive(true);
		}else{
			MaskObj.SetActive(false);
		}
	}

	void Update(){
		// Runs only after SetTargetProgressTime with a positive time; for example, a time of 2
		// gives 0.5 after one second.
		if(mTargetProgressTime > 0 && mTimeCount < mTargetProgressTime){
			mTimeCount += Time.deltaTime;
			UpdateVal(mTimeCount/mTargetProgressTime);
		}
	}
}
