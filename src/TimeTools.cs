/*
 * Gives Unix seconds anchored once to the wall clock and then advanced by the engine's real-time
 * clock, so later changes to the system clock are not followed; also formats second counts as
 * mm:ss or hh:mm:ss.
 */
using System;
using UnityEngine;

public class TimeTools
{
	private static long mStartTicks = -1;

	// Seconds: the wall clock at start-up, advanced by the engine's real-time clock.
	public static long GetCurSystemTimeTicks()
	{
		if (mStartTicks < 0)
		{
			mStartTicks = DateTimeOffset.UtcNow.ToUnixTimeSeconds() - (long)Time.realtimeSinceStartup;
		}
		return mStartTicks + (long)Time.realtimeSinceStartup;
	}

	public static string GetMinSecStr(int seconds)
	{
		seconds = Mathf.Max(0, seconds);
		return string.Format("{0:D2}:{1:D2}", seconds / 60, seconds % 60);
	}

	public static string GetFullTimeStr(int seconds)
	{
		seconds = Mathf.Max(0, seconds);
		// 3725 gives 01:02:05; negative counts show as zero, and 100 hours or more take extra
		// digits.
		return string.Format("{0:D2}:{1:D2}:{2:D2}", seconds / 3600, seconds / 60 % 60, seconds % 60);
	}
}
