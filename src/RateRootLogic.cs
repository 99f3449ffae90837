/*
 * Closes the rating panel, after calling the platform rating hook when the rate button is pressed.
 */
using UnityEngine;

public class RateRootLogic : MonoBehaviour
{
    public RateRootLogic()
    {
    }

    public void OnClickCloseBtn()
    {
        SingletonUnity<UIManager>.Instance.CloseUI(UIInfo.RateRoot);
    }

    public void OnClickRateBtn()
    {
        Platform.rating();
        OnClickCloseBtn();
    }
}
