using UnityEngine;

public class ResourcesManager
{
	public static Object Load(string path)
	{
		return Resources.Load(path);
	}

	// Game objects are cloned into the scene; other assets are returned as loaded; null if missing.
	public static Object LoadAndInstantiate(string path)
	{
		Object asset = Resources.Load(path);
		if (asset == null)
		{
			Debug.LogWarning("Resource not found: " + path);
			return null;
		}
		if (asset is GameObject)
		{
			return Object.Instantiate(asset);
		}
		return asset;
	}
}
