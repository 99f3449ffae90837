/*
 * Shows the player's diamond and gold totals, and only updates them when UpdateMoneyLabel is
 * called.
 */
using UnityEngine;

public class GameTopInfoRootLogic : UIBase<GameTopInfoRootLogic> {

    public UILabel DiamondLabel;
    public UILabel GoldLabel;

    public void UpdateMoneyLabel() {
        DiamondLabel.text = PlayerData.Diamond.ToString();
        GoldLabel.text = PlayerData.Gold.ToString();
    }
}
