// Stands in for DOTween (DG.Tweening): the transform tweens the code uses, SetUpdate and Clear, run on the frame loop.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public class Tweener
	{
		internal Transform mTarget;
		internal float mDuration;
		internal Func<Action<float>> mStart;
		float mElapsed;
		bool mUnscaled;
		Action<float> mApply;

		public Tweener SetUpdate(bool isIndependentUpdate)
		{
			mUnscaled = isIndependentUpdate;
			return this;
		}

		// Start values are taken on the first update; eases out (quadratic). True when done.
		internal bool Step()
		{
			if (mTarget == null)
				return true;
			if (mApply == null)
				mApply = mStart();
			mElapsed += mUnscaled ? Time.unscaledDeltaTime : Time.deltaTime;
			float t = mDuration > 0f ? Mathf.Clamp01(mElapsed / mDuration) : 1f;
			mApply(t * (2f - t));
			return t >= 1f;
		}
	}

	public static class DOTween
	{
		static readonly List<Tweener> sTweens = new List<Tweener>();
		static DOTweenRunner sRunner;

		public static void Clear()
		{
			sTweens.Clear();
		}

		internal static Tweener Add(Transform target, float duration, Func<Action<float>> start)
		{
			if (sRunner == null)
			{
				GameObject go = new GameObject("[DOTween]");
				UnityEngine.Object.DontDestroyOnLoad(go);
				sRunner = go.AddComponent<DOTweenRunner>();
			}
			Tweener t = new Tweener { mTarget = target, mDuration = duration, mStart = start };
			sTweens.Add(t);
			return t;
		}

		internal static void Update()
		{
			foreach (Tweener t in sTweens.ToArray())
				if (t.Step())
					sTweens.Remove(t);
		}
	}

	class DOTweenRunner : MonoBehaviour
	{
		void Update()
		{
			DOTween.Update();
		}
	}

	public static class ShortcutExtensions
	{
		public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
		{
			return DOTween.Add(target, duration, () => { Vector3 s = target.position; return f => target.position = Vector3.Lerp(s, endValue, f); });
		}

		public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
		{
			return DOTween.Add(target, duration, () => { Vector3 s = target.localPosition; return f => target.localPosition = Vector3.Lerp(s, endValue, f); });
		}

		public static Tweener DORotate(this Transform target, Vector3 endValue, float duration)
		{
			return DOTween.Add(target, duration, () => { Quaternion s = target.rotation; return f => target.rotation = Quaternion.Slerp(s, Quaternion.Euler(endValue), f); });
		}

		public static Tweener DOLocalRotateQuaternion(this Transform target, Quaternion endValue, float duration)
		{
			return DOTween.Add(target, duration, () => { Quaternion s = target.localRotation; return f => target.localRotation = Quaternion.Slerp(s, endValue, f); });
		}

		public static Tweener DOLookAt(this Transform target, Vector3 towards, float duration)
		{
			return DOTween.Add(target, duration, () => { Quaternion s = target.rotation; Quaternion e = Quaternion.LookRotation(towards - target.position); return f => target.rotation = Quaternion.Slerp(s, e, f); });
		}
	}
}
