/*
 * Drives a non-player character. Awake calls Init, which creates the animation, skill, navigation
 * and AI parts; Reset(NPCInitData) then loads stats, skills and an HP bar from NpcData. Each
 * frame, Update runs the base update, animation and skill logic, the arrival check, skill
 * cooldowns and hold time. UseSkill picks a target, and EnterCombat either walks into range
 * through MoveTo or starts the skill through SkillLogic. A per-skill success callback is fired
 * once by OnSkillUseSuccess or dropped by OnSkillUseFail. Damage goes through ChangeHpDamage and
 * ChangeHP to OnDie.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class NPCCtl : CharacterRootCtl
{
    /// <summary>
    /// Receives the NPC that arrived. StopMove invokes it once and then clears it.
    /// </summary>
    public delegate void TargetArriveFinsh(NPCCtl objCha);
    public delegate void OnSkillFinishedDelegate();
    public delegate void SkillUseSuccess(int id);

    #region MovePram
    /// <summary> 移动目标 </summary>
    private Vector3 mTargetPos = Vector3.zero;
    /// <summary> 出生 </summary>
    public Vector3 BornPos = Vector3.zero;
    #endregion

    #region SkillPram
    protected SkillLogic mSkillLogic;
    #endregion

    #region AIPram
    protected AILogic mAILogic;
    #endregion

    protected NavMeshAgent mNavMeshAgent;
    protected TargetArriveFinsh targetArriveFinish = null;
    /// <summary>
    /// StopMove copies the pending callback here and clears the field before invoking it. This way,
    /// a callback that calls MoveTo with a new callback keeps that new callback.
    /// </summary>
    protected TargetArriveFinsh tempTargetArriveFinish = null;
    public DelegateDefine.NoParamDelegate onBeaton;
    public OnSkillFinishedDelegate onSkillFinished;

    private ANIMATION_STATE mCurAnimationState;
    private CharacterRootCtl mSelectedTarget;

    //数据
    private NpcData mCurNpcData;
    //血条
    public UIHpLineLogic HPLine;

    #region timeControl
    /// <summary>
    /// StopMove resets these. lastPos uses a point at float.MaxValue along forward as a far-away
    /// sentinel.
    /// </summary>
    private float currentTime = 0.5f;
    private float checkTime = 0.5f;
    private Vector3 lastPos = Vector3.forward * float.MaxValue;

    #endregion

    #region 音效
    private SoundManager mSoundManager;

    public SoundManager SoundManager
    {
        get
        {
            if (mSoundManager == null)
            {                
                // Fetched lazily on first access and then cached.
                mSoundManager = SingletonDontDestoryUnity<SoundManager>.Instance;
            }
            return mSoundManager;
        }
    }
    #endregion

    #region tutorial
    protected TutorialManager.OnClickTutorialBtn mOnClickTutorialBtn = null;

    public void RegisterTutorialEvent(TutorialManager.OnClickTutorialBtn tutorialEvent)
    {
        mOnClickTutorialBtn = tutorialEvent;
    }

    /// <summary>
    /// Fires the registered tutorial callback with false only when the tutorial is on targetStep.
    /// It then clears the callback, so each registration fires at most once.
    /// </summary>
    protected void CheckTutorialEvent(TUTORIAL_STEP targetStep)
    {
        if (mOnClickTutorialBtn != null)
        {
            if (TutorialManager.CurStep == targetStep)
            {
                mOnClickTutorialBtn(false);
                mOnClickTutorialBtn = null;
            }
        }
    }

    public void ClearTutorialEvent()
    {
        mOnClickTutorialBtn = null;
    }
    #endregion

    //移动相关参数
    private float mStopRange = 1f;
    /// <summary>
    /// Used as the agent's initial speed and in UpdateMove's end-of-step check. StartMove and
    /// StartWalk replace the agent speed with attribute values.
    /// </summary>
    private float mMoveSpeed = 3f;

    public NPCCtl()
    {
        // MainPlayerDistance compares this type against MAIN_PLAYER.
        mObjType = OBJ_TYPE.NPC;
    }
    public override float Radius()
    {
        return CurNpcData.RadiusMeter;
    }

    //移动
    protected Vector3 TargetPos
    {
        get { return mTargetPos; }
    }

    public SkillLogic SkillLogic
    {
        get { return mSkillLogic; }
    }

    public AILogic AILogic
    {
        get { return mAILogic; }
        set { mAILogic = value; }
    }

    public NavMeshAgent NavMeshAgent
    {
        set
        {
            mNavMeshAgent = value;
        }
        get
        {
            return mNavMeshAgent;
        }
    }

    public void DisactiveTargetArriveFinish()
    {
        targetArriveFinish = null;
    }

    public ANIMATION_STATE CurAnimationState
    {
        // Assigning goes through OnSwithAnimState, so setting the state also plays the matching
        // animation.
        set { OnSwithAnimState(value); }
        get { return mCurAnimationState; }
    }

    public CharacterRootCtl SelectedTarget
    {
        get { return mSelectedTarget; }
        set { mSelectedTarget = value; }
    }

    List<int> mEnableSkillIDList = new List<int>();
    public List<int> EnableSkillIDList
    {
        get { return mEnableSkillIDList; }
        set { mEnableSkillIDList = value; }
    }

    public NpcData CurNpcData
    {
        get
        {
            return mCurNpcData;
        }
        set
        {
            mCurNpcData = value;
        }
    }
    /// <summary>
    /// Maps a skill id to the callback given to UseSkill. An entry is removed when the skill
    /// succeeds (after it is invoked) or fails.
    /// </summary>
    protected Dictionary<int, SkillUseSuccess> mSkillUseSuccessDic = new Dictionary<int, SkillUseSuccess>();

    //////////////////////////////////////////////////////////////////////////////////
    #region MonoUpdate
    void Awake()
    {
        Init();
    }

    //////////////////////////////////////////////////////////////////////////////////

    public override void Init()
    {
        // AnimationLogic and SkillLogic are created only if missing. mAnimationLogic.Init(this)
        // runs after base.Init.
        if (mAnimationLogic == null)
        {
            mAnimationLogic = gameObject.AddComponent<AnimationLogic>();
        }
        if (mSkillLogic == null)
        {
            mSkillLogic = new SkillLogic();
        }
        base.Init();
        if (AttributeGameData == null)
        {
            AttributeGameData = new AttributeGameData();    //属性初始化
        }

        mAnimationLogic.Init(this);
        mCurAnimationState = ANIMATION_STATE.IDLE;
        InitNavMeshAgent();

        // Adds an AILogic component each time Init runs.
        mAILogic = gameObject.AddComponent<AILogic>();
    }
    /// <summary> 初始化导航组件 </summary>
    public void InitNavMeshAgent()
    {
        if (mNavMeshAgent == null)
        {
            mNavMeshAgent = gameObject.AddComponent<NavMeshAgent>();
        }
        ResetNavMeshAgent();
    }

    /// <summary> 重置，将数据重置回初始状态 </summary>
    public virtual void Reset(NPCInitData initData)
    {
        // Brings a live NPC back to a fresh state from initData: state flags, navigation path,
        // skills, stats, AI and HP bar.
        base.Reset();

        //重置状态
        IsDie = false;
        CurAnimationState = ANIMATION_STATE.IDLE;
        // The path is cleared only if the agent is enabled. OnDie disables it, and this method
        // does not turn it back on.
        if (mNavMeshAgent != null && mNavMeshAgent.enabled)
        {
            mNavMeshAgent.Stop();
            mNavMeshAgent.ResetPath();
        }


        //技能
        mSkillLogic.ResetSkillLogic();

        //移动
        targetArriveFinish = null;

        IsNeedSave = initData.IsNeedSave;

        // MaxHp is later overwritten by NpcData.Hp while CurHp keeps initData.Hp. For example,
        // initData.Hp 50 and NpcData.Hp 100 give CurHp 50 and MaxHp 100, so the bar shows half.
        AttributeGameData.MaxHp = initData.Hp;
        AttributeGameData.CurHp = initData.Hp;

        //获取NpcData数据
        mCurNpcData = DataManager.GetNpcDataById(initData.NpcDataId);
        AttributeGameData.CurAtk = mCurNpcData.Atk;
        AttributeGameData.CurDef = mCurNpcData.Def;
        AttributeGameData.MaxHp = mCurNpcData.Hp;
        AttributeGameData.CurSpeed = mCurNpcData.MoveSpeedMeter;
        // The agent radius follows the data, and Radius() returns the same value.
        mNavMeshAgent.radius = mCurNpcData.RadiusMeter;

        IndexName = mCurNpcData.ActionIndex;
        BornPos = initData.Pos;

        mAILogic.ResetAI(string.Empty, mCurNpcData.AIID, string.Empty);

        #region 初始技能
        // Both lists are rebuilt, so every configured skill starts enabled with new SkillGameData.
        SkillGameDataList.Clear();
        EnableSkillIDList.Clear();
        if (mCurNpcData.SkillList != null)
        {
            for (int i = 0; i < mCurNpcData.SkillList.Count; i++)
            {
                SkillGameDataList.Add(new SkillGameData(mCurNpcData.SkillList[i]));
                EnableSkillIDList.Add(mCurNpcData.SkillList[i]);
            }
        }
        #endregion


        #region 血条
        // The HP bar is taken from UIHpLineRootLogic only once per NPC and kept across resets. It
        // starts hidden.
        if (HPLine == null)
        {
            this.HPLine = SingletonUnity<UIHpLineRootLogic>.Instance.GetHpLine();
            this.HPLine.Reset(this.transform);
            this.HPLine.gameObject.SetActive(false);
           
        }
        #endregion

        SkinnedMeshRenderer[] renders = gameObject.GetComponentsInChildren<SkinnedMeshRenderer>(true);

        if (renders.Length > 0)
        {
            // This sets the colour on sharedMaterial, which in Unity changes every renderer that
            // shares the material. It is gray by day and white at night.
            if (SingletonDontDestoryUnity<GameManager>.Instance.IsNight == false)
            {
                renders[0].sharedMaterial.SetColor("_Color", Color.gray);
            }
            else
            {
                renders[0].sharedMaterial.SetColor("_Color", Color.white);
            }

        }
    }

    /// <summary> 重新设置导航参数 </summary>
    public void ResetNavMeshAgent()
    {
        if (mNavMeshAgent != null)
        {
            mNavMeshAgent.enabled = true;
            // This is a default; MoveTo and WalkMoveTo overwrite stoppingDistance with their
            // stopRange.
            mNavMeshAgent.stoppingDistance = 0.8f;
            mNavMeshAgent.speed = mMoveSpeed;
            // Very large acceleration and angular speed make the agent reach full speed and turn
            // almost instantly.
            mNavMeshAgent.acceleration = 10000;
            mNavMeshAgent.angularSpeed = 30000; //把无线大归一化为 30000 度
            // Limits walking to navigation area bit 0.
            mNavMeshAgent.walkableMask = 1 << 0;	//Walkable area Bit

            mNavMeshAgent.autoBraking = false;
            mNavMeshAgent.obstacleAvoidanceType = ObstacleAvoidanceType.LowQualityObstacleAvoidance;

        }
    }
    #endregion

    #region LogicUpdate

    /// <summary> 移动状态的更新 </summary>
    public void UpdateMove()
    {
        // The NavMeshAgent moves the NPC; this method only detects arrival, on the XZ plane. It
        // stops once within mStopRange. The second check matters only when mStopRange is smaller
        // than one frame's step: at speed 3 and dt 0.02 (step 0.06), with a stop range of 0.02 and
        // a distance of 0.05, it snaps to the target.
        if (IsMoving == false)
        {
            return;
        }

        float dis = VectorXZ.Distance(new VectorXZ(mTargetPos.x, mTargetPos.z), new VectorXZ(Position.x, Position.z));
        if (dis - mStopRange <= 0)
        {
            StopMove();
            return;
        }

        if (dis - mMoveSpeed * Time.deltaTime <= 0)
        {
            Position = mTargetPos;
            StopMove();
            return;
        }

    }
    /// <summary>
    /// Counts each cooldown down. When a cooldown crosses zero the skill is re-enabled. On later
    /// frames CDTimeCount is no longer above 0, so this happens only once.
    /// </summary>
    public void UpdateSkillCD()
    {
        for (int i = 0; i < SkillGameDataList.Count; i++)
        {
            if (SkillGameDataList[i].CDTimeCount > 0)
            {
                SkillGameDataList[i].CDTimeCount -= Time.deltaTime;

                if (SkillGameDataList[i].CDTimeCount <= 0)
                {
                    OnSkillEnable(SkillGameDataList[i].ID);
                }
            }
        }
    }
    public void UpdateHoldTime()
    {
        // While mHoldTimeCount is above zero, CheckHoldTime fails and BeforeSkillCheck blocks
        // skills.
        if (mHoldTimeCount > 0)
        {
            mHoldTimeCount -= Time.deltaTime;
        }
    }

    public void UpdateComponent()
    {
        mAnimationLogic.AnimationLogicUpdate();
        mSkillLogic.UpdateSkill();
    }

    #endregion
    // Update is called once per frame
    void Update()
    {
        // The base update runs first, then the components. Arrival, cooldowns and hold time are
        // updated after them.
        BaseUpdate();
        UpdateComponent();
        UpdateMove();
        UpdateSkillCD();
        UpdateHoldTime();
    }


    /// <summary> 使用技能 </summary>
    public void UseSkill(int skillId, SkillUseSuccess onSkillUseSuccess = null)
    {
        // A true result means the NPC cannot act (dead, stunned or holding), so the request is
        // dropped.
        if (BeforeSkillCheck() == true)
        {
            return;
        }

        #region 检测是否已选中敌人
        CharacterRootCtl target = null;
        if (mSelectedTarget != null)
        {
            // A dead target is dropped and replaced through ChooseTarget below.
            if (mSelectedTarget.IsDie)
            {
                mSelectedTarget = null;
            }
            else
            {
                target = mSelectedTarget;
            }
        }
        #endregion

        if (target == null)
        {
            target = ChooseTarget();
            mSelectedTarget = target;
        }

        if (target == null || target.IsDie)
        {
            return;
        }

        // EnterCombat reads CurUseSkillId, so this must be set before the call.
        this.mCurUseSkillId = skillId;
        //根据技能类型进入战斗状态
        EnterCombat(target, onSkillUseSuccess);
    }

    /// <summary>
    /// 获取目标，重载方法
    /// </summary>
    public CharacterRootCtl ChooseTarget()
    {
        // The target is always the main player, or null if ObjManager has none.
        return Singleton<ObjManager>.Instance.MainPlayer;
    }

    public override void AddPlayAnimationData(string actionName, float delayTime)
    {
        if (mAnimationLogic != null)
        {
            mAnimationLogic.AddPlayAnimationData(actionName, delayTime);
        }
    }

    /// <summary> 切换动作状态 </summary>
    public void OnSwithAnimState(ANIMATION_STATE newState)
    {
        mCurAnimationState = newState;
        // Any state other than these four changes the stored state but plays no animation.
        switch (CurAnimationState)
        {
            case ANIMATION_STATE.IDLE:
                ChangeIdleState();
                break;
            case ANIMATION_STATE.RUN:
                ChangeRunState();
                break;
            case ANIMATION_STATE.WALK:
                ChangeWalkState();
                break;
            case ANIMATION_STATE.DIE:
                ChangeDieState();
                break;
        }
    }

    protected virtual void ChangeIdleState()
    {
        mAnimationLogic.PlayAnimation((int)ANIMATION_STATE.IDLE, null);
    }
    protected virtual void ChangeRunState()
    {
        mAnimationLogic.PlayAnimation((int)ANIMATION_STATE.RUN, null);
    }
    private void ChangeWalkState()
    {
        mAnimationLogic.PlayAnimation((int)ANIMATION_STATE.WALK, null);

    }
    private void ChangeDieState()
    {
        // Die is forced by name, looked up in animationName by the state's integer value.
        mAnimationLogic.ForcePlayAnimation(mAnimationLogic.animationName[(int)ANIMATION_STATE.DIE]);
    }

    /// <summary> 开始移动 </summary>
    private void StartMove()
    {
        if (mNavMeshAgent != null)
        {
            mNavMeshAgent.speed = AttributeGameData.CurSpeed;
        }
        if (CurAnimationState != ANIMATION_STATE.RUN)
        {
            CurAnimationState = ANIMATION_STATE.RUN;
        }
    }
    /// <summary> 停止移动 </summary>
    public override void StopMove()
    {
        // Both branches fire and clear the pending arrival callback. Only a moving NPC also resets
        // the repeat checks, switches to idle and stops the agent.
        if (IsMoving == true)
        {
            IsMoving = false;
            #region 重复检测 
            currentTime = checkTime;
            lastPos = Vector3.forward * float.MaxValue;
            #endregion
            CurAnimationState = ANIMATION_STATE.IDLE;

            if (mNavMeshAgent != null && mNavMeshAgent.enabled)
            {
                mNavMeshAgent.Stop();
            }

            if (targetArriveFinish != null)
            {
                tempTargetArriveFinish = targetArriveFinish;
                targetArriveFinish = null;
                tempTargetArriveFinish(this);
            }

        }
        else
        {
            if (targetArriveFinish != null)
            {
                tempTargetArriveFinish = targetArriveFinish;
                targetArriveFinish = null;
                tempTargetArriveFinish(this);
            }

        }
    }
    /// <summary> 检测是否到达目的地 </summary>
    private bool CheckArrive(Vector3 target)
    {
        // Compares squared 3D distance against the squared range to avoid a square root. With a
        // range of 1 and the target 0.8 away, 0.64 <= 1 counts as arrived.
        float curDis = Vector3.SqrMagnitude(target - Position);
        // 检测到达
        if (curDis <= mStopRange * mStopRange)
        {
            return true;
        }
        return false;
    }

    /// <summary> 移动之前检测 </summary>
    public bool BeforeMoveCheck()
    {
        // A true result means movement is blocked.
        if (IsDie == true)
        {
            return true;
        }
        if (IsStun == true)
        {
            return true;
        }

        if (mSkillLogic.IsUsingSkill)
        {
            return true;
        }
        return false;
    }

    /// <summary> 技能使用之前检测 </summary>
    public bool BeforeSkillCheck()
    {
        if (IsDie == true)
        {
            return true;
        }
        if (IsStun == true)
        {
            return true;
        }
        #region 霸体 检测
        // Fails while hold time remains.
        if (CheckHoldTime() == false)
        {
            return true;
        }
        #endregion

        return false;
    }

    /// <summary> 更改移动导航的目标点 </summary>
    public void UpdateStopDistance(float distance)
    {
        // Keeps the agent's stopping distance the same as the range UpdateMove and CheckArrive
        // use.
        mStopRange = distance;
        if (mNavMeshAgent != null)
        {
            mNavMeshAgent.stoppingDistance = distance;
        }
    }

    public void MoveTo(float posX, float posY, float posZ, float stopRange = 1f, TargetArriveFinsh arriveFinsh = null)
    {
        this.MoveTo(new Vector3(posX, posY, posZ), stopRange, arriveFinsh);
    }
    public void MoveTo(float posX, float posZ, float stopRange = 1f, TargetArriveFinsh arriveFinsh = null)
    {
        // The height comes from SceneManager.GetHitHeight at the given XZ point.
        this.MoveTo(new Vector3(posX, SceneManager.GetHitHeight(new Vector3(posX, 0, posZ)), posZ), stopRange, arriveFinsh);
    }
    /// <summary> 移动TargetPos </summary>
    public virtual void MoveTo(Vector3 pos, float stopRange = 1f, TargetArriveFinsh arriveFinsh = null)
    {
        // A blocked move returns without calling arriveFinsh. If the NPC is already within
        // stopRange, StopMove fires the callback right away and no path is set.
        if (BeforeMoveCheck() == true)
        {
            return;
        }

        targetArriveFinish = arriveFinsh;
        mStopRange = stopRange;
        mTargetPos = pos;

        if (CheckArrive(pos))
        {
            StopMove();
            return;
        }
        else
        {
            StartMove();
        }
        // UpdateMove polls only while IsMoving is true.
        IsMoving = true;

        if (mNavMeshAgent != null && mNavMeshAgent.enabled)
        {
            // Matches the agent's stop distance to mStopRange so the agent and UpdateMove agree on
            // arrival.
            mNavMeshAgent.stoppingDistance = stopRange;//新增设置导航距离
            mNavMeshAgent.SetDestination(mTargetPos);
        }
        else
        {
            // With the agent disabled, IsMoving stays true, and UpdateMove stops the move only
            // when the NPC ends up within range.
            Debug.Log("mNavMeshAgent.enabled == false");
        }
    }

    private void FaceTo(Vector3 pos)
    {
        Vector3 dir = pos - Position;
        dir.y = 0;
        if (dir != Vector3.zero)
        { 
            // Turns gradually with a factor of 10 times deltaTime, about 0.17 at 60 fps. FaceToPub
            // snaps instead.
            transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(dir), 10f * Time.deltaTime);
        }
    }

    #region WalkMode
    /// <summary> 以走路速度移动 </summary>
    public void WalkMoveTo(Vector3 pos, float stopRange = 1f, TargetArriveFinsh arriveFinsh = null)
    {
        if (BeforeMoveCheck() == true)
        {
            return;
        }
        targetArriveFinish = arriveFinsh;
        mStopRange = stopRange;
        mTargetPos = pos;
        if (CheckArrive(pos))
        {
            StopMove();
            return;
        }
        else
        {
            StartWalk();
        }
        IsMoving = true;

        if (mNavMeshAgent != null)
        {
            if (mNavMeshAgent.enabled)
            {
                mNavMeshAgent.stoppingDistance = stopRange;//新增设置导航距离
                mNavMeshAgent.SetDestination(mTargetPos);
            }
        }
        // The sound plays only for NpcData Type 1, and only when a main player exists.
        if (MainPlayer != null && CurNpcData.Type == 1)
        {
            SoundManager.PlaySoundEffectAtPos2(108, transform.position, MainPlayer.transform.position);
        }
    }



    /// <summary> 开始走路 </summary>
    private void StartWalk()
    {
        if (mNavMeshAgent != null)
        {
            // Walking uses WalkSpeed, while StartMove uses CurSpeed.
            mNavMeshAgent.speed = AttributeGameData.WalkSpeed;
        }
        CurAnimationState = ANIMATION_STATE.WALK;
    }

    #endregion

    public override void FaceToPub(Vector3 pos)
    {
        Vector3 dir = pos - this.Position;
        dir.y = 0;
        if (dir != Vector3.zero)
        {
            transform.rotation = Quaternion.LookRotation(dir);
        }
    }

    public bool CheckHoldTime()
    {
        if (mHoldTimeCount > 0)
        {
            return false;
        }
        return true;
    }

    /// <summary> 检测技能CD </summary>
    public bool CheckSkillCD(SkillData skillData)
    {
        // Returns true for any skill, so EnterCombat's cooldown step never stops a skill.
        return true;
    }
    /// <summary> 检测技能距离 </summary>
    public bool CheckSkillDistance(SkillData skillData, CharacterRootCtl target)
    {
        // A TraceDistance of zero or less counts as in range at any distance.
        if (skillData.TraceDistance <= 0)
        {
            return true;
        }

        float attackDis = skillData.TraceDistanceMeter;
        float dis = VectorXZ.Distance(Position, target.Position);

        // This is the gap between the two bodies' edges. For example, a distance of 5, an attack
        // range of 2 and radii of 0.5 each leave 2 > 0, so the target is out of range.
        float realDis = dis - attackDis - ModelRadius - target.ModelRadius;

        // 检测到达
        if (realDis > 0)
        {
            return false;
        }
        else
        {
            return true;
        }
    }
    /// <summary> the pos's distance </summary>
    public float GetPathDistance(Vector3 pos)
    {
        // Returns 9999 when no path is found. Otherwise it sums the XZ lengths between path
        // corners; a path with fewer than two corners gives 0.
        NavMeshPath path = new NavMeshPath();
        if (!NavMesh.CalculatePath(Position, pos, NavMesh.AllAreas, path))
        {
            return 9999;
        }
        float totalDis = 0;
        for (int i = 1; i < path.corners.Length; i++)
        {
            totalDis += VectorXZ.Distance(path.corners[i], path.corners[i - 1]);
        }
        return totalDis;
    }
    #region 死亡 复活 使用技能的结束
    public virtual void OnDie()
    {
        // Repeated calls do nothing after the first.
        if (IsDie == true)
        {
            return;
        }

        IsDie = true;

        DisableNavMeshAgent();

        if (mSkillLogic.IsUsingSkill)
        {
            mSkillLogic.BreakCurSkill();
        }

        if (IsMoving == true)
        {
            StopMove();
        }

        CurAnimationState = ANIMATION_STATE.DIE;

        DisactiveHeadInfo();
        // Requires the NPC to have at least one child transform.
        for (int i = 0; i < transform.GetChild(0).childCount; i++)
        {
            transform.GetChild(0).GetChild(i).gameObject.layer = 11;
        }
      
        // Turns off the collider so a dead NPC no longer gets collisions.
        gameObject.GetComponent<CapsuleCollider>().enabled = false;

        GameManager gameController = SingletonDontDestoryUnity<GameManager>.Instance;
        SingletonUnity<MiniMapCtl>.Instance.OnNpcDie(ID);
        // A DropID of -1 means no drop. Otherwise a box holding the drop list is created where the
        // NPC died, tagged with this NPC's ID.
        if (mCurNpcData.DropID != -1)
        {
            gameController.CurSceneManager.CreateBox(9999, this.transform.position, DropTools.GetDropItemList(mCurNpcData.DropID), ID);
        }

        SoundManager.PlaySoundEffect(109, 1, null);

        // Only Type 1 NPCs count toward a KILL task, the kill counter and the KILL_NPC tutorial
        // step.
        if (CurNpcData.Type == 1)
        {
            PlayerDataManager pdm = SingletonDontDestoryUnity<GameManager>.Instance.PlayerData;

            if (pdm.CurTaskInfoData != null && pdm.CurTaskInfoData.TaskTypeE == TASK_TYPE.KILL)
            {
                pdm.AddTaskVal(1);
            }
            pdm.KillZombieNum += 1;

            CheckTutorialEvent(TUTORIAL_STEP.KILL_NPC);
        }
    }

    /// <summary> 复活，需要通过外部传入参数 </summary>
    public virtual void OnRelife(int hp, Vector3 pos)
    {
        // Stops the current animation first, so the IDLE set below replaces the death pose.
        if (mAnimationLogic != null)
        {
            mAnimationLogic.AnimaObj.Stop();
        }
        IsDie = false;
        CurAnimationState = ANIMATION_STATE.IDLE;
        AttributeGameData.CurHp = hp;
        gameObject.GetComponent<CapsuleCollider>().enabled = true;

        // Re-enables the agent that OnDie turned off. The position is set last.
        EnableNavMeshAgent();
        ActiveHeadInfo();
        UpdateHeadInfo();

        Position = pos;
    }

    /// <summary> 使用技能的回调 </summary>
    public virtual void OnBeaton()
    {
        if (onBeaton != null)
        {
            onBeaton.Invoke();
        }
        ActiveIdleAttack();

        // The hurt sound plays only for Type 1 NPCs.
        if (mCurNpcData.Type == 1)
        {
            SoundManager.PlaySoundEffect(107, 1, null);
        }
    }


    public virtual void OnSkillEnable(int skillID)
    {
        // Keeps the list free of duplicates when a cooldown ends.
        if (!mEnableSkillIDList.Contains(skillID))
        {
            mEnableSkillIDList.Add(skillID);
        }
    }

    public virtual void OnSkillDisable(int skillID)
    {
        mEnableSkillIDList.Remove(skillID);
    }
    public override void OnSkillFinished()
    {
        EnableNavMeshAgent();

        if (onSkillFinished != null)
        {
            onSkillFinished();
        }
    }

    public override void OnSkillUseSuccess(int skillId)
    {
        // The agent stays off while the skill runs. OnSkillFinished turns it back on.
        DisableNavMeshAgent();

        if (mSkillUseSuccessDic.Count > 0)
        {
            if (mSkillUseSuccessDic.ContainsKey(skillId))
            {
                // The callback runs once and is then removed, so a later use needs a new one.
                mSkillUseSuccessDic[skillId](skillId);
                mSkillUseSuccessDic.Remove(skillId);
            }
        }

        // The skill stays disabled until UpdateSkillCD re-enables it when its cooldown ends.
        OnSkillDisable(skillId);

        ActiveIdleAttack();
    }

    public void ActiveIdleAttack()
    {
    }
    public void DisactiveIdleAttack()
    {
    }

    public virtual void UpdateHeadInfo()
    {
    }

    /// <summary> 刷新Item上头顶的UI信息，对外接口 </summary>
    public virtual void RefreshHeadInfo()
    {

    }

    /// <summary>
    /// 停用角色UI面板
    /// </summary>
    public void DisactiveHeadInfo()
    {
    }

    /// <summary>
    /// 激活角色UI面板
    /// </summary>
    public void ActiveHeadInfo()
    {
    }
    public virtual void Recyle(){
       
    }
    #endregion

    #region 战斗机制
    public virtual void EnterCombat(CharacterRootCtl target, SkillUseSuccess onSkillUseSuccess = null)
    {
        SkillData skillData = DataManager.GetSkillDataById(CurUseSkillId);

        if (skillData == null)
        {
            return;
        }

        #region 检测移动
        if (target != null)
        {

            bool isInSkillRange = CheckSkillDistance(skillData, target);
            if (isInSkillRange == false)
            {
                // Moves until the edge gap is 0.5 inside the range. With a trace range of 2 and
                // radii of 0.5 each, the stop range is 2.5. The range check then gives 2.5 - 2 - 1
                // = -0.5, which counts as in range. No arrival callback is passed, so the skill is
                // only retried on a later UseSkill call.
                MoveTo(target.Position, skillData.TraceDistanceMeter + target.ModelRadius + ModelRadius-0.5f);
                return;
            }
        }
        else
        {
            return;
        }
        #endregion

        #region 检测CD
        bool result = CheckSkillCD(skillData);
        if (result == false)
        {
            return;
        }
        #endregion

        #region 技能回调
        if (onSkillUseSuccess != null)
        {
            // Dictionary.Add throws if a callback for this skill id is still pending.
            mSkillUseSuccessDic.Add(CurUseSkillId, onSkillUseSuccess);
        }
        #endregion


        // Unity's bool conversion is false for a destroyed object. Since null was ruled out above,
        // the else branch is taken only for a destroyed target.
        if (target)
        {
            SkillLogic.UseSkill(CurUseSkillId, this, target);

        }
        else {
            SkillLogic.UseSkill(CurUseSkillId, this, null);
        }
        SoundManager.PlaySoundEffect(110, 1, null);
    }
    #endregion

    #region 其他功能
    /// <summary> 注册 静态回调，用来阻塞技能发挥 </summary>
    public void RegisterOnBeaton(DelegateDefine.NoParamDelegate func)
    {
        // Delegates combine, so several listeners can be registered.
        onBeaton += func;
    }
    /// <summary> 去注册 静态回调，用来阻塞技能发挥 </summary>
    public void DeRegisterOnBeaton(DelegateDefine.NoParamDelegate func)
    {
        if (onBeaton != null)
        {
            onBeaton -= func;
        }
    }
    /// <summary> 技能释放完毕的回调 </summary>
    public void RegisterOnSkillFinished(OnSkillFinishedDelegate func)
    {
        onSkillFinished += func;
    }
    /// <summary> 去掉技能释放完毕的回调 </summary>
    public void DeRegisterOnSkillFinished(OnSkillFinishedDelegate func)
    {
        if (onSkillFinished != null)
        {
            onSkillFinished -= func;
        }
    }

    /// <summary> 开启导航组件</summary>
    public void EnableNavMeshAgent()
    {
        // Expects the agent that Init creates to exist.
        mNavMeshAgent.enabled = true;
    }

    /// <summary> 关闭导航组件 </summary>
    public void DisableNavMeshAgent()
    {
        mNavMeshAgent.enabled = false;
    }

    #endregion
    MainPlayerCtl mMainPlayer;
    MainPlayerCtl MainPlayer
    {
        get
        {
            if (mMainPlayer == null)
            {
                mMainPlayer =  Singleton<ObjManager>.Instance.MainPlayer;
            }
            return mMainPlayer;
        }
    }

    //用来做npc和主角的AI距离判断（缓存一个BUFF，一个SKILL，或者ONHIT表内）
    public float MainPlayerDistance()
    {
        // Returns 0 for a main-player-type object and float.MaxValue when no main player exists.
        if (mObjType != OBJ_TYPE.MAIN_PLAYER)
        {
            if (MainPlayer != null)
            {
                return VectorXZ.Distance(Position, Singleton<ObjManager>.Instance.MainPlayer.Position);
            }
            else return float.MaxValue;
        }
        return 0;
    }

    public override void ChangeHpDamage(int atk, int  param = 0)
    {
        // The damage comes from GameDefine.GetAtkVal using the attack and this NPC's defense.
        int damageValue = GameDefine.GetAtkVal(atk, AttributeGameData.CurDef);
        ChangeHP(AttributeGameData.CurHp - damageValue, DAMAGE_TYPE.NPC, param);
    }

    public override void ChangeHP(int newHP, DAMAGE_TYPE type, int param = 0)
    {
        if (IsDie == false)
        {
            // A positive delta is damage: it updates the board and triggers OnBeaton. Healing only
            // updates the board, with a negative delta.
            int deltaHp = this.AttributeGameData.CurHp - newHP;
            if (deltaHp > 0)
            {
                UpdateHpBoard(deltaHp);
                this.OnBeaton();
            }
            else
            {
                UpdateHpBoard(deltaHp);
            }

            // The value is clamped after the board update, so the board shows the unclamped
            // amount. With CurHp 10 and newHP -5, the board shows 15 and HP becomes 0.
            if (newHP < 0)
            {
                newHP = 0;
            }

            // The before and after fractions let the HP bar show the change. Both divide by MaxHp.
            float preHpPercent = (float)this.AttributeGameData.CurHp / this.AttributeGameData.MaxHp;
            this.AttributeGameData.CurHp = newHP;
            float nowHpPercent = (float)this.AttributeGameData.CurHp / this.AttributeGameData.MaxHp;
            HPLine.UpdateHPLine(nowHpPercent, preHpPercent);

            if (this.AttributeGameData.CurHp <= 0)
            {
                // OnDie runs before the blood effect, so the killing hit still spawns blood.
                this.OnDie();
            }

            ParticleSystem bloodParticle = SingletonUnity<BulletPool>.Instance.GetBloodBullet();
            // Points the blood toward the main player, pushed sideways by up to 4 units along the
            // player's right. It spawns 1.3 up and 0.1 along that direction. This requires a main
            // player.
            Vector3 attackHumanDir = (MainPlayer.Position - Position).normalized;
            attackHumanDir += MainPlayer.transform.right * UnityEngine.Random.Range(-4f, 4f);
            bloodParticle.transform.position = this.Position + Vector3.up * 1.3f + attackHumanDir * 0.1f;
            bloodParticle.transform.forward = attackHumanDir;
        }
    }

    public override void OnSkillUseFail(int skillId)
    {
        // Drops any pending success callback without calling it.
        mSkillUseSuccessDic.Remove(skillId);
    }

    public override void StunBegin(float duration)
    {
        //添加并立即播放
        AnimationLogic.ForcePlayAnimation(string.Format("{0}_stun", IndexName));

        // The stun animation is forced before the base stun logic runs.
        base.StunBegin(duration);
    }

    protected override void StunFinish()
    {
        base.StunFinish();
        // Sets the field directly instead of using the property, so no idle animation is played
        // here.
        mCurAnimationState = ANIMATION_STATE.IDLE;
    }
}
