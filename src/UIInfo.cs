/*
 * Central registry of every interface screen and item the UI code opens or closes. Each entry is a
 * public static UIPathData built when the class is first used, pairing a prefab path with a
 * UIPathData.UIType and five flags; UIPathData keeps the first as IsHideBaseUI and ignores the
 * other four. Callers pass these fields
 * instead of raw paths, for example UIManager.Instance.CloseUI(UIInfo.UpgradeRoot) when the
 * upgrade screen closes. The last three flags are false in every entry; only the first two vary
 * between screens.
 */
using UnityEngine;

/// <summary>
/// Holds static fields only; nothing here is computed after the initializers run.
/// </summary>
public class UIInfo
{
    /// <summary>
    /// The seven damage boards are the only TYPE_ITEM entries and the only paths under the UIItem
    /// folder; all have the first flag false and the second true.
    /// </summary>
    public static UIPathData DamgaeBoardUI
        = new UIPathData("UIItem/DamageBoad_woFangDiaoXue", UIPathData.UIType.TYPE_ITEM, false,true, false, false, false); //我方掉血
    public static UIPathData DamgaeBoardUI2 = new UIPathData("UIItem/DamageBoad_duiFangDiaoXue", UIPathData.UIType.TYPE_ITEM, false, true,false, false, false);  //敌方掉血
    public static UIPathData DamgaeBoardUI3 = new UIPathData("UIItem/DamageBoad_duiFangMiss",UIPathData.UIType.TYPE_ITEM, false, true, false, false, false);    //wo闪
    public static UIPathData DamgaeBoardUI4 = new UIPathData("UIItem/DamageBoad_woFangMiss", UIPathData.UIType.TYPE_ITEM, false, true, false, false, false);   //对方闪
    public static UIPathData DamgaeBoardUI5 = new UIPathData("UIItem/DamageBoad_duiFangBaoJi", UIPathData.UIType.TYPE_ITEM, false, true, false, false, false);  //对方暴击
    public static UIPathData DamgaeBoardUI6 = new UIPathData("UIItem/DamageBoad_woFangBaoJi", UIPathData.UIType.TYPE_ITEM, false, true, false, false, false);   //wo暴击
    public static UIPathData DamgaeBoardUI7 = new UIPathData("UIItem/DamageBoad_woFangJiaXue", UIPathData.UIType.TYPE_ITEM, false, true, false, false, false);  //我方加血



    /// <summary>
    /// TYPE_MENU entries with the first flag true; this pattern also appears in the three workshop
    /// entries below and in DeadUIRoot.
    /// </summary>
    public static UIPathData BackPackRoot = new UIPathData("BackPackRoot", UIPathData.UIType.TYPE_MENU, true, false, false, false, false);
    public static UIPathData BoxRoot = new UIPathData("BoxRoot", UIPathData.UIType.TYPE_MENU, true, false, false, false, false);
    public static UIPathData StoreHouseRoot = new UIPathData("StoreHouseRoot", UIPathData.UIType.TYPE_MENU, true, false, false, false, false);

    /// <summary>
    /// TYPE_BASE entries with the second flag set, unlike most other TYPE_BASE entries in this
    /// class.
    /// </summary>
    public static UIPathData MiniMapRoot = new UIPathData("MiniMapRoot", UIPathData.UIType.TYPE_BASE, false, true, false, false, false);
    public static UIPathData PlayerInfoRoot = new UIPathData("PlayerInfoRoot", UIPathData.UIType.TYPE_BASE, false, true, false, false, false);
    public static UIPathData JoyStickRoot = new UIPathData("JoyStickRoot", UIPathData.UIType.TYPE_BASE, false, true, false, false, false);
    public static UIPathData PlayerCtlRoot = new UIPathData("PlayerCtlRoot", UIPathData.UIType.TYPE_BASE, false, true, false, false, false);
    public static UIPathData BottomRoot = new UIPathData("BottomRoot", UIPathData.UIType.TYPE_BASE, false, true, false, false, false);

    /// <summary>
    /// Three more TYPE_MENU entries share the first flag true with the ones above.
    /// </summary>
    public static UIPathData ProduceRoot = new UIPathData("ProduceRoot", UIPathData.UIType.TYPE_MENU, true, false, false, false, false);
    public static UIPathData WorkShopRoot = new UIPathData("WorkShopRoot", UIPathData.UIType.TYPE_MENU, true, false, false, false, false);
    public static UIPathData PackWorkShopRoot = new UIPathData("PackWorkShopRoot", UIPathData.UIType.TYPE_MENU, true, false, false, false, false);
    /// <summary>
    /// TYPE_BASE with both leading flags false, unlike the TYPE_BASE entries above.
    /// </summary>
    public static UIPathData ProgressLineRoot = new UIPathData("ProgressLineRoot", UIPathData.UIType.TYPE_BASE, false, false, false, false, false);


    /// <summary>
    /// TYPE_MENU_POP entries here and further down all have the first flag false.
    /// </summary>
    public static UIPathData ItemInfoRoot = new UIPathData("ItemInfoRoot", UIPathData.UIType.TYPE_MENU_POP, false, false, false, false, false);
    public static UIPathData BuildingRoot = new UIPathData("BuildingRoot", UIPathData.UIType.TYPE_MENU_POP, false, false, false, false, false);

    public static UIPathData TaskInfoRoot = new UIPathData("TaskInfoRoot", UIPathData.UIType.TYPE_BASE, false, true, false, false, false);
    /// <summary>
    /// The only TYPE_BASE_POP entry with both leading flags true; the other TYPE_BASE_POP entries
    /// have both false.
    /// </summary>
    public static UIPathData DeadUIRoot = new UIPathData("DeadUIRoot", UIPathData.UIType.TYPE_BASE_POP, true, true, false, false, false);
    public static UIPathData ReduceHpRoot = new UIPathData("ReduceHpRoot", UIPathData.UIType.TYPE_BASE_POP, false, false, false, false, false);
    public static UIPathData MailBoxRoot = new UIPathData("MailBoxRoot", UIPathData.UIType.TYPE_BASE_POP, false, false, false, false, false);
    public static UIPathData MoveTargetRoot = new UIPathData("MoveTargetRoot", UIPathData.UIType.TYPE_BASE, false, false, false, false, false);
    public static UIPathData BloodRoot = new UIPathData("BloodRoot", UIPathData.UIType.TYPE_BASE, false, false, false, false, false);
    /// <summary>
    /// TYPE_MENU_TOP with the second flag set; TutorialTipRoot is the only other TYPE_MENU_TOP
    /// entry that sets it.
    /// </summary>
    public static UIPathData BeginGameRoot = new UIPathData("BeginGameRoot", UIPathData.UIType.TYPE_MENU_TOP, false, true, false, false, false);
    /// <summary>
    /// The field name and the path differ here; the path string is what gets loaded.
    /// </summary>
    public static UIPathData PlayerDialogRoot = new UIPathData("PlayerDialog", UIPathData.UIType.TYPE_BASE, false, false, false, false, false);
    public static UIPathData HpLineRoot = new UIPathData("HpLineRoot", UIPathData.UIType.TYPE_BASE, false, false, false, false, false);

    public static UIPathData ChooseMapBottomRoot = new UIPathData("ChooseMapBottomRoot", UIPathData.UIType.TYPE_BASE, false, false, false, false, false);
    public static UIPathData ChooseMapBaseRoot = new UIPathData("ChooseMapBaseRoot", UIPathData.UIType.TYPE_BASE, false, false, false, false, false);
    public static UIPathData MapInfoRoot = new UIPathData("MapInfoRoot", UIPathData.UIType.TYPE_BASE_POP, false, false, false, false, false);
    /// <summary>
    /// TYPE_MENU with both leading flags false, as is DownloadResRoot.
    /// </summary>
    public static UIPathData EventTipRoot = new UIPathData("EventTipRoot", UIPathData.UIType.TYPE_MENU, false, false, false, false, false);

    public static UIPathData ChooseMapScreenBtnRoot = new UIPathData("ChooseMapScreenBtnRoot", UIPathData.UIType.TYPE_BASE, false, false, false, false, false);

    /// <summary>
    /// The path adds Root to the field's name, as does IconMessageBoxUI.
    /// </summary>
    public static UIPathData MessageBoxUI = new UIPathData("MessageBoxUIRoot", UIPathData.UIType.TYPE_MENU_TOP, false, false, false, false, false);
    public static UIPathData IconMessageBoxUI = new UIPathData("IconMessageBoxUIRoot", UIPathData.UIType.TYPE_MENU_TOP, false, false, false, false, false);
    /// <summary>
    /// TYPE_MESSAGE entries; those further down set the second flag, these two do not.
    /// </summary>
    public static UIPathData GetItemUIRoot = new UIPathData("GetItemUIRoot", UIPathData.UIType.TYPE_MESSAGE, false, false, false, false, false);
    public static UIPathData SystemTipRoot = new UIPathData("SystemTipRoot", UIPathData.UIType.TYPE_MESSAGE, false, false, false, false, false);

    public static UIPathData DownloadResRoot = new UIPathData("DownloadResRoot", UIPathData.UIType.TYPE_MENU, false, false, false, false, false);

    public static UIPathData MainSceneMenuRoot = new UIPathData("MainSceneMenuRoot", UIPathData.UIType.TYPE_BASE, false, false, false, false, false);
    public static UIPathData MainSceneTopLineRoot = new UIPathData("MainSceneTopLineRoot", UIPathData.UIType.TYPE_BASE, false, false, false, false, false);
    /// <summary>
    /// The upgrade screen's entry, TYPE_BASE_POP with all flags false; UpgradeRootLogic closes it
    /// through this field.
    /// </summary>
    public static UIPathData UpgradeRoot = new UIPathData("UpgradeRoot", UIPathData.UIType.TYPE_BASE_POP, false, false, false, false, false);
    public static UIPathData SettingRoot = new UIPathData("SettingRoot", UIPathData.UIType.TYPE_MENU_POP, false, false, false, false, false);
    public static UIPathData DailyRoot = new UIPathData("DailyRoot", UIPathData.UIType.TYPE_MENU_TOP, false, false, false, false, false);
    public static UIPathData ShopRoot = new UIPathData("ShopRoot", UIPathData.UIType.TYPE_MENU_POP, false, false, false, false, false);
    /// <summary>
    /// The one TYPE_MENU entry here with the second flag set and the first clear, like
    /// GameTopInfoRoot at the end.
    /// </summary>
    public static UIPathData RelifeRoot = new UIPathData("RelifeRoot", UIPathData.UIType.TYPE_MENU, false, true, false, false, false);
    public static UIPathData ExitRoot = new UIPathData("ExitRoot", UIPathData.UIType.TYPE_MENU_TOP, false, false, false, false, false);
    public static UIPathData RateRoot = new UIPathData("RateRoot", UIPathData.UIType.TYPE_MENU_POP, false, true, false, false, false);
    public static UIPathData TutorialUIRoot = new UIPathData("TutorialUIRoot", UIPathData.UIType.TYPE_MENU_TOP, false, false, false, false, false);
    public static UIPathData TutorialTipRoot = new UIPathData("TutorialTipRoot", UIPathData.UIType.TYPE_MENU_TOP, false, true, false, false, false);
    /// <summary>
    /// TYPE_MESSAGE with the second flag set, shared by both purchase success entries.
    /// </summary>
    public static UIPathData ChangeSceneLoadingRoot = new UIPathData("ChangeSceneLoadingRoot", UIPathData.UIType.TYPE_MESSAGE, false, true, false, false, false);
    public static UIPathData PurchaseSuccessEffect = new UIPathData("PurchaseSuccessEffect", UIPathData.UIType.TYPE_MESSAGE, false, true, false, false, false);

    public static UIPathData PurchaseGEMSuccessEffect = new UIPathData("PurchaseGEMSuccessEffect", UIPathData.UIType.TYPE_MESSAGE, false, true, false, false, false);

    /// <summary>
    /// The last entry, TYPE_MENU with the second flag set; any new screen is added as another
    /// static field in this class.
    /// </summary>
    public static UIPathData GameTopInfoRoot = new UIPathData("GameTopInfoRoot", UIPathData.UIType.TYPE_MENU, false, true, false, false, false);      


}
