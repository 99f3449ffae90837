/*
 * Turns externally set input flags (joystick axes, jump, crouch, fire, collect) into calls on the
 * MainPlayerCtl found on the same GameObject, once per frame. The axes are mapped onto the
 * camera's ground plane when a main camera exists, and onto world axes otherwise. Jump is
 * one-shot: Update passes it to the player and then clears it. Fire and collect stay active while
 * held, but collecting is throttled to one call per 0.5 seconds. Start must run before Update,
 * because Update reads the player component that Start fetches.
 */
using UnityEngine;

public class MainPlayerInputCtl : SingletonUnity<MainPlayerInputCtl>
{
    private MainPlayerCtl mMainPlayer;
    private Transform mCamTrans;
    private Vector3 mCamForward;
    private Vector3 mMoveDir;
    private bool mJump,
        mCrouch;
    private bool mIsJoyStickPress;
    private float mHorizonRaw,
        mVerticalRaw;
    private bool mIsPressFire,
        mIsPressCollectBtn;
    /// <summary>
    /// Time.time of the last CollectResource call. It starts at 0, so holding the button makes the
    /// first collect happen once game time passes 0.5 seconds.
    /// </summary>
    private float mLastCollectTime;

    public bool Jump
    {
        get
        {
            return mJump;
        }
        set
        {
            mJump = value;
        }
    }

    public bool Crouch
    {
        get
        {
            return mCrouch;
        }
        set
        {
            mCrouch = value;
        }
    }

    public bool IsJoyStickPress
    {
        get
        {
            return mIsJoyStickPress;
        }
        set
        {
            mIsJoyStickPress = value;
        }
    }

    public float HorizonRaw
    {
        get
        {
            return mHorizonRaw;
        }
        set
        {
            mHorizonRaw = value;
        }
    }
    public float VerticalRaw
    {
        get
        {
            return mVerticalRaw;
        }
        set
        {
            mVerticalRaw = value;
        }
    }

    public bool IsPressFire
    {
        get
        {
            return mIsPressFire;
        }
        set
        {
            mIsPressFire = value;
        }
    }

    public bool IsPressCollectBtn
    {
        get
        {
            return mIsPressCollectBtn;
        }
        set
        {
            mIsPressCollectBtn = value;
        }
    }

    void Start()
    {
        if (Camera.main != null)
        {
            mCamTrans = Camera.main.transform;
        }
        mMainPlayer = GetComponent<MainPlayerCtl>();
    }

    void Update()
    {
        // A dead player ignores all input. mJump is cleared further down, so a jump requested
        // while dead stays pending until the player is alive again.
        if (mMainPlayer.IsDie == true)
        {
            return;
        }

        if(mIsPressFire == false)
        {
            // Force-run starts only when the player is not firing, is in AIM state, is not already
            // force-running and pushes the stick almost fully forward (above 0.9). The extra check
            // skips it when timeScale is 0.9 or lower.
            if (mMainPlayer.IsForceMoveForward() == true && mMainPlayer.CurFightingState == PLAYER_FIGHTING_STATE.AIM && mMainPlayer.IsForceForwardRun == false && mVerticalRaw > 0.9f)
            {
                if (Time.timeScale > 0.9f)
                {
                    mMainPlayer.EnterForceRun();
                }
            }
        }
      
        if (mCamTrans != null)
        {
            // Scaling by (1,0,1) removes the camera's pitch before normalising. For example, a
            // forward of (0,-0.6,0.8) becomes (0,0,0.8) and then (0,0,1), so looking down does not
            // slow forward movement.
            mCamForward = Vector3.Scale(mCamTrans.forward, (new Vector3(1, 0, 1))).normalized;
            mMoveDir = mVerticalRaw * mCamForward + mHorizonRaw * mCamTrans.right;
        }
        else
        {
            mMoveDir = mVerticalRaw * Vector3.forward + mHorizonRaw * Vector3.right;
        }

        if (IsJoyStickPress == true)
        {
            mMainPlayer.BreakLoopAnimaHandle();
        }

        // While the player is auto-moving, input movement is not sent to the player. A joystick
        // press or a jump still overrides this.
        if (mMainPlayer.IsAutoMoving == false || IsJoyStickPress == true || mJump == true)
        {
            mMainPlayer.CtlMove(mMoveDir, mCrouch, mJump);
        }
        // Cleared every frame, so a Jump set between frames is passed to CtlMove exactly once.
        mJump = false;

		// While the button is held, a collect at t=10.0 means the next one can happen only once
		// Time.time passes 10.5.
		if (mIsPressCollectBtn && Time.time - mLastCollectTime > 0.5f )
        {
            mMainPlayer.CollectResource();
			mLastCollectTime = Time.time;
        }

        if (mIsPressFire == true)
        {
            mMainPlayer.Fire(mIsPressFire);
        }
    }

    /// <summary>
    /// From FREE, switches to the state that matches the equipped gun's type; FREE with no gun or
    /// another weapon type does nothing. From BOMB, restores the previous weapon type. From any
    /// other armed state, goes back to FREE.
    /// </summary>
    public void ChangeWeapon()
    {
        if (mMainPlayer.CurWeaponTypeState == PLAYER_WEAPONTYPE_STATE.FREE)
        {
            if (mMainPlayer.CurGunWeaponObj != null)
            {
                if (mMainPlayer.CurGunWeaponObj.WeaponData.ItemData.EquipData.WeaponTypeE == WEAPON_TYPE.PISTOL)
                {
                    mMainPlayer.SetWeaponTypeState(PLAYER_WEAPONTYPE_STATE.PISTOL);
                }
                else if (mMainPlayer.CurGunWeaponObj.WeaponData.ItemData.EquipData.WeaponTypeE == WEAPON_TYPE.RIFLE)
                {
                    mMainPlayer.SetWeaponTypeState(PLAYER_WEAPONTYPE_STATE.RIFLE);
                }
                else if (mMainPlayer.CurGunWeaponObj.WeaponData.ItemData.EquipData.WeaponTypeE == WEAPON_TYPE.SHOTGUN)
                {
                    mMainPlayer.SetWeaponTypeState(PLAYER_WEAPONTYPE_STATE.SHOTGUN);
                }
            }
        }
        else if (mMainPlayer.CurWeaponTypeState == PLAYER_WEAPONTYPE_STATE.BOMB)
        {
            mMainPlayer.SetPreWeaponType();
        }
        else if (mMainPlayer.CurWeaponTypeState != PLAYER_WEAPONTYPE_STATE.FREE)
        {
            mMainPlayer.SetWeaponTypeState(PLAYER_WEAPONTYPE_STATE.FREE);
        }
    }

    /// <summary>
    /// Forwards the change to the player at once, including the release (false). Update only
    /// forwards fire while it is held.
    /// </summary>
    public void OnPressFire(bool isPress)
    {
        mIsPressFire = isPress;
        mMainPlayer.Fire(mIsPressFire);
    }

	public void OnPressCollectBtn (bool isPress) {
		mIsPressCollectBtn = isPress;
	}

}
