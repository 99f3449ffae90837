/*
 * Instance is whichever T woke last and stays null until one has; nothing is created on demand,
 * and OnDestroy clears the slot only for the registered copy.
 */
using UnityEngine;

public class SingletonUnity<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T mInstance;

	public static T Instance
	{
		get { return mInstance; }
	}

	public static bool Exists
	{
		get { return mInstance != null; }
	}

	public static bool IsActive
	{
		get { return Exists && mInstance.gameObject.activeInHierarchy; }
	}

	protected virtual void Awake()
	{
		mInstance = this as T;
	}

	protected virtual void OnDestroy()
	{
		if (mInstance == this)
		{
			mInstance = null;
		}
	}
}
