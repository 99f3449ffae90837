/*
 * Base class for characters, built on Obj. It holds the animation logic, skill list, life, stun
 * and move flags, and a stun countdown. A subclass must call BaseUpdate each frame for a stun to
 * run out. Reset clears the stun, move and hold state but leaves IsDie and IsNeedSave as they are.
 * The virtual damage, skill and movement methods do nothing here, so each subclass supplies its
 * own. UpdateHpBoard sends a floating number to the current scene's damage board.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterRootCtl : Obj
{
    protected AnimationLogic mAnimationLogic;
    protected int mCurUseSkillId;
    protected float mHoldTimeCount;
    private float mStunTimeCount;

    public List<SkillGameData> SkillGameDataList = new List<SkillGameData>();
    public string IndexName = string.Empty;

    public AnimationLogic AnimationLogic
    {
        get { return mAnimationLogic; }
    }

    public int CurUseSkillId
    {
        get { return mCurUseSkillId; }
    }

    public bool IsDie { get; set; }
    public bool IsStun { get; private set; }
    public bool IsMoving { get; set; }
    public bool IsNeedSave { get; set; }

    public virtual AttributeGameData AttributeGameData { get; set; }

    public float ModelRadius
    {
        // Forwards to Radius(), which Obj provides.
        get { return Radius(); }
    }

    /// <summary>
    /// `new` hides Obj's Position, so reads and writes go straight to the transform's world
    /// position.
    /// </summary>
    public new Vector3 Position
    {
        get { return transform.position; }
        set { transform.position = value; }
    }

    public virtual void Init()
    {
    }

    public override void Reset()
    {
        base.Reset();
        IsStun = false;
        mStunTimeCount = 0;
        IsMoving = false;
        mHoldTimeCount = 0;
    }

    /// <summary>
    /// The stun ends on the first call where the countdown reaches 0 or below. StunBegin(1.5) at 30
    /// frames per second ends after about 45 calls.
    /// </summary>
    protected void BaseUpdate()
    {
        if (IsStun)
        {
            mStunTimeCount -= Time.deltaTime;
            if (mStunTimeCount <= 0)
            {
                StunFinish();
            }
        }
    }

    /// <summary>
    /// A second call replaces the time left instead of adding to it.
    /// </summary>
    public virtual void StunBegin(float duration)
    {
        IsStun = true;
        mStunTimeCount = duration;
    }

    protected virtual void StunFinish()
    {
        IsStun = false;
    }

    /// <summary> 飘字：delta>0 掉血，delta<0 加血 </summary>
    public void UpdateHpBoard(int delta)
    {
        SceneManager sm = SingletonDontDestoryUnity<GameManager>.Instance.CurSceneManager;
        if (delta != 0 && sm != null && sm.DamageBoardManger != null)
        {
            // The number appears 2 units above the character. Nothing is shown when delta is 0 or
            // when there is no scene or board. The main-player flag picks the damage colour.
            sm.DamageBoardManger.ShowDamageBoard(Position + Vector3.up * 2f, delta, mObjType == OBJ_TYPE.MAIN_PLAYER);
        }
    }

    public virtual void StopMove() { }
    public virtual void ChangeHpDamage(int atk, int param = 0) { }
    public virtual void ChangeHP(int newHP, DAMAGE_TYPE type, int param = 0) { }
    public virtual void AddPlayAnimationData(string actionName, float delayTime) { }
    public virtual void FaceToPub(Vector3 pos) { }
    public virtual void OnSkillFinished() { }
    public virtual void OnSkillUseSuccess(int skillId) { }
    public virtual void OnSkillUseFail(int skillId) { }
}
