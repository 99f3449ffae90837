using UnityEngine;

public class BeginGameRootLogic : MonoBehaviour
{
    public BeginGameRootLogic()
    {
    }

    public void Close()
    {
        GameManager instance = SingletonDontDestoryUnity<GameManager>.Instance;
        if (!instance.IsTutorialFinish(TUTORIAL_TYPE.START_TUTORIAL))
        {
            TutorialManager.ShowTutorial(TUTORIAL_STEP.SHOW_JOY_STICK);
        }
        SingletonUnity<MiniMapUILogic>.Instance.MapPicObj.SetActive(true);
        SingletonUnity<UIManager>.Instance.CloseUI(UIInfo.BeginGameRoot);
    }
}
