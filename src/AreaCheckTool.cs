using UnityEngine;

public class AreaCheckTool
{
	// True when pos lies within dis of source on the XZ plane and within angle/2 of its forward.
	public static bool CheckInSector(Vector3 pos, Transform source, float dis, float angle)
	{
		Vector3 dir = pos - source.position;
		dir.y = 0;
		if (dir.sqrMagnitude > dis * dis) return false;
		Vector3 forward = source.forward;
		forward.y = 0;
		return dir.sqrMagnitude < 0.0001f || Vector3.Angle(forward, dir) <= angle / 2;
	}
}
