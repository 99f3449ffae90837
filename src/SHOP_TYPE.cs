// Values index ShopRootLogic.TogBtnList.
public enum SHOP_TYPE
{
	GOLD = 0,
	DIAMOND = 1,
	MAIL_BOX = 2,
	BOOSTER = 3,
	SALES = 4,
	MAIL_SEND = 5,
}
