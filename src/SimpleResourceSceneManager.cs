using UnityEngine;

//-------------------------------------------
//场景管理器-简单的只有资源物品和活动时间条件的场景管理器
//-------------------------------------------
public class SimpleResourceSceneManager : TimeLimitSceneManager
{

}
