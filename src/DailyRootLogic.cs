/*
 * Shows a seven-day login reward panel. Reset reads the bonus day and the number of claimed
 * rewards from Platform, then marks the day that can be claimed and the days already claimed. When
 * the day value signals no server, it shows an offline view instead. Each day button goes to
 * ClickDailyBtn, which claims only the current day and then runs Reset again.
 */
using UnityEngine;
using System.Collections.Generic;

public class DailyRootLogic : UIBase<DailyRootLogic> {

    public List<GameObject> FinishRootList;
    public List<GameObject> SelectCircleList;
    public UILabel DailyBottomLabel;
    bool IsConnectServer;
    int curDay;
    int alreadyGetDay;
    public void Reset() {
        // A value of -2 leads to the offline view, and -1 is replaced by the claimed count below.
        curDay = Platform.getDailyBonusDay();
        //当天已领完前7天的登录奖励
        alreadyGetDay = Platform.getBonusAlreadyGet() % 7;
        if (curDay == -2) {
            IsConnectServer = false;
        }
        else {
            IsConnectServer = true;
            if (curDay == -1) {
                curDay = alreadyGetDay;
            }
        }
        if (IsConnectServer) {
            for (int i = 0; i < SelectCircleList.Count; i++) {
                if (i == curDay) {
                    SelectCircleList[i].SetActive(true);
                }
                else {
                    SelectCircleList[i].SetActive(false);
                }
            }
            for (int i = 0; i < FinishRootList.Count; i++) {
                // If the current day is behind the claimed count, every marker is hidden.
                // Otherwise markers 0 through alreadyGetDay are shown, so a count of 2 marks days
                // 0, 1 and 2.
                if (curDay < alreadyGetDay) {
                    FinishRootList[i].SetActive(false);
                }
                else {
                    if (i <= alreadyGetDay) {
                        FinishRootList[i].SetActive(true);
                    }
                    else {
                        FinishRootList[i].SetActive(false);
                    }
                }

            }
            DailyBottomLabel.text = DataManager.GetTextById(7003);
        }
        else {
            // Offline, only the first circle is selected, and every finish marker ends up hidden
            // because no index is below 0.
            for (int i = 0; i < SelectCircleList.Count; i++) {
                if (i == 0) {
                    SelectCircleList[i].SetActive(true);
                }
                else {
                    SelectCircleList[i].SetActive(false);
                }
            }
            for (int i = 0; i < FinishRootList.Count; i++) {
                if (i < 0) {
                    FinishRootList[i].SetActive(true);
                }
                else {
                    FinishRootList[i].SetActive(false);
                }
            }
            DailyBottomLabel.text = DataManager.GetTextById(7004);
        }
        Platform.showFeatureView();
    }

    public void OnClickDay1() {
        ClickDailyBtn(0);
    }

    public void OnClickDay2() {
        ClickDailyBtn(1);
    }

    public void OnClickDay3() {
        ClickDailyBtn(2);
    }

    public void OnClickDay4() {
        ClickDailyBtn(3);
    }

    public void OnClickDay5() {
        ClickDailyBtn(4);
    }

    public void OnClickDay6() {
        ClickDailyBtn(5);
    }

    public void OnClickDay7() {
        ClickDailyBtn(6);
    }

    public void ClickDailyBtn(int day) {
        if (!IsConnectServer) {
            SystemTipRootLogic.ShowTips(DataManager.GetTextById(2004));
            return;
        }
        // Only the highlighted day claims a reward, and other days are ignored. Reset then reads
        // the new state from Platform.
        if (day == curDay) {
            PlayerData.GetDailyReward();
            Reset();

        }
    }

    public void OnClickCloseBtn() {
        Platform.hideFeatureView();
        // The main menu's daily tip is refreshed only if that menu is active.
        if(SingletonUnity<MainSceneMenuRootLogic >.IsActive)
        {
        SingletonUnity<MainSceneMenuRootLogic>.Instance.UpdateDailyTip();
        }
        SingletonUnity<UIManager>.Instance.CloseUI(UIInfo.DailyRoot);
    }

}
