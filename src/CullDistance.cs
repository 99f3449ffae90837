/*
 * On Awake, gives the camera per-layer spherical cull distances, one per layer.
 */
using UnityEngine;

public class CullDistance : MonoBehaviour
{
    public float[] distances = new float[32];

    void Awake()
    {
        camera.layerCullSpherical = true;
        camera.layerCullDistances = distances;
    }
}
