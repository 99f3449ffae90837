// Stands in for the Time of Day sky component TOD_Sky (the code only requires it on TOD_Animation's object).
using UnityEngine;

public class TOD_Sky : MonoBehaviour
{
}
