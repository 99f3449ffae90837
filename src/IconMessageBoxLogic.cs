/*
 * Shows a dialog with a title, a message, either an item icon with a count or a plain picture, and
 * optional confirm and cancel buttons. ShowBox opens the UI and fills it through Reset in the open
 * callback. Each button handler runs its stored callback, if any, and then closes the UI through
 * UIManager.
 */
using UnityEngine;
/// <summary>
/// 带着图标的消息对话框
/// </summary>
public class IconMessageBoxLogic : SingletonUnity<IconMessageBoxLogic>
{
    public UILabel TitleLabel;
    public UILabel MessageLabel;
    /// <summary>
    /// 按钮组的居中组件
    /// </summary>
    public UIGrid BtnGride;
    public GameObject YesBtnRoot;//确定按钮组
    public GameObject NoBtnRoot;//取消按钮组

    public GameObject ItemRoot;//物品组
    public UISprite ItemPic;
    public UILabel ItemNumLabel;
    public GameObject PicRoot;//图片组
    public UISprite IconPic;

    public DelegateDefine.NoParamDelegate onClickYesBtn;
    public DelegateDefine.NoParamDelegate onClickNoBtn;

    /// <summary>
    /// 静态调用方法
    /// </summary>
    public static void ShowBox(string title, string text, string iconName,bool isItem, DelegateDefine.NoParamDelegate onClickYes=null,DelegateDefine.NoParamDelegate onClickNo=null, int num = 0,bool isShowYes=true,bool isShowNo=true)
    {
        // When the box already exists and is active, the call does nothing, and the shown box
        // keeps its text and callbacks.
        if (!Exists || !Instance.gameObject.activeInHierarchy)
        {
            SingletonUnity<UIManager>.Instance.ShowUI(UIInfo.IconMessageBoxUI, (a, obj) =>
            {
                Instance.Reset(title, text, iconName, isItem, onClickYes, onClickNo, num, isShowYes, isShowNo);
            });
        }
    }
    /// <summary>
    /// 重置信息
    /// </summary>
    public void Reset(string title, string text, string iconName,bool isItem, DelegateDefine.NoParamDelegate onClickYes, DelegateDefine.NoParamDelegate onClickNo, int num = 0, bool isShowYes = true, bool isShowNo = true)
    {
        TitleLabel.text = title;
        MessageLabel.text = text;

        // isItem picks the group to show: the item group also shows num, while the picture group
        // sizes the sprite to its native pixels.
        if (isItem)
        {
            NGUITools.SetActive(ItemRoot, true);
            NGUITools.SetActive(PicRoot, false);

            ItemPic.spriteName = iconName;

            ItemNumLabel.text = num.ToString();
        }
        else
        {
            NGUITools.SetActive(ItemRoot, false);
            NGUITools.SetActive(PicRoot, true);

            IconPic.spriteName = iconName;
            IconPic.MakePixelPerfect();
        }

        // Both callbacks are replaced on every Reset, so passing null clears a callback left from
        // an earlier showing.
        onClickYesBtn = onClickYes;
        onClickNoBtn = onClickNo;

        NGUITools.SetActive(YesBtnRoot, isShowYes);
        NGUITools.SetActive(NoBtnRoot, isShowNo);
        // Runs after the buttons are toggled so the grid lays out the new set of buttons.
        BtnGride.Reposition();
    }

    public void OnClickYesBtn()
    {
        // The box closes after this whether or not a callback was given.
        if (onClickYesBtn != null)
        {
            onClickYesBtn();
        }
        CloseUI();
    }

    public void OnClickNoBtn()
    {
        if (onClickNoBtn != null)
        {
            onClickNoBtn();
        }
        CloseUI();
    }

    public void CloseUI()
    {
        SingletonUnity<UIManager>.Instance.CloseUI(UIInfo.IconMessageBoxUI);
    }
}
