/*
 * Holds references to a texture and its alpha tween; it has no behaviour of its own.
 */
using UnityEngine;

public class BloodPic : MonoBehaviour
{
    public UITexture Pic;
    public TweenAlpha TwnAlph;
}
