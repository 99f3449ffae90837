/*
 * Drives the character panel. This covers a rotatable 3D preview of the player shown in ModelPic,
 * the equipment slots, HP, hunger and thirst bars, attack, defence and speed values, and status
 * icons. Reset redraws everything from PlayerData and the given equipment list. UpdateHPUI,
 * UpdateHungryUI and UpdateThirstyUI start animations that Update advances each frame, and they
 * record the current frame so that a Reset in the same frame leaves that bar alone. OnEnable
 * creates the preview root, which Reset needs for MeshRoot. Slot clicks pass through OnClickItem
 * and OnDoubleClickItem to the callbacks given to Init(func, doubleClick).
 */
using UnityEngine;
using System.Collections.Generic;
using System;

//=============================================================================================
// UI_ModelRoot 挂载脚本
// 负责角色右侧人物模型和装备栏显示
//=============================================================================================

public class ModelUIRootLogic : MonoBehaviour
{
    public DelegateDefine.OnClickItemUIDelegate onClickItem;
    public DelegateDefine.OnClickItemUIDelegate onDoubleClickItem;

    public bool CanClickItemFlag;                       //是否可以点击物品,初始化时和被唤醒时重置
    public bool CanShowItemFlag;                        //是否可以显示物品,初始化时和被唤醒时重置
    public List<ItemRootLogic> EquipItemList;           //装备列表
    private List<ItemDataGameData> mCurItemDataList;    //装备列表ItemData引用

    private string TargetModelName;                     //3D镜头预览的目标模型
    private FakeObjRootLogic mFakeObjRoot;              //进行3D镜头预览的镜头Root
    private FakeObjLogic mCurFakeObj;                   //实际的镜头Model

    //UI控件
    public UITexture ModelPic;                          //显示状态模型
    public UILabel HpLabel;                             //HP
    public UISlider HpTopSlider;                        //顶层实际血条，会立即变化
    public UISlider HpReduceSlider;                     //底层做渐变动态的类条
    public UISprite HpReducePic;                        //血条
    public UILabel HungryLabel;                         //饥饿
    public UISprite HungryPic;
    public UILabel ThirstyLabel;                        //口渴
    public UISprite ThirstyPic;
    public UILabel AtkLabel;                            //攻击
    public UILabel DefLabel;                            //防御
    public UILabel SpeedLabel;                          //速度
    public GameObject PoisonPic;                        //中毒
    public GameObject ColdPic;
    public GameObject SickPic;
    public UIGrid StatePicGrid;

    private bool mInitFlag = false;                     //是否初始化
    private PlayerDataManager mPlayerData;              //玩家数据

    private long mHpFlashFrameCount; long mHungryFlashFrameCount; long mThirstyFlashFrameCount;         //因为刷新数据的时间间隔和物品切换点击时间间隔太过接近，导致属性显示会在0-2之间来回跳动，这里设置一个对应帧数的缓冲

    private bool mAddHpFlag;                   //是否增加血量，初始化为false，在UpdateHPUI里会根据前后数据变化赋值
    private int mHpCurVal;                     //血量数值
    private int mHpTargetVal;                  //更新血量数值
    /// <summary>
    /// Starts at 1 or above, so Update runs no HP animation until UpdateHPUI resets this to 0. The
    /// hunger and thirst timers start at 99 for the same reason.
    /// </summary>
    private float mHpLerpTime = 2;             //心跳值

    private int mTargetHungryVal;              //饥饿数值
    private int mCurHungryVal;                 //饥饿数值
    private float mHungryLerpTime = 99;        //心跳值

    private int mTargetThirstyVal;             //口渴数值
    private int mCurThirstyVal;                //口渴数值
    private float mThirstyLerpTime = 99;       //心跳值


    //customize data
    public PlayerDataManager PlayerData
    {
        // Fetched from GameManager on first use and cached after that.
        get
        {
            if (mPlayerData == null)
            {
                mPlayerData = SingletonDontDestoryUnity<GameManager>.Instance.PlayerData;
            }
            return mPlayerData;
        }
    }

    /// <summary>
    /// The flag makes the slot wiring happen once, even if Start were called again.
    /// </summary>
    void Start()
    {
        if (!mInitFlag)
        {
            mInitFlag = true;
            Init();
        }
    }

    /// <summary>
    /// Wires every equipment slot to this panel's forwarding handlers. This parameterless overload
    /// is separate from Init(func, doubleClick), which sets the outer callbacks.
    /// </summary>
    void Init()
    {
        for (int i = 0; i < EquipItemList.Count; i++)
        {
            EquipItemList[i].Init(OnClickItem, OnDoubleClickItem);
        }
    }

	/// <summary>
	/// 隐藏模型
	/// </summary>
	public void Hide()
	{
		// Also hides the preview model, so Reset must have created mCurFakeObj before this runs.
		if(gameObject.activeInHierarchy)
			gameObject.SetActive(false);
        mCurFakeObj.FakeObj.SetActive(false);
    }

    public void Init(DelegateDefine.OnClickItemUIDelegate func, DelegateDefine.OnClickItemUIDelegate doubleClick)
    {
        onClickItem = func;
        onDoubleClickItem = doubleClick;
    }

    /// <summary>
    /// canShowItem decides whether the slots are drawn or hidden. canClickItem is only stored in
    /// CanClickItemFlag.
    /// </summary>
    public void Reset(List<ItemDataGameData> curItemList, bool canShowItem, bool canClickItem)
    {
        //FakeObjLogic 重置机制是按照身体部位索引逐个替换原有的物体或者添加一个物体，不会出现正常情况下的替换失败
        if (mCurFakeObj == null)
        {
            mCurFakeObj = new FakeObjLogic();
        }

        // Takes the equip pack's model list and passes entries 3, 0, 1 and 2 in that order, so the
        // list needs at least four entries.
        string[] targetList = PlayerData.GetItemContainerByType(ITEM_CONTAINER_TYPE.EQUIP_PACK).GetEquipModelList();
        mCurFakeObj.InitFakeObj(targetList[3], targetList[0], targetList[1], targetList[2], mFakeObjRoot.MeshRoot, null, "FakeObj");    //身体部分无论如何都会返回人族

        //重置武器
        ItemDataGameData weaponItem = null;
        MainPlayerCtl mainPlayer = Singleton<ObjManager>.Instance.MainPlayer;
        // Indexes curItemList by the weapon part, so the list must be at least that long.
        weaponItem = curItemList[(int)EQUIP_PART_TYPE.WEAPON];
        mCurFakeObj.InitWeapon(weaponItem);

        mCurItemDataList = curItemList;
        CanShowItemFlag = canShowItem;
        CanClickItemFlag = canClickItem;
        if (CanShowItemFlag)
        {
            UpdateEquipPack(mCurItemDataList);
        }
        else
        {
            HideEquipPack();
        }

        // Skipped in the frame UpdateHPUI ran, so the animation it just started is not
        // overwritten. In later frames Reset sets the bars directly.
        if (Time.frameCount > mHpFlashFrameCount)
        {
            HpLabel.text = PlayerData.AttributeGameData.CurHp.ToString();
            HpTopSlider.value = PlayerData.AttributeGameData.CurHp / (float)PlayerData.AttributeGameData.MaxHp;
            HpReduceSlider.value = PlayerData.AttributeGameData.CurHp / (float)PlayerData.AttributeGameData.MaxHp;
        }
        if (Time.frameCount > mHungryFlashFrameCount)
        {
            HungryLabel.text = PlayerData.Hungry.ToString();
            HungryPic.fillAmount = (float)PlayerData.Hungry / (float)PlayerData.MaxHungry;
        }
        // Values strictly above PlayerStateRedValue are white. A value equal to the threshold is
        // already red.
        if (PlayerData.Hungry > GameDefine.PlayerStateRedValue)
        {
            HungryLabel.color = Color.white;
        }
        else
        {
            HungryLabel.color = Color.red;
        }
        if (Time.frameCount > mThirstyFlashFrameCount)
        {
            ThirstyLabel.text = PlayerData.Thirsty.ToString();
            ThirstyPic.fillAmount = (float)PlayerData.Thirsty / (float)PlayerData.MaxThirsty;
        }
        if (PlayerData.Thirsty > GameDefine.PlayerStateRedValue)
        {
            ThirstyLabel.color = Color.white;
        }
        else
        {
            ThirstyLabel.color = Color.red;
        }

        AtkLabel.text = PlayerData.AttributeGameData.CurAtk.ToString();
        DefLabel.text = string.Format("{0}%", PlayerData.AttributeGameData.CurDef);
        SpeedLabel.text = PlayerData.AttributeGameData.CurSpeed.ToString();

        NGUITools.SetActive(SickPic, PlayerData.IsSick);
        NGUITools.SetActive(ColdPic, PlayerData.IsCold);
        NGUITools.SetActive(PoisonPic, PlayerData.IsPoison);
        // Re-lays out the grid after the three icons' visibility changes.
        StatePicGrid.Reposition();
    }

    /// <summary>
    /// Sets both bars at once and lets Update close the gap. For example, with a maximum of 100 and
    /// a drop from 80 to 50, the top bar jumps to 0.5 while the lower bar starts at 0.8 and slides
    /// down. For a gain, the lower bar jumps to the new value and the top bar grows toward it. The
    /// label counts from preVal to newVal.
    /// </summary>
    public void UpdateHPUI(int newVal, int preVal)
    {
        mHpFlashFrameCount = Time.frameCount;
        HpLabel.text = string.Format("{0}", preVal);
        mHpCurVal = preVal;
        mHpTargetVal = newVal;
        if (newVal > preVal)
        {
            mAddHpFlag = true;
            HpReduceSlider.value = newVal / (float)PlayerData.AttributeGameData.MaxHp;
            HpTopSlider.value = preVal / (float)PlayerData.AttributeGameData.MaxHp;
            mHpLerpTime = 0;
        }
        else
        {
            mAddHpFlag = false;
            HpReduceSlider.value = preVal / (float)PlayerData.AttributeGameData.MaxHp;
            HpTopSlider.value = newVal / (float)PlayerData.AttributeGameData.MaxHp;
            mHpLerpTime = 0;
        }
    }

    /// <summary>
    /// The label jumps to curVal at once, and Update then animates the label and fill toward
    /// newVal.
    /// </summary>
    public void UpdateHungryUI(int newVal, int curVal)
    {
        mHungryFlashFrameCount = Time.frameCount;
        mTargetHungryVal = newVal;
        mCurHungryVal = curVal;
        mHungryLerpTime = 0;
        HungryLabel.text = string.Format("{0}", curVal);
    }

    public void UpdateThirstyUI(int newVal, int curVal)
    {
        mThirstyFlashFrameCount = Time.frameCount;
        mTargetThirstyVal = newVal;
        mCurThirstyVal = curVal;
        mThirstyLerpTime = 0;
        ThirstyLabel.text = string.Format("{0}", curVal);
    }

    void HideEquipPack()
    {
        for (int i = 0; i < EquipItemList.Count; i++)
        {
            EquipItemList[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Each slot takes the entry at its own index. Slots beyond the list's length are hidden.
    /// </summary>
    void UpdateEquipPack(List<ItemDataGameData> itemList)
    {
        mCurItemDataList = itemList;
        for (int i = 0; i < EquipItemList.Count; i++)
        {
            if (i < mCurItemDataList.Count)
            {
                if (!EquipItemList[i].gameObject.activeInHierarchy)
                {
                    EquipItemList[i].gameObject.SetActive(true);
                }
                EquipItemList[i].Reset(mCurItemDataList[i]);
            }
            else
            {
                EquipItemList[i].gameObject.SetActive(false);
            }
        }
    }

    void OnDragModelBtn(GameObject btn, Vector2 delta)
    {
        // Horizontal drag spins the model around its up axis. A delta.x of 10 turns it by -10
        // degrees.
        mCurFakeObj.FakeObj.transform.localEulerAngles -= delta.x * Vector3.up;
    }

    void OnEnable()
    {
        if (mFakeObjRoot == null)
        {
            // The preview root is loaded and created only the first time the panel is enabled,
            // then reused.
            GameObject fakeRoot = ResourcesManager.LoadAndInstantiate("Items/FakeObjRoot") as GameObject;
            mFakeObjRoot = fakeRoot.GetComponent<FakeObjRootLogic>();
        }
        mFakeObjRoot.EnableFakeObjRoot();
        mFakeObjRoot.SetPicValue(1);
        // The preview is drawn into a texture from the root and shown in ModelPic.
        ModelPic.mainTexture = mFakeObjRoot.ModelPic;
    }

    void OnDisable()
    {
        if (mFakeObjRoot != null)
        {
            mFakeObjRoot.DisableFakeObjRoot();
        }
    }

    public void OnClickItem(ItemRootLogic curItemUI)
    {
        // Null slots and unset callbacks are ignored.
        if (curItemUI != null && onClickItem != null)
        {
            onClickItem(curItemUI);
        }
    }

    public void OnDoubleClickItem(ItemRootLogic curItemUI)
    {
        if (curItemUI != null && onDoubleClickItem != null)
        {
            onDoubleClickItem(curItemUI);
        }
    }

    void Update()
    {
        //心跳特效 
        if (mHpLerpTime < 1)
        {
            if (mAddHpFlag)
            {
                mHpLerpTime += Time.unscaledDeltaTime * 1.6f;
                HpTopSlider.value = Mathf.Lerp(HpTopSlider.value, HpReduceSlider.value, Mathf.Clamp01(mHpLerpTime));
            }
            else
            {
                mHpLerpTime += Time.unscaledDeltaTime * 2;
                HpReduceSlider.value = Mathf.Lerp(HpReduceSlider.value, HpTopSlider.value, Mathf.Clamp01(mHpLerpTime));
            }
            HpLabel.text = string.Format("{0}", (int)Mathf.Lerp(mHpCurVal, mHpTargetVal, Mathf.Clamp01(mHpLerpTime)));
        }
        if (mHungryLerpTime < 1)
        {
            // Both label and fill use the truncated integer, so the fill moves in whole-unit
            // steps.
            mHungryLerpTime += Time.unscaledDeltaTime * 2f;
            var targetFill = Mathf.Lerp(mCurHungryVal, mTargetHungryVal, Mathf.Clamp01(mHungryLerpTime));
            int targetNum = (int)targetFill;

            HungryLabel.text = string.Format("{0}", targetNum);
            HungryPic.fillAmount = targetNum / (float)PlayerData.MaxHungry;
        }
        if (mThirstyLerpTime < 1)
        {
            mThirstyLerpTime += Time.unscaledDeltaTime * 2f;
            var targetFill = Mathf.Lerp(mCurThirstyVal, mTargetThirstyVal, Mathf.Clamp01(mThirstyLerpTime));
            int targetNum = (int)targetFill;

            ThirstyLabel.text = string.Format("{0}", targetNum);
            ThirstyPic.fillAmount = targetNum / (float)PlayerData.MaxThirsty;
        }
    }
}
