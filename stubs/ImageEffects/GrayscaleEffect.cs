// Stands in for the standard image effect GrayscaleEffect (nothing is drawn; the code only enables it).
using UnityEngine;

public class GrayscaleEffect : MonoBehaviour
{
}
