/*
 * Gives type T one instance that survives scene loads: Awake registers the first copy and destroys
 * any later one, and OnDestroy frees the slot only for the registered copy.
 */
using UnityEngine;

// Kept across scenes; created on first use when no scene holds one.
public class SingletonDontDestoryUnity<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T mInstance;

	public static T Instance
	{
		get
		{
			if (mInstance == null)
			{
				// AddComponent runs the new T's Awake at once, which registers it for the return
				// below.
				new GameObject(typeof(T).Name).AddComponent<T>();
			}
			return mInstance;
		}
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
		if (mInstance != null && mInstance != this)
		{
			Destroy(gameObject);
			return;
		}
		mInstance = this as T;
		DontDestroyOnLoad(gameObject);
	}

	protected virtual void OnDestroy()
	{
		if (mInstance == this)
		{
			mInstance = null;
		}
	}
}
