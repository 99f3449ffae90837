/*
 * Drives the player character. Input directions from CtlMove, or auto-move targets from MoveTo, go
 * through Move. Move reads the animator state, checks for ground and vault ledges, and writes
 * target velocities that FixedUpdate turns into Rigidbody forces; OnAnimatorMove can replace those
 * with root-motion speed. SetWeaponTypeState is the hub for weapons: it swaps the visible weapon
 * object, rewrites the mAnimatorStateHash table that UpdateMoveingAnimatorState compares against,
 * and sets the fighting state that Fire, OnAnimatorMove and OnAnimatorIK branch on. Fire,
 * CollectResource and the building and item flows chain delayed vp_Timer callbacks and MoveTo
 * completion callbacks, sharing mLastFireTime as a cooldown clock and mFireTarget as the hit list.
 * Init runs from Awake and must finish before any other call, because it caches the components,
 * parameter hashes and state table that everything else reads.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class MainPlayerCtl : CharacterRootCtl
{
    /// <summary>
    /// Upper end of the turn-speed lerp in ApplyExtraTurnRotation, reached when mForwardAmount is
    /// 1; mStationaryTurnSpeed is the value used at 0.
    /// </summary>
    [SerializeField] private float mMovingTurnSpeed = 360;                                          //转身速度
    [SerializeField] private float mStationaryTurnSpeed = 180;                                      //站立转身速度
    /// <summary>
    /// Written as the vertical component of mFinalVelocity when HandleGroundedMovement starts a
    /// normal jump; the horizontal velocity is kept as it is.
    /// </summary>
    [SerializeField] private float mJumpPower = 6f;                                                 //跳跃速度
    [SerializeField, Range(1f, 4f)] private float mGravityMultiplier = 2f;                          //引力系数
    /// <summary>
    /// Added to the current state's normalizedTime in UpdateAnimator before wrapping into [0,1),
    /// which shifts the point in the cycle where the JumpLeg sign flips.
    /// </summary>
    [SerializeField] private float mRunCycleLegOffset = 0.2f;                                       //腿动作周期偏移
    /// <summary>
    /// Scales the root-motion displacement that OnAnimatorMove converts into a velocity.
    /// </summary>
    [SerializeField] private float mMoveSpeedMultiplier = 1f;                                       //移动速度			
    [SerializeField] private float mAnimSpeedMultiplier = 1f;                                       //动作速度			
    /// <summary>
    /// Length of every downward ray in CheckGroundStatus; it is shortened to 0.31 while jumping or
    /// rising and restored from mOrigGroundCheckDistance while falling.
    /// </summary>
    [SerializeField] private float mGroundCheckDistance = 0.5f;                                     //落地点检查距离
    /// <summary>
    /// Used both as the split point of the run cycle in UpdateAnimator and as the squared-distance
    /// band in UpdateMoveCheck where the player is slid into place instead of walked.
    /// </summary>
    private const float k_Half = 0.5f;                                                              //1半
    /// <summary>
    /// Speed used for mFinalVelocity in armed states while mIsForceForwardRun is set.
    /// </summary>
    public float ForceRunSpeed {
        get {
            return mForceRunSpeed;
        }
        set {
            mForceRunSpeed = value;
        }
    }

    /// <summary>
    /// Horizontal speed written by Move while a weapon state is active and force-run is on;
    /// ForceWalkSpeed is used instead when force-run is off.
    /// </summary>
    [SerializeField] private float mForceRunSpeed = 6f;                                             //强制奔跑速度	
    public float ForceWalkSpeed {
        get {
            return mForceWalkSpeed;
        }
        set {
            mForceWalkSpeed = value;
        }
    }

    [SerializeField] private float mForceWalkSpeed = 2f;                                            //强制行走速度
    /// <summary>
    /// Overwritten in Init from GameDefine.HeavyAttackHoldTime, so any value set in the inspector
    /// is lost.
    /// </summary>
    public float HeavyAttackHoldTime;
    /// <summary>
    /// Replaced in Init by the transform of the scene object named "CameraTargetObj"; its yaw is
    /// what the body turns toward in armed states.
    /// </summary>
    public Transform CamLookTargetObj;
    /// <summary>
    /// Height above the feet of the forward vault ray; also subtracted when placing the downward
    /// ledge ray, so it must stay below mPlayerJumpHighMaxHeight.
    /// </summary>
    private float mPlayerHeight = 1.7f;                                                             //玩家身高  
    private float mForwardJumpRayCheckDis = 3.5f;                                                   //向前跳跃射线检测距离 
    /// <summary>
    /// Bit mask selecting only layer 12; both vault rays ignore every other layer.
    /// </summary>
    private int mJumpRayCheckLayer = 1 << 12;                                                       //跳跃射线层
    /// <summary>
    /// Together with mPlayerJumpHighMinHeight this bounds the ledge heights the vault accepts; see
    /// the downward ray in Move for the numbers.
    /// </summary>
    private float mPlayerJumpHighMaxHeight = 3.5f;                                                  //玩家最大跳该高度    
    private float mPlayerJumpHighMinHeight = 1.5f;                                                  //玩家最大跳该高度
    /// <summary>
    /// mMinWalkSpeed and mMaxIdleSpeed feed the InverseLerp in LateUpdate: speed 2 gives 0, 0.5
    /// gives 1, and 1.25 gives 0.5, so the lower-body twist applies whenever speed is above 0.5.
    /// </summary>
    private float mMinWalkSpeed = 2;                                                                //最小行走速度
    private float mMaxIdleSpeed = 0.5f;
    private Rigidbody mRigidbody;
    private Animator mAnimator;
    private bool mIsGrounded;                                                                       //是否着地
    /// <summary>
    /// Copy of the inspector ground-check distance taken in Init, so HandleAirborneMovement can
    /// restore it after a jump has shortened mGroundCheckDistance.
    /// </summary>
    private float mOrigGroundCheckDistance;
    /// <summary>
    /// Signed angle in radians between the facing direction and the requested move direction,
    /// computed in Move; 0 when the move has no sideways part.
    /// </summary>
    private float mTurnAmount;                                                                      //转向数量
    /// <summary>
    /// Local forward component of the move direction; negative when moving backwards, and it drives
    /// the Forward animator float and the turn-speed lerp.
    /// </summary>
    private float mForwardAmount;                                                                   //向前数量
    /// <summary>
    /// Normal of the ground found by CheckGroundStatus, or Vector3.up when no ground was hit; Move
    /// projects the local direction onto it.
    /// </summary>
    private Vector3 mGroundNormal;                                                                  //地面的法线向量
    /// <summary>
    /// Captured once in Init; ScaleCapsuleForCrouching restores the capsule to these values when
    /// leaving a crouch.
    /// </summary>
    private float mCapsuleHeight;                                                                   //角色原图高度
    private Vector3 mCapsuleCenter;                                                                 //角色原图中心	
    private CapsuleCollider mCapsule;                                                               //角色碰撞器
    private bool mCrouching;                                                                        //蹲伏		
    /// <summary>
    /// Snapshot of animator layer 0 taken at the start of Move and again in LateUpdate; Update and
    /// other methods read this cached value, so it can be a frame old.
    /// </summary>
    private AnimatorStateInfo mCurStateInfo;                                                        //当前动作状态	
    //动作状态ID缓存
    private int ParameterForwardFloatHash;
    private int ParameterTurnFloatHash;
    private int ParameterCrouchBoolHash;
    private int ParameterOnGroundBoolHash;
    private int ParameterJumpFloatHash;
    private int ParameterJumpLegFloatHash;
    private int ParameterJumpHighBoolHash;
    private int ParameterWeaponTypeStateHash;
    private int ParameterFightingStateHash;

    //Tags状态
    private int TagHashGrounded;

    /// <summary>
    /// State-hash lookup table with five slots. SetWeaponTypeState fills index 0 for grounded, 1
    /// for jump-high, 2 for airborne and 3 for crouching; until it first runs, all entries are 0.
    /// </summary>
    private int[] mAnimatorStateHash;                                                               //动作状态lut
    /// <summary>
    /// Hash of the full path "Grounded.Idle"; LateUpdate uses it to give the idle clip a zero
    /// lower-body twist.
    /// </summary>
    private int IdleStateNameHash;
    /// <summary>
    /// Six slots each for part model objects, pending bundle loads and their ids; they are exposed
    /// through properties and filled outside this class.
    /// </summary>
    private GameObject[] mPartModelObj = new GameObject[6];

    private DoodleSimpleBundleTool.LoadBundleData[] mLoadingModelData = new DoodleSimpleBundleTool.LoadBundleData[6];

    private long[] mLoadingModelDataId = new long[6];
    public Transform PlayerFacePos;
    public Transform PlayerBombStartPos;
    private SoundManager mSoundManager;

    /// <summary>
    /// Target linear velocity; FixedUpdate pushes the Rigidbody toward it. Move, OnAnimatorMove,
    /// the attack code and Update all overwrite it, so the last writer before the physics step
    /// wins.
    /// </summary>
    private Vector3 mFinalVelocity;

    /// <summary>
    /// Target angular velocity, which FixedUpdate blends toward; only its Y component is set by the
    /// turning code.
    /// </summary>
    private Vector3 mFinalAngleVelocity;

    private string mPreStateName;

    /// <summary>
    /// Coarse movement state derived from the animator by UpdateMoveingAnimatorState;
    /// HandleGroundedMovement also sets it to AIRBORNE directly on a jump.
    /// </summary>
    [SerializeField] private PLAYER_MOVING_ANIMATOR_STATE mCurMovingAnimatorState;

    /// <summary>
    /// Lazily fetched from the persistent singleton on first access and cached afterwards.
    /// </summary>
    public SoundManager SoundManager {
        get {
            if (mSoundManager == null) {
                mSoundManager = SingletonDontDestoryUnity<SoundManager>.Instance;
            }
            return mSoundManager;
        }
    }

    public PLAYER_MOVING_ANIMATOR_STATE CurMovingAnimatorState {
        get {
            return mCurMovingAnimatorState;
        }
        set {
            mCurMovingAnimatorState = value;
        }
    }

    [SerializeField]
    private PLAYER_WEAPONTYPE_STATE mCurWeaponTypeState;

    /// <summary>
    /// Current weapon stance. SetWeaponTypeState is the intended writer, because it also swaps
    /// weapon objects and animator tables; the public setter changes only the field.
    /// </summary>
    public PLAYER_WEAPONTYPE_STATE CurWeaponTypeState {
        get {
            return mCurWeaponTypeState;
        }
        set {
            mCurWeaponTypeState = value;
        }
    }

    [SerializeField]
    private PLAYER_WEAPONTYPE_STATE mPreWeaponTypeState;

    /// <summary>
    /// Stance held before the last SetWeaponTypeState call; SetPreWeaponType switches back to it.
    /// </summary>
    public PLAYER_WEAPONTYPE_STATE PreWeaponTypeState {
        get {
            return mPreWeaponTypeState;
        }
        set {
            mPreWeaponTypeState = value;
        }
    }

    [SerializeField]
    private PLAYER_FIGHTING_STATE mCurFightingState;

    /// <summary>
    /// Fighting sub-state. SetFightingState writes it and mirrors it into the animator's
    /// FightingState integer; the setter here does not.
    /// </summary>
    public PLAYER_FIGHTING_STATE CurFightingState {
        get {
            return mCurFightingState;
        }
        set {
            mCurFightingState = value;
        }
    }

    /// <summary>
    /// Characters hit by the current attack. It is cleared at the start of each attack, and copies
    /// are handed to DamageOperation because DamageOperation empties the list it receives.
    /// </summary>
    private List<CharacterRootCtl> mFireTarget = new List<CharacterRootCtl>();
    private Vector3 mFireTargetPos;
    /// <summary>
    /// Ledge point and facing found by the vault check in Move; Update feeds them to MatchTarget
    /// while the vault plays.
    /// </summary>
    private Vector3 mJumpHighTargetPos;
    private Quaternion mJumpHighTargetQua;
    private Camera mMainCamera;
    private BulletPool mBulletPool;
    public void UpdateFireTargetPos(Vector3 targetPos) {
        mFireTargetPos = targetPos;
    }
    private Vector3 mVelocity;
    /// <summary>
    /// Player-local Rigidbody velocity, with its horizontal angle and magnitude, refreshed only in
    /// UpdateForceForwardMoveAnima; GetCurRecoilRate and LateUpdate read mCurSpeed as last computed
    /// there.
    /// </summary>
    private Vector3 mLocalVelocity;
    private float mCurSpeed;
    private float mCurAngle;
    /// <summary>
    /// Candidate clips for armed movement. UpdateForceForwardMoveAnima picks from MoveAnimationList
    /// when walking and uses the run clips when force-running; Init calls Init on each of them.
    /// </summary>
    public MoveAnimation IdleAnimation;
    public MoveAnimation NoWeaponForwardRun;
    public MoveAnimation RifleForwardRun;
    public MoveAnimation[] MoveAnimationList;
    /// <summary>
    /// Clip currently chosen by the blend selection; keeping it lets the selector favour the
    /// current clip and avoid flicker.
    /// </summary>
    private MoveAnimation mCurBestAnimation;
    /// <summary>
    /// While set in an armed stance, the player runs straight at ForceRunSpeed, the upper-body
    /// look-at IK is skipped and the torso is not counter-rotated.
    /// </summary>
    private bool mIsForceForwardRun;
    public bool IsForceForwardRun {
        get {
            return mIsForceForwardRun;
        }
        set {
            mIsForceForwardRun = value;
        }
    }
    /// <summary>
    /// Parent transform for every weapon and tool object instantiated by this class; each is placed
    /// at zero local offset with identity rotation and unit scale.
    /// </summary>
    public Transform WeaponRoot;
    /// <summary>
    /// The weapon object currently shown: one of mCurGunWeaponObj, mCurColdWeaponObj or
    /// mCurBombObj, chosen by SetWeaponTypeState. It is null until the asynchronous weapon load
    /// completes.
    /// </summary>
    private WeaponBaseObj mCurWeaponObj;

    public WeaponBaseObj CurWeaponObj {
        get {
            return mCurWeaponObj;
        }
        set {
            mCurWeaponObj = value;
        }
    }

    private WeaponGunObj mCurGunWeaponObj;

    public WeaponGunObj CurGunWeaponObj {
        get {
            return mCurGunWeaponObj;
        }
        set {
            mCurGunWeaponObj = value;
        }
    }
    public Transform HeadRoot;
    private WeaponBaseObj mCurColdWeaponObj;
    public WeaponBaseObj CurColdWeaponObj {
        get {
            return mCurColdWeaponObj;
        }
        set {
            mCurColdWeaponObj = value;
        }
    }
    private WeaponBaseObj mCurBombObj;

    public WeaponBaseObj CurBombObj {
        get {
            return mCurBombObj;
        }
        set {
            mCurBombObj = value;
        }
    }
    /// <summary>
    /// Highlighted target that attacks and collection fall back on; UpdatePreSelectTarget also
    /// drives the selection circle and collect button from it.
    /// </summary>
    private Obj mPreSelectTarget;

    public Obj PreSelectTarget {
        get {
            return mPreSelectTarget;
        }
        set {
            mPreSelectTarget = value;
        }
    }
    /// <summary>
    /// Explicitly selected target; CollectResource prefers it over mPreSelectTarget.
    /// </summary>
    private Obj mCurSelectTarget;

    public Obj CurSelectTarget {
        get {
            return mCurSelectTarget;
        }
        set {
            mCurSelectTarget = value;
        }
    }

    /// <summary>
    /// Reads the shared player data, so damage and attribute changes made here persist in
    /// PlayerDataManager.
    /// </summary>
    public override AttributeGameData AttributeGameData {
        get {
            return PlayerData.AttributeGameData;
        }
    }
    private PlayerDataManager mPlayerData;

    /// <summary>
    /// Resolved lazily from GameManager on first access; later calls return the cached reference.
    /// </summary>
    public PlayerDataManager PlayerData {
        get {
            if (mPlayerData == null) {
                mPlayerData = SingletonDontDestoryUnity<GameManager>.Instance.PlayerData;
            }
            return mPlayerData;
        }
    }

    private SceneManager mCurSceneManager;

    public SceneManager CurSceneManager {
        get {
            if (mCurSceneManager == null) {
                mCurSceneManager = SingletonDontDestoryUnity<GameManager>.Instance.CurSceneManager;
            }
            return mCurSceneManager;
        }
    }
    //角色身上准备放置武器的位置
    private ItemContainer mEquipPackContainer;
    /// <summary>
    /// Lazily resolved from PlayerData on first property access.
    /// </summary>
    public ItemContainer EquipPackContainer {
        get {
            if (mEquipPackContainer == null) {
                mEquipPackContainer = PlayerData.GetItemContainerByType(ITEM_CONTAINER_TYPE.EQUIP_PACK);
            }
            return mEquipPackContainer;
        }
    }
    //背包
    private ItemContainer mBackpackContainer;
    public ItemContainer BackpackContainer {
        get {
            if (mBackpackContainer == null) {
                mBackpackContainer = PlayerData.GetItemContainerByType(ITEM_CONTAINER_TYPE.BACK_PACK);
            }
            return mBackpackContainer;
        }
    }
    private string[] mTargetPartModelId;
    /// <summary>
    /// Lazily taken from PlayerData on first property access; both arrays are indexed by
    /// EQUIP_PART_TYPE.
    /// </summary>
    public string[] TargetPartModelId {
        get {
            if (mTargetPartModelId == null) {
                mTargetPartModelId = PlayerData.TargetPartModelId;
            }
            return mTargetPartModelId;
        }
    }
    private string[] mPartModelId;
    public string[] PartModelId {
        get {
            if (mPartModelId == null) {
                mPartModelId = PlayerData.PartModelId;
            }
            return mPartModelId;
        }
    }

    public Dictionary<string, Transform> BonesTrsDict;

    public GameObject[] PartModelObj {
        get {
            return mPartModelObj;
        }
    }

    public DoodleSimpleBundleTool.LoadBundleData[] LoadingModelData {
        get {
            return mLoadingModelData;
        }
    }

    public long[] LoadingModelDataId {
        get {
            return mLoadingModelDataId;
        }
    }

    /// <summary>
    /// Writes straight into the cached array at the slot for the given part type.
    /// </summary>
    public void SetTargetPartObjId(EQUIP_PART_TYPE type, string id) {
        mTargetPartModelId[(int)type] = id;
    }
    /// <summary>
    /// Squared stop distance of the active auto-move, or -1 when there is none; MoveTo(pos, 2)
    /// stores 4. IsAutoMoving and UpdateMoveCheck test it for &gt; 0.
    /// </summary>
    private float mStopDis = -1;                                                        //停止移动距离
    private Vector3 mMoveTarget;                                                        //移动目标点
    /// <summary>
    /// Callback run once when an auto-move arrives; BreakAutoMove and CtlMove drop it without
    /// running it.
    /// </summary>
    private DelegateDefine.NoParamDelegate OnMoveFinished;
    private BallisticEffect mBombBallisticEffect;
    protected TutorialManager.OnClickTutorialBtn mOnClickTutorialBtn;
    /// <summary>
    /// Created on first use by instantiating the "Items/BallisticEffect" resource and cached after
    /// that.
    /// </summary>
    public BallisticEffect BombBallisticEffect {
        get {
            if (mBombBallisticEffect == null)
            {
                GameObject effectObj = ResourcesManager.LoadAndInstantiate("Items/BallisticEffect") as GameObject;
                mBombBallisticEffect = effectObj.GetComponent<BallisticEffect>();
            }
            return mBombBallisticEffect;
        }
    }

    public void RegisterTutorialEvent(TutorialManager.OnClickTutorialBtn tutorialEvent) {
        mOnClickTutorialBtn = tutorialEvent;
    }

    //引导触发事件
    protected void CheckTutorialEvent(TUTORIAL_STEP targetStep) {
        if (mOnClickTutorialBtn != null && TutorialManager.CurStep == targetStep) {
            mOnClickTutorialBtn(false);
            mOnClickTutorialBtn = null;
        }
    }

    public void ClearTutorialEvent() {
        mOnClickTutorialBtn = null;
    }
    /// <summary>
    /// Order matters: components, capsule values and hashes must be cached, and mAnimatorStateHash
    /// allocated, before InitWeapon runs, because InitWeapon reaches SetWeaponTypeState, which uses
    /// the animator and writes into that table.
    /// </summary>
    public override void Init() {
        Singleton<ObjManager>.Instance.MainPlayer = this;
        mAnimator = GetComponent<Animator>();//设置动画机
        mRigidbody = GetComponent<Rigidbody>();//设置刚体

        mCapsule = GetComponent<CapsuleCollider>();	//设置碰撞
        mCapsuleHeight = mCapsule.height;
        mCapsuleCenter = mCapsule.center;

        // Freezing X and Z rotation keeps the capsule upright, so only the yaw that FixedUpdate
        // writes into angularVelocity turns the body.
        mRigidbody.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;
        mOrigGroundCheckDistance = mGroundCheckDistance;
        ParameterForwardFloatHash = Animator.StringToHash("Forward");               //获取向前角度参数
        ParameterTurnFloatHash = Animator.StringToHash("Turn");                     //获取旋转参数
        ParameterCrouchBoolHash = Animator.StringToHash("Crouch");                  //获取蹲伏参数
        ParameterOnGroundBoolHash = Animator.StringToHash("OnGround");              //获取着地参数
        ParameterJumpFloatHash = Animator.StringToHash("Jump");                     //获取跳跃参数
        ParameterJumpLegFloatHash = Animator.StringToHash("JumpLeg");               //获取跳跃腿参数
        ParameterJumpHighBoolHash = Animator.StringToHash("JumpHigh");              //获取跳跃翻越参数
        ParameterWeaponTypeStateHash = Animator.StringToHash("WeaponTypeState");    //获取武器类型参数
        ParameterFightingStateHash = Animator.StringToHash("FightingState");    //获取战斗状态参数
        TagHashGrounded = Animator.StringToHash("Grounded");                        //获取地面状态tag
        IdleStateNameHash = Animator.StringToHash("Grounded.Idle");                 //获取待机状态StateName

        // Bone lookup taken from the TransDicts component on this object or a child; this throws
        // if no such component exists.
        BonesTrsDict = gameObject.GetComponentInChildren<TransDicts>().TransDict;

        mAnimatorStateHash = new int[5];

        mMainCamera = Camera.main;

        // Requires a scene object named "CameraTargetObj"; GameObject.Find returns null otherwise
        // and reading .transform then throws.
        CamLookTargetObj = GameObject.Find("CameraTargetObj").transform;
        for (int i = 0; i < MoveAnimationList.Length; i++) {
            MoveAnimationList[i].Init();
        }
        IdleAnimation.Init();
        RifleForwardRun.Init();
        NoWeaponForwardRun.Init();


        // base.Init runs after this class's own caching, and InitWeapon runs last, once
        // HeavyAttackHoldTime is set.
        base.Init();
        HeavyAttackHoldTime = GameDefine.HeavyAttackHoldTime;
        InitWeapon();

    }

    /// <summary>
    /// Equips a copy of the weapon-slot item, then picks the stance. Weapon objects load
    /// asynchronously, so the stance may be set before the object exists; OnLoadWeaponFinished
    /// checks the stance when the object arrives and shows or hides it.
    /// </summary>
    public void InitWeapon() {
        ItemDataGameData weapon = PlayerData.EquipPackContainer.GetItemByIndex((int)EQUIP_PART_TYPE.WEAPON);
        if (weapon != null && !weapon.IsEmpty()) {
            EquipBaseGameData data = new EquipBaseGameData();
            ItemDataGameData tempData = new ItemDataGameData(weapon);
            data.Reset(tempData, tempData.UUId);
            EquipWeapon(data);
        }
        // Melee weapons (WEAPON_TYPE.NONE) and an empty slot both give FREE; every other weapon
        // type goes through SetWeaponState.
        if (weapon != null && !weapon.IsEmpty()) {
            if (weapon.EquipData.WeaponTypeE == WEAPON_TYPE.NONE) {
                SetWeaponTypeState(PLAYER_WEAPONTYPE_STATE.FREE);
            } else {
                SetWeaponState(weapon.EquipData);
            }
        } else {
            SetWeaponTypeState(PLAYER_WEAPONTYPE_STATE.FREE);
        }
    }

    //设置武器状态
    public void SetWeaponState(EquipData equipData) {
        if (equipData.WeaponTypeE == WEAPON_TYPE.PISTOL) {
            SetWeaponTypeState(PLAYER_WEAPONTYPE_STATE.PISTOL);
        }
        else if (equipData.WeaponTypeE == WEAPON_TYPE.RIFLE) {
            SetWeaponTypeState(PLAYER_WEAPONTYPE_STATE.RIFLE);
        }
        else if (equipData.WeaponTypeE == WEAPON_TYPE.SHOTGUN) {
            SetWeaponTypeState(PLAYER_WEAPONTYPE_STATE.SHOTGUN);
        }
        else if (equipData.WeaponTypeE == WEAPON_TYPE.NONE) {
            SetWeaponTypeState(PLAYER_WEAPONTYPE_STATE.FREE);
        }
    }

    public override void Reset() {
        base.Reset();
    }

    /// <summary>
    /// Only sets the object type tag; Unity creates the component itself, so this runs during that
    /// construction.
    /// </summary>
    private MainPlayerCtl() {
        mObjType = OBJ_TYPE.MAIN_PLAYER;
    }

    /// <summary>
    /// Running Init in Awake means the component is set up before any other script's Start can call
    /// into it.
    /// </summary>
    void Awake() {
        Init();
    }

    /// <summary>
    /// The bullet pool is fetched in Start, so Fire depends on Start having run before a gun hit
    /// spawns an effect.
    /// </summary>
    void Start() {
        mBulletPool = SingletonUnity<BulletPool>.Instance;
    }

    public void UpdateAttribute() {
        AttributeGameData.CurAtk = GetPlayerAtk();
        AttributeGameData.CurDef = GetPlayerDef();
    }
    //计算角色现在的攻击力
    public int GetPlayerAtk() {
        int atkVal = 10;//默认空手伤害
        for (int i = 0; i < mEquipPackContainer.ItemList.Count; i++) {
            if (!mEquipPackContainer.ItemList[i].IsEmpty()) {
                atkVal += mEquipPackContainer.ItemList[i].EquipData.Atk;
            }
        }
        return atkVal;
    }
    //计算角色现在的防御力
    public int GetPlayerDef() {
        int defVal = 10;//默认自身防御力
        for (int i = 0; i < mEquipPackContainer.ItemList.Count; i++) {
            if (!mEquipPackContainer.ItemList[i].IsEmpty()) {
                defVal += mEquipPackContainer.ItemList[i].EquipData.Def;
            }
        }
        return defVal;
    }
    //更新角色移动动画状态
    public void UpdateMoveingAnimatorState() {
        if (mAnimator.IsInTransition(0)) {
            mCurMovingAnimatorState = PLAYER_MOVING_ANIMATOR_STATE.INTRANSITION;
        }
        else if (mCurStateInfo.tagHash == TagHashGrounded) {
            mCurMovingAnimatorState = PLAYER_MOVING_ANIMATOR_STATE.GROUNDED;
        }
        else if (mCurStateInfo.nameHash == mAnimatorStateHash[0]) {
            mCurMovingAnimatorState = PLAYER_MOVING_ANIMATOR_STATE.GROUNDED;
        }
        else if (mCurStateInfo.nameHash == mAnimatorStateHash[2]) {
            mCurMovingAnimatorState = PLAYER_MOVING_ANIMATOR_STATE.AIRBORNE;
        }
        else if (mCurStateInfo.nameHash == mAnimatorStateHash[1]) {
            mCurMovingAnimatorState = PLAYER_MOVING_ANIMATOR_STATE.JUMPHIGH;
        }
        else if (mCurStateInfo.nameHash == mAnimatorStateHash[3]) {
            mCurMovingAnimatorState = PLAYER_MOVING_ANIMATOR_STATE.CROUCHING;
        }
    }
    //角色是否是无任何动画状态
    public bool IsInGrounded() {
        if (!mRigidbody.isKinematic) {
            if (mCurMovingAnimatorState == PLAYER_MOVING_ANIMATOR_STATE.GROUNDED || mCurMovingAnimatorState == PLAYER_MOVING_ANIMATOR_STATE.CROUCHING) {
                return true;
            }
        }
        return false;
    }
    public bool IsAutoMoving {
        get {
            if (mStopDis > 0) {
                return true;
            }
            return false;
        }
    }
    /// <summary>
    /// Flattens the target to y = 0 and stores the stop distance squared; MoveTo(p, 2) arrives
    /// within 2 m horizontally. A previous onMoveFinished is replaced without being called.
    /// </summary>
    public void MoveTo(Vector3 pos, float stopDis = 1, DelegateDefine.NoParamDelegate onMoveFinished = null) {
        mMoveTarget = pos - Vector3.up * pos.y;

        mStopDis = stopDis * stopDis;
        OnMoveFinished = onMoveFinished;
    }

    /// <summary>
    /// Runs every Update. It compares horizontal distance squared with three bands: inside mStopDis
    /// it stops, below 0.5 it slides the transform, otherwise it walks via Move. For example,
    /// stopDis 0.5 gives mStopDis 0.25, so at 0.6 m (0.36 squared) the player slides.
    /// </summary>
    public void UpdateMoveCheck() {
        if (mStopDis > 0) {
            // Both points are flattened to y = 0 so height differences never block arrival.
            Vector3 tempFacePos = transform.position - Vector3.up * transform.position.y;
            Vector3 dis = mMoveTarget - tempFacePos;
            float disMagnitude = dis.sqrMagnitude;
            if (disMagnitude < mStopDis) {
                StopMove();
            }
            else if (disMagnitude < k_Half) {
                // The slide band is only reachable when mStopDis is at most 0.5; there the
                // velocity is zeroed and the position is lerped at 3 × deltaTime per frame,
                // keeping the current height.
                mFinalVelocity = Vector3.zero;
                Move(Vector3.zero, false, false);
                transform.position = Vector3.Lerp(transform.position, mMoveTarget + Vector3.up * transform.position.y, Time.deltaTime * 3);
            }
            else {
                // Move receives a unit direction, so auto-move runs at full input strength.
                Move(dis.normalized, false, false);
            }
        }
    }
	
	/// <summary>
	/// Zeroes the raw input values on the input singleton so held input does not restart movement,
	/// pushes a zero Move to settle the animator, and marks auto-move finished before calling the
	/// arrival callback.
	/// </summary>
	public override void StopMove()
    {
        SingletonUnity<MainPlayerInputCtl>.Instance.VerticalRaw = 0;
        SingletonUnity<MainPlayerInputCtl>.Instance.HorizonRaw = 0;
        Move(Vector3.zero, mCrouching, false);
        mStopDis = -1;
        // mStopDis is already -1 when the callback runs, so the callback sees IsAutoMoving as
        // false.
        if (OnMoveFinished != null)
        {
            OnMoveFinished();
            OnMoveFinished = null;
        }
        AutoMoveFinishWeaponCheck();
    }
    
     /// <summary>
     /// Only in AIM with a gun object present: it re-applies the gun's stance through
     /// SetWeaponTypeState, which re-shows the gun and refreshes the fire and ammo UI.
     /// </summary>
     public void AutoMoveFinishWeaponCheck() {
        if (mCurFightingState == PLAYER_FIGHTING_STATE.AIM && mCurGunWeaponObj != null) {
            if (mCurGunWeaponObj.WeaponData.ItemData.EquipData.WeaponTypeE == WEAPON_TYPE.PISTOL) {
                SetWeaponTypeState(PLAYER_WEAPONTYPE_STATE.PISTOL);
            }
            else if (mCurGunWeaponObj.WeaponData.ItemData.EquipData.WeaponTypeE == WEAPON_TYPE.RIFLE) {
                SetWeaponTypeState(PLAYER_WEAPONTYPE_STATE.RIFLE);
            }
            else if (mCurGunWeaponObj.WeaponData.ItemData.EquipData.WeaponTypeE == WEAPON_TYPE.SHOTGUN) {
                SetWeaponTypeState(PLAYER_WEAPONTYPE_STATE.SHOTGUN);
            }
        }
    }

    /// <summary>
    /// Cancels auto-move without running the arrival callback, then re-applies the gun stance if
    /// one applies.
    /// </summary>
    public void BreakAutoMove() {
        mStopDis = -1;
        OnMoveFinished = null;
        AutoMoveFinishWeaponCheck();
    }

    /// <summary>
    /// Player-input entry point: any running auto-move is cancelled first, so manual input always
    /// takes over.
    /// </summary>
    public void CtlMove(Vector3 dir, bool crouch, bool jump) {
		if(mStopDis > 0)
		{
            BreakAutoMove();
		}
        mStopDis = -1;
        Move(dir, crouch, jump);
    }

    // 角色移动方法 
    public void Move(Vector3 dir, bool crouch, bool jump) {

        // Dead, using an item or inside a loop animation: no movement or animator update at all.
        if (!IsCanDoAction()) {
            return;
        }
        mCurStateInfo = mAnimator.GetCurrentAnimatorStateInfo(0);

        UpdateMoveingAnimatorState();

        // The vault is only tried on a jump press while grounded.
        if (IsInGrounded() && jump) {
            Vector3 rayStart = transform.position + Vector3.up * mPlayerHeight;
            Vector3 rayDir = transform.forward;
            RaycastHit forwardHit;
            if (Physics.Raycast(rayStart, rayDir, out forwardHit, mForwardJumpRayCheckDis, mJumpRayCheckLayer)) {
                // Accepts only near-vertical surfaces: the hit normal's |y| must be below 0.1, so
                // slopes and floors are rejected.
                if (Mathf.Abs(forwardHit.normal.normalized.y) < 0.1f) {
                    RaycastHit downHit;
                    // The down ray starts 0.1 inside the wall and mPlayerJumpHighMaxHeight above
                    // the feet (1.7 + 1.8 = 3.5) and is 3.5 − 1.5 = 2 long, so on flat ground only
                    // ledges between 1.5 and 3.5 above the feet qualify.
                    Vector3 downRayStart = forwardHit.point + Vector3.up * (mPlayerJumpHighMaxHeight - mPlayerHeight) - forwardHit.normal * 0.1f;
                    if (Physics.Raycast(downRayStart, Vector3.down, out downHit, mPlayerJumpHighMaxHeight - mPlayerJumpHighMinHeight, mJumpRayCheckLayer)) {
                        mJumpHighTargetPos = downHit.point;
                        // Faces into the wall: the reversed normal points from the player toward
                        // the surface.
                        mJumpHighTargetQua = Quaternion.LookRotation(-forwardHit.normal, Vector3.up);
                        // Only from GROUNDED, not CROUCHING. Physics is switched off (kinematic,
                        // no gravity) so root motion in OnAnimatorMove moves the player; Update
                        // restores physics after 80% of the clip.
                        if (mCurMovingAnimatorState == PLAYER_MOVING_ANIMATOR_STATE.GROUNDED) {
                            mIsGrounded = false;
                            mAnimator.SetBool(ParameterJumpHighBoolHash, true);
                            mFinalVelocity = Vector3.zero;
                            mFinalAngleVelocity = Vector3.zero;
                            mRigidbody.isKinematic = true;
                            mRigidbody.useGravity = false;
                            mIsForceForwardRun = false;
                            // Fades animator layer 1 from 1 to 0 over 0.3 s so the upper-body
                            // layer does not fight the vault clip.
                            SetLayerWeight(1, 1, 0, 0.3f);
                            return;
                        }
                    }
                }
            }
        }

        // Also returns while the animator is still transitioning into the jump-high state, before
        // the state info reports it.
        if (mCurMovingAnimatorState == PLAYER_MOVING_ANIMATOR_STATE.JUMPHIGH || mAnimator.GetNextAnimatorStateInfo(0).nameHash == mAnimatorStateHash[1]) {
            return;
        }

        CheckGroundStatus();

        float tempMovingSqrMagnitude = dir.sqrMagnitude;
        // Sound effect 100 plays when input strength is above about 0.707 (squared 0.5).
        if (tempMovingSqrMagnitude > 0.5f) {
            SoundManager.PlaySoundEffect(100, 1);
        }
        // Only inputs longer than 1 are normalised, so a partial stick like (0.3, 0, 0.4) keeps
        // its length of 0.5.
        if (tempMovingSqrMagnitude > 1f) {
            dir.Normalize();  //让其成为单位向量
        }
        Vector3 localMoveDir = transform.InverseTransformDirection(dir);		//获取与世界方向相对物体的本地方向
        localMoveDir = Vector3.ProjectOnPlane(localMoveDir, mGroundNormal);	//局部方向投影到地面（解决走上坡角色倾斜问题）
        if (Mathf.Abs(localMoveDir.x) < float.Epsilon) {	//小于float.Epsilon的数被当做0处理（float能表示的足够小的数）
            mTurnAmount = 0;
        }
        else {
            // Atan2(x, z) gives the signed heading in radians: local (1,0,0) gives π/2, straight
            // back (0,0,−1) gives π.
            mTurnAmount = Mathf.Atan2(localMoveDir.x, localMoveDir.z);	//移动方向与当前面朝向的弧线
        }
        mForwardAmount = localMoveDir.z;
        ApplyExtraTurnRotation();			//持续转弯（基于模型当前弧度）

		if(mIsGrounded) {
			HandleGroundedMovement(crouch, jump);
		}
		else {
			HandleAirborneMovement();
		}

        // Armed stances ignore the root-motion path and set velocity directly from the world
        // direction while keeping the Rigidbody's vertical speed. A local forward below 0.5, such
        // as a pure strafe with z = 0, ends force-run first.
        if (IsForceMoveForward()) {
            if (localMoveDir.z < 0.5f) {
                ExitForceRun();
            }
            // A zero input normalises to zero, so releasing the stick in an armed stance stops
            // horizontal motion.
            Vector3 tempMoveDir = dir.normalized;
            if (mIsGrounded) {
                if (mIsForceForwardRun) {
                    mFinalVelocity = tempMoveDir * mForceRunSpeed + Vector3.up * mRigidbody.velocity.y;
                }
                else {
                    mFinalVelocity = tempMoveDir * mForceWalkSpeed + Vector3.up * mRigidbody.velocity.y;
                }
            }
        }

        // UpdateAnimator must run after the amounts and grounding above are final; the clip choice
        // runs last because it reads the resulting Rigidbody velocity.
        UpdateAnimator(dir);

        //根据移速更新状态
        UpdateForceForwardMoveAnima();
    }
    
    /// <summary>
    /// Chooses the layer-0 clip for armed, grounded movement from the player-local velocity.
    /// Running uses a fixed run clip per stance; walking picks the MoveAnimationList entry with the
    /// lowest (|angle difference| + |speed difference|) × Weight. Below 0.1 m/s, or when the game
    /// is paused, it returns to idle.
    /// </summary>
    private void UpdateForceForwardMoveAnima() {
        if (IsForceMoveForward() && mCurStateInfo.tagHash == TagHashGrounded && mIsGrounded && IsInGrounded()) {
            mLocalVelocity = transform.InverseTransformDirection(mRigidbody.velocity);
            mCurAngle = MathUtil.HorizontalAngle(mLocalVelocity);
            mCurSpeed = mLocalVelocity.magnitude;
            if (mCurSpeed > 0.1f && Time.timeScale > 0) {
                if (mIsForceForwardRun) {
                    // Pistol and bomb share the unarmed run clip; rifle and shotgun share the
                    // rifle run clip.
                    if (mCurWeaponTypeState == PLAYER_WEAPONTYPE_STATE.PISTOL || mCurWeaponTypeState == PLAYER_WEAPONTYPE_STATE.BOMB) {
                        mCurBestAnimation = NoWeaponForwardRun;
                    }
                    else if (mCurWeaponTypeState == PLAYER_WEAPONTYPE_STATE.RIFLE) {
                        mCurBestAnimation = RifleForwardRun;
                    }
                    else if (mCurWeaponTypeState == PLAYER_WEAPONTYPE_STATE.SHOTGUN) {
                        mCurBestAnimation = RifleForwardRun;
                    }
                    // Cross-fades only when the animator is not already transitioning and not
                    // already in the chosen state, so a running fade is never restarted.
                    if (!mAnimator.IsInTransition(0) && mCurStateInfo.nameHash != mCurBestAnimation.StateHash) {
                        mAnimator.CrossFade(mCurBestAnimation.StateHash, 0.3f);
                    }
                }
                else {
                    float tickDif = float.PositiveInfinity;
                    float angleDif = float.PositiveInfinity;
                    float speedDif = float.PositiveInfinity;
                    float totalMetric = float.PositiveInfinity;
                    // Example: at 10° and 2 m/s, a clip at 0° and 2 m/s with weight 1 scores 10,
                    // and one at 45° scores 35, so the first wins. If it is already the current
                    // clip, it scores 9 because of the 0.9 bias.
                    for (int i = 0; i < MoveAnimationList.Length; i++) {
                        angleDif = Mathf.Abs(Mathf.DeltaAngle(mCurAngle, MoveAnimationList[i].Angle));
                        speedDif = Mathf.Abs(mCurSpeed - MoveAnimationList[i].Speed);
                        totalMetric = (angleDif + speedDif) * MoveAnimationList[i].Weight;
                        if (MoveAnimationList[i] == mCurBestAnimation) {
                            totalMetric *= 0.9f;
                        }
                        if (totalMetric < tickDif) {
                            tickDif = totalMetric;
                            mCurBestAnimation = MoveAnimationList[i];
                        }
                    }
                    if (!mAnimator.IsInTransition(0) && mCurStateInfo.nameHash != mCurBestAnimation.StateHash) {
                        mAnimator.CrossFade(mCurBestAnimation.StateHash, 0.3f);
                    }
                }
            }
            else {
                if (!mAnimator.IsInTransition(0) && mCurStateInfo.nameHash != IdleAnimation.StateHash) {
                    mAnimator.CrossFade(IdleAnimation.StateHash, 0.3f);
                }
            }
        }
    }

    //蹲伏调整图像
    private void ScaleCapsuleForCrouching(bool crouch) {
        if (mIsGrounded && crouch) {
            if (mCrouching) {
                return;
            }
            mCapsule.height = mCapsule.height / 2;
            mCapsule.center = mCapsule.center / 2;
            mCrouching = true;
        }
        else {
            mCapsule.height = mCapsuleHeight;
            mCapsule.center = mCapsuleCenter;
            mCrouching = false;
        }
    }

    //检测下蹲
    private void PreventStandingInLowHeadroom() {
        if (!mCrouching) {
            Ray headRoomRay = new Ray(mRigidbody.position + Vector3.up * mCapsule.radius * 0.5f, Vector3.up);
            float headRoomLength = mCapsuleHeight - mCapsule.radius * 0.5f;
            if (Physics.SphereCast(headRoomRay, mCapsule.radius * 0.5f, headRoomLength, -1)) {
                mCrouching = true;
            }
        }
    }

    //更新动画控制器参数
    void UpdateAnimator(Vector3 move) {

        //设置行走、转体站立参数
        mAnimator.SetFloat(ParameterForwardFloatHash, mForwardAmount, 0.1f, Time.unscaledDeltaTime);
        // In armed stances the body yaw follows the camera target instead, so the Turn parameter
        // is left unchanged.
        if (!IsForceMoveForward()) {
            mAnimator.SetFloat(ParameterTurnFloatHash, mTurnAmount, 0.1f, Time.unscaledDeltaTime);
        }

        //设置蹲伏、着地动画状态参数
        mAnimator.SetBool(ParameterCrouchBoolHash, mCrouching);
        mAnimator.SetBool(ParameterOnGroundBoolHash, mIsGrounded);

        //设置跳跃位移速度
        if (!mIsGrounded) {
            // While airborne the Jump parameter carries vertical speed, positive rising and
            // negative falling.
            mAnimator.SetFloat(ParameterJumpFloatHash, mRigidbody.velocity.y);
        }

        // Example: normalizedTime 1.35 plus offset 0.2 gives 1.55, which wraps to 0.55. That is
        // not below 0.5, so JumpLeg becomes −mForwardAmount.
        float runCycle = Mathf.Repeat(mCurStateInfo.normalizedTime + mRunCycleLegOffset, 1);
        float jumpLeg = (runCycle < k_Half ? 1 : -1) * mForwardAmount;
        if (mIsGrounded) {
            mAnimator.SetFloat(ParameterJumpLegFloatHash, jumpLeg);		//前面一只脚向上跳
        }
    }

    /// <summary>
    /// Adds eight times gravity per frame to the target velocity, pulling the player down faster
    /// than the Rigidbody's own gravity, and zeroes turning in the air. The short 0.31 ground check
    /// while rising stops the player being re-grounded as it leaves the floor.
    /// </summary>
    private void HandleAirborneMovement() {
        mFinalVelocity = mRigidbody.velocity + Physics.gravity * Time.deltaTime * 8;
        mFinalAngleVelocity = Vector3.zero;
        mGroundCheckDistance = mRigidbody.velocity.y > 0 ? 0.31f : mOrigGroundCheckDistance;
    }

    //角色行走
    void HandleGroundedMovement(bool crouch, bool jump) {
        if (jump && !crouch && IsInGrounded() && mCurFightingState != PLAYER_FIGHTING_STATE.ATTACK_HOLD) {
            mFinalVelocity = new Vector3(mRigidbody.velocity.x, mJumpPower, mRigidbody.velocity.z);
            mIsGrounded = false;
            mAnimator.applyRootMotion = false;
            mGroundCheckDistance = 0.31f;
            mCurMovingAnimatorState = PLAYER_MOVING_ANIMATOR_STATE.AIRBORNE;//添加切换动画状态
        }
    }

    //应用额外转动
    void ApplyExtraTurnRotation() {
        if (!IsCanDoAction()) {
            return;
        }
        if (IsForceMoveForward()) {
            float tempAngle = Mathf.DeltaAngle(transform.eulerAngles.y, CamLookTargetObj.eulerAngles.y);
            mFinalAngleVelocity = new Vector3(0, tempAngle * 20 * Time.deltaTime, 0);
        }
        else if (IsInGrounded()) {
            float turnSpeed = Mathf.Lerp(mStationaryTurnSpeed, mMovingTurnSpeed, mForwardAmount);//设置转向
            mFinalAngleVelocity = new Vector3(0, mTurnAmount * turnSpeed * Time.deltaTime * 2, 0);
        }
    }

    /// <summary>
    /// Up to five downward rays on all layers, tried in order: centre from 0.1 up, then front,
    /// back, left and right offsets of (radius − 0.2) from 0.3 up. With the default 0.5 length, the
    /// centre ray reaches 0.4 below the feet and the others 0.2 below; at 0.31 the side rays reach
    /// only 0.01 below. The first hit sets the normal and turns root motion on.
    /// </summary>
    void CheckGroundStatus() {
        RaycastHit hitInfo;
        mIsGrounded = Physics.Raycast(transform.position + Vector3.up * 0.1f, Vector3.down, out hitInfo, mGroundCheckDistance);
        if (mIsGrounded) {
            mGroundNormal = hitInfo.normal;
            mIsGrounded = true;
            mAnimator.applyRootMotion = true;
        }
        else {
            mIsGrounded = Physics.Raycast(transform.position + transform.forward * (mCapsule.radius - 0.2f) + Vector3.up * 0.3f, Vector3.down,
                    out hitInfo, mGroundCheckDistance);
            if (mIsGrounded) {
                mGroundNormal = hitInfo.normal;
                mIsGrounded = true;
                mAnimator.applyRootMotion = true;
            }
            else {
                mIsGrounded = Physics.Raycast(transform.position - transform.forward * (mCapsule.radius - 0.2f) + Vector3.up * 0.3f, Vector3.down,
                        out hitInfo, mGroundCheckDistance);
                if (mIsGrounded) {
                    mGroundNormal = hitInfo.normal;
                    mIsGrounded = true;
                    mAnimator.applyRootMotion = true;
                }
                else {
                    mIsGrounded = Physics.Raycast(transform.position - transform.right * (mCapsule.radius - 0.2f) + Vector3.up * 0.3f, Vector3.down,
                            out hitInfo, mGroundCheckDistance);
                    if (mIsGrounded) {
                        mGroundNormal = hitInfo.normal;
                        mIsGrounded = true;
                        mAnimator.applyRootMotion = true;
                    }
                    else {
                        mIsGrounded = Physics.Raycast(transform.position + transform.right * (mCapsule.radius - 0.2f) + Vector3.up * 0.3f, Vector3.down,
                                out hitInfo, mGroundCheckDistance);
                        if (mIsGrounded) {
                            mGroundNormal = hitInfo.normal;
                            mIsGrounded = true;
                            mAnimator.applyRootMotion = true;
                        }
                        else {


                            // No ray hit: treat the player as airborne with an upward normal and
                            // root motion off, so Move takes the airborne branch.
                            mIsGrounded = false;
                            mGroundNormal = Vector3.up;
                            mAnimator.applyRootMotion = false;
                        }
                    }
                }

            }

        }
    }

    /// <summary>
    /// Set when switching to the FREE stance so the next OnAnimatorMove skips one root-motion
    /// velocity update.
    /// </summary>
    private bool skipFlag;

    //更新动画驱动
    public void OnAnimatorMove() {
        if (!IsCanDoAction()) {
            return;
        }
        if (!IsForceMoveForward()) {
            //奔跑和走路时
            if (mIsGrounded && IsInGrounded() && Time.deltaTime > 0 && (mCurFightingState == PLAYER_FIGHTING_STATE.IDLE || mCurFightingState == PLAYER_FIGHTING_STATE.ATTACK_HOLD)) {	//持续角色移动
                if (!skipFlag) {
                    Vector3 temp = mAnimator.deltaPosition * mMoveSpeedMultiplier / Time.deltaTime;
                    temp.y = mRigidbody.velocity.y;
                    mFinalVelocity = temp;
                }
                skipFlag = false;
            }
            //连击
            else if (mCurFightingState == PLAYER_FIGHTING_STATE.SHOOT || mCurFightingState == PLAYER_FIGHTING_STATE.COMBO_ATTACK_1 || mCurFightingState == PLAYER_FIGHTING_STATE.COMBO_ATTACK_2 || mCurFightingState == PLAYER_FIGHTING_STATE.HEAVY_ATTACK) {
                //停止
                mFinalVelocity = Vector3.zero;
                mFinalAngleVelocity = Vector3.zero;
            }
        }
        // During a vault the Rigidbody is kinematic, so root motion is applied straight to the
        // transform, and pitch and roll are stripped to keep the body upright.
        if (mCurMovingAnimatorState == PLAYER_MOVING_ANIMATOR_STATE.JUMPHIGH && Time.deltaTime > 0) {
            transform.position += mAnimator.deltaPosition;
            transform.rotation *= mAnimator.deltaRotation;
            transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);
        }
    }

    /// <summary>
    /// Grows with each shot in Fire, decays in Update, and is written to the camera's local pitch;
    /// GetCurRecoilRate also reads it.
    /// </summary>
    private float mCurRecoilAngle;
    public float CurRecoilAngle {
        get {
            return mCurRecoilAngle;
        }
        set {
            mCurRecoilAngle = value;
        }
    }

    /// <summary>
    /// Stance switch. It hides the old weapon object, records the previous stance, sets the
    /// animator's WeaponTypeState, rewrites the state-hash table, shows the matching object (gun,
    /// melee or bomb) and sets the fighting state: AIM for guns, IDLE for free and bomb. It does
    /// nothing while actions are blocked.
    /// </summary>
    public void SetWeaponTypeState(PLAYER_WEAPONTYPE_STATE targetType) {
        if (!IsCanDoAction()) {
            return;
        }
        if (mCurWeaponObj != null) {
            mCurWeaponObj.gameObject.SetActive(false);
        }
        mPreWeaponTypeState = mCurWeaponTypeState;
        mCurWeaponTypeState = targetType;


        mAnimator.SetInteger(ParameterWeaponTypeStateHash, (int)targetType);
        if (mCurWeaponTypeState == PLAYER_WEAPONTYPE_STATE.FREE) {
            // The free stance has its own grounded state path, while armed stances put
            // "Grounded.Idle" in slot 0; UpdateMoveingAnimatorState and several return-to-idle
            // cross-fades read slot 0.
            mAnimatorStateHash[0] = Animator.StringToHash("FreeState.Grounded");
            mAnimatorStateHash[2] = Animator.StringToHash("FreeState.AirBorne");
            mAnimatorStateHash[3] = Animator.StringToHash("FreeState.Crouching");
            mAnimatorStateHash[1] = Animator.StringToHash("FreeState.JumpHigh");
            mCurWeaponObj = mCurColdWeaponObj;
            skipFlag = true;
            if (mCurWeaponObj != null) {
                mCurWeaponObj.gameObject.SetActive(true);
            }

            SetFightingState(PLAYER_FIGHTING_STATE.IDLE);
        }
        else if (mCurWeaponTypeState == PLAYER_WEAPONTYPE_STATE.PISTOL || mCurWeaponTypeState == PLAYER_WEAPONTYPE_STATE.RIFLE || mCurWeaponTypeState == PLAYER_WEAPONTYPE_STATE.SHOTGUN
            || mCurWeaponTypeState == PLAYER_WEAPONTYPE_STATE.BOMB) {
            mAnimatorStateHash[0] = Animator.StringToHash("Grounded.Idle");
            mAnimatorStateHash[2] = Animator.StringToHash("ArmedState.AirBorne");
            mAnimatorStateHash[3] = Animator.StringToHash("ArmedState.Crouching");
            mAnimatorStateHash[1] = Animator.StringToHash("ArmedState.JumpHigh");
            if (mCurWeaponTypeState == PLAYER_WEAPONTYPE_STATE.PISTOL || mCurWeaponTypeState == PLAYER_WEAPONTYPE_STATE.RIFLE || mCurWeaponTypeState == PLAYER_WEAPONTYPE_STATE.SHOTGUN) {
                mCurWeaponObj = mCurGunWeaponObj;
                if (mCurWeaponObj != null) {
                    mCurWeaponObj.gameObject.SetActive(true);
                }
                SetFightingState(PLAYER_FIGHTING_STATE.AIM);
            }
            else if (mCurWeaponTypeState == PLAYER_WEAPONTYPE_STATE.BOMB) {
                mCurWeaponObj = mCurBombObj;
                if (mCurWeaponObj != null) {
                    mCurWeaponObj.gameObject.SetActive(true);
                }
                SetFightingState(PLAYER_FIGHTING_STATE.IDLE);
            }

        }
        // The UI refresh happens only when the control-button singleton exists and is active; a
        // gun stance without a loaded gun shows 0/0 ammo.
        if (SingletonUnity<CtlBtnLogic>.Exists && SingletonUnity<CtlBtnLogic>.Instance.gameObject.activeInHierarchy) {
            SingletonUnity<CtlBtnLogic>.Instance.UpdateFireBtn();
            SingletonUnity<CtlBtnLogic>.Instance.UpdateChangeBtn();
            if (IsGunState()) {

                if (mCurGunWeaponObj != null) {
                    SingletonUnity<CtlBtnLogic>.Instance.UpdateBulletNumLabel(mCurGunWeaponObj.CurBullet, mCurGunWeaponObj.MaxBullet);
                }
                else {
                    SingletonUnity<CtlBtnLogic>.Instance.UpdateBulletNumLabel(0, 0);
                }
            }
            else {
                SingletonUnity<CtlBtnLogic>.Instance.UpdateBulletNumLabel(0, 0);
            }
        }
    }

    /// <summary>
    /// Returns the animator to "EmptyState" and swaps back to the previous stance.
    /// SetWeaponTypeState records the current stance as previous, so two calls in a row toggle
    /// between the same two stances.
    /// </summary>
    public void SetPreWeaponType() {
        mAnimator.CrossFade("EmptyState", 0.1f);
        SetWeaponTypeState(mPreWeaponTypeState);
    }

    /// <summary>
    /// Ignored while actions are blocked. Any state other than IDLE and AIM also cross-fades into
    /// "NotAttackedState".
    /// </summary>
    public void SetFightingState(PLAYER_FIGHTING_STATE fightingState) {
        if (!IsCanDoAction()) {
            return;
        }
        mCurFightingState = fightingState;
        mAnimator.SetInteger(ParameterFightingStateHash, (int)fightingState);
        if (fightingState != PLAYER_FIGHTING_STATE.IDLE && fightingState != PLAYER_FIGHTING_STATE.AIM) {
            mAnimator.CrossFade("NotAttackedState", 0.1f);
        }
    }

    /// <summary>
    /// Half of the weapon's min and max attack angles, blended by recoil rate. With min 4, max 20
    /// and a rate of 0.5 this is lerp(2, 10, 0.5) = 6, so each pellet deviates up to ±6° on both
    /// axes.
    /// </summary>
    public float GetCurGunFireDifAngle() {
        if (mCurWeaponObj != null) {
            return Mathf.Lerp(mCurWeaponObj.WeaponData.ItemData.EquipData.AtkAngleMinF / 2, mCurWeaponObj.WeaponData.ItemData.EquipData.AtkAngleMaxF / 2, GetCurRecoilRate());
        }
        return 0;
    }
    //[0.01-1]
    public float GetCurRecoilRate() {
        if (!mIsGrounded) {
            return 1;
        }
        else if (mCurWeaponObj != null && mCurWeaponObj.WeaponData != null && mCurWeaponObj.WeaponData.ItemData.EquipData != null && (mCurWeaponObj.WeaponData.ItemData.EquipData.WeaponTypeE != WEAPON_TYPE.NONE && mCurWeaponObj.WeaponData.ItemData.EquipData.WeaponTypeE != WEAPON_TYPE.BOMB)) {
            return Mathf.Max(mCurSpeed / mCurWeaponObj.WeaponData.ItemData.EquipData.WalkSpeedMeter, mCurRecoilAngle / mCurWeaponObj.WeaponData.ItemData.EquipData.RecoilAngleMaxF);
        }
        return 0;
    }

    /// <summary>
    /// isPress is true for a press or hold and false for a release. Guns fire on press, the FREE
    /// stance swings or punches on press, and bombs start holding on press and throw on release.
    /// mPreFireIsPress records the last value.
    /// </summary>
    public void Fire(bool isPress) {
        if (!IsCanDoAction()) {
            return;
        }
        if (isPress) {
            if (mCurWeaponObj != null) {
                if (mCurWeaponTypeState == PLAYER_WEAPONTYPE_STATE.PISTOL || mCurWeaponTypeState == PLAYER_WEAPONTYPE_STATE.RIFLE || mCurWeaponTypeState == PLAYER_WEAPONTYPE_STATE.SHOTGUN) {
                    // Gun fire waits while animator layer 1 is mid-transition.
                    if (mAnimator.IsInTransition(1)) {
                        return;
                    }
                    if (mIsForceForwardRun) {
                        ExitForceRun();
                    }
                    // Stamping this time makes EnterForceRun refuse for 0.5 s after a shot.
                    mExitForceForwardRunStartTime = Time.realtimeSinceStartup;
                    // Needs endurance left and the weapon's attack interval elapsed since
                    // mLastFireTime.
                    if (mCurWeaponObj.WeaponData.CurEndurance > 0 && Time.time - mLastFireTime > mCurWeaponObj.WeaponData.ItemData.EquipData.AttackIntervalS) {
                        if (mCurGunWeaponObj.CurBullet <= 0) {
                            if (mCurFightingState != PLAYER_FIGHTING_STATE.RELOAD) {
                                Reload();
                            }
                        }
                        else {
                            // Each shot adds the weapon's recoil, capped at RecoilAngleMaxF.
                            mCurRecoilAngle = Mathf.Min(mCurRecoilAngle + mCurWeaponObj.WeaponData.ItemData.EquipData.RecoilAngleF, mCurWeaponObj.WeaponData.ItemData.EquipData.RecoilAngleMaxF);
                            mFireTarget.Clear();
                            mLastFireTime = Time.time;
                            RaycastHit hit = new RaycastHit();
                            // One camera ray per pellet, each with its own random spread.
                            // int.MaxValue as a layer mask sets every bit except bit 31, so layers
                            // 0 to 30 are tested.
                            for (int k = 0; k < mCurWeaponObj.WeaponData.ItemData.EquipData.ShotBulletNum; k++) {
                                float difAngle = GetCurGunFireDifAngle();
                                float angleX = Random.Range(-difAngle, difAngle);
                                float angleY = Random.Range(-difAngle, difAngle);
                                Vector3 forward = Quaternion.Euler(angleX, angleY, 0f) * mMainCamera.transform.forward;
                                if (Physics.Raycast(mMainCamera.transform.position, forward, out hit, mCurWeaponObj.WeaponData.ItemData.EquipData.AtkDisMeter, int.MaxValue)) {
                                    // Every pellet that hits an NPC collider adds that character
                                    // again, so several shotgun pellets on one NPC count as
                                    // several entries and several damage applications.
                                    if (hit.collider.gameObject.layer == (int)LAYER_TYPE.NPC_COLLIDER) {
                                        mFireTarget.Add(hit.collider.gameObject.GetComponent<CharacterRootCtl>());
                                        ParticleSystem tempHitEffect = mBulletPool.GetBloodBullet();
                                        tempHitEffect.transform.position = hit.point;
                                        tempHitEffect.transform.forward = hit.normal;
                                    }
                                    else {
                                        ParticleSystem tempHitEffect = mBulletPool.GetBullet();
                                        tempHitEffect.transform.position = hit.point;
                                        tempHitEffect.transform.forward = hit.normal;
                                    }
                                }
                            }

                            mCurGunWeaponObj.Shot();
                            if (mCurWeaponTypeState == PLAYER_WEAPONTYPE_STATE.PISTOL) {
                                SoundManager.PlaySoundEffect(102, 1);
                            }
                            else if (mCurWeaponTypeState == PLAYER_WEAPONTYPE_STATE.RIFLE) {
                                SoundManager.PlaySoundEffect(104, 1);
                            }
                            else if (mCurWeaponTypeState == PLAYER_WEAPONTYPE_STATE.SHOTGUN) {
                                SoundManager.PlaySoundEffect(103, 1);
                            }
                            SetFightingState(PLAYER_FIGHTING_STATE.SHOOT);
                            // The magazine count drops only while endurance is above 1; emptying
                            // it starts a reload straight away.
                            if (mCurWeaponObj.WeaponData.CurEndurance > 1) {
                                mCurGunWeaponObj.CurBullet--;
                                if (mCurGunWeaponObj.CurBullet <= 0) {
                                    Reload();
                                }
                            }
                            // A hit costs weapon endurance inside DamageOperation; a miss costs
                            // the same one point here, on both the live weapon data and the
                            // equip-pack item.
                            if (mFireTarget.Count > 0) {
                                DamageOperation(new List<CharacterRootCtl>(mFireTarget));

                            }
                            else {
                                mCurWeaponObj.WeaponData.CurEndurance--;
                                PlayerData.EquipPackContainer.ItemList[(int)(EQUIP_PART_TYPE.WEAPON)].Endurance--;
                                // Below the alarm value the equipment UI is refreshed, and at zero
                                // or less the weapon is removed and deleted rather than returned
                                // to the backpack.
                                if (mCurWeaponObj.WeaponData.ItemData.Endurance < GameDefine.EquipAlarmVal) {
                                    if (mCurWeaponObj.WeaponData.ItemData.Endurance <= 0) {
                                        UnEquipItem(mCurWeaponObj.WeaponData.ItemData, null, true);
                                    }
                                    PlayerInfoRootLogic.UpdateEquipInfo();
                                }
                                if (SingletonUnity<CtlBtnLogic>.Exists && SingletonUnity<CtlBtnLogic>.Instance.gameObject.activeInHierarchy) {
                                    SingletonUnity<CtlBtnLogic>.Instance.UpdateFireBtn();
                                }
                            }

                        }
                    }
                }
                //ComboAttack1进攻时连击逻辑
                else if (mCurWeaponTypeState == PLAYER_WEAPONTYPE_STATE.FREE) {
                    // Melee swings need the player grounded, or already in the first combo hit.
                    if (IsInGrounded() || mCurFightingState == PLAYER_FIGHTING_STATE.COMBO_ATTACK_1) {//角色对应具备状态开启
                        // Follow-up hit when mIsInCombo is set, allowed once more than 0.1 s has
                        // passed since the last hit; it moves to COMBO_ATTACK_2.
                        if (mIsInCombo) {//仅当间隔大于0.1秒时，进行连击伤害
                            if (Time.time - mLastFireTime > 0.1f) {
                                mFireTarget.Clear();
                                if (mPreSelectTarget != null && mPreSelectTarget.ObjType == OBJ_TYPE.NPC) {
                                    Vector3 d = transform.position - mPreSelectTarget.Position;
                                    mLastFireTime = Time.time;
                                    // Turns to face the target on the horizontal plane over 0.5 s;
                                    // negating the flattened player-minus-target vector points
                                    // toward the target.
                                    transform.DORotate(Quaternion.LookRotation(-(d - d.y * Vector3.up), Vector3.up).eulerAngles, 0.5f);

                                    // Targets are the NPCs in the weapon's sector plus the
                                    // preselected NPC if it lies within AtkDisMeter (compared
                                    // squared); Contains prevents adding it twice.
                                    List<CharacterRootCtl> tempList = CurSceneManager.GetNpcInSector(transform, mCurWeaponObj.WeaponData.ItemData.EquipData.AtkAngleMinF, mCurWeaponObj.WeaponData.ItemData.EquipData.AtkDisMeter);
                                    for (int i = 0; i < tempList.Count; i++) {
                                        mFireTarget.Add(tempList[i]);
                                    }
                                    if (mPreSelectTarget != null && mPreSelectTarget.ObjType == OBJ_TYPE.NPC) {
                                        float disSqrMagnitude = d.sqrMagnitude;
                                        if (disSqrMagnitude < mCurWeaponObj.WeaponData.ItemData.EquipData.AtkDisMeter * mCurWeaponObj.WeaponData.ItemData.EquipData.AtkDisMeter) {
                                            CharacterRootCtl tempNpcRootCtl = mPreSelectTarget as CharacterRootCtl;
                                            if (!mFireTarget.Contains(tempNpcRootCtl)) {
                                                mFireTarget.Add(tempNpcRootCtl);
                                            }
                                        }
                                    }
                                    SetFightingState(PLAYER_FIGHTING_STATE.COMBO_ATTACK_2);
                                    SoundManager.PlaySoundEffect(101, 1);
                                    // Cancelling attackTimer drops any pending end-of-attack or
                                    // damage callback from the previous swing before this one
                                    // schedules damage 0.6 s later.
                                    attackTimer.Cancel();
                                    //阻止动画驱动，使角色等待伤害实现
                                    //仅角色具有此状态允许实现伤害
                                    mFinalAngleVelocity = Vector3.zero;
                                    vp_Timer.In(0.6f, () => {
                                        DamageOperation(new List<CharacterRootCtl>(mFireTarget));
                                    }, attackTimer);
                                }
                                else {
                                    mLastFireTime = Time.time;
                                    SetFightingState(PLAYER_FIGHTING_STATE.COMBO_ATTACK_2);
                                    SoundManager.PlaySoundEffect(101, 1);
                                    attackTimer.Cancel();
                                    mFinalAngleVelocity = Vector3.zero;
                                }
                                mIsInCombo = false;
                            }
                        }
                        else if (!mIsInCombo && Time.time - mLastFireTime > mCurWeaponObj.WeaponData.ItemData.EquipData.AttackIntervalS)//连击失效时，[3]进攻动画ComboAttack1
                        {
                            mFireTarget.Clear();
                            if (mPreSelectTarget != null && mPreSelectTarget.ObjType == OBJ_TYPE.NPC) {
                                Vector3 dir = transform.position - mPreSelectTarget.Position;
                                float disSqrMagnitude = dir.sqrMagnitude;
                                if (disSqrMagnitude < 4) {
                                    mLastFireTime = Time.time;

                                    transform.DORotate(Quaternion.LookRotation(-(dir - dir.y * Vector3.up), Vector3.up).eulerAngles, 0.5f);
                                    List<CharacterRootCtl> tempList = CurSceneManager.GetNpcInSector(transform, mCurWeaponObj.WeaponData.ItemData.EquipData.AtkAngleMinF, mCurWeaponObj.WeaponData.ItemData.EquipData.AtkDisMeter);
                                    for (int i = 0; i < tempList.Count; i++) {
                                        mFireTarget.Add(tempList[i]);
                                    }
                                    if (mPreSelectTarget != null && mPreSelectTarget.ObjType == OBJ_TYPE.NPC && disSqrMagnitude < 4) {
                                        CharacterRootCtl tempNpcRootCtl = mPreSelectTarget as CharacterRootCtl;
                                        if (!mFireTarget.Contains(tempNpcRootCtl)) {
                                            mFireTarget.Add(tempNpcRootCtl);
                                        }
                                    }
                                    mAnimator.CrossFade("ComboAttack1", 0.2f);
                                    SetFightingState(PLAYER_FIGHTING_STATE.COMBO_ATTACK_1);
                                    SoundManager.PlaySoundEffect(101, 1);
                                    mFinalAngleVelocity = Vector3.zero;
                                    attackTimer.Cancel();
                                    // ShootFinished is tied to attackTimer, but the damage at 0.4
                                    // s is not, so cancelling attackTimer later does not stop this
                                    // hit.
                                    vp_Timer.In(0.6f, ShootFinished, attackTimer);
                                    vp_Timer.In(0.4f, () => {
                                        DamageOperation(new List<CharacterRootCtl>(mFireTarget));
                                    });
                                }
                                else {
                                    // Walks to within 2 m, then MoveDoneFireAction presses fire
                                    // again. The early return skips the mPreFireIsPress update at
                                    // the end.
                                    MoveTo(mPreSelectTarget.Position, 2, MoveDoneFireAction);
                                    return;
                                }
                            }
                            else {
                                mLastFireTime = Time.time;

                                mAnimator.CrossFade("ComboAttack1", 0.2f);
                                SetFightingState(PLAYER_FIGHTING_STATE.COMBO_ATTACK_1);
                                SoundManager.PlaySoundEffect(101, 1);
                                mFinalAngleVelocity = Vector3.zero;
                                attackTimer.Cancel();
                                vp_Timer.In(0.6f, ShootFinished, attackTimer);
                            }
                            mIsInCombo = false;
                        }
                    }
                }
                else if (mCurWeaponTypeState == PLAYER_WEAPONTYPE_STATE.BOMB) {
                    // The bomb hold starts only while grounded, at least 2 s after the last throw
                    // and after the button was released.
                    if (IsInGrounded() && Time.time - mLastFireTime > 2 // 炸弹发射冷却最少2s
                        && !mPreFireIsPress // 松开开枪键后连击才有效
                        ) {
                        mLastFireTime = Time.time;
                        mFirePressStartTime = Time.time;
                        SetFightingState(PLAYER_FIGHTING_STATE.ATTACK_HOLD);
                    }
                }

            }
            else if (mCurWeaponTypeState == PLAYER_WEAPONTYPE_STATE.FREE) {
                if (IsInGrounded() && Time.time - mLastFireTime > 1) {
                    mFireTarget.Clear();
                    if (mPreSelectTarget != null && mPreSelectTarget.ObjType == OBJ_TYPE.NPC) {
                        Vector3 dir = transform.position - mPreSelectTarget.Position;

                        float disSqrMagnitude = dir.sqrMagnitude;

                        if (disSqrMagnitude < 4) {
                            mLastFireTime = Time.time;
                            if (mPreSelectTarget != null && mPreSelectTarget.ObjType == OBJ_TYPE.NPC) {
                                mFireTarget.Add(mPreSelectTarget as CharacterRootCtl);
                            }
                            SetFightingState(PLAYER_FIGHTING_STATE.SHOOT);
                            // ForceSetSpeed makes the next physics step stop the player dead
                            // instead of decelerating.
                            ForceSetSpeed(Vector3.zero, Vector3.zero);//stop move
                            attackTimer.Cancel();
                            vp_Timer.In(0.6f, () => {
                                ShootFinished();
                                DamageOperation(new List<CharacterRootCtl>(mFireTarget));
                            }, attackTimer);
                            transform.DORotate(Quaternion.LookRotation(-(dir - dir.y * Vector3.up), Vector3.up).eulerAngles, 0.5f);
                        }
                        else {
                            MoveTo(mPreSelectTarget.Position, 2, MoveDoneFireAction);
                        }
                    }
                    else {
                        mLastFireTime = Time.time;
                        SetFightingState(PLAYER_FIGHTING_STATE.SHOOT);
                        ForceSetSpeed(Vector3.zero, Vector3.zero);//stop move
                        attackTimer.Cancel();
                        vp_Timer.In(0.6f, ShootFinished, attackTimer);
                    }
                }
            }
        }
        else {
            // Releasing a bomb hold throws it. Held over 1 s it throws at once; under 0.3 s it
            // waits until 0.3 s after the press; otherwise until 0.7 s. A 0.5 s hold waits 0.2 s
            // more.
            if (mCurWeaponTypeState == PLAYER_WEAPONTYPE_STATE.BOMB && mCurWeaponObj != null && mCurFightingState == PLAYER_FIGHTING_STATE.ATTACK_HOLD) {
                mLastFireTime = Time.time;
                SetFightingState(PLAYER_FIGHTING_STATE.HEAVY_ATTACK);
                mFinalAngleVelocity = Vector3.zero;
                mIsInCombo = false;
                if (Time.time - mFirePressStartTime > 1f) {
                    FireBomb();
                }
                else if (Time.time - mFirePressStartTime < 0.3f) {
                    vp_Timer.In(0.3f - (Time.time - mFirePressStartTime), () => {
                        FireBomb();
                    });
                }
                else {
                    vp_Timer.In(0.7f - (Time.time - mFirePressStartTime), () => {
                        FireBomb();
                    });
                }
                // The start time is pushed to float.MaxValue so an old press cannot count toward
                // the next hold.
                mFirePressStartTime = float.MaxValue;
            }
        }
        mPreFireIsPress = isPress;
    }
    /// <summary>
    /// Shared cooldown clock for gun shots, melee, bomb throws and tree and stone collection.
    /// </summary>
    private float mLastFireTime;
    private bool mPreFireIsPress;
    private float mFirePressStartTime;
    private bool mIsInCombo;
    private float bombEnterHoldTime;
    private float lastClickTime;
    /// <summary>
    /// Handle for the pending end-of-attack callbacks, so a new attack can cancel the previous
    /// one's.
    /// </summary>
    private vp_Timer.Handle attackTimer = new vp_Timer.Handle();

    /// <summary>
    /// Only in a gun stance. It ends force-run, enters RELOAD and shows a progress bar for the
    /// weapon's ReloadTimeS, closing it after the same time. The magazine is refilled in
    /// OnReloadFinished, not here.
    /// </summary>
    public void Reload() {
        if (!IsGunState()) {
            return;
        }
        if (mIsForceForwardRun) {
            ExitForceRun();
        }
        SetFightingState(PLAYER_FIGHTING_STATE.RELOAD);
        SingletonUnity<UIManager>.Instance.ShowUI(UIInfo.ProgressLineRoot, (bool a, object b) => {
            SingletonUnity<ProgressLineLogic>.Instance.SetTargetProgressTime(mCurWeaponObj.WeaponData.ItemData.EquipData.ReloadTimeS, false);
            SingletonUnity<ProgressLineLogic>.Instance.ResetLabel(DataManager.GetTextById(1001));
        });
        vp_Timer.In(mCurWeaponObj.WeaponData.ItemData.EquipData.ReloadTimeS, () => {
            SingletonUnity<UIManager>.Instance.CloseUI(UIInfo.ProgressLineRoot);
        });
    }

    /// <summary>
    /// Launches a pooled bomb along the current preview trajectory with its flight time capped at
    /// 3.5 s, hides the preview and uses one from the stack. When the stack runs out, it clears the
    /// bomb slot, reverts the stance, destroys the bomb object and clears the equip button.
    /// </summary>
    private void FireBomb() {
        PlayerBombObj bomb = SingletonUnity<BulletPool>.Instance.GetPlayerBomb();
        float moveTimeLimit = 3.5f;
        bomb.ResetLogicPlayerBomb(BombBallisticEffect.StartPos, BombBallisticEffect.FinalPos, BombBallisticEffect.SpeedDir, mCurBombObj.WeaponData.ItemData.EquipData.AtkDisMeter,
            mCurBombObj.WeaponData.ItemData.EquipData.ExploreTimeS, mCurBombObj.WeaponData.ItemData.EquipData.Atk, BombBallisticEffect.MoveTime > moveTimeLimit ? moveTimeLimit : BombBallisticEffect.MoveTime);
        if (BombBallisticEffect.gameObject.activeInHierarchy) {
            BombBallisticEffect.gameObject.SetActive(false);
        }
        mCurBombObj.WeaponData.ItemData.StackNum--;
        if (mCurBombObj.WeaponData.ItemData.StackNum <= 0) {
            PlayerData.EquipPackContainer.GetItemByIndex((int)EQUIP_PART_TYPE.BOMB).Reset();
            // The stance is reverted while mCurBombObj is still valid, so SetWeaponTypeState hides
            // it before it is destroyed.
            SetPreWeaponType();
            mCurBombObj.gameObject.SetActive(false);
            Destroy(mCurBombObj.gameObject);
            mCurBombObj = null;
            SingletonUnity<CtlBtnLogic>.Instance.UpdateEquipItem(null);
        }
        else {
            SingletonUnity<CtlBtnLogic>.Instance.UpdateEquipItem(mCurBombObj.WeaponData.ItemData);
        }
    }

    /// <summary>
    /// Each entry takes CurAtk damage, so duplicates take it repeatedly. With a weapon, endurance
    /// drops once per call however many targets there were. The passed list is cleared at the end,
    /// which is why callers pass copies.
    /// </summary>
    private void DamageOperation(List<CharacterRootCtl> targetList) {
        if (targetList.Count > 0) {
            if (mCurWeaponObj != null) {
                for (int i = 0; i < targetList.Count; i++) {
                    targetList[i].ChangeHpDamage(AttributeGameData.CurAtk);
                }
                mCurWeaponObj.WeaponData.ItemData.Endurance--;
                PlayerData.EquipPackContainer.ItemList[(int)(EQUIP_PART_TYPE.WEAPON)].Endurance--;
                if (mCurWeaponObj.WeaponData.ItemData.Endurance < GameDefine.EquipAlarmVal) {
                    if (mCurWeaponObj.WeaponData.ItemData.Endurance <= 0) {
                        UnEquipItem(mCurWeaponObj.WeaponData.ItemData, null, true);
                    }
                    PlayerInfoRootLogic.UpdateEquipInfo();
                }
                if (SingletonUnity<CtlBtnLogic>.Exists && SingletonUnity<CtlBtnLogic>.Instance.gameObject.activeInHierarchy) {
                    SingletonUnity<CtlBtnLogic>.Instance.UpdateFireBtn();
                }
            }
            else {
                for (int i = 0; i < targetList.Count; i++) {
                    targetList[i].ChangeHpDamage(AttributeGameData.CurAtk);
                }
            }
        }
        targetList.Clear();
    }

    /// <summary>
    /// Completion callback for the walk-to-target in Fire: it re-runs the press, which now finds
    /// the target in reach.
    /// </summary>
    public void MoveDoneFireAction() {
        Fire(true);
    }

    /// <summary>
    /// Ends an attack. A gun with no endurance but spare bullets goes to RELOAD, otherwise to AIM
    /// unless already reloading; the free stance returns to IDLE; the bomb stance is left alone.
    /// </summary>
    private void ShootFinished() {
        if (mCurWeaponTypeState == PLAYER_WEAPONTYPE_STATE.PISTOL || mCurWeaponTypeState == PLAYER_WEAPONTYPE_STATE.RIFLE || mCurWeaponTypeState == PLAYER_WEAPONTYPE_STATE.SHOTGUN) {
            if (mCurWeaponObj.WeaponData.CurEndurance == 0 && mCurWeaponObj.WeaponData.BackBulletNum > 0) {
                SetFightingState(PLAYER_FIGHTING_STATE.RELOAD);
            }
            else {
                if (CurFightingState != PLAYER_FIGHTING_STATE.RELOAD) {
                    SetFightingState(PLAYER_FIGHTING_STATE.AIM);
                }
            }
        }
        else if (mCurWeaponTypeState == PLAYER_WEAPONTYPE_STATE.FREE) {
            SetFightingState(PLAYER_FIGHTING_STATE.IDLE);
        }
    }

    /// <summary>
    /// Applies HeavyAtk to every current target and stuns the survivors for StunTimeS, then clears
    /// the list.
    /// </summary>
    private void HeavyAttackShootFinished() {
        SetFightingState(PLAYER_FIGHTING_STATE.IDLE);
        if (mFireTarget.Count > 0 && mCurWeaponObj != null) {
            for (int i = 0; i < mFireTarget.Count; i++) {
                mFireTarget[i].ChangeHpDamage(mCurWeaponObj.WeaponData.ItemData.EquipData.HeavyAtk);
                if (!mFireTarget[i].IsDie) {
                    mFireTarget[i].StunBegin(mCurWeaponObj.WeaponData.ItemData.EquipData.StunTimeS);
                }
            }
        }
        mFireTarget.Clear();
    }

    /// <summary>
    /// Cancelled before each chop or mine, so only the latest end-of-swing callback restores the
    /// stance and tool.
    /// </summary>
    private vp_Timer.Handle mCollectResourceHandle = new vp_Timer.Handle();
    private WeaponBaseObj mAxeObj;
    private WeaponBaseObj mPickaxeObj;
    /// <summary>
    /// Uses the explicit selection, falling back on the highlighted one, switches to the free
    /// stance, then dispatches on resource or building type. Most paths walk to the target first
    /// and do their work in the MoveTo callback.
    /// </summary>
    public void CollectResource() {
        Obj curCollectTarget = mCurSelectTarget;
        if (curCollectTarget == null) {
            curCollectTarget = mPreSelectTarget;
            if (curCollectTarget == null) {
                return;
            }
        }

        if (mCurWeaponTypeState != PLAYER_WEAPONTYPE_STATE.FREE) {
            SetWeaponTypeState(PLAYER_WEAPONTYPE_STATE.FREE);
        }
        if (curCollectTarget.ObjType == OBJ_TYPE.RESOURCE) {
            ResourceItemObj tempItemObj = curCollectTarget as ResourceItemObj;
            // A resource whose yield would not fit in the backpack shows a full-bag tip and
            // aborts.
            if (!PlayerData.BackPackContainer.IsContainerHaveEnoughSize(tempItemObj.CurData.ItemData.ResourceItemId, tempItemObj.CurData.ItemData.ResourceItemNum)) {
                SystemTipRootLogic.ShowTips(DataManager.GetTextById(2001));
                AutoMoveFinishWeaponCheck();
                return;
            }
            // Grass and berries run the same flow: walk within 1 m, and only if IDLE on arrival
            // play the gather state, collect with power 0 after 0.5 s and re-apply the gun stance
            // after 0.8 s.
            if (tempItemObj.CurData.ItemData.ResourceType == RESOURCE_TYPE.GRASS) {
                MoveTo(tempItemObj.transform.position, 1, () => {
                    if (mCurFightingState == PLAYER_FIGHTING_STATE.IDLE) {
                        mFinalVelocity = Vector3.zero;
                        mFinalAngleVelocity = Vector3.zero;
                        SetFightingState(PLAYER_FIGHTING_STATE.COLLECT_GRASS);
                        SoundManager.PlaySoundEffect(112, 1);
                        vp_Timer.In(0.5f, () => {
                            SetFightingState(PLAYER_FIGHTING_STATE.IDLE);
                            tempItemObj.CollectItem(0);
                        });
                        vp_Timer.In(0.8f, () => {
                            AutoMoveFinishWeaponCheck();
                        });
                    }
                });
            }
            else if (tempItemObj.CurData.ItemData.ResourceType == RESOURCE_TYPE.BERRY) {
                MoveTo(tempItemObj.transform.position, 1, () => {
                    if (mCurFightingState == PLAYER_FIGHTING_STATE.IDLE) {
                        mFinalVelocity = Vector3.zero;
                        mFinalAngleVelocity = Vector3.zero;
                        SetFightingState(PLAYER_FIGHTING_STATE.COLLECT_GRASS);
                        SoundManager.PlaySoundEffect(112, 1);
                        vp_Timer.In(0.5f, () => {
                            SetFightingState(PLAYER_FIGHTING_STATE.IDLE);
                            tempItemObj.CollectItem(0);
                        });
                        vp_Timer.In(0.8f, () => {
                            AutoMoveFinishWeaponCheck();
                        });
                    }
                });
            }
			else if(tempItemObj.CurData.ItemData.ResourceType == RESOURCE_TYPE.TREE) {
				ItemDataGameData curAxeData = null;
                // Trees need an axe, either equipped or in the backpack; the check also creates
                // the hidden axe object.
                if (IsHaveTargetResourceWeapon(tempItemObj.CurData.ItemData.ResourceType, out curAxeData)) { 
					// The stand point lies on the line from the tree toward the player at
					// PrefabRadiusMeter from its centre, or radius + 1 if the player is already
					// inside. With radius 2, a player 1.5 m away stands 3 m out and one 5 m away
					// stands 2 m out.
					Vector3 dir = transform.position - tempItemObj.transform.position;
					Vector3 tempMoveDir = dir.normalized;
					float tempMoveDis = 0;
					if (dir.magnitude < tempItemObj.CurData.ItemData.PrefabRadiusMeter) {
                        tempMoveDis = tempItemObj.CurData.ItemData.PrefabRadiusMeter + 1;
                    }
					else {
                        tempMoveDis = tempItemObj.CurData.ItemData.PrefabRadiusMeter ;
                    }
					Vector3 targetPos = tempItemObj.transform.position + tempMoveDir * tempMoveDis;
					// Chopping has a 0.8 s cooldown on mLastFireTime; a press before then does
					// nothing.
					if (Time.time - mLastFireTime > 0.8f) {
						MoveTo(targetPos, 0.5f, () => {
							transform.DORotate(Quaternion.LookRotation(-(tempMoveDir - tempMoveDir.y * Vector3.up), Vector3.up).eulerAngles, 0.5f);
							mLastFireTime = Time.time;
							mFinalVelocity = Vector3.zero;
							mFinalAngleVelocity = Vector3.zero;
							// Layer 1 fades out over 0.3 s for the swing and back in when the 0.9
							// s timer ends.
							SetLayerWeight(1, 1f, 0f, 0.3f);
							SetFightingState(PLAYER_FIGHTING_STATE.COLLECT_WOOD);
							SoundManager.PlaySoundEffect(105, 1);
							AxeEffect.Clear();
							AxeEffect.Play();
                            mAxeObj.gameObject.SetActive(true);
							if (mCurWeaponObj != null) {
                                mCurWeaponObj.gameObject.SetActive(false);
                            }
							mCollectResourceHandle.Cancel();
							vp_Timer.In(0.9f, () => {
								SetLayerWeight(1, 0f, 1f, 0.3f);
								SetFightingState(PLAYER_FIGHTING_STATE.IDLE);
                                AutoMoveFinishWeaponCheck();
                                if (mAxeObj != null) {
                                    mAxeObj.gameObject.SetActive(false);
                                }
                                if (mCurWeaponObj != null) {
                                    mCurWeaponObj.gameObject.SetActive(true);
                                }
							}, mCollectResourceHandle);
							// The hit lands 0.7 s in: collect with the axe's Atk, advance the tree
							// tutorial step if the collection succeeded, and take one point of axe
							// endurance.
							vp_Timer.In(0.7f, () => {
								if (tempItemObj.CollectItem(curAxeData.EquipData.Atk)) {
									CheckTutorialEvent(TUTORIAL_STEP.WAIT_COLLECT_TREE);
								}
                                curAxeData.Endurance--;
                                // If the axe is the equipped weapon (same UUId), the live weapon
                                // copy also loses a point and is removed and deleted at zero or
                                // less.
                                if (mCurWeaponObj != null && curAxeData.UUId == mCurWeaponObj.WeaponData.ItemData.UUId) {
                                    mCurWeaponObj.WeaponData.ItemData.Endurance--;
                                    if (mCurWeaponObj.WeaponData.ItemData.Endurance < GameDefine.EquipAlarmVal) {//耐久度警告
                                        if (mCurWeaponObj.WeaponData.ItemData.Endurance <= 0)//收取工具提示
                                        {
                                            UnEquipItem(mCurWeaponObj.WeaponData.ItemData, null, true);
                                        }
                                    }
                                    if (SingletonUnity<CtlBtnLogic>.Exists && SingletonUnity<CtlBtnLogic>.Instance.gameObject.activeInHierarchy) {
                                        SingletonUnity<CtlBtnLogic>.Instance.UpdateFireBtn();
                                    }
                                }
                                // At exactly zero endurance the axe data is reset and its object
                                // destroyed, so the next collection creates a fresh tool object.
                                if (curAxeData.Endurance == 0) {
                                    curAxeData.Reset();
                                    Destroy(mAxeObj.gameObject);
                                    mAxeObj = null;
                                    if (SingletonUnity<CtlBtnLogic>.Exists && SingletonUnity<CtlBtnLogic>.Instance.gameObject.activeInHierarchy) {
                                        SingletonUnity<CtlBtnLogic>.Instance.UpdateCollectEndurance(0);
                                    }
                                }
                                else {
                                    if (SingletonUnity<CtlBtnLogic>.Exists && SingletonUnity<CtlBtnLogic>.Instance.gameObject.activeInHierarchy) {
                                        SingletonUnity<CtlBtnLogic>.Instance.UpdateCollectEndurance(curAxeData.GetEndurancePercent());
                                    }
                                }
							});
						});
					}
				}
				else {
					SystemTipRootLogic.ShowTips(DataManager.GetTextById(2002));
					AutoMoveFinishWeaponCheck();
				}
			}
			else if(tempItemObj.CurData.ItemData.ResourceType == RESOURCE_TYPE.STONE) {
				ItemDataGameData curPickaxe = null;
                // Stone follows the tree flow with a pickaxe, a 1.2 s cooldown, the hit at 1.0 s
                // and the stance restored at 1.3 s.
                if (IsHaveTargetResourceWeapon(tempItemObj.CurData.ItemData.ResourceType, out curPickaxe)) { 
					Vector3 dir = transform.position - tempItemObj.transform.position;
					Vector3 tempMoveDir = dir.normalized;
					float tempMoveDis = 0;
					if (dir.magnitude < tempItemObj.CurData.ItemData.PrefabRadiusMeter) {
                        tempMoveDis = tempItemObj.CurData.ItemData.PrefabRadiusMeter + 1;
                    }
					else {
                        tempMoveDis = tempItemObj.CurData.ItemData.PrefabRadiusMeter;
                    }
					Vector3 targetPos = tempItemObj.transform.position + tempMoveDir * tempMoveDis;
					if (Time.time - mLastFireTime > 1.2f) {
						MoveTo(targetPos, 0.5f, () => {
							transform.DORotate(Quaternion.LookRotation(-(tempMoveDir - tempMoveDir.y * Vector3.up), Vector3.up).eulerAngles, 0.5f);
							mLastFireTime = Time.time;
							mFinalVelocity = Vector3.zero;
							mFinalAngleVelocity = Vector3.zero;
							SetFightingState(PLAYER_FIGHTING_STATE.COLLECT_STONE);
							PickAxeEffect.Clear();
							PickAxeEffect.Play();
							SoundManager.PlaySoundEffect(106, 1);
							SetLayerWeight(1, 1f, 0f, 0.3f);
                            mPickaxeObj.gameObject.SetActive(true);
							if (mCurWeaponObj != null) {
                                mCurWeaponObj.gameObject.SetActive(false);
                            }
							mCollectResourceHandle.Cancel();
							vp_Timer.In(1.3f, () => {
								SetLayerWeight(1, 0f, 1f, 0.3f);
								SetFightingState(PLAYER_FIGHTING_STATE.IDLE);
                                AutoMoveFinishWeaponCheck();
                                if (mPickaxeObj != null) {
                                    mPickaxeObj.gameObject.SetActive(false);
                                }

                                if (mCurWeaponObj != null) {
                                    mCurWeaponObj.gameObject.SetActive(true);
                                }
							}, mCollectResourceHandle);
							vp_Timer.In(1, () => {
								tempItemObj.CollectItem(curPickaxe.EquipData.Atk);
                                curPickaxe.Endurance--;
                                if (mCurWeaponObj != null && curPickaxe.UUId == mCurWeaponObj.WeaponData.ItemData.UUId) {
                                    mCurWeaponObj.WeaponData.ItemData.Endurance--;
                                    if (mCurWeaponObj.WeaponData.ItemData.Endurance < GameDefine.EquipAlarmVal) {//耐久度警告
                                        if (mCurWeaponObj.WeaponData.ItemData.Endurance <= 0)//收取工具提示
                                        {
                                            UnEquipItem(mCurWeaponObj.WeaponData.ItemData, null, true);
                                        }
                                    }
                                    if (SingletonUnity<CtlBtnLogic>.Exists && SingletonUnity<CtlBtnLogic>.Instance.gameObject.activeInHierarchy) {
                                        SingletonUnity<CtlBtnLogic>.Instance.UpdateFireBtn();
                                    }
                                }
								if(curPickaxe.Endurance == 0) {
                                    curPickaxe.Reset();
									Destroy(mPickaxeObj.gameObject);
									mPickaxeObj = null;
									if (SingletonUnity<CtlBtnLogic>.Exists && SingletonUnity<CtlBtnLogic>.Instance.gameObject.activeInHierarchy) {
										SingletonUnity<CtlBtnLogic>.Instance.UpdateCollectEndurance(0);
									}
								}
								else {
									if (SingletonUnity<CtlBtnLogic>.Exists && SingletonUnity<CtlBtnLogic>.Instance.gameObject.activeInHierarchy) {
                                        SingletonUnity<CtlBtnLogic>.Instance.UpdateCollectEndurance(curPickaxe.GetEndurancePercent());
									}
								}
							});
						});
					}

				}
				else {
					SystemTipRootLogic.ShowTips(DataManager.GetTextById(2003));
					AutoMoveFinishWeaponCheck();
				}
            }
		}
		else if(curCollectTarget.ObjType == OBJ_TYPE.BUILDING)
        {
			// The building stand point is computed from PrefabRadiusMeter the same way as for
			// resources.
			BuildingItemObj buildingObj = curCollectTarget.gameObject.GetComponent<BuildingItemObj>();
			Vector3 dir = transform.position - buildingObj.transform.position;
			Vector3 tempMoveDir = dir.normalized;
			float tempMoveDis = 0;
			if (dir.magnitude < buildingObj.CurData.ItemData.PrefabRadiusMeter) {
                tempMoveDis = buildingObj.CurData.ItemData.PrefabRadiusMeter + 1;
            }
			else {
                tempMoveDis = buildingObj.CurData.ItemData.PrefabRadiusMeter;
            }
			Vector3 targetPos = buildingObj.transform.position + tempMoveDir * tempMoveDis;

			// Boxes: below 200 HP the box is still being built. With no resource requirement a
			// loop animation builds it; otherwise the building UI asks for resources. At 200 HP or
			// more the box contents open directly.
			if (buildingObj.CurData.BuildingData.BuildingFunctionTypeE == BUILDING_FUNCTION_TYPE.BOX)// box
            {
				MoveTo(targetPos, 0.5f, () => {
					transform.DORotate(Quaternion.LookRotation(-(tempMoveDir - tempMoveDir.y * Vector3.up), Vector3.up).eulerAngles, 0.5f);
					mLastFireTime = Time.time;
					mFinalVelocity = Vector3.zero;
					mFinalAngleVelocity = Vector3.zero;
					SetFightingState(PLAYER_FIGHTING_STATE.IDLE);
					if (buildingObj.CurData.HP < 200) {
                        if (buildingObj.CurData.BuildingData.ResourceIdList.Count == 0) {
                            PlayBuildingLoopAnim(buildingObj.CurData.BuildingData, () => {
                                BuildingFinishAction(buildingObj);
                            }, DataManager.GetTextById(1002));
                        }
                        else {
                            SingletonUnity<UIManager>.Instance.ShowUI(UIInfo.BuildingRoot, (bool a, object b) => {
                                SingletonUnity<BuildingRootLogic>.Instance.Reset(buildingObj.CurData, buildingObj);
                            });
                        }
                    }
					else {
						SingletonUnity<UIManager>.Instance.ShowUI(UIInfo.BoxRoot, (bool a, object b) => {
							SingletonUnity<BoxRootLogic>.Instance.Reset((buildingObj as BoxObj).BoxContainer, buildingObj.ID);
						});
					}
				});
			}
			else if (buildingObj.CurData.BuildingData.BuildingFunctionTypeE == BUILDING_FUNCTION_TYPE.DISAPPEAR)// restore
            {
				MoveTo(targetPos, 1, () => {
					transform.DORotate(Quaternion.LookRotation(-(tempMoveDir - tempMoveDir.y * Vector3.up), Vector3.up).eulerAngles, 0.5f);
					mLastFireTime = Time.time;
					mFinalVelocity = Vector3.zero;
					mFinalAngleVelocity = Vector3.zero;
					SetFightingState(PLAYER_FIGHTING_STATE.IDLE);
					if (buildingObj.CurData.BuildingData.ResourceIdList.Count == 0) {
                        PlayBuildingLoopAnim(buildingObj.CurData.BuildingData, () => {
                            BuildingFinishAction(buildingObj);
                        }, DataManager.GetTextById(1004));
                    }
                    else {
                        SingletonUnity<UIManager>.Instance.ShowUI(UIInfo.BuildingRoot, (bool a, object b) => {
                            SingletonUnity<BuildingRootLogic>.Instance.Reset(buildingObj.CurData, buildingObj);
                        });
                    }
				});
			}
			else if (buildingObj.CurData.ItemData.BuildingType == BUILDING_TYPE.IRON_HOUSE)// produce item
            {
                buildingObj.OnClickProduceBtn();
            }
			else if (buildingObj.CurData.ItemData.BuildingType == BUILDING_TYPE.ITEM_HOUSE)// produce item
            {
                buildingObj.OnClickProduceBtn();
            }
            else if (buildingObj.CurData.ItemData.BuildingType == BUILDING_TYPE.STORE_HOUSE)// produce item
            {
                buildingObj.OnClickProduceBtn();
            }
            else if (buildingObj.CurData.ItemData.BuildingType == BUILDING_TYPE.MAIL_BOX)// produce item
            {
                buildingObj.OnClickProduceBtn();
            }
		}
	}

    /// <summary>
    /// Finishes a timed build. DISAPPEAR recycles the scene item; BOX opens its contents if the
    /// player is alive and sets HP to 200, the mark of a finished box in CollectResource; NORMAL
    /// sets HP to 100. Every path re-applies the gun stance and plays sound effect 113.
    /// </summary>
    public void BuildingFinishAction(BuildingItemObj obj) {
        if (obj.CurData.BuildingData.BuildingFunctionTypeE == BUILDING_FUNCTION_TYPE.DISAPPEAR) {
            SingletonDontDestoryUnity<GameManager>.Instance.CurSceneManager.RecycleSceneItemById(obj.ID);
            obj.BuildingFinishAction();
        }
        else if (obj.CurData.BuildingData.BuildingFunctionTypeE == BUILDING_FUNCTION_TYPE.BOX) {
            if (!IsDie) {
                SingletonUnity<UIManager>.Instance.ShowUI(UIInfo.BoxRoot, (bool a, object b) => {
                    SingletonUnity<BoxRootLogic>.Instance.Reset((obj as BoxObj).BoxContainer, obj.ID);
                    CheckTutorialEvent(TUTORIAL_STEP.WAIT_BOX_OPEN);
                });
                obj.CurData.HP = 200;
            }
        }
        else if (obj.CurData.BuildingData.BuildingFunctionTypeE == BUILDING_FUNCTION_TYPE.NORMAL) {
			obj.CurData.HP = 100;
			obj.BuildingFinishAction();
            CheckTutorialEvent(TUTORIAL_STEP.WAIT_STORE_BUILD);
		}
        AutoMoveFinishWeaponCheck();
        SoundManager.PlaySoundEffect(113, 1);
    }

    public void RotateFaceTo(Vector3 dir, float duration) {
        transform.DORotate(Quaternion.LookRotation(dir, Vector3.up).eulerAngles, duration);
    }

    /// <summary>
    /// Prefers an equipped weapon matching the resource type, otherwise searches the backpack. Any
    /// match also makes sure the hidden axe or pickaxe object exists for trees or stone. It returns
    /// true when a tool was found.
    /// </summary>
    private bool IsHaveTargetResourceWeapon(RESOURCE_TYPE resourceType, out ItemDataGameData curWeaponData) {
        ItemDataGameData item = EquipPackContainer.GetItemByIndex((int)EQUIP_PART_TYPE.WEAPON);
        if (!item.IsEmpty() && item.EquipData.ResourceTypeE == resourceType) {
            curWeaponData = item;
        }
        else {
            curWeaponData = ItemContainerTools.IsHaveTargetResourceWeapon(BackpackContainer, resourceType);
        }

        if (curWeaponData != null)//页面可见添加采集工具
        {
            if (curWeaponData.EquipData.ResourceTypeE == RESOURCE_TYPE.TREE) {
                CheckResourceWeapon(ref mAxeObj, curWeaponData);
            }
            else if (curWeaponData.EquipData.ResourceTypeE == RESOURCE_TYPE.STONE) {
                CheckResourceWeapon(ref mPickaxeObj, curWeaponData);
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Takes the field by ref so it can replace it. With no object it instantiates the prefab
    /// hidden under WeaponRoot; a different prefab name destroys and rebuilds it; the same prefab
    /// only gets a new item-data object.
    /// </summary>
    private void CheckResourceWeapon(ref WeaponBaseObj curObj, ItemDataGameData curWeaponData) {
        if (curObj == null) {
            GameObject itemObj = ResourcesManager.LoadAndInstantiate("WeaponPrefab/" + curWeaponData.EquipData.PrefabName) as GameObject;
            itemObj.transform.parent = WeaponRoot;
            itemObj.transform.localPosition = Vector3.zero;
            itemObj.transform.localRotation = Quaternion.identity;
            itemObj.transform.localScale = Vector3.one;
            curObj = itemObj.GetComponent<WeaponBaseObj>();
            itemObj.gameObject.SetActive(false);

            EquipBaseGameData tempData = new EquipBaseGameData();
            tempData.ItemData = new ItemDataGameData(curWeaponData);
            curObj.Reset(tempData);
        }
        else {
            if (!curObj.WeaponData.ItemData.EquipData.PrefabName.Equals(curWeaponData.EquipData.PrefabName)) {
                Destroy(curObj.gameObject);
                curObj = null;
                GameObject itemObj = ResourcesManager.LoadAndInstantiate("WeaponPrefab/" + curWeaponData.EquipData.PrefabName) as GameObject;
                itemObj.transform.parent = WeaponRoot;
                itemObj.transform.localPosition = Vector3.zero;
                itemObj.transform.localRotation = Quaternion.identity;
                itemObj.transform.localScale = Vector3.one;
                curObj = itemObj.GetComponent<WeaponBaseObj>();
                itemObj.gameObject.SetActive(false);

                EquipBaseGameData tempData = new EquipBaseGameData();
                tempData.ItemData = new ItemDataGameData(curWeaponData);
                curObj.Reset(tempData);
            }
            else
            {
                curObj.WeaponData.ItemData = new ItemDataGameData(curWeaponData);
            }
        }
    }

    /// <summary>
    /// Hides the held weapon for a "CollectItemLoop" loop of t seconds, with no progress bar, and
    /// re-shows it on success or interruption.
    /// </summary>
    public void ProduceItem(float t) {
        if (mCurWeaponObj != null) {
            mCurWeaponObj.gameObject.SetActive(false);
        }
        PlayLoopAnima("CollectItemLoop", t, () => {
            if (mCurWeaponObj != null) {
                mCurWeaponObj.gameObject.SetActive(true);
            }
        }, () => {
            if (mCurWeaponObj != null) {
                mCurWeaponObj.gameObject.SetActive(true);
            }
        }, false, string.Empty);
    }

    /// <summary>
    /// Plays "GetItem" and cross-fades back to the stance's grounded state (slot 0) after 1 s.
    /// </summary>
    public void GetItem() {
        mAnimator.CrossFade("GetItem", 0.3f);
        vp_Timer.In(1, () => {
            mAnimator.CrossFade(mAnimatorStateHash[0], 0.3f);
        });
    }

    /// <summary>
    /// Gun stances only: finishes the weapon data's reload, copies its endurance to the equip-pack
    /// item and refills the magazine to min(MaxBullet, endurance). Max 30 with endurance 12 gives
    /// 12.
    /// </summary>
    private void OnReloadFinished() {
        if (mCurWeaponTypeState == PLAYER_WEAPONTYPE_STATE.PISTOL || mCurWeaponTypeState == PLAYER_WEAPONTYPE_STATE.RIFLE || mCurWeaponTypeState == PLAYER_WEAPONTYPE_STATE.SHOTGUN) {
            mCurGunWeaponObj.WeaponData.OnReloadFinished();
            PlayerData.EquipPackContainer.ItemList[(int)(EQUIP_PART_TYPE.WEAPON)].Endurance = mCurGunWeaponObj.WeaponData.CurEndurance;
            mCurGunWeaponObj.CurBullet = Mathf.Min(mCurGunWeaponObj.MaxBullet, mCurGunWeaponObj.WeaponData.CurEndurance);
            SetFightingState(PLAYER_FIGHTING_STATE.AIM);
        }
    }

    /// <summary>
    /// On layer 1 in armed stances, in the listed fighting states, and when not vaulting or
    /// force-running, the character looks at a point 50 units ahead of the camera at weight 1 and
    /// body weight 1, with head and eye weights 0.
    /// </summary>
    void OnAnimatorIK(int layer) {
        if (!IsCanDoAction()) {
            return;
        }
        if (mCurWeaponTypeState == PLAYER_WEAPONTYPE_STATE.PISTOL || mCurWeaponTypeState == PLAYER_WEAPONTYPE_STATE.RIFLE || mCurWeaponTypeState == PLAYER_WEAPONTYPE_STATE.SHOTGUN || mCurWeaponTypeState == PLAYER_WEAPONTYPE_STATE.BOMB) {
            if (Time.timeScale > 0 && layer == 1) {
                if (mCurFightingState == PLAYER_FIGHTING_STATE.AIM || mCurFightingState == PLAYER_FIGHTING_STATE.SHOOT
                || mCurFightingState == PLAYER_FIGHTING_STATE.IDLE || mCurFightingState == PLAYER_FIGHTING_STATE.ATTACK_HOLD
                || mCurFightingState == PLAYER_FIGHTING_STATE.HEAVY_ATTACK) {
                    if (mCurMovingAnimatorState != PLAYER_MOVING_ANIMATOR_STATE.JUMPHIGH && !mIsForceForwardRun) {
                        mAnimator.SetLookAtPosition(mMainCamera.transform.position + mMainCamera.transform.forward * 50);
                        mAnimator.SetLookAtWeight(1, 1, 0, 0);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Common gate for movement, stance, fire and IK: blocked while dead, using an item or in a
    /// loop animation.
    /// </summary>
    private bool IsCanDoAction() {
        if (IsDie || mIsUsingItem || mLoopAnimaFlag) {
            return false;
        }
        return true;
    }

    private bool mForceSetSpeedFlag;
    private Vector3 mForceSetVelocity;
    private Vector3 mForceSetAngleVelocity;

    /// <summary>
    /// Makes the next FixedUpdate set velocity and spin directly, once. The final targets are set
    /// too, so later physics steps keep aiming at them until something else writes them.
    /// </summary>
    public void ForceSetSpeed(Vector3 velocity, Vector3 angleVelocity) {
        mForceSetSpeedFlag = true;
        mForceSetVelocity = velocity;
        mForceSetAngleVelocity = angleVelocity;
        mFinalVelocity = velocity;
        mFinalAngleVelocity = angleVelocity;
    }

    /// <summary>
    /// Offsets of the bomb preview's aim point from the camera: BombForwardDis ahead and
    /// BombRightDis to the left, because it is subtracted along right.
    /// </summary>
    public float BombForwardDis = 3;
    public float BombRightDis;

    //更新校验角色移动当前状态
    void Update() {
        BaseUpdate();
        if (mCurMovingAnimatorState == PLAYER_MOVING_ANIMATOR_STATE.JUMPHIGH) {
            // The JumpHigh flag is cleared every frame during the vault so it fires only once.
            // MatchTarget pulls the right hand to the ledge point between 19% and 30% of the clip,
            // with full position and rotation weight.
            mAnimator.SetBool(ParameterJumpHighBoolHash, false);
            mAnimator.MatchTarget(mJumpHighTargetPos, mJumpHighTargetQua, AvatarTarget.RightHand, new MatchTargetWeightMask(new Vector3(1, 1, 1), 1), 0.19f, 0.3f);
            // Past 80% of the clip (per the snapshot taken in Move), physics and gravity come back
            // and layer 1 fades back in over 0.3 s.
            if (mCurStateInfo.normalizedTime > 0.8f) {
                mRigidbody.isKinematic = false;
                mRigidbody.useGravity = true;
                SetLayerWeight(1, 0f, 1f, 0.3f);
            }
        }

        UpdateLayerWeight();
        UpdateMoveCheck();
        if (IsDie || mIsUsingItem || mCurFightingState == PLAYER_FIGHTING_STATE.COLLECT_GRASS || mCurFightingState == PLAYER_FIGHTING_STATE.COLLECT_WOOD || mCurFightingState == PLAYER_FIGHTING_STATE.COLLECT_STONE) {
            mFinalVelocity = Vector3.zero;
        }

        if (mCurWeaponTypeState == PLAYER_WEAPONTYPE_STATE.PISTOL || mCurWeaponTypeState == PLAYER_WEAPONTYPE_STATE.RIFLE || mCurWeaponTypeState == PLAYER_WEAPONTYPE_STATE.SHOTGUN) {
            if (mCurRecoilAngle > 0) {
                // Gun recoil decays at the weapon's RecoilDownSpeedF per second and snaps to zero
                // on the first frame it is no longer positive; other stances decay at a flat 15
                // per second.
                mCurRecoilAngle -= Time.deltaTime * mCurWeaponObj.WeaponData.ItemData.EquipData.RecoilDownSpeedF;
            }
            else {
                mCurRecoilAngle = 0;
            }
        }
        else {
            if (mCurRecoilAngle > 0) {
                mCurRecoilAngle -= Time.deltaTime * 15;
            }
        }
        // Overwrites the camera's whole local rotation each frame, so its local pitch is the
        // negated recoil angle (recoil tilts the view up) and local yaw and roll stay at zero.
        mMainCamera.transform.localEulerAngles = new Vector3(-mCurRecoilAngle, 0, 0);

        // While holding a bomb, the preview arc is rebuilt every frame from the throw origin
        // toward the camera aim point at speed 20, and FireBomb later launches along it.
        if (mCurWeaponTypeState == PLAYER_WEAPONTYPE_STATE.BOMB && mCurFightingState == PLAYER_FIGHTING_STATE.ATTACK_HOLD) {
            if (!BombBallisticEffect.gameObject.activeInHierarchy)
            {
                BombBallisticEffect.gameObject.SetActive(true);
            }
            BombBallisticEffect.Reset(PlayerBombStartPos.position, (mMainCamera.transform.position + mMainCamera.transform.forward * BombForwardDis - mMainCamera.transform.right * BombRightDis - PlayerBombStartPos.position).normalized, 20);
        }
    }

    //角色物理
    void FixedUpdate() {
        if (!mForceSetSpeedFlag) {
            mRigidbody.AddForce((mFinalVelocity - mRigidbody.velocity) * 50, ForceMode.Acceleration);
            mRigidbody.angularVelocity = Vector3.Lerp(mRigidbody.angularVelocity, mFinalAngleVelocity, Time.fixedDeltaTime * 10);
        }
        else {
            // A forced speed is applied exactly once, then normal steering resumes.
            mForceSetSpeedFlag = false;
            mRigidbody.velocity = mForceSetVelocity;
            mRigidbody.angularVelocity = mForceSetAngleVelocity;
        }
    }
    /// <summary>
    /// Lower-body twist state used by LateUpdate; only mLowerBodyDeltaAngle reaches the bones.
    /// </summary>
    private float mLowerBodyDeltaAngle;
    private Vector3 mLowerBodyForward;
    private Vector3 mLowerBodyForwardTarget;
    public Transform RootBone;

    public Transform upperBodyBone;

    private float mSourceLayerWeight;
    private float mTargetLayerWeight;
    private float mEnterSetLayerWeightTime;
    private int mTargetLayerIndex;
    private float mLayerWeightCrossRate;
    private float mExitForceForwardRunStartTime;

    //更新人物收尾函数
    void LateUpdate() {
        if (IsCanDoAction() && IsForceMoveForward() && !mAnimator.IsInTransition(0) && mCurStateInfo.tagHash == TagHashGrounded && mIsGrounded) {
            mCurStateInfo = mAnimator.GetCurrentAnimatorStateInfo(0);
            // Speed 2 gives 0, 0.5 gives 1; the twist is computed only while the rate is below 1,
            // meaning speed above 0.5.
            float tempSpeedRate = Mathf.InverseLerp(mMinWalkSpeed, mMaxIdleSpeed, mCurSpeed);
            if (tempSpeedRate < 1) {
                float tempTargetAngle = 0;
                if (mCurStateInfo.nameHash == IdleStateNameHash) {
                    tempTargetAngle = 0;
                }
                else {
                    Vector3 tempTargetV = transform.forward;
                    for (int i = 0; i < MoveAnimationList.Length; i++) {
                        if (mCurStateInfo.nameHash == MoveAnimationList[i].StateHash) {
                            tempTargetV = transform.rotation * MoveAnimationList[i].Velocity;
                            break;
                        }
                    }
                    // A clip authored at 0° with the player actually moving at 30° gives a 30°
                    // target, approached at 10 × deltaTime per frame.
                    tempTargetAngle = Mathf.DeltaAngle(MathUtil.HorizontalAngle(tempTargetV), MathUtil.HorizontalAngle(mRigidbody.velocity));
                }

                mLowerBodyDeltaAngle = Mathf.LerpAngle(mLowerBodyDeltaAngle, tempTargetAngle, Time.deltaTime * 10f);

                mLowerBodyForwardTarget = transform.forward;
                mLowerBodyForward = Quaternion.Euler(0f, mLowerBodyDeltaAngle, 0f) * mLowerBodyForwardTarget;
            }
            else {
                mLowerBodyForwardTarget = transform.forward;
                mLowerBodyForward = mLowerBodyForwardTarget;
                mLowerBodyDeltaAngle = Mathf.LerpAngle(mLowerBodyDeltaAngle, 0, Time.deltaTime);
            }
            Quaternion lowerBodyTurn = Quaternion.Euler(0f, mLowerBodyDeltaAngle, 0f);
            RootBone.rotation = lowerBodyTurn * RootBone.rotation;
            if (!mIsForceForwardRun) {
                // While force-running the upper body is not counter-rotated, so the whole body
                // follows the twist.
                upperBodyBone.rotation = Quaternion.Inverse(lowerBodyTurn) * upperBodyBone.rotation;
            }
        }
        else {
            mLowerBodyForwardTarget = transform.forward;
            mLowerBodyForward = mLowerBodyForwardTarget;
            mLowerBodyDeltaAngle = Mathf.LerpAngle(mLowerBodyDeltaAngle, 0, Time.deltaTime);
        }

    }

    /// <summary>
    /// True for the pistol, rifle, shotgun and bomb stances, i.e. everything but FREE; the armed
    /// movement mode and camera-yaw turning key off this.
    /// </summary>
    public bool IsForceMoveForward() {
        if (mCurWeaponTypeState == PLAYER_WEAPONTYPE_STATE.PISTOL || mCurWeaponTypeState == PLAYER_WEAPONTYPE_STATE.RIFLE || mCurWeaponTypeState == PLAYER_WEAPONTYPE_STATE.SHOTGUN || mCurWeaponTypeState == PLAYER_WEAPONTYPE_STATE.BOMB) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Blends the tracked layer from source to target using real time. Mathf.Lerp clamps t, so
    /// after crossTime the weight stays at the target; with crossTime 0.3 it is halfway after 0.15
    /// s, even while the game is paused.
    /// </summary>
    void UpdateLayerWeight() {
        mAnimator.SetLayerWeight(mTargetLayerIndex, Mathf.Lerp(mSourceLayerWeight, mTargetLayerWeight, (Time.realtimeSinceStartup - mEnterSetLayerWeightTime) * mLayerWeightCrossRate));
    }

    /// <summary>
    /// Only one layer blend is tracked at a time. A new call replaces the previous one and starts
    /// from the given source weight, not from the layer's current weight.
    /// </summary>
    void SetLayerWeight(int targetLayer, float sourceWeight, float targetWeight, float crossTime) {
        mTargetLayerIndex = targetLayer;
        mSourceLayerWeight = sourceWeight;
        mTargetLayerWeight = targetWeight;
        mLayerWeightCrossRate = 1 / crossTime;
        mEnterSetLayerWeightTime = Time.realtimeSinceStartup;
    }

    /// <summary>
    /// Refused within 0.5 s of leaving force-run or firing. On entry layer 1 fades out over 0.2 s.
    /// </summary>
    public void EnterForceRun() {
        if (Time.realtimeSinceStartup - mExitForceForwardRunStartTime > 0.5f) {
            mIsForceForwardRun = true;
            SetLayerWeight(1, 1, 0, 0.2f);
        }
    }

    /// <summary>
    /// Fades layer 1 back in over 0.1 s and stamps the exit time only when force-run was actually
    /// on.
    /// </summary>
    public void ExitForceRun() {
        if (mIsForceForwardRun) {
            SetLayerWeight(1, 0, 1, 0.1f);
            mExitForceForwardRunStartTime = Time.realtimeSinceStartup;
        }
        mIsForceForwardRun = false;
    }

    /// <summary>
    /// Melee and gun weapons replace whichever of the gun or melee objects exists (gun first);
    /// bombs replace the bomb object. Other weapon types are ignored.
    /// </summary>
    public void EquipWeapon(EquipBaseGameData data) {
        if (data.ItemData.EquipData.WeaponTypeE == WEAPON_TYPE.NONE) {
            EquipWeapon(mCurGunWeaponObj != null ? mCurGunWeaponObj : mCurColdWeaponObj, data);
        }
        else if (data.ItemData.EquipData.WeaponTypeE == WEAPON_TYPE.PISTOL || data.ItemData.EquipData.WeaponTypeE == WEAPON_TYPE.RIFLE || data.ItemData.EquipData.WeaponTypeE == WEAPON_TYPE.SHOTGUN) {
            EquipWeapon(mCurGunWeaponObj != null ? mCurGunWeaponObj : mCurColdWeaponObj, data);
        }
        else if (data.ItemData.EquipData.WeaponTypeE == WEAPON_TYPE.BOMB) {
            EquipWeapon(mCurBombObj, data);
        }
    }

    /// <summary>
    /// A weapon with the same prefab only takes the new data and loads nothing. Otherwise the old
    /// object is destroyed, the matching fields are cleared (both gun and melee for non-bombs), and
    /// the new one is requested asynchronously, arriving in OnLoadWeaponFinished.
    /// </summary>
    private void EquipWeapon(WeaponBaseObj curWeaponObj, EquipBaseGameData curData) {

        if (curWeaponObj != null) {
            if (curWeaponObj.WeaponData.ItemData.EquipData.PrefabName.Equals(curData.ItemData.EquipData.PrefabName)) {
                curWeaponObj.WeaponData = curData;
                return;
            }
            else {
                Destroy(curWeaponObj.gameObject);
                curWeaponObj = null;
                if (curData.ItemData.EquipData.WeaponTypeE == WEAPON_TYPE.BOMB) {
                    mCurBombObj = null;
                }
                else {
                    mCurGunWeaponObj = null;
                    mCurColdWeaponObj = null;
                }
            }
        }
        Singleton<ObjManager>.Instance.GetWeaponObj(curData, OnLoadWeaponFinished);
    }

    /// <summary>
    /// Parents the loaded weapon under WeaponRoot with a neutral local transform and moves it and
    /// its children to layer 18. The object stays visible and becomes mCurWeaponObj only if the
    /// current stance matches its type; otherwise it is hidden.
    /// </summary>
    void OnLoadWeaponFinished(GameObject obj, EquipBaseGameData data) {
        obj.transform.parent = WeaponRoot;
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localRotation = Quaternion.identity;
        obj.transform.localScale = Vector3.one;

        NGUITools.SetLayer(obj, 18);
        if (data.ItemData.EquipData.WeaponTypeE == WEAPON_TYPE.PISTOL || data.ItemData.EquipData.WeaponTypeE == WEAPON_TYPE.RIFLE || data.ItemData.EquipData.WeaponTypeE == WEAPON_TYPE.SHOTGUN) {
            mCurGunWeaponObj = obj.GetComponent<WeaponGunObj>();

            mCurGunWeaponObj.Reset(data);
            // A freshly loaded gun starts with a full magazine.
            mCurGunWeaponObj.CurBullet = mCurGunWeaponObj.MaxBullet;

            if (mCurWeaponTypeState != PLAYER_WEAPONTYPE_STATE.PISTOL && mCurWeaponTypeState != PLAYER_WEAPONTYPE_STATE.RIFLE && mCurWeaponTypeState != PLAYER_WEAPONTYPE_STATE.SHOTGUN) {
                obj.SetActive(false);
            }
            else {
                mCurWeaponObj = mCurGunWeaponObj;
            }
        }
        else if (data.ItemData.EquipData.WeaponTypeE == WEAPON_TYPE.NONE) {
            mCurColdWeaponObj = obj.GetComponent<WeaponBaseObj>();
            mCurColdWeaponObj.Reset(data);
            if (mCurWeaponTypeState != PLAYER_WEAPONTYPE_STATE.FREE) {
                obj.SetActive(false);
            }
            else {
                mCurWeaponObj = mCurColdWeaponObj;
            }
        }
        else if (data.ItemData.EquipData.WeaponTypeE == WEAPON_TYPE.BOMB) {
            mCurBombObj = obj.GetComponent<WeaponBaseObj>();
            mCurBombObj.Reset(data);
            if (mCurWeaponTypeState != PLAYER_WEAPONTYPE_STATE.BOMB) {
                obj.SetActive(false);
            }
            else {
                mCurWeaponObj = mCurBombObj;
            }
        }
    }

    public void SelectTarget(Obj target) {
        mCurSelectTarget = target;
    }

    /// <summary>
    /// Updates the selection circle and the collect button. Stone or trees with a matching tool
    /// enable that tool's button and show its endurance; other resources, or missing tools, show
    /// the generic grass button, as do buildings. Anything else, or null, disables it.
    /// </summary>
    public void UpdatePreSelectTarget(Obj target) {
        mPreSelectTarget = target;
        SingletonUnity<SelectCircle>.Instance.UpdateSelectTarget(target);
        if (target == null) {
            SingletonUnity<CtlBtnLogic>.Instance.DisableCollectBtn();
        }
        else if (target.ObjType == OBJ_TYPE.RESOURCE) {
            ResourceItemObj tempItemObj = target as ResourceItemObj;
            if (tempItemObj.CurData.ItemData.ResourceType == RESOURCE_TYPE.STONE) {
                ItemDataGameData curPickaxeGameData = null;
                if (IsHaveTargetResourceWeapon(tempItemObj.CurData.ItemData.ResourceType, out curPickaxeGameData)) {
                    SingletonUnity<CtlBtnLogic>.Instance.EnableCollectBtn(RESOURCE_TYPE.STONE);
                    SingletonUnity<CtlBtnLogic>.Instance.UpdateCollectEndurance(curPickaxeGameData.GetEndurancePercent());
                }
                else {
                    SingletonUnity<CtlBtnLogic>.Instance.EnableCollectBtn(RESOURCE_TYPE.GRASS);
                }
            }
            else if (tempItemObj.CurData.ItemData.ResourceType == RESOURCE_TYPE.TREE) {
                ItemDataGameData curAxeGameData = null;
                if (IsHaveTargetResourceWeapon(tempItemObj.CurData.ItemData.ResourceType, out curAxeGameData)) {
                    SingletonUnity<CtlBtnLogic>.Instance.EnableCollectBtn(RESOURCE_TYPE.TREE);
                    SingletonUnity<CtlBtnLogic>.Instance.UpdateCollectEndurance(curAxeGameData.GetEndurancePercent());
                }
                else {
                    SingletonUnity<CtlBtnLogic>.Instance.EnableCollectBtn(RESOURCE_TYPE.GRASS);
                }
            }
            else {
                SingletonUnity<CtlBtnLogic>.Instance.EnableCollectBtn(RESOURCE_TYPE.GRASS);

            }
        }
        else if (target.ObjType == OBJ_TYPE.BUILDING) {
            SingletonUnity<CtlBtnLogic>.Instance.EnableCollectBtn(RESOURCE_TYPE.GRASS);
        }
        else {
            SingletonUnity<CtlBtnLogic>.Instance.DisableCollectBtn();
        }
    }

    private float lastFireHitTime;

    /// <summary>
    /// Throttles repeated fire damage to one hit per GameDefine.FireDamageInterval.
    /// </summary>
    public void FireHitDamage(int atk, int npcId) {
        if (Time.time - lastFireHitTime > GameDefine.FireDamageInterval) {
            lastFireHitTime = Time.time;
            ChangeHpDamage(atk, npcId);
        }
    }

    /// <summary>
    /// While alive, each hit takes one endurance point from the head, body and leg armour before
    /// damage is reduced by current defence.
    /// </summary>
    public override void ChangeHpDamage(int atk, int param = 0) {
        if (!IsDie)//扣除装备耐久度
        {
            ReduceEquipEndurance(EQUIP_PART_TYPE.HEAD, 1);
            ReduceEquipEndurance(EQUIP_PART_TYPE.BODY, 1);
            ReduceEquipEndurance(EQUIP_PART_TYPE.LEG, 1);
        }
        int hurt = GameDefine.GetAtkVal(atk, AttributeGameData.CurDef);
        ChangeHP(AttributeGameData.CurHp - hurt, DAMAGE_TYPE.NPC, param);
    }

    /// <summary>
    /// Empty slots are skipped. Below the alarm value the equipment UI refreshes, and at zero or
    /// less the piece is removed and deleted.
    /// </summary>
    private void ReduceEquipEndurance(EQUIP_PART_TYPE part, int val) {
        ItemDataGameData data = EquipPackContainer.GetItemByIndex((int)part);
        if (data != null && !data.IsEmpty()) {
            data.Endurance -= val;
            if (data.Endurance < GameDefine.EquipAlarmVal) {
                if (data.Endurance <= 0) {
                    UnEquipItem(data, null, true);
                }
                PlayerInfoRootLogic.UpdateEquipInfo();
            }
        }
    }

    /// <summary>
    /// CurDef becomes the sum of head, body and leg Def with no base value. Cold defence starts
    /// from the value read from PlayerData.ColdDefVal, adds each piece's ColdDefVal and is written
    /// back there.
    /// </summary>
    public void UpdateAttributeVal() {
        int defVal = 0;
        ItemDataGameData head = EquipPackContainer.GetItemByIndex((int)EQUIP_PART_TYPE.HEAD);
        ItemDataGameData body = EquipPackContainer.GetItemByIndex((int)EQUIP_PART_TYPE.BODY);
        ItemDataGameData leg = EquipPackContainer.GetItemByIndex((int)EQUIP_PART_TYPE.LEG);

        int coldDefVal = PlayerData.ColdDefVal;
        if (!head.IsEmpty()) {
            defVal += head.EquipData.Def;
            coldDefVal += head.EquipData.ColdDefVal;
        }
        if (!body.IsEmpty()) {
            defVal += body.EquipData.Def;
            coldDefVal += body.EquipData.ColdDefVal;
        }
        if (!leg.IsEmpty()) {
            defVal += leg.EquipData.Def;
            coldDefVal += leg.EquipData.ColdDefVal;
        }
        AttributeGameData.CurDef = defVal;

        PlayerData.ColdDefVal = coldDefVal;
    }

    /// <summary>
    /// Handles HP changes while alive. Damage triggers the hit board, the hit reaction and one
    /// remark for the highest threshold crossed: 90 to 40 crosses both 80 and 50 but shows only the
    /// first message. HP is then clamped, overlays updated, UI told the old and new values, and
    /// death checked.
    /// </summary>
    public override void ChangeHP(int newHP, DAMAGE_TYPE type, int param = 0) {
        if (!IsDie) {
            int offset = AttributeGameData.CurHp - newHP;
            if (offset > 0) {
                UpdateHpBoard(offset);
                OnBeaton();
                if (AttributeGameData.CurHp >= 80 && newHP < 80) {
                    PlayerDialog.StaticShowWord(DataManager.GetTextById(3501));
                }
                else if (AttributeGameData.CurHp >= 50 && newHP < 50) {
                    PlayerDialog.StaticShowWord(DataManager.GetTextById(3502));
                }
                else if (AttributeGameData.CurHp >= 25 && newHP < 25) {
                    PlayerDialog.StaticShowWord(DataManager.GetTextById(3503));
                }
            }
            if (newHP < 0) {
                newHP = 0;
            }
            // The low-HP overlay shows only between 1 and HpTipVal; at 0 or above the threshold it
            // closes.
            if (newHP <= GameDefine.HpTipVal && newHP > 0) {
                SingletonUnity<UIManager>.Instance.ShowUI(UIInfo.BloodRoot, (bool a, object b) => {
                    SingletonUnity<BloodRootLogic>.Instance.ShowBlood();
                });
            }
            else {
                if (SingletonUnity<BloodRootLogic>.IsActive) {
                    SingletonUnity<BloodRootLogic>.Instance.CloseBlood();
                }
            }
            // Before the start tutorial is finished, or in a debug build, HP never drops below 50,
            // so the player cannot die there.
            if (!SingletonDontDestoryUnity<GameManager>.Instance.IsTutorialFinish(TUTORIAL_TYPE.START_TUTORIAL) || SingletonDontDestoryUnity<GameManager>.Instance.IsDebugBuild) {
                if (newHP < 50) {
                    newHP = 50;
                }
            }
            PlayerInfoRootLogic.UpdateHP(newHP, AttributeGameData.CurHp);
            BackPackRootLogic.UpdateHp(newHP, AttributeGameData.CurHp);
            AttributeGameData.CurHp = newHP;
            if (AttributeGameData.CurHp <= 0) {
                OnDie(type, param);
            }
            // The hit-reaction cross-fade plays only in IDLE or AIM, so attacks and reloads are
            // not interrupted.
            if (mCurFightingState == PLAYER_FIGHTING_STATE.IDLE || mCurFightingState == PLAYER_FIGHTING_STATE.AIM) {
                mAnimator.CrossFade("AttackedState", 0.1f);
            }
            SingletonUnity<CtlBtnLogic>.Instance.UpdateShopBtn();
            // Damage from a specific NPC id adds that NPC's poison value.
            if (type == DAMAGE_TYPE.NPC && param != 0) {
                NpcData tempHurtNpcData = DataManager.GetNpcDataById(param);
                PlayerData.PoisonVal += tempHurtNpcData.PoisonValue;
            }
        }
    }
    public DelegateDefine.NoParamDelegate onBeaton;
    /// <summary>
    /// Runs the external hook, plays sound effect 111 and plays the main camera's legacy Animation
    /// component if it has one.
    /// </summary>
    public virtual void OnBeaton() {
        if (onBeaton != null) {
            onBeaton();
        }
        SoundManager.PlaySoundEffect(111, 1);
        if (mMainCamera.animation != null) {
            mMainCamera.animation.Play();
        }
    }
    /// <summary>
    /// Runs once per death. It interrupts loop animations, stops movement and physics, fades out
    /// layer 1 and plays "Die", then logs the death cause plus a general death event and stores the
    /// cause in PlayerPrefs.
    /// </summary>
    public virtual void OnDie(DAMAGE_TYPE type, int param) {
        if (IsDie) {
            return;
        }
        IsDie = true;
        BreakLoopAnimaHandle();
        StopMove();
        ForceSetSpeed(Vector3.zero, Vector3.zero);
        mRigidbody.velocity = Vector3.zero;
        mRigidbody.angularVelocity = Vector3.zero;
        SetLayerWeight(1, 1f, 0f, 0.1f);
        mAnimator.CrossFade("Die", 0.3f);
        if (type == DAMAGE_TYPE.NPC) {
            Platform.flurryLogEventMap(219, param.ToString());
        }
        else if (type == DAMAGE_TYPE.COLD) {
            Platform.flurryLogEventMap(229);
        }
        else if (type == DAMAGE_TYPE.HUNGRY) {
            Platform.flurryLogEventMap(227);
        }
        else if (type == DAMAGE_TYPE.POISON) {
            Platform.flurryLogEventMap(230);
        }
        else if (type == DAMAGE_TYPE.SICK) {
            Platform.flurryLogEventMap(231);
        }
        else if (type == DAMAGE_TYPE.THIRSTY) {
            Platform.flurryLogEventMap(228);
        }
        else if (type == DAMAGE_TYPE.GIVE_UP) {
            Platform.flurryLogEventMap(220);
        }
        else {
            Platform.flurryLogEventMap(226);
        }
        Platform.flurryLogEventMap(232);
        PlayerPrefs.SetInt("DeadFlag", 1);
        PlayerPrefs.SetInt("DeadType", (int)type);
        PlayerPrefs.SetInt("DeadParam", param);
        // A revive is offered while RelifeTimes is above zero, except for GIVE_UP. The counter
        // drops when the offer is shown, whether or not it is accepted.
        if (PlayerData.RelifeTimes > 0 && type != DAMAGE_TYPE.GIVE_UP) {
            PlayerData.RelifeTimes--;
            SingletonUnity<UIManager>.Instance.ShowUI(UIInfo.RelifeRoot, (bool a, object b) => {
                SingletonUnity<RelifeRootLogic>.Instance.Reset("Revive", DataManager.GetTextById(5011), () => {
                    Platform.flurryLogEventMap(917);
                    ShopData data = DataManager.GetShopDataById(401);
                    // Accepting spends diamonds for shop entry 401. Only on success is the dead
                    // flag cleared, the entry's first item granted (by mail if the backpack is
                    // full), the counter saved and the player revived. A failed payment leaves the
                    // dialog open.
                    if (PlayerData.ConsumeDiamond(data.Cost_Num)) {
                        PlayerPrefs.SetInt("DeadFlag", 0);

                        ItemDataGameData tempInserBoxData = new ItemDataGameData(ITEM_CONTAINER_TYPE.BOX);
                        tempInserBoxData.ItemId = data.ItemIdList[0];
                        tempInserBoxData.StackNum = data.ItemNumList[0];
                        tempInserBoxData.IsInBag = false;
                        if (!PlayerData.BackPackContainer.AddItem(tempInserBoxData)) {
                            GetItemTipLogic.GetItem(tempInserBoxData.ItemId, tempInserBoxData.StackNum, false);
                            PlayerData.ReceiveMail(9, data.ItemIdList, data.ItemNumList, true);
                        }
                        else {
                            GetItemTipLogic.GetItem(tempInserBoxData.ItemId, tempInserBoxData.StackNum, false);
                        }
                        LocalDataSaveManager.SetRelifeTimes(PlayerData.RelifeTimes);
                        OnRelife();
                        Platform.flurryLogEventMap(918);
                        SingletonUnity<UIManager>.Instance.CloseUI(UIInfo.RelifeRoot);
                    }
                }, () => {
                    SingletonUnity<UIManager>.Instance.CloseUI(UIInfo.RelifeRoot);
                    SingletonUnity<UIManager>.Instance.ShowUI(UIInfo.DeadUIRoot, (bool b, object a) => {
                        SingletonUnity<DeadUIRootLogic>.Instance.Reset(type, param);
                    });
                });

            });
        }
        else {
            SingletonUnity<UIManager>.Instance.ShowUI(UIInfo.DeadUIRoot, (bool a, object b) => {
                SingletonUnity<DeadUIRootLogic>.Instance.Reset(type, param);
            });
        }
    }

    /// <summary>
    /// IsDie is cleared first so the gated stance and fighting-state setters below take effect. HP,
    /// hunger, thirst, cold, sickness and poison are reset, and a bomb stance is reverted after
    /// hiding the preview.
    /// </summary>
    public void OnRelife() {
        IsDie = false;
        AttributeGameData.CurHp = AttributeGameData.MaxHp;
        PlayerData.Hungry = PlayerData.MaxHungry;
        PlayerData.Thirsty = PlayerData.MaxThirsty;
        PlayerData.ColdVal = 0;
        PlayerData.SickVal = 0;
        PlayerData.IsPoison = false;
        if (CurWeaponTypeState == PLAYER_WEAPONTYPE_STATE.BOMB) {
            if (BombBallisticEffect != null && BombBallisticEffect.gameObject.activeInHierarchy) {
                BombBallisticEffect.gameObject.SetActive(false);
            }
            SetPreWeaponType();
        }
        mAnimator.CrossFade(mAnimatorStateHash[0], 0.3f);

        SetLayerWeight(1, 0f, 1f, 0.5f);
        if (IsGunState()) {
            SetFightingState(PLAYER_FIGHTING_STATE.AIM);
        }
        else {
            SetFightingState(PLAYER_FIGHTING_STATE.IDLE);
        }
        if (SingletonUnity<PlayerInfoRootLogic>.IsActive) {
            SingletonUnity<PlayerInfoRootLogic>.Instance.RelifeReset();
        }
    }

    /// <summary>
    /// Moves an item from a box or the backpack into its equip slot, putting any displaced item
    /// back into that container. It fails only when swapping to a smaller bag without enough free
    /// slots.
    /// </summary>
    public bool EquipItem(ItemDataGameData itemData, ItemDataGameData sourceItem = null) {
        ItemDataGameData tempItem = new ItemDataGameData(itemData);
        ItemContainer purposeItemContainer = null;
        if (itemData.ContainerType == ITEM_CONTAINER_TYPE.BOX) {
            purposeItemContainer = PlayerData.CurBoxContainer;
        }
        else if (itemData.ContainerType == ITEM_CONTAINER_TYPE.BACK_PACK) {
            purposeItemContainer = BackpackContainer;
        }


        ItemDataGameData curEquipItem = EquipPackContainer.GetItemByIndex(tempItem.ItemData.SubType);
        int dif = 0;
        // Bag capacity changes by the difference in BulletNum: a 10-slot bag replacing a 6-slot
        // one adds 4, and the reverse needs 4 free slots before removing them.
        if (tempItem.ItemData.ItemTypeE == ITEM_TYPE.EQUIP && tempItem.ItemData.SubType == (int)EQUIP_PART_TYPE.BAG) {
            dif = tempItem.EquipData.BulletNum;
        }
        if (!curEquipItem.IsEmpty() && curEquipItem.ItemData.ItemTypeE == ITEM_TYPE.EQUIP && curEquipItem.ItemData.SubType == (int)EQUIP_PART_TYPE.BAG) {
            dif -= curEquipItem.EquipData.BulletNum;
        }

        if (dif < 0) {
            if (purposeItemContainer.GetContainerEmptyNum() >= Mathf.Abs(dif)) {
                purposeItemContainer.ReduceContainerSize(Mathf.Abs(dif));
            }
            else {
                SystemTipRootLogic.ShowTips(DataManager.GetTextById(2001));//背包已满

                return false;
            }
        }
        else {
            purposeItemContainer.AddContainerSize(dif);
        }
        //使用物品前替换装备页面
        purposeItemContainer.RemoveItem(itemData);
        //把替换的装备存到仓库，为空则不操作
        if (!curEquipItem.IsEmpty()) {
            if (sourceItem == null) {
                purposeItemContainer.AddItem(curEquipItem);
            }
            else {
                // With sourceItem given, the displaced item goes into that item's slot instead of
                // the first free one.
                purposeItemContainer.AddItemByIndex(curEquipItem, purposeItemContainer.GetItemIndex(sourceItem));
            }

        }
        // The equip slot index is the item's SubType.
        EquipPackContainer.SetItemByIndex(tempItem.ItemData.SubType, tempItem);

        if (tempItem.ItemData.ItemTypeE == ITEM_TYPE.EQUIP) {
            if (tempItem.ItemData.SubType == (int)EQUIP_PART_TYPE.WEAPON)//武器
            {
                EquipBaseGameData data = new EquipBaseGameData();
                data.Reset(tempItem, tempItem.UUId);
                // A weapon also loads its object and switches stance when it differs from the
                // current one; a throw item refreshes the equip button.
                EquipWeapon(data);
                if (tempItem.EquipData.WeaponTypeE == WEAPON_TYPE.NONE) {
                    if (mCurWeaponTypeState != PLAYER_WEAPONTYPE_STATE.FREE) {
                        SetWeaponTypeState(PLAYER_WEAPONTYPE_STATE.FREE);
                    }
                }
                else if (tempItem.EquipData.WeaponTypeE == WEAPON_TYPE.PISTOL) {
                    if (mCurWeaponTypeState != PLAYER_WEAPONTYPE_STATE.PISTOL) {
                        SetWeaponTypeState(PLAYER_WEAPONTYPE_STATE.PISTOL);
                    }
                }
                else if (tempItem.EquipData.WeaponTypeE == WEAPON_TYPE.RIFLE) {
                    if (mCurWeaponTypeState != PLAYER_WEAPONTYPE_STATE.RIFLE) {
                        SetWeaponTypeState(PLAYER_WEAPONTYPE_STATE.RIFLE);
                    }
                }
                else if (tempItem.EquipData.WeaponTypeE == WEAPON_TYPE.SHOTGUN) {
                    if (mCurWeaponTypeState != PLAYER_WEAPONTYPE_STATE.SHOTGUN) {
                        SetWeaponTypeState(PLAYER_WEAPONTYPE_STATE.SHOTGUN);
                    }
                }
            }
            else if (tempItem.ItemData.SubType == (int)EQUIP_PART_TYPE.THROW_ITEM) {
                SingletonUnity<CtlBtnLogic>.Instance.UpdateEquipItem(tempItem);
            }
        }


        // Then the body mesh, player info, any open item-selection UIs, the backpack view and the
        // cold overlay are refreshed.
        UpdatePlayerMesh();
        PlayerData.FreshPlayerInfo();
        if (SingletonUnity<BackPackRootLogic>.Exists) {
            SingletonUnity<BackPackRootLogic>.Instance.CurChooseItem = null;
        }
        if (SingletonUnity<BoxRootLogic>.Exists) {
            SingletonUnity<BoxRootLogic>.Instance.CurChooseItem = null;
        }
        if (SingletonUnity<StoreHouseRootLogic>.Exists) {
            SingletonUnity<StoreHouseRootLogic>.Instance.CurChooseItem = null;
        }
        SingletonUnity<UIManager>.Instance.UpdateBackPackUI();
        PlayerInfoRootLogic.UpdateEquipInfo();
        CheckCold();
        return true;
    }

    /// <summary>
    /// Shows the cold overlay, opening the blood UI first if it is closed, or closes the cold
    /// effect when the player is no longer cold.
    /// </summary>
    private void CheckCold() {
        if (PlayerData.IsCold) {
            if (!SingletonUnity<BloodRootLogic>.IsActive) {
                SingletonUnity<UIManager>.Instance.ShowUI(UIInfo.BloodRoot, (bool a, object b) => {
                    SingletonUnity<BloodRootLogic>.Instance.ShowCold();
                });
            }
            else {
                SingletonUnity<BloodRootLogic>.Instance.ShowCold();
            }
        }
        else {
            if (SingletonUnity<BloodRootLogic>.IsActive) {
                SingletonUnity<BloodRootLogic>.Instance.CloseCold();
            }
        }
    }

    /// <summary>
    /// Fails only when the backpack lacks room and the item is not being deleted. With isDelete the
    /// item is dropped instead of returned.
    /// </summary>
    public bool UnEquipItem(ItemDataGameData itemData, ItemDataGameData targetItem = null, bool isDelete = false) {
        if (!BackpackContainer.IsContainerHaveEnoughSize(itemData) && !isDelete) {
            return false;
        }
        ItemDataGameData tempItem = new ItemDataGameData(itemData);
        EquipPackContainer.RemoveItem(itemData);
        UpdatePlayerMesh();
        if (tempItem.ItemData.ItemTypeE == ITEM_TYPE.EQUIP) {
            // Removing a gun destroys its object and drops to FREE if that gun's stance was
            // active; removing a melee weapon destroys the melee object.
            if (tempItem.ItemData.SubType == (int)EQUIP_PART_TYPE.WEAPON && tempItem.EquipData.IsGunWeapon()) {
                if (mCurGunWeaponObj != null) {
                    Destroy(mCurGunWeaponObj.gameObject);
                    mCurGunWeaponObj = null;
                }
                mCurWeaponObj = null;
                if ((tempItem.EquipData.WeaponTypeE == WEAPON_TYPE.PISTOL && mCurWeaponTypeState == PLAYER_WEAPONTYPE_STATE.PISTOL)
                    || (tempItem.EquipData.WeaponTypeE == WEAPON_TYPE.SHOTGUN && mCurWeaponTypeState == PLAYER_WEAPONTYPE_STATE.SHOTGUN)
                    || (tempItem.EquipData.WeaponTypeE == WEAPON_TYPE.RIFLE && mCurWeaponTypeState == PLAYER_WEAPONTYPE_STATE.RIFLE)) {
                    SetWeaponTypeState(PLAYER_WEAPONTYPE_STATE.FREE);
                }
            }
            else if (tempItem.ItemData.SubType == (int)EQUIP_PART_TYPE.WEAPON && !tempItem.EquipData.IsGunWeapon()) {
                if (mCurColdWeaponObj != null) {
                    Destroy(mCurColdWeaponObj.gameObject);
                    mCurColdWeaponObj = null;
                }
                mCurWeaponObj = null;
            }
            else if (tempItem.ItemData.SubType == (int)EQUIP_PART_TYPE.THROW_ITEM) {
                SingletonUnity<CtlBtnLogic>.Instance.UpdateEquipItem(null);
                if (tempItem.EquipData.WeaponTypeE == WEAPON_TYPE.BOMB) {
                    if (mCurBombObj != null) {
                        Destroy(mCurBombObj.gameObject);
                        mCurBombObj = null;
                    }
                    mCurWeaponObj = null;
                }
                if (mCurWeaponTypeState == PLAYER_WEAPONTYPE_STATE.BOMB) {
                    SetPreWeaponType();
                }
            }
            else if (tempItem.ItemData.SubType == (int)EQUIP_PART_TYPE.BAG) {
                // Removing a bag shrinks the backpack by the bag's BulletNum.
                BackpackContainer.ReduceContainerSize(tempItem.EquipData.BulletNum);
            }
        }
        if (!isDelete) {
            if (targetItem != null) {
                // With targetItem given, the unequipped item goes into that item's backpack slot.
                BackpackContainer.AddItemByIndex(tempItem, BackpackContainer.GetItemIndex(targetItem));
            }
            else {
                BackpackContainer.AddItem(tempItem);
            }
        }

        PlayerData.FreshPlayerInfo();
        if (SingletonUnity<BackPackRootLogic>.Exists) {
            SingletonUnity<BackPackRootLogic>.Instance.CurChooseItem = null;
        }
        SingletonUnity<UIManager>.Instance.UpdateBackPackUI();
        CheckCold();
        return true;
    }

    /// <summary>
    /// Passes the equipment model names to ObjManager in the index order 3, 0, 1, 2.
    /// </summary>
    public void UpdatePlayerMesh() {
        var modelNames = EquipPackContainer.GetEquipModelList();
        Singleton<ObjManager>.Instance.LoadPlayerVisual(this, modelNames[3], modelNames[0], modelNames[1], modelNames[2]);
    }

    /// <summary>
    /// UnlockAnim 1 uses the axe loop, 2 the pickaxe loop and 3 the bare-hands loop, each hiding
    /// the held weapon and showing a progress bar. Any other value, or a missing tool, plays
    /// nothing, and onFinish is never called.
    /// </summary>
    public void PlayBuildingLoopAnim(BuildingData data, DelegateDefine.NoParamDelegate onFinish, string progressStr) {
        ForceSetSpeed(Vector3.zero, Vector3.zero);
        
        if (data.UnlockAnim == 1) {
            ItemDataGameData curAxeData = null;
            if (IsHaveTargetResourceWeapon(RESOURCE_TYPE.TREE, out curAxeData)) {
                mAxeObj.gameObject.SetActive(true);
                if (mCurWeaponObj != null) {
                    mCurWeaponObj.gameObject.SetActive(false);
                }
                PlayLoopAnima("CollectWoodLoop", data.AnimTimeS, () => {
                    mAxeObj.gameObject.SetActive(false);
                    if (mCurWeaponObj != null) {
                        mCurWeaponObj.gameObject.SetActive(true);
                    }
                    if (onFinish != null) {
                        onFinish();
                    }
                }, () => {
                    mAxeObj.gameObject.SetActive(false);
                    if (mCurWeaponObj != null) {
                        mCurWeaponObj.gameObject.SetActive(true);
                    }
                }, true, progressStr);
            }
            else {
                Debug.Log("No Axe !!!!!!!!!!!!!!!!!!!!!!!!!!!!");
            }
        }
        else if (data.UnlockAnim == 2) {
            ItemDataGameData curPickaxe = null;
            if (IsHaveTargetResourceWeapon(RESOURCE_TYPE.STONE, out curPickaxe)) {
                mPickaxeObj.gameObject.SetActive(true);
                if (mCurWeaponObj != null) {
                    mCurWeaponObj.gameObject.SetActive(false);
                }
                PlayLoopAnima("CollectStoneLoop", data.AnimTimeS, () => {
                    mPickaxeObj.gameObject.SetActive(false);
                    if (mCurWeaponObj != null) {
                        mCurWeaponObj.gameObject.SetActive(true);
                    }
                    if (onFinish != null) {
                        onFinish();
                    }
                }, () => {
                    mPickaxeObj.gameObject.SetActive(false);
                    if (mCurWeaponObj != null) {
                        mCurWeaponObj.gameObject.SetActive(true);
                    }
                }, true, progressStr);
            }
            else {
                Debug.Log("No PickAxe !!!!!!!!!!!!!!!!!!!!!!!!!!!!");
            }
        }
        else if (data.UnlockAnim == 3) {
            if (mCurWeaponObj != null) {
                mCurWeaponObj.gameObject.SetActive(false);
            }
            PlayLoopAnima("CollectItemLoop", data.AnimTimeS, () => {
                if (mCurWeaponObj != null) {
                    mCurWeaponObj.gameObject.SetActive(true);
                }
                if (onFinish != null) {
                    onFinish();
                }
            }, () => {
                if (mCurWeaponObj != null) {
                    mCurWeaponObj.gameObject.SetActive(true);
                }
            }, true, progressStr);
        }
    }

    /// <summary>
    /// Blocks actions through mLoopAnimaFlag, fades out layer 1, cross-fades into the clip and
    /// schedules LoopAnimaSuccess after loopTime. Either the success callback runs or, if
    /// BreakLoopAnimaHandle interrupts, the fail callback does.
    /// </summary>
    public void PlayLoopAnima(string animaName, float loopTime, DelegateDefine.NoParamDelegate onLoopSuccess, DelegateDefine.NoParamDelegate onLoopFail, bool showProgressLine, string progressStr) {
        mLoopAnimaFlag = true;
        SetLayerWeight(1, 1f, 0f, 0.3f);
        mAnimator.CrossFade(animaName, 0.3f);
        if (showProgressLine) {
            SingletonUnity<UIManager>.Instance.ShowUI(UIInfo.ProgressLineRoot, (bool a, object v) => {
                SingletonUnity<ProgressLineLogic>.Instance.SetTargetProgressTime(loopTime, true);
                if (!string.IsNullOrEmpty(progressStr)) {
                    SingletonUnity<ProgressLineLogic>.Instance.ResetLabel(progressStr);
                }
            });
        }
        mOnLoopAnimaPlaySuccess = onLoopSuccess;
        mOnLoopAnimaPlayFail = onLoopFail;

        vp_Timer.In(loopTime, LoopAnimaSuccess, mLoopAnimaHandle);
        loopAnimaStartTime = Time.realtimeSinceStartup;
    }

    //动作循环相关
    private vp_Timer.Handle mLoopAnimaHandle = new vp_Timer.Handle();

    /// <summary>
    /// Ignored during the first 0.4 s of a loop. After that it cancels the timer, snaps to the
    /// grounded state, clears the block and runs only the fail callback.
    /// </summary>
    public void BreakLoopAnimaHandle() {
        if (mLoopAnimaFlag && Time.realtimeSinceStartup - loopAnimaStartTime > 0.4f) {
            mLoopAnimaHandle.Cancel();
            SetLayerWeight(1, 0f, 1f, 0.1f);
            mAnimator.Play(mAnimatorStateHash[0]);
            mLoopAnimaFlag = false;
            SingletonUnity<UIManager>.Instance.CloseUI(UIInfo.ProgressLineRoot);
            mOnLoopAnimaPlaySuccess = null;
            if (mOnLoopAnimaPlayFail != null) {
                mOnLoopAnimaPlayFail();
                mOnLoopAnimaPlayFail = null;
            }
        }
    }

    /// <summary>
    /// Ends a loop normally: restores layer 1 and the grounded state, clears the block, runs the
    /// success callback and drops the fail callback.
    /// </summary>
    public void LoopAnimaSuccess() {
        SetLayerWeight(1, 0f, 1f, 0.1f);
        mAnimator.CrossFade(mAnimatorStateHash[0], 0.1f);
        mLoopAnimaFlag = false;
        SingletonUnity<UIManager>.Instance.CloseUI(UIInfo.ProgressLineRoot);

        if (mOnLoopAnimaPlaySuccess != null) {
            mOnLoopAnimaPlaySuccess();
            mOnLoopAnimaPlaySuccess = null;
        }
        mOnLoopAnimaPlayFail = null;
    }

    private bool mLoopAnimaFlag;
    private DelegateDefine.NoParamDelegate mOnLoopAnimaPlaySuccess;
    private DelegateDefine.NoParamDelegate mOnLoopAnimaPlayFail;
    public Transform AxeEffectPos;
    public Transform PickAxeEffectPos;
    public ParticleSystem AxeEffect;
    public ParticleSystem PickAxeEffect;
    private float loopAnimaStartTime;
    /// <summary>
    /// Set during trap placement; blocks IsCanDoAction and freezes velocity in Update until the
    /// placement succeeds or is broken.
    /// </summary>
    private bool mIsUsingItem;
    private ItemDataGameData mCurUsingItem;
    private vp_Timer.Handle mUseItemHandle = new vp_Timer.Handle();
    /// <summary>
    /// Only from GROUNDED. Traps play "UseTrap" with a progress bar and are placed after
    /// ReloadTimeS. Potions apply at once with no animation: COLD_LIMIT effects join the buff list,
    /// others change attributes directly, and one is used from the stack.
    /// </summary>
    public void UseItem(ItemDataGameData curItem) {
        if (mCurMovingAnimatorState != PLAYER_MOVING_ANIMATOR_STATE.GROUNDED) {
            return;
        }
        StopMove();
        mFinalVelocity = Vector3.zero;
        mFinalAngleVelocity = Vector3.zero;
        if (curItem.ItemData.ItemTypeE == ITEM_TYPE.EQUIP) {
            if (curItem.EquipData.WeaponTypeE == WEAPON_TYPE.TRAP) {
                mAnimator.CrossFade("UseTrap", 0.3f);
                mIsUsingItem = true;
                mCurUsingItem = curItem;
                SingletonUnity<UIManager>.Instance.ShowUI(UIInfo.ProgressLineRoot, (bool a, object v) => {
                    SingletonUnity<ProgressLineLogic>.Instance.SetTargetProgressTime(curItem.EquipData.ReloadTimeS, false);
                });
                vp_Timer.In(curItem.EquipData.ReloadTimeS, UseItemSuccess, mUseItemHandle);
            }
            else if (curItem.EquipData.WeaponTypeE == WEAPON_TYPE.POTION) {
                for (int i = 0; i < curItem.EquipData.FoodEffectVal.Count; i++) {
                    if (curItem.EquipData.FoodEffectVal[i].Key == ATTRIBUTE_TYPE.COLD_LIMIT) {
                        PlayerData.BuffList.Add(curItem.EquipData.FoodEffectVal[i]);
                    }
                    else {
                        PlayerData.ChangeEffectVal(curItem.EquipData.FoodEffectVal[i].Key, curItem.EquipData.FoodEffectVal[i].Value, 0);
                    }
                }
                curItem.StackNum--;
             
                SingletonUnity<CtlBtnLogic>.Instance.UpdateEquipItem(EquipPackContainer.GetItemByIndex((int)EQUIP_PART_TYPE.THROW_ITEM));
                SingletonUnity<UIManager>.Instance.UpdateBackPackUI();
                SoundManager.PlaySoundEffect(205, 1);
            }
        }
    }

    /// <summary>
    /// Cancels trap placement without using up the item.
    /// </summary>
    public void BreakUseItem() {
        mUseItemHandle.Cancel();
        mAnimator.CrossFade(mAnimatorStateHash[0], 0.3f);
        mIsUsingItem = false;
        mCurUsingItem = null;
        SingletonUnity<UIManager>.Instance.CloseUI(UIInfo.ProgressLineRoot);
    }

    /// <summary>
    /// Places a pooled trap 0.5 m in front of the player, passing the item's ReloadTimeS,
    /// AtkDisMeter and Atk, and uses one from the stack.
    /// </summary>
    public void UseItemSuccess() {
        mAnimator.CrossFade(mAnimatorStateHash[0], 0.3f);
        mIsUsingItem = false;
        TrapObj tempTrap = SingletonUnity<BulletPool>.Instance.GetTrap();
        tempTrap.ResetTrap(transform.position + transform.forward * 0.5f, mCurUsingItem.EquipData.ReloadTimeS, mCurUsingItem.EquipData.AtkDisMeter, mCurUsingItem.EquipData.Atk);
        mCurUsingItem.StackNum--;
        SingletonUnity<CtlBtnLogic>.Instance.UpdateEquipItem(mCurUsingItem);
        mCurUsingItem = null;
        SingletonUnity<UIManager>.Instance.CloseUI(UIInfo.ProgressLineRoot);
    }

    /// <summary>
    /// Unlike IsForceMoveForward, this excludes the bomb stance.
    /// </summary>
    public bool IsGunState() {
        if (mCurWeaponTypeState == PLAYER_WEAPONTYPE_STATE.PISTOL || mCurWeaponTypeState == PLAYER_WEAPONTYPE_STATE.RIFLE || mCurWeaponTypeState == PLAYER_WEAPONTYPE_STATE.SHOTGUN) {
            return true;
        }
        return false;
    }

    // 中毒
    public void InPoison() {
        PlayerData.IsPoison = true;
        PlayerInfoRootLogic.UpdatePoison(PlayerData.IsPoison);
        SingletonUnity<UIManager>.Instance.ShowUI(UIInfo.BloodRoot, (bool a, object b) => {
            SingletonUnity<BloodRootLogic>.Instance.ShowPoison();
        });
    }

    /// <summary>
    /// Clears the poison flag, updates the info panel and closes the poison overlay if the blood UI
    /// is active.
    /// </summary>
    public void BreakPoison() {
        PlayerData.IsPoison = false;
        PlayerInfoRootLogic.UpdatePoison(PlayerData.IsPoison);
        if (SingletonUnity<BloodRootLogic>.IsActive) {
            SingletonUnity<BloodRootLogic>.Instance.ClosePoison();
        }
    }
    
    /// <summary>
    /// InSick and BreakSick only push the current PlayerData.IsSick value to the info panel;
    /// neither changes it.
    /// </summary>
    public void InSick() {
        PlayerInfoRootLogic.UpdateSick(PlayerData.IsSick);
    }

    public void BreakSick() {
        PlayerInfoRootLogic.UpdateSick(PlayerData.IsSick);
    }
    // 冻伤
    public void InCold() {
        PlayerInfoRootLogic.UpdateCold(PlayerData.IsCold);
        SingletonUnity<UIManager>.Instance.ShowUI(UIInfo.BloodRoot, (bool a, object b) => {
            SingletonUnity<BloodRootLogic>.Instance.ShowCold();
        });
    }

    /// <summary>
    /// Resets the cold value to 0 before refreshing the panel, so it reflects PlayerData.IsCold
    /// after the reset, then closes the cold overlay.
    /// </summary>
    public void BreakCold() {
        PlayerData.ColdVal = 0;
        PlayerInfoRootLogic.UpdateCold(PlayerData.IsCold);
        if (SingletonUnity<BloodRootLogic>.IsActive) {
            SingletonUnity<BloodRootLogic>.Instance.CloseCold();
        }
    }
}
