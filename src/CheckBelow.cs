/*
 * Runs in LateUpdate, after Update has moved the object, to keep it at height 2 or above.
 */
using UnityEngine;

public class CheckBelow : MonoBehaviour {

    void LateUpdate()
    {
        if (transform.position.y < 2f)
        {
            transform.position = new Vector3(transform.position.x, 2, transform.position.z);
        }
    }
}
