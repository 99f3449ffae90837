/*
 * Drifts cloud UVs with the wind and derives a UV offset from position.
 */
using UnityEngine;

[RequireComponent(typeof(TOD_Sky))]
public class TOD_Animation : MonoBehaviour
{
    public float WindDegrees = 0.0f;
    public float WindSpeed = 3f;

    internal Vector4 CloudUV { get; set; }

    internal Vector4 OffsetUV
    {
        get
        {
            // Position is divided by scale per axis, y is dropped, then the result is negated in
            // world space: position (10,0,20) at scale 2 gives (5,0,10) before that step.
            Vector3 p = transform.position;
            Vector3 s = transform.lossyScale;
            Vector3 o = new Vector3(p.x / s.x, 0, p.z / s.z);
            o = -transform.TransformDirection(o);
            return new Vector4(o.x, o.z, o.x, o.z);
        }
    }

    protected void Update()
    {
        // Two layers drift 15 degrees either side of WindDegrees; WindSpeed 3 moves each 0.03 per
        // second.
        Vector2 WindDir0 = new Vector2(Mathf.Cos(Mathf.Deg2Rad * (WindDegrees + 15.0f)), Mathf.Sin(Mathf.Deg2Rad * (WindDegrees + 15.0f)));
        Vector2 WindDir1 = new Vector2(Mathf.Cos(Mathf.Deg2Rad * (WindDegrees - 15.0f)), Mathf.Sin(Mathf.Deg2Rad * (WindDegrees - 15.0f)));
        Vector4 CloudDelta = (WindSpeed / 100.0f) * new Vector4(WindDir0.x, WindDir0.y, WindDir1.x, WindDir1.y);
        CloudUV += Time.deltaTime * CloudDelta;
    }
}
