using UnityEngine;

public class MoneyTools
{
	// One diamond per started minute left.
	public static int GetProduceSpeedUpMoney(int remainSeconds)
	{
		return Mathf.Max(1, Mathf.CeilToInt(remainSeconds / 60f));
	}
}
