// Stands in for Platform, the Android bridge for ads, billing, analytics, notifications and the daily bonus (no Android here).
using System;
using UnityEngine;

public static class Platform
{
	public static float mLanuchEndTime;

	// No launch ad to wait for.
	public static void init()
	{
		mLanuchEndTime = -1f;
	}

	public static void flurryLogEventMap(int id, string value = null)
	{
		FlurryData data = DataManager.GetFlurryDataById(id);
		if (data == null)
			Debug.Log("Flurry " + id + " " + value);
		else
			Debug.Log("Flurry " + data.key + " " + data.param + " " + (value ?? data.Value));
	}

	// Ads show nothing.
	public static bool IsFeatureViewShowing
	{
		get { return false; }
	}

	public static void showFeatureView()
	{
	}

	public static void hideFeatureView()
	{
	}

	public static void TempHideFeature()
	{
	}

	public static void showFullScreenSmall()
	{
	}

	public static void hideFullScreenSmall()
	{
	}

	public static bool isFullScreenSmallShowing()
	{
		return false;
	}

	public static void showMoreGames()
	{
		Debug.Log("Platform: more games");
	}

	public static void rating()
	{
		Debug.Log("Platform: rating");
	}

	// Daily bonus: "DailyBonusDays" counts the days claimed, "DailyBonusDate" (yyyyMMdd) is the day of the last claim.
	// Today's day index, or -1 once claimed today.
	public static int getDailyBonusDay()
	{
		return PlayerPrefs.GetString("DailyBonusDate", "") == DateTime.Now.ToString("yyyyMMdd") ? -1 : (getBonusAlreadyGet() + 1) % 7;
	}

	// The index of the last day claimed, counted on over the weeks; -1 before the first claim.
	public static int getBonusAlreadyGet()
	{
		return PlayerPrefs.GetInt("DailyBonusDays", 0) - 1;
	}

	public static bool canShowDailyBonus()
	{
		return getDailyBonusDay() >= 0;
	}

	// The store takes the order; no purchase ever completes here, so nothing is granted.
	public static bool callBilling(int index)
	{
		Debug.Log("Billing " + index + ": order sent, unpaid");
		return true;
	}

	public static void SetNotification()
	{
	}

	public static void internalCancelNotification()
	{
	}
}
