/*
 * Turns touches on a bottom UI surface into camera movement and taps on scene icons. Drags pass
 * their delta to the shared CameraCtl, and a release sends a zero delta. A click casts a ray from
 * the touch point and calls OnClickIcon on the InSceneIcon or InSceneFoodBtn that sits on the hit
 * collider's parent. Start must run first so the camera controller is cached.
 */
using UnityEngine;
using DG.Tweening;


public class BottomUICtl : MonoBehaviour {

    public UIEventListener EventListener;


    CameraCtl mCamCtl;

    // Use this for initialization
    void Start () {
        EventListener.onDrag = OnDragBottom;
        EventListener.onClick = OnClickBottom;
        EventListener.onPress = OnPressBottom;
        mCamCtl = SingletonUnity<CameraCtl>.Instance;
    }

    void OnDragBottom(GameObject btn, Vector2 delta) {
        mCamCtl.UpdateDeltaPos(delta);
    }

    void OnClickBottom(GameObject g) {
        RaycastHit hit = new RaycastHit();
        Ray ray = Camera.main.ScreenPointToRay(UICamera.currentTouch.pos);
        // Only colliders on layer 19 within 100 units can be hit.
        int layerMask =  (1 << 19);


       if( Physics.Raycast(ray,out hit,100f,layerMask)) {

            InSceneIcon icon = hit.collider.gameObject.transform.parent.gameObject.GetComponent<InSceneIcon>();
            if (icon != null)
            {
                icon.OnClickIcon();
            }
            else{
                InSceneFoodBtn food = hit.collider.gameObject.transform.parent.gameObject.GetComponent<InSceneFoodBtn>();

                food.OnClickIcon();
            }

        }


    }

    void OnPressBottom(GameObject btn, bool isPress) {
        if (!isPress) {
            mCamCtl.UpdateDeltaPos(Vector2.zero);
        }
    }




}
