/*
 * Plays clips on the first Animation component found among the children. Each clip name is built
 * from the owner's IndexName and an action name. PlayAnimation crossfades to one of four looping
 * states and, if a callback is given, calls it once when the clip's length has passed.
 * ForcePlayAnimation and the delayed queue play a one-shot clip and then crossfade back to the
 * last looping state. Init must run before any clip name is built, and the owner must call
 * AnimationLogicUpdate every frame, because the timers and the queue advance only there.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnimationLogic : MonoBehaviour
{
    /// <summary>
    /// The order matches ANIMATION_STATE, so a state's value indexes straight into this array.
    /// </summary>
    private static readonly string[] mStateNames = { "idle", "run", "walk", "die" };

    private CharacterRootCtl mOwner;
    private Animation mAnimaObj;
    private List<PlayAnimationData> mPlayList = new List<PlayAnimationData>();
    private int mLoopIndex = 0;
    /// <summary>
    /// A value of -1 means no timer is running. A value of 0 or more is the time left in the
    /// current clip.
    /// </summary>
    private float mResumeTimeCount = -1;
    private DelegateDefine.NoParamDelegate mOnPlayed;

    public Animation AnimaObj
    {
        get
        {
            if (mAnimaObj == null)
            {
                mAnimaObj = GetComponentInChildren<Animation>();
            }
            return mAnimaObj;
        }
    }

    /// <summary> 0 idle, 1 run, 2 walk, 3 die </summary>
    public string[] animationName
    {
        get
        {
            string[] names = new string[mStateNames.Length];
            for (int i = 0; i < names.Length; i++)
            {
                names[i] = GetClipName(mStateNames[i]);
            }
            return names;
        }
    }

    public void Init(CharacterRootCtl owner)
    {
        mOwner = owner;
        mPlayList.Clear();
        mResumeTimeCount = -1;
    }

    private string GetClipName(string actionName)
    {
        // For example, IndexName "wolf" with action "run" gives "wolf_run".
        return string.Format("{0}_{1}", mOwner.IndexName, actionName);
    }

    public void PlayAnimation(int index, DelegateDefine.NoParamDelegate onPlayed)
    {
        mLoopIndex = index;
        mResumeTimeCount = -1;
        mOnPlayed = onPlayed;
        AnimaObj.CrossFade(GetClipName(mStateNames[index]));
        if (mOnPlayed != null)
        {
            // The timer starts only when there is a callback. Without one, the looping clip keeps
            // playing.
            mResumeTimeCount = GetClipLength(GetClipName(mStateNames[index]));
        }
    }

    public void ForcePlayAnimation(string clipName)
    {
        AnimaObj.Stop();
        AnimaObj.Play(clipName);
        // No callback is cleared here, so a callback still pending from PlayAnimation fires when
        // this clip ends, not when the earlier one would have.
        mResumeTimeCount = GetClipLength(clipName);
    }

    public void AddPlayAnimationData(string actionName, float delayTime)
    {
        mPlayList.Add(new PlayAnimationData(actionName, delayTime));
    }

    private float GetClipLength(string clipName)
    {
        AnimationState state = AnimaObj[clipName];
        // A clip that is missing counts as length 0, so its timer runs out on the next update.
        return state != null ? state.length : 0;
    }

    public void AnimationLogicUpdate()
    {
        // The list is walked backwards so RemoveAt skips nothing. If two entries are due in the
        // same frame, the one at the lower index plays last and replaces the other.
        for (int i = mPlayList.Count - 1; i >= 0; i--)
        {
            mPlayList[i].DelayTime -= Time.deltaTime;
            if (mPlayList[i].DelayTime <= 0)
            {
                string clipName = GetClipName(mPlayList[i].ActionName);
                mPlayList.RemoveAt(i);
                ForcePlayAnimation(clipName);
            }
        }
        if (mResumeTimeCount >= 0)
        {
            mResumeTimeCount -= Time.deltaTime;
            if (mResumeTimeCount < 0)
            {
                if (mOnPlayed != null)
                {
                    // The field is cleared before the call, so the callback can start a new
                    // PlayAnimation with its own callback.
                    DelegateDefine.NoParamDelegate onPlayed = mOnPlayed;
                    mOnPlayed = null;
                    onPlayed();
                }
                else if (!mOwner.IsDie)
                {
                    // A dead owner stays on its last clip instead of going back to the loop.
                    AnimaObj.CrossFade(GetClipName(mStateNames[mLoopIndex]));
                }
            }
        }
    }
}
