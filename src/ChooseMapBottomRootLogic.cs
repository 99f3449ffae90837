/*
 * Turns touches on the map screen's background into camera control and map taps. A pinch
 * recognizer sets the follow camera's target zoom, and a drag recognizer pans the camera. The drag
 * only acts while the NGUI press flag is set, and only for the one finger that started it. A tap
 * raycasts into the scene to find an in-scene icon or a map item and forwards the click. Releasing
 * clears the press flag one frame late, through a coroutine.
 */
using UnityEngine;
using System.Collections;

public class ChooseMapBottomRootLogic : UIBase<ChooseMapBottomRootLogic>
{
    public UIEventListener EventListener;
    public float PinchRate = -0.8f;

    private ChooseMapCamMoveCtl mCamCtl;
    private SmoothFollow mCamFollowCtl;
    public PinchRecognizer PinchRecognizer {
        get {return mPinchRecognizer;}
    }
    private PinchRecognizer mPinchRecognizer;

    public DragRecognizer DragRecognizer{
        get{return mDragRecognizer;}
    }
    private DragRecognizer mDragRecognizer;

    private bool mIsPress;
    
    /// <summary>
    /// -1 means no finger is tracked. OnDrag sets it; OnPinch and the end of a drag clear it.
    /// </summary>
    private int dragFingerIndex = -1;

    void  Start ()
    {
        EventListener.onDrag = OnDragBottom;
        EventListener.onClick = OnClickBottom;
        EventListener.onPress = OnPressBottom;

        mCamCtl = ChooseMapCamMoveCtl.Instance;
        mCamFollowCtl = Camera.main.gameObject.GetComponent<SmoothFollow>();

        // The recognizers are added and subscribed only once, with SendMessage turned off so that
        // only these delegates receive gestures.
        if (mPinchRecognizer == null)
        {
            mPinchRecognizer = gameObject.AddComponent<PinchRecognizer>();
            mPinchRecognizer.OnGesture += OnPinch;
            mPinchRecognizer.UseSendMessage = false;
        }

        if( mDragRecognizer == null )
        {
            mDragRecognizer = gameObject.AddComponent<DragRecognizer>();
            mDragRecognizer.OnGesture += OnDrag;
            mDragRecognizer.UseSendMessage = false;
        }

        mIsPress = false;
    }

    public void OnPinch(PinchGesture gesture)
    {
        // The new zoom is the current view scale plus a scaled pinch delta, clamped to 0.8–1.1.
        // With delta 0.1 and view scale 1.0 it gives 1.0 - 0.08 = 0.92.
        mCamFollowCtl.targetScale = Mathf.Clamp(gesture.Delta * PinchRate + mCamFollowCtl.mViewScale, 0.8f, 1.1f);
        // A pinch drops any tracked drag finger, so the pan stops until a new drag starts.
        dragFingerIndex = -1;
    }

    public void OnDrag(DragGesture gesture)
    {
        // Gestures that don't start on this widget (mIsPress false) never pan the camera.
        if (mIsPress == false)
            return;

        if (gesture.Phase == ContinuousGesturePhase.Started && dragFingerIndex == -1)
        {
            dragFingerIndex = gesture.Fingers[0].Index;                
        }
        else if (gesture.Fingers[0].Index == dragFingerIndex)
        {
            if (gesture.Phase == ContinuousGesturePhase.Updated)
            {
                // The screen delta is inverted and scaled down before it goes to the camera: a
                // delta of (64, -32) moves it by (-2, 1).
                mCamCtl.Move (-gesture.DeltaMove / 32);       
            }
            else
            {
                // Any other phase from the tracked finger, such as ended or a restart, releases
                // tracking.
                dragFingerIndex = -1;
            }
        }
    }


    void OnDragBottom(GameObject btn, Vector2 delta)
    {

    }

    void OnClickBottom(GameObject g)
    {
        RaycastHit hit;
        hit = new RaycastHit();   
        // Both raycasts reach 100 units and use different layer masks. The first mask is tried
        // first, so an icon hit there takes priority over a map item behind it.
        if (Physics.Raycast(Camera.main.ScreenPointToRay(UICamera.currentTouch.pos), out hit, 100, 1 << 19))
        {
            InSceneIcon target = hit.collider.gameObject.transform.parent.gameObject.GetComponent<InSceneIcon>();
            if (target != null)
            {
                target.OnClickIcon();
            }
        }
        else if (Physics.Raycast(Camera.main.ScreenPointToRay(UICamera.currentTouch.pos), out hit, 100, 1 << (int)GAME_LAYER.MAP_ITEM))
        {
            // Map item colliders can sit deep in the hierarchy, so the component is looked up on
            // the NGUI root of the hit object.
            MapItemObj target = NGUITools.GetRoot(hit.collider.gameObject).GetComponent<MapItemObj>();
            if (target != null)
            {
                target.OnClickItem();
                CheckTutorialEvent(TUTORIAL_STEP.CLICK_MAP_TARGET);
            }
        }
    }

    void OnPressBottom(GameObject btn, bool isPress)
    {
        if(isPress)
        {
            mIsPress = isPress;
        }
        else
        {
            // Clearing one frame later lets drag events handled in the release frame still see the
            // press flag as set.
            StartCoroutine(DelaySet());
        }
    }

    IEnumerator DelaySet()
    {
        yield return null;
        mIsPress = false;
        
    }

}
