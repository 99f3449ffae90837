/*
 * Runs the end-of-run result screen. While it is enabled, game time is paused and the minimap is
 * hidden. Reset picks the death text, works out gold and experience from days survived, events and
 * zombie kills, credits them at once and saves the death data. Update then uses unscaled time to
 * count the labels up over five seconds and roll the experience bar through each level gained. The
 * confirm button reloads the main scene.
 */
using UnityEngine;

public class DeadUIRootLogic : UIBase<DeadUIRootLogic> {
    public UILabel DieReasonLabel;
    public UILabel AliveTimeLabel;
    public UILabel ActiveEventLabel;
    public UILabel KillZombieLabel;
    public UILabel AliveTimeGoldLabel;
    public UILabel ActiveEventGoldLabel;
    public UILabel KillZombieGoldLabel;
    public UILabel SumGoldLabel;

    public UILabel LevelLabel;
    public UISlider ExpLinePic;
    public UISprite ExpLineBtmPic;
    public GameObject LevelUpTweenRoot;
    public UITweener[] tweenArray;
    public UILabel LevelUpLabel;

    int aliveDay;
    int eventTimes;
    int zombieKills;
    int aliveGold;
    int eventGold;
    int zombieGold;
    int sumGold;
    int sumExp;
    int curLevel;
    int curExp;

    int targetLevel;
    int targetExp;

    float mCurPercent;
    float mFastPercent;
    float mCurTime;
    float mFastTime;

    float mExpCurPercent;
    float mExpTargetPercent;

    bool finishFlag;

    float expTempPercent;
    float preExpTempPercent;

    /// <summary>
    /// Length of the whole animation in seconds. Counts run at double speed, so they finish in half
    /// this time.
    /// </summary>
    float mTargetLerpTime = 5f;


    void OnEnable() {
        // With timeScale at 0, Update has to use unscaled delta time, or the animation would never
        // advance.
        Time.timeScale = 0;
        if(SingletonUnity<MiniMapUILogic>.IsActive)
        {
        SingletonUnity<MiniMapUILogic>.Instance.MapPicObj.SetActive(false);
        }
    }

    void OnDisable() {
        Time.timeScale = 1;

        if(SingletonUnity<MiniMapUILogic>.IsActive)
        {
        SingletonUnity<MiniMapUILogic>.Instance.MapPicObj.SetActive(true);
        }
    }



    public void Reset(DAMAGE_TYPE type, int val) {
        PlayerPrefs.SetInt("DeadFlag", 0);

        SingletonDontDestoryUnity<SoundManager>.Instance.PlaySoundEffect(203);

        // HUNGRY and THIRSTY share text 6006, and any unlisted type leaves the label text
        // unchanged.
        if (type == DAMAGE_TYPE.CUT) {
            DieReasonLabel.text = DataManager.GetTextById(6002);
        }
        else if (type == DAMAGE_TYPE.COLD) {
            DieReasonLabel.text = DataManager.GetTextById(6005);
        }
        else if (type == DAMAGE_TYPE.GIVE_UP) {
            DieReasonLabel.text = DataManager.GetTextById(6001);
        }
        else if (type == DAMAGE_TYPE.HUNGRY) {
            DieReasonLabel.text = DataManager.GetTextById(6006);
        }
        else if (type == DAMAGE_TYPE.POISON) {
            DieReasonLabel.text = DataManager.GetTextById(6003);
        }
        else if (type == DAMAGE_TYPE.SICK) {
            DieReasonLabel.text = DataManager.GetTextById(6004);
        }
        else if (type == DAMAGE_TYPE.THIRSTY) {
            DieReasonLabel.text = DataManager.GetTextById(6006);
        }
        // The grayscale camera effect is turned on only on maps other than the main scene.
        if (GameManager.CurSceneManager.CurMapData.MapTypeE != MAP_TYPE.MAIN_SCENE) {
            Camera.main.gameObject.GetComponent<GrayscaleEffect>().enabled = true;
        }
        AliveTimeLabel.text = string.Format("Alive Time: {0}", 0);
        ActiveEventLabel.text = string.Format("Active Event: {0}", 0);
        KillZombieLabel.text = string.Format("Kill Zombies: {0}", 0);

        int curDayTime = SingletonDontDestoryUnity<GameManager>.Instance.CurDayTime;
        // Integer division, so a day time of 7 gives 3 days and a day time of 1 or 2 gives 0.
        aliveDay = (curDayTime - 1) / 2;
        eventTimes = PlayerData.ActiveEventNum;
        zombieKills = PlayerData.KillZombieNum;

        aliveGold = aliveDay * 20;
        eventGold = eventTimes * 30;
        zombieGold = zombieKills * 50;
        // Example: 3 days, 2 events and 4 kills give 60 + 60 + 200 = 320, and a SilverReward of
        // 1.5 makes 480 after flooring.
        sumGold = Mathf.FloorToInt((aliveGold + eventGold + zombieGold) * PlayerData.SilverReward);

        AliveTimeGoldLabel.text = string.Format("+{0}", 0);
        KillZombieGoldLabel.text = string.Format("+{0}", 0);
        ActiveEventGoldLabel.text = string.Format("+{0}", 0);
        SumGoldLabel.text = string.Format("+{0}", 0);
        // The gold is credited here; the labels above start at 0 and only animate up to it.
        PlayerData.AddGold(sumGold);



        // The same example gives 270 + 60 + 360 = 690 experience.
        sumExp = aliveDay * 90 + PlayerData.ActiveEventNum * 30 + PlayerData.KillZombieNum * 90;

        if (PlayerData.Level >= GameDefine.MaxLevel) {
            LevelLabel.text = "Lv.Max";
        }
        else {
            LevelLabel.text = string.Format("Lv.{0}", PlayerData.Level);
        }

        curLevel = PlayerData.Level;
        curExp = PlayerData.Exp;

        //结算前经验
        if (PlayerData.CurLevelData != null) {
            mExpCurPercent = (float)PlayerData.Exp / (float)PlayerData.CurLevelData.Exp;
        }
        else {
            mExpCurPercent = 1;
        }
        PlayerData.AddExp(sumExp);
        targetLevel = PlayerData.Level;
        targetExp = PlayerData.Exp;
        float tempLastPercent = 0;
        //结算后的经验
        if (PlayerData.CurLevelData != null) {
            tempLastPercent = (float)PlayerData.Exp / (float)PlayerData.CurLevelData.Exp;
        }
        else {
            tempLastPercent = 1;
        }

        // Distance the bar travels, in whole bars. Starting at level 4 at 0.5 and ending at level
        // 5 at 0.2 gives 1 + (0.2 - 0.5) = 0.7, so the bar runs from 0.5 to 1.2 and wraps once.
        mExpTargetPercent = (targetLevel - curLevel) + (tempLastPercent - mExpCurPercent);
        // The bar is set to its final value here, but Update overwrites it from the start value on
        // the first frame.
        ExpLinePic.value = tempLastPercent;
        LocalDataSaveManager.SetDeadData();
        LocalDataSaveManager.ClearNewGameData();
        mCurPercent = 0;
        mFastPercent = 0;
        mCurTime = 0;
        mFastTime = 0;
        // The level-up tweens are collected on each Reset, and their root stays hidden until the
        // first wrap.
        tweenArray = LevelUpTweenRoot.GetComponentsInChildren<UITweener>();
        LevelUpTweenRoot.SetActive(false);




		// One event id is sent for each day-time range. Up to 5 the id is 201 plus the day time,
		// so 3 sends 204, and later ranges send 207 through 218.
		if (curDayTime <= 5) {
			Platform.flurryLogEventMap(201 + curDayTime);
		} else if (curDayTime <= 7) {
			Platform.flurryLogEventMap(207);

		} else if (curDayTime <= 9) {
			Platform.flurryLogEventMap(208);

		} else if (curDayTime <= 11) {
			Platform.flurryLogEventMap(209);

		} else if (curDayTime <= 13) {
			Platform.flurryLogEventMap(210);

		} else if (curDayTime <= 15) {
			Platform.flurryLogEventMap(211);

		} else if (curDayTime <= 17) {
			Platform.flurryLogEventMap(212);

		} else if (curDayTime <= 19) {
			Platform.flurryLogEventMap(213);

		} else if (curDayTime <= 29) {
			Platform.flurryLogEventMap(214);

		} else if (curDayTime <= 39) {
			Platform.flurryLogEventMap(215);

		} else if (curDayTime <= 49) {
			Platform.flurryLogEventMap(216);

		} else if (curDayTime <= 59) {
			Platform.flurryLogEventMap(217);

		} else {
			Platform.flurryLogEventMap(218);

		}

        SingletonDontDestoryUnity<SoundManager>.Instance.PlaySoundEffect(203);
    }


    public void OnClickSureBtn() {
        SingletonDontDestoryUnity<GameManager>.Instance.LoadScene(GameDefine.MainScene, WEATHER_TYPE.SUN, true);
    }


    void Update() {
        if (mCurTime < mTargetLerpTime) {
            mCurTime += Time.unscaledDeltaTime;
            // The fast timer runs twice as fast, so mFastPercent reaches 1 at 2.5 seconds and then
            // goes above it. FlashLabel clamps it for the counts.
            mFastTime += Time.unscaledDeltaTime * 2;
            mCurPercent = mCurTime / mTargetLerpTime;
            mFastPercent = (mFastTime / mTargetLerpTime);
            FlashLabel();

            preExpTempPercent = expTempPercent;

            // Only the fractional part is drawn. In the example, 0.5 plus 0.35 of progress shows
            // 0.85, and 0.5 plus 0.55 gives 1.05, which shows 0.05.
            expTempPercent = mExpCurPercent + Mathf.Lerp(0, mExpTargetPercent, mCurPercent);
            expTempPercent = expTempPercent - Mathf.FloorToInt(expTempPercent);
            // A level-up is detected when the fraction drops from above 0.9 to below 0.1 between
            // two frames, which means the bar has wrapped.
            if (expTempPercent < 0.1f && preExpTempPercent > 0.9f)
            {
                // The pop-up shows the level just left, because curLevel is increased after the
                // text is set.
                LevelUpLabel.text = string.Format("Lv.{0}", curLevel);
                curLevel = curLevel + 1;
                if (curLevel == GameDefine.MaxLevel) {
                    LevelLabel.text = "Lv.Max";
                }
                else {
                    LevelLabel.text = string.Format("Lv.{0}", curLevel);
                }
                LevelUpTweenRoot.SetActive(true);
                for (int i = 0; i < tweenArray.Length; i++) {
                    tweenArray[i].ResetToBeginning();
                    tweenArray[i].PlayForward();
                }

            }

            ExpLinePic.value = expTempPercent;
        }
        else {
            // After the duration, the labels are snapped once to 100% so they show the exact
            // totals. The bar keeps its last drawn value.
            if (!finishFlag) {
                finishFlag = true;
                mCurPercent = 1;
                mFastPercent = 1;
                FlashLabel();
            }
        }
    }

    void FlashLabel() {
        SetLabel(AliveTimeLabel, "Alive Time: {0}", 0, aliveDay, Mathf.Clamp01(mFastPercent));
        SetLabel(ActiveEventLabel, "Active Event: {0}", 0, eventTimes, Mathf.Clamp01(mFastPercent));
        SetLabel(KillZombieLabel, "Kill Zombies: {0}", 0, zombieKills, Mathf.Clamp01(mFastPercent));
        SetLabel(AliveTimeGoldLabel, "+{0}", 0, aliveGold, mCurPercent);
        SetLabel(ActiveEventGoldLabel, "+{0}", 0, eventGold, mCurPercent);
        SetLabel(KillZombieGoldLabel, "+{0}", 0, zombieGold, mCurPercent);
        // The bracket shows the reward bonus, so a SilverReward of 1.5 reads "+50%".
        SumGoldLabel.text = string.Format("+{0}(+{1}%)", Mathf.FloorToInt(Mathf.Lerp(0, sumGold, mCurPercent)), Mathf.FloorToInt((PlayerData.SilverReward - 1) * 100f));


    }

    /// <summary>
    /// Interpolates and floors, so going from 0 to 7 at 0.5 shows 3.
    /// </summary>
    void SetLabel(UILabel label, string str, int from, int to, float percent) {
        label.text = string.Format(str, Mathf.FloorToInt(Mathf.Lerp(from, to, percent)));
    }
}
