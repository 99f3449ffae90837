/*
 * Draws one upgrade row from a PlayerUpgradeTempData: icon, level text, colour, and one of the buy
 * button, the lock reason or the finished mark. Buying spends gold, records the upgrade, builds
 * new row data for the next sub-level and redraws the row. It then plays an effect and a sound and
 * refreshes the upgrade panel page for the skill type, either at once during the tutorial step or
 * after one second. OnEffectFinish hides the effect.
 */
using UnityEngine;

public class UpgradeLineRoot : MonoBehaviour
{
	public UISprite IconPic;
	public UILabel NameLabel;
	public UILabel LvLabel;
	public UILabel InfoLabel;
	public UILabel BtnLabel;
	public GameObject BtnRoot;
	public GameObject FinishRoot;
	public GameObject LockRoot;
	public UILabel LockLabel;
	public GameObject EffectRoot;
	public UISprite EffectPic;
	public TweenPosition EffectTw;
	public Color[] ColorArray;
	
	private UpgradeData mCurData;
	private PlayerUpgradeTempData mTempData;

	public UpgradeData CurData {
		get {
			return mCurData;		
		}
	}

	public void Reset(PlayerUpgradeTempData data)
	{
		mTempData = data;
		mCurData = mTempData.data;

		IconPic.spriteName = mCurData.Skill_Icon;
		NameLabel.text = mCurData.SkillName;
		// SubClass is the level this data entry grants. A finished row shows it, and an unfinished
		// row shows SubClass - 1 as the current level. For example, SubClass 3 with maxLv 5,
		// unfinished, reads "Lv.2/5". ColorArray is indexed the same way, so it needs more than
		// maxLv entries.
		if(mTempData.isFinish)
		{
			LvLabel.text = string.Format("Lv.{0}/{1}", mCurData.SubClass, mTempData.maxLv);
			IconPic.color = ColorArray[mCurData.SubClass];
		}
		else
		{
			LvLabel.text = string.Format("Lv.{0}/{1}", mCurData.SubClass - 1, mTempData.maxLv);
			IconPic.color = ColorArray[mCurData.SubClass - 1];
		}
		InfoLabel.text = mCurData.SkillInfo;
		if(!mTempData.isFinish)
		{
			if(!mTempData.isLock)
			{
				NGUITools.SetActive(BtnRoot, true);
				NGUITools.SetActive(FinishRoot, false);
				NGUITools.SetActive(LockRoot, false);
				// The buy button shows the gold cost.
				BtnLabel.text = mCurData.Cost.ToString();
			}
			else
			{
				NGUITools.SetActive(BtnRoot, false);
				NGUITools.SetActive(FinishRoot, false);
				NGUITools.SetActive(LockRoot, true);
				if(mCurData.UnlockTypeE == SKILL_UNLOCK_TYPE.LEVEL)
				{
					LockLabel.text = string.Format("UNLOCK AT Lv.{0}", mCurData.UnlockValue);
				}
				else if(mCurData.UnlockTypeE == SKILL_UNLOCK_TYPE.SKILL)
				{
					// For a SKILL unlock, the text names the required upgrade and its level.
					UpgradeData tempData = DataManager.GetUpgradeDataById(mCurData.UnlockValue);
					LockLabel.text = string.Format("NEED UNLOCK {0} Lv.{1}", tempData.SkillName, tempData.SubClass);
				}
			}
		}
		else
		{
			NGUITools.SetActive(BtnRoot, false);
			NGUITools.SetActive(FinishRoot, true);
			NGUITools.SetActive(LockRoot, false);
		}
	}

	// up grade skill
	public void OnClickUpgradeBtn()
	{
		PlayerDataManager tempManager = GameManager.Instance.PlayerData;
		// Nothing changes when ConsumeGold returns false.
		if (tempManager.ConsumeGold(mCurData.Cost)) {
			tempManager.UpgradePlayerData(mCurData.ID);

			// A new object is filled rather than changing mTempData.
			PlayerUpgradeTempData tempNewData = new PlayerUpgradeTempData();
			tempNewData.maxLv = mTempData.maxLv;
			tempNewData.data = mTempData.data;
			tempNewData.isLock = mTempData.isLock;
			tempNewData.isFinish = mTempData.isFinish;
					
			// Buying the top sub-level marks the row finished. Otherwise the row moves to the next
			// sub-level's data and its lock is worked out again.
			if (tempNewData.maxLv == mCurData.SubClass) {
				tempNewData.isFinish = true;
			} else {
				tempNewData.isFinish = false;
				tempNewData.data = SingletonUnity<UpgradeRootLogic>.Instance.GetTargetUpgradeData(mCurData.SkillType, mCurData.SkillClass, mCurData.SubClass + 1);
				tempNewData.UpdateLock(tempManager);
			}
			Reset(tempNewData);

			// After Reset, mCurData is the new entry, so the effect takes the same colour index
			// the icon uses: SubClass when finished, SubClass - 1 otherwise.
			if (FinishRoot.activeInHierarchy) {
				EffectPic.color = ColorArray [mCurData.SubClass];
			} else {
				EffectPic.color = ColorArray [mCurData.SubClass - 1];
			}
			EffectTw.ResetToBeginning ();
			EffectTw.PlayForward ();
			EffectRoot.SetActive (true);
			SingletonDontDestoryUnity<SoundManager>.Instance.PlaySoundEffect(206, 1.0f, null);

			if (TutorialManager.CurStep == TUTORIAL_STEP.CLICK_UPGRADE_SKILL_BTN) {
				if (mCurData.SkillType == 1) {
					SingletonUnity<UpgradeRootLogic>.Instance.FlashStrengthShowData ();
					SingletonUnity<UpgradeRootLogic>.Instance.FlashStrengthPage ();
				} else if (mCurData.SkillType == 2) {
					SingletonUnity<UpgradeRootLogic>.Instance.FlashGeniusShowData ();
					SingletonUnity<UpgradeRootLogic>.Instance.FlashGeniusPage ();
				}
			} else {
				// Outside the tutorial step the page refresh waits one second, and the delegate
				// reads mCurData when it runs.
				vp_Timer.In (1.0f, delegate {
					if (mCurData.SkillType == 1) {
						SingletonUnity<UpgradeRootLogic>.Instance.FlashStrengthShowData ();
						SingletonUnity<UpgradeRootLogic>.Instance.FlashStrengthPage ();
					} else if (mCurData.SkillType == 2) {
						SingletonUnity<UpgradeRootLogic>.Instance.FlashGeniusShowData ();
						SingletonUnity<UpgradeRootLogic>.Instance.FlashGeniusPage ();
					}
				});
			}
		}
	}

	/// <summary>
	/// Hides the effect that OnClickUpgradeBtn showed.
	/// </summary>
	public void OnEffectFinish()
	{
		EffectRoot.SetActive (false);
	}
}
