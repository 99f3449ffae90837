/*
 * Groups delegate types for parameterless callbacks, GameObject callbacks and item-click
 * callbacks.
 */
using UnityEngine;

/// <summary>
/// 放置Delegate类型的地方
/// </summary>
public class DelegateDefine
{
    public delegate void NoParamDelegate();
    public delegate void OneGameObjectParamDelegate(GameObject obj);
    public delegate void OnClickItemUIDelegate(ItemRootLogic item);
}
