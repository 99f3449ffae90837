// Stands in for the FogWithNoise camera image effect (nothing is drawn; the code only disables it).
using UnityEngine;

public class FogWithNoise : MonoBehaviour
{
}
