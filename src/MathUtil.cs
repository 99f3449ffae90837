/*
 * Static geometry helpers for angles, point ordering, point-in-polygon tests and integer dot
 * products.
 */
using System.Collections.Generic;
using UnityEngine;

public class MathUtil
{
	// Degrees clockwise from +z on the XZ plane.
	public static float HorizontalAngle(Vector3 dir)
	{
		// Example: (1,0,0) gives 90 and (0,0,-1) gives 180; results lie in -180..180.
		return Mathf.Atan2(dir.x, dir.z) * Mathf.Rad2Deg;
	}

	// Orders the points by angle around their centre.
	public static void SortPolygonPoint(List<Vector2> posList)
	{
		if (posList.Count == 0) return;
		Vector2 center = Vector2.zero;
		for (int i = 0; i < posList.Count; i++) center += posList[i];
		center /= posList.Count;
		// Atan2 sorts in ascending angle, so with y up the order runs counterclockwise and starts
		// on the negative x side.
		posList.Sort((a, b) => Mathf.Atan2(a.y - center.y, a.x - center.x).CompareTo(Mathf.Atan2(b.y - center.y, b.x - center.x)));
	}

	public static bool IsInPolygon(List<int> xList, List<int> yList, int x, int y)
	{
		bool inside = false;
		// Even-odd ray test: each edge that crosses the horizontal ray to the right of (x, y)
		// flips inside, and j trails i so the last edge closes the polygon.
		for (int i = 0, j = xList.Count - 1; i < xList.Count; j = i++)
		{
			if ((yList[i] > y) != (yList[j] > y)
				&& x < (float)(xList[j] - xList[i]) * (y - yList[i]) / (yList[j] - yList[i]) + xList[i])
			{
				inside = !inside;
			}
		}
		return inside;
	}

	public static int GetVector2Dot(int x1, int y1, int x2, int y2)
	{
		return x1 * x2 + y1 * y2;
	}
}
