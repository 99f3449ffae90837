/*
 * Keeps a world-space food or water button floating beside a target and facing the camera. It
 * shows the player's current stock, the production progress and a max marker. Reset picks food or
 * water and sets the icon. Update repositions the button every frame and refreshes the numbers
 * once a second. A click walks the player to a set spot, collects the item and refreshes the
 * display at once.
 */
using UnityEngine;

public class InSceneFoodBtn : MonoBehaviour
{
    public Transform mCameraTransform;
    public UISprite IconPic;
    public Transform TargetObj;
    public Vector3 DeltaPos;
    public UILabel NumLabel;
    public UISprite ProgressPic;
    public UILabel MaxLabel;

    private PlayerDataManager mPlayerData;
    private bool mIsFood;

    private Transform mPlayerPos;
    private Transform mCamPos;

    private float timeCount;

    void Awake()
    {
        Init();
    }

    private void Init()
    {
        if (mCameraTransform == null)
        {
            mCameraTransform = Camera.mainCamera.transform;
        }
        mPlayerData = SingletonDontDestoryUnity<GameManager>.Instance.PlayerData;
    }

    /// <summary>
    /// playerPos is the spot the player walks to and faces on click. The width and height only
    /// replace the icon size when width is above zero.
    /// </summary>
    public void Reset(Transform target, Vector3 deltaPos, bool isFood, Transform playerPos, Transform camPos, 
        int width=0, int height=0)
    {
        TargetObj = target;
        DeltaPos = deltaPos;
        mIsFood = isFood;

        mPlayerPos = playerPos;
        mCamPos = camPos;

        if (mIsFood)
        {
            IconPic.spriteName = DataManager.GetItemDataById(mPlayerData.FoodData.CurFoodId).BackPackIcon;
        }
        else
        {
            IconPic.spriteName = DataManager.GetItemDataById(mPlayerData.FoodData.CurWaterId).BackPackIcon;
        }

        if (width > 0)
        {
            IconPic.width = width;
            IconPic.height = height;
        }

        // Placing and filling the button now avoids one frame at a stale position or with old
        // numbers.
        Update();
        UpdatePic();
    }

    void UpdatePic()
    {
        if (mIsFood)
        {
            // The stock is refreshed before it is read whenever the remaining produce time has run
            // out.
            if (mPlayerData.FoodData.GetFoodRemainTime() <= 0)
            {
                mPlayerData.FoodData.UpdateFoodInfo();
            }
            ProgressPic.fillAmount = mPlayerData.FoodData.GetFoodProducePercent();
            NumLabel.text = string.Format("X{0}", mPlayerData.FoodData.CurFoodNum);
            if (mPlayerData.FoodData.CurFoodNum == mPlayerData.FoodData.CurFoodMaxNum)
            { 
                NGUITools.SetActive(MaxLabel.gameObject, true);
            }
            else
            {
                NGUITools.SetActive(MaxLabel.gameObject, false);
            }
        }
        else
        {
            if (mPlayerData.FoodData.GetWaterRemainTime() <= 0)
            {
                mPlayerData.FoodData.UpdateFoodInfo();
            }
            ProgressPic.fillAmount = mPlayerData.FoodData.GetWaterProducePercent();
            NumLabel.text = string.Format("X{0}", mPlayerData.FoodData.CurWaterNum);
            if (mPlayerData.FoodData.CurWaterNum == mPlayerData.FoodData.CurWaterMaxNum)
            {
                NGUITools.SetActive(MaxLabel.gameObject, true);
            }
            else
            {
                NGUITools.SetActive(MaxLabel.gameObject, false);
            }
        }
    }

    public void OnClickIcon()
    {
        var mainPlayer = Singleton<ObjManager>.Instance.MainPlayer;
        // The callback runs after the move arrives. Speed is zeroed 0.1 s later, and the item is
        // collected and the display refreshed without waiting for the once-a-second tick.
        mainPlayer.MoveTo(mPlayerPos.position, 0.1f, () =>
        {
            mainPlayer.transform.forward = mPlayerPos.forward;
            vp_Timer.In(0.1f, () =>
            {
                mainPlayer.ForceSetSpeed(Vector3.zero, Vector3.zero);
            });
            mainPlayer.GetItem();

            if (mIsFood)
            {
                mPlayerData.FoodData.CollectFood();
            }
            else
            {
                mPlayerData.FoodData.CollectWater();
            }
            UpdatePic();
        });
    }

	// Update is called once per frame
    void Update()
    {

        // DeltaPos.y runs along world up, while x and z follow the camera's right and forward, so
        // the offset stays on the same side of the screen from any view angle.
        transform.position = TargetObj.transform.position + Vector3.up * DeltaPos.y + mCameraTransform.rotation * Vector3.right * DeltaPos.x +
                             mCameraTransform.rotation * Vector3.forward * DeltaPos.z;

        transform.localRotation = Quaternion.LookRotation(Vector3.forward, Vector3.up);
        var upVec = mCameraTransform.rotation * Vector3.up;
        // LookAt points forward along the camera's back; the 180 degree turn about local up then
        // leaves the button parallel to the screen and sharing the camera's up.
        transform.LookAt(transform.position + mCameraTransform.rotation * Vector3.back, upVec);
        transform.Rotate(Vector3.up * 180);

        var dist = Vector3.Distance(transform.position, mCameraTransform.position);
        // Lerp clamps to 0..1, so scale grows with distance: 0.2 at the camera, 0.6 at 5 units,
        // and 1 from 10 units on.
        transform.localScale = Vector3.Lerp(new Vector3(0.2f, 0.2f, 0.2f), Vector3.one, dist/10.0f);
        

        timeCount += Time.deltaTime;
        // Subtracting 1 rather than zeroing keeps the refresh on a steady one-second beat.
        if (timeCount > 1f)
        {
            timeCount -= 1;
            UpdatePic();
        }

    }
}
