/*
 * Measures distance on the ground plane by dropping height, so (0,5,0) to (3,0,4) gives 5.
 */
using UnityEngine;

public struct VectorXZ
{
	public float x;
	public float z;

	public VectorXZ(float x, float z)
	{
		this.x = x;
		this.z = z;
	}

	public static float Distance(VectorXZ a, VectorXZ b)
	{
		float dx = a.x - b.x;
		float dz = a.z - b.z;
		return Mathf.Sqrt(dx * dx + dz * dz);
	}

	public static float Distance(Vector3 a, Vector3 b)
	{
		return Distance(new VectorXZ(a.x, a.z), new VectorXZ(b.x, b.z));
	}
}
