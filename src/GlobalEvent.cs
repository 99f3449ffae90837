/*
 * Static multicast event signalling that mesh loading has finished. Callers add or remove
 * handlers, and OnMeshLoadFinished invokes all of them, doing nothing when none are registered.
 */
using UnityEngine;

public class GlobalEvent
{
    //mesh加载完成消息
    private static DelegateDefine.NoParamDelegate onMeshLoadFinished;
    public static void RegisterOnMeshLoadFinished(DelegateDefine.NoParamDelegate func)
    {
        onMeshLoadFinished += func;
    }
    public static void DeregisterOnMeshLoadFinished(DelegateDefine.NoParamDelegate func)
    {
        onMeshLoadFinished -= func;
    }
    public static void OnMeshLoadFinished()
    {
        if (onMeshLoadFinished != null)
            onMeshLoadFinished();
    }

    
}
