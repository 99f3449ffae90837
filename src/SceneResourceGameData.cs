/*
 * Resource kind of scene item, with no members beyond SceneItemGameData.
 */
using UnityEngine;

public class SceneResourceGameData : SceneItemGameData
{
    //场景物体数据
   
}
