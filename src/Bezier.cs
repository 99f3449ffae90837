/*
 * Gives points and unit tangents on a curve from p0 to p2 pulled toward p1, using the weights
 * (1-t)², 2t(1-t) and t². At t = 0.5 the point is 0.25·p0 + 0.5·p1 + 0.25·p2.
 */
using System.Collections.Generic;
using UnityEngine;

// Curve through p0 and p2 pulled toward the control point p1.
public class Bezier
{
	public static Vector3 CalculateCubicBezierPoint(float t, Vector3 p0, Vector3 p1, Vector3 p2)
	{
		float u = 1 - t;
		return u * u * p0 + 2 * u * t * p1 + t * t * p2;
	}

	public static Vector3 CalculateCubicBezierDir(float t, Vector3 p0, Vector3 p1, Vector3 p2)
	{
		return (2 * (1 - t) * (p1 - p0) + 2 * t * (p2 - p1)).normalized;
	}

	public static List<Vector3> GetBezierPointList(Vector3 p0, Vector3 p1, Vector3 p2, int segmentNum)
	{
		List<Vector3> list = new List<Vector3>();
		// The list holds segmentNum + 1 points, with t running from 0 to 1 inclusive.
		for (int i = 0; i <= segmentNum; i++)
		{
			list.Add(CalculateCubicBezierPoint(i / (float)segmentNum, p0, p1, p2));
		}
		return list;
	}
}
