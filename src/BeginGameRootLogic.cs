/*
 * Closes the game-start panel; while the start tutorial is unfinished it first shows the joystick
 * tutorial step, and it re-shows the minimap picture before closing.
 */
using UnityEngine;

public class BeginGameRootLogic : MonoBehaviour
{
    public BeginGameRootLogic()
    {
    }

    public void Close()
    {
        if (!SingletonDontDestoryUnity<GameManager>.Instance.IsTutorialFinish(TUTORIAL_TYPE.START_TUTORIAL))
        {
            TutorialManager.ShowTutorial(TUTORIAL_STEP.SHOW_JOY_STICK);
        }
        SingletonUnity<MiniMapUILogic>.Instance.MapPicObj.SetActive(true);
        SingletonUnity<UIManager>.Instance.CloseUI(UIInfo.BeginGameRoot);
    }
}
