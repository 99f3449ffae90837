/*
 * A day cycle of DAY_TIME_LENGTH (60) time units with wraparound. Day is strictly between
 * SUNRISE_TIME (15) and SUNSET_TIME (45); the rest, including both edges, is night. The percent
 * helpers give the position within the whole cycle, the day or the night.
 */
using UnityEngine;

public class TimeManager
{
	public static int DAY_TIME_LENGTH = 60;
	public static int SUNRISE_TIME = 15;
	public static int SUNSET_TIME = 45;
	
	public static float SunRisePercent
	{
		get { return (float)SUNRISE_TIME / (float)DAY_TIME_LENGTH; }
	}

	public static float SunSetPercent
	{
		get { return (float)SUNSET_TIME / (float)DAY_TIME_LENGTH; }
	}
	
	float mCurTime;
	public float CurTime
	{
		set { mCurTime = value;}
		get { return mCurTime; }
	}
	
	public float GetTimePercent()
	{
		return mCurTime / DAY_TIME_LENGTH;
	}
	
	public float GetDayTimePercent()
	{
		if (mCurTime > SUNRISE_TIME && mCurTime < SUNSET_TIME)
		{
			return (mCurTime - SUNRISE_TIME) / (SUNSET_TIME - SUNRISE_TIME);
		}
		return 0.0f;
	}

	public float GetNightTimePercent()
	{
		if(mCurTime > SUNRISE_TIME && mCurTime < SUNSET_TIME)
		{
			return 0.0f;
		}
		// Night spans 15 - 45 + 60 = 30 units. Example: time 50 gives (5 + 60) % 60 = 5, so 5/30 ≈
		// 0.17; time 10 gives (-35 + 60) % 60 = 25, so 25/30 ≈ 0.83.
		return (((mCurTime - SUNSET_TIME)+ DAY_TIME_LENGTH)%DAY_TIME_LENGTH) / (SUNRISE_TIME - SUNSET_TIME + DAY_TIME_LENGTH);
	}
	 
	public bool IsNight()
	{
		if (mCurTime > SUNRISE_TIME && mCurTime < SUNSET_TIME)
		{
			return false;
		}
		return true;
	}

	public void Reset()
	{
		mCurTime = SUNRISE_TIME;
	}
	
	public void Update()
	{
		mCurTime += Time.deltaTime;
		if(mCurTime > DAY_TIME_LENGTH)
		{
			// Subtracting keeps the overshoot: 60.3 wraps to 0.3 instead of 0.
			mCurTime -= DAY_TIME_LENGTH;
		}
	}
}
