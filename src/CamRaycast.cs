/*
 * Attached behaviour whose Update is empty, so it has no effect.
 */
using UnityEngine;

public class CamRaycast : MonoBehaviour 
{
    void Update() 
    {
    }
}
