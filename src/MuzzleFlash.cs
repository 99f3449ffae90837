/*
 * Each unpaused frame, gives the flash a random scale from 0.5 to 1.5 and a random roll from 0 to
 * 90 degrees.
 */
using UnityEngine;

public class MuzzleFlash : MonoBehaviour
{

    public Vector2 angle;

    void Update()
    {
        if (Time.timeScale == 0) return;
        transform.localScale = Vector3.one * Random.Range(0.5f, 1.5f);
        transform.localEulerAngles = new Vector3(angle.x, angle.y, Random.Range(0f, 90f));
    }

}
