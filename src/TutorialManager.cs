/*
 * Runs the new-player tutorials as a state machine over TUTORIAL_STEP values. InitTutorialStep
 * fills a static table that maps each step to the step after it. ShowTutorial stores the step in
 * mCurStep and calls the matching Show_ method. That method points the tutorial UI at a widget or
 * scene object and registers MoveNext with whichever game object reports that the player has done
 * the action. MoveNext closes the tutorial window and shows mTutorialStepDic[mCurStep]. The flow
 * ends once a step maps to INVALID.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// TutorialStep枚举定义死，中间需要增加步骤时，添加新的枚举常量即可，初始和结束步骤不能轻易改。
/// </summary>
public enum TUTORIAL_STEP
{
    /// <summary>
    /// INVALID is the end marker of every chain in the transition table. ShowTutorial(INVALID)
    /// resets mCurStep without showing anything, and CloseTutorial relies on that.
    /// </summary>
    INVALID = 0, // 不用做教程，此值定义死，不要改变

    /* 主线任务教程，初始教程步骤，新角色出生触发 */

    SHOW_JOY_STICK = 1, // 展示控制按钮
    MOVE_TO_TARGET = 2, // 指向传送门，引导玩家移动到传送门，进入箱子位置
    CLICK_COLLECT_BTN = 3, // 指向收集按钮，引导玩家收集箱子里的材料
    WAIT_BOX_OPEN = 4, // 等待箱子打开
    CLICK_TAKE_ALL_BTN = 5, // 指向箱子展示界面的全部领取按钮，引导玩家收取箱子内的物品
    CLOSE_BOX_UI = 6, // 指向箱子展示界面的关闭按钮，引导玩家关闭界面
    CLICK_BACKPACK_BTN = 7, // 指向背包按钮，引导玩家打开背包
    CLICK_ITEM = 8, // 指向背包装备的草莓剑图标，引导玩家打开穿戴界面
    CLICK_EQUIP_BTN = 9, // 指向穿戴界面的装备按钮，引导玩家穿戴装备
    CLICK_CLOSE_BACKPACK_BTN = 10, // 指向关闭按钮，引导玩家关闭界面
    CLICK_WORK_SHOP_BTN = 11, // 指向工作台按钮，引导玩家打开制作界面
    CLICK_PRODUCE_AXE_BTN = 12, // 指向制作按钮，引导玩家制作斧头
    WAIT_PRODUCE_AXE = 13,// 等待制作斧头有结果，成功失败都能进入下个阶段
    CLOSE_WORK_SHOP = 14, // 指向制作界面的关闭按钮，引导玩家关闭界面
    CLICK_AXE_TASK_INFO = 15, // 指向任务条，引导玩家查看任务详情
    MOVE_TO_TREE = 16, // 指向树，引导玩家到树的位置附近
    CLICK_COLLECT_TREE_BTN = 17, // 指向收集按钮，引导玩家收集树的果实
    WAIT_COLLECT_TREE = 18, // 等待收集树的果实
    CLICK_PICKAXE_TASK_INFO = 19, // 指向任务条，引导玩家查看任务详情
    CLICK_WORK_SHOP_BTN_PICKAXE = 20, // 指向工作台按钮，引导玩家打开打包界面
    CLICK_PICKAXE_ICON = 21, // 指向制作列表里的镐子，引导选中需要制作的镐子
    CLICK_PRODUCE_PICKAXE_BTN = 22, // 指向制作按钮，引导玩家制作镐子
    WAIT_PRODUCE_PICKAXE = 23,// 等待制作镐子有结果，成功失败都能进入下个阶段
    CLICK_WORKSHOP_CLOSE_BTN_PICKAXE = 24, // 指向关闭按钮，引导玩家关闭界面
    CLICK_NPC_TASK_INFO = 25, // 指向任务条，引导玩家查看任务详情
    /// <summary>
    /// Numeric order is not the order in which steps are shown; only the table decides that. It
    /// sends CLICK_PICKAXE_TASK_INFO (19) to KILL_NPC (27), and KILL_NPC back to
    /// CLICK_NPC_TASK_INFO (25).
    /// </summary>
    KILL_NPC = 27, // 消灭NPC
    MOVE_TO_STORE = 28, // 指向建造目标，引导玩家到建造目标附近
    CLICK_BUILD_STORE_BTN = 29, // 指向收集按钮，引导玩家收集箱子里的材料
    WAIT_BUILD_PAGE_OPEN = 30, // 等待建造界面
    CLICK_BUILD_BTN = 31, // 指向建造按钮，引导玩家建造商店
    WAIT_STORE_BUILD = 32,// 等待商店建造成功
    SHOW_STATE_TIP = 33, // 展示状态栏
    SHOW_EXIT_POS = 34, // 展示下一章节入口

    /* 除主线任务外的教程 */

    CLICK_MAP_TARGET = 101, // 点击地图scrollview目标
    CLICK_RUN = 102, // 点击run
    CLICK_ENTER_BTN = 103, // 点击进入按钮

    CLICK_UPGRADE_BTN = 104, // 点击升级按钮

    CLICK_UPGRADE_SKILL_BTN = 105, // 点击技能升级按钮

    /// <summary>
    /// ALL_NUM has no explicit value, so it follows the last constant and equals 106 (105 + 1).
    /// Because the numbering has gaps, 106 is larger than the number of steps, so it works only as
    /// an upper bound.
    /// </summary>
    ALL_NUM // 枚举总数量
}

/// <summary>
/// TutorialManager管理所有新手教程状态流程，包括初始教程和其他界面的教程；单例类。
/// 管理每条流程的开始和结束流程。
/// 该类比较复杂，对状态控制的各类判断条件分别统一封装在其他单例类中，尽量减少重复代码，由该类进行总调用。
/// 不统一放在TutorialManager的原因是这些类已经各自定义了很多变量，另外再增加变量都统一放在该类容易混乱。
/// </summary>
public class TutorialManager
{
    /// <summary>
    /// The signature matches MoveNext, including the optional needDelayFlag that defaults to false.
    /// </summary>
    public delegate void OnClickTutorialBtn(bool needDelayFlag = false);

    /// <summary>
    /// Seconds that Show_SHOW_EXIT_POS waits before it closes the tutorial window on its timer.
    /// </summary>
    private static float TutorialTipDuration = 10;	//教程提示时长10秒

    // 状态字典表，<state, next state>，使用默认构造进行初始化
    private static Dictionary<TUTORIAL_STEP, TUTORIAL_STEP> mTutorialStepDic = new Dictionary<TUTORIAL_STEP, TUTORIAL_STEP>();

    // 当前教程状态
    private static TUTORIAL_STEP mCurStep = TUTORIAL_STEP.INVALID;

    /// <summary>
    /// 当前状态
    /// </summary>
    public static TUTORIAL_STEP CurStep
    {
        // Only ShowTutorial writes mCurStep, so this getter always reflects the step most recently
        // passed to ShowTutorial, INVALID included.
        get { return mCurStep; }
    }

    // 清除教程状态，目前使用于换场景时需清除当前场景注册的教程逻辑流程
    public static void ClearTutorialEvent(TUTORIAL_STEP step)
    {
    }

    // 初始化新手教程状态机
    private static void InitTutorialStep()
    {
        // 已经初始化跳过
        if (mTutorialStepDic.Count != 0)
            return;

        // 主线任务教程流程
        mTutorialStepDic.Add(TUTORIAL_STEP.INVALID, TUTORIAL_STEP.INVALID);
        // Dictionary.Add throws on a duplicate key, so each step may be a key only once. The Count
        // guard above keeps a second call from adding the same keys again. The INVALID→INVALID
        // entry means MoveNext with no active step calls ShowTutorial(INVALID), which changes
        // nothing.
        mTutorialStepDic.Add(TUTORIAL_STEP.SHOW_JOY_STICK, TUTORIAL_STEP.MOVE_TO_TARGET);
        mTutorialStepDic.Add(TUTORIAL_STEP.MOVE_TO_TARGET, TUTORIAL_STEP.CLICK_COLLECT_BTN);
        mTutorialStepDic.Add(TUTORIAL_STEP.CLICK_COLLECT_BTN, TUTORIAL_STEP.WAIT_BOX_OPEN);
        mTutorialStepDic.Add(TUTORIAL_STEP.WAIT_BOX_OPEN, TUTORIAL_STEP.CLICK_TAKE_ALL_BTN);
        mTutorialStepDic.Add(TUTORIAL_STEP.CLICK_TAKE_ALL_BTN, TUTORIAL_STEP.CLOSE_BOX_UI);
        mTutorialStepDic.Add(TUTORIAL_STEP.CLOSE_BOX_UI, TUTORIAL_STEP.CLICK_BACKPACK_BTN);
        mTutorialStepDic.Add(TUTORIAL_STEP.CLICK_BACKPACK_BTN, TUTORIAL_STEP.CLICK_ITEM);
        mTutorialStepDic.Add(TUTORIAL_STEP.CLICK_ITEM, TUTORIAL_STEP.CLICK_EQUIP_BTN);
        mTutorialStepDic.Add(TUTORIAL_STEP.CLICK_EQUIP_BTN, TUTORIAL_STEP.CLICK_CLOSE_BACKPACK_BTN);
        mTutorialStepDic.Add(TUTORIAL_STEP.CLICK_CLOSE_BACKPACK_BTN, TUTORIAL_STEP.CLICK_WORK_SHOP_BTN);
        mTutorialStepDic.Add(TUTORIAL_STEP.CLICK_WORK_SHOP_BTN, TUTORIAL_STEP.CLICK_PRODUCE_AXE_BTN);
        mTutorialStepDic.Add(TUTORIAL_STEP.CLICK_PRODUCE_AXE_BTN, TUTORIAL_STEP.WAIT_PRODUCE_AXE);
        mTutorialStepDic.Add(TUTORIAL_STEP.WAIT_PRODUCE_AXE, TUTORIAL_STEP.CLOSE_WORK_SHOP);
        mTutorialStepDic.Add(TUTORIAL_STEP.CLOSE_WORK_SHOP, TUTORIAL_STEP.CLICK_AXE_TASK_INFO);
        mTutorialStepDic.Add(TUTORIAL_STEP.CLICK_AXE_TASK_INFO, TUTORIAL_STEP.MOVE_TO_TREE);
        mTutorialStepDic.Add(TUTORIAL_STEP.MOVE_TO_TREE, TUTORIAL_STEP.CLICK_COLLECT_TREE_BTN);
        mTutorialStepDic.Add(TUTORIAL_STEP.CLICK_COLLECT_TREE_BTN, TUTORIAL_STEP.WAIT_COLLECT_TREE);
        mTutorialStepDic.Add(TUTORIAL_STEP.WAIT_COLLECT_TREE, TUTORIAL_STEP.CLICK_PICKAXE_TASK_INFO);
        // After the tree is collected, the table goes straight to the NPC fight. MoveNext uses the
        // indexer, so whatever step is current when it runs must be a key here, or the lookup
        // throws KeyNotFoundException.
        mTutorialStepDic.Add(TUTORIAL_STEP.CLICK_PICKAXE_TASK_INFO, TUTORIAL_STEP.KILL_NPC);
        mTutorialStepDic.Add(TUTORIAL_STEP.KILL_NPC, TUTORIAL_STEP.CLICK_NPC_TASK_INFO);
        mTutorialStepDic.Add(TUTORIAL_STEP.CLICK_NPC_TASK_INFO, TUTORIAL_STEP.MOVE_TO_STORE);
        mTutorialStepDic.Add(TUTORIAL_STEP.MOVE_TO_STORE, TUTORIAL_STEP.CLICK_BUILD_STORE_BTN);
        mTutorialStepDic.Add(TUTORIAL_STEP.CLICK_BUILD_STORE_BTN, TUTORIAL_STEP.WAIT_BUILD_PAGE_OPEN);
        mTutorialStepDic.Add(TUTORIAL_STEP.WAIT_BUILD_PAGE_OPEN, TUTORIAL_STEP.CLICK_BUILD_BTN);
        mTutorialStepDic.Add(TUTORIAL_STEP.CLICK_BUILD_BTN, TUTORIAL_STEP.WAIT_STORE_BUILD);
        mTutorialStepDic.Add(TUTORIAL_STEP.WAIT_STORE_BUILD, TUTORIAL_STEP.SHOW_STATE_TIP);
        mTutorialStepDic.Add(TUTORIAL_STEP.SHOW_STATE_TIP, TUTORIAL_STEP.SHOW_EXIT_POS);
        // The main chain ends here, so the MoveNext registered by Show_SHOW_EXIT_POS finishes the
        // main tutorial by resetting mCurStep to INVALID.
        mTutorialStepDic.Add(TUTORIAL_STEP.SHOW_EXIT_POS, TUTORIAL_STEP.INVALID);

        // 非主线任务教程流程
        mTutorialStepDic.Add(TUTORIAL_STEP.CLICK_MAP_TARGET, TUTORIAL_STEP.CLICK_RUN);
        // Steps that map straight to INVALID are the last step of their chain. When they complete,
        // the tutorial simply ends.
        mTutorialStepDic.Add(TUTORIAL_STEP.CLICK_RUN, TUTORIAL_STEP.INVALID);
        mTutorialStepDic.Add(TUTORIAL_STEP.CLICK_ENTER_BTN, TUTORIAL_STEP.INVALID);
        mTutorialStepDic.Add(TUTORIAL_STEP.CLICK_UPGRADE_BTN, TUTORIAL_STEP.CLICK_UPGRADE_SKILL_BTN);
        mTutorialStepDic.Add(TUTORIAL_STEP.CLICK_UPGRADE_SKILL_BTN, TUTORIAL_STEP.INVALID);
    }

    // 切换教程状态
    public static void ShowTutorial(TUTORIAL_STEP curStep)
    {
        // Runs on every call, but it fills the table only on the first call. As a result, MoveNext
        // can rely on the table once any step has been shown.
        InitTutorialStep();

        // 结束教程时只重置当前状态
        if (mCurStep != TUTORIAL_STEP.INVALID && curStep == TUTORIAL_STEP.INVALID)
        {
            // This branch applies when a running tutorial is ended. The dispatch chain below has
            // no INVALID branch, so falling through would also do nothing; returning early just
            // skips the comparisons.
            mCurStep = curStep;
            return;
        }

        // The new step is stored before its Show_ method runs. A MoveNext fired later, even from a
        // callback registered inside that method, then looks up the successor of this step.
        mCurStep = curStep;

        // 没有使用switch的原因是需要根据配置的状态转移表，防止代码没有响应新增加的流程

        if (mCurStep == TUTORIAL_STEP.MOVE_TO_TARGET)
        {
            Show_MOVE_TO_TARGET();
        }
        else if (mCurStep == TUTORIAL_STEP.CLICK_COLLECT_BTN)
        {
            Show_CLICK_COLLECT_BTN();
        }
        else if (mCurStep == TUTORIAL_STEP.SHOW_JOY_STICK)
        {
            Show_SHOW_JOY_STICK();
        }
        else if (mCurStep == TUTORIAL_STEP.CLICK_TAKE_ALL_BTN)
        {
            Show_CLICK_TAKE_ALL_BTN();
        }
        else if (mCurStep == TUTORIAL_STEP.CLOSE_BOX_UI)
        {
            Show_CLOSE_BOX_UI();
        }
        else if (mCurStep == TUTORIAL_STEP.WAIT_BOX_OPEN)
        {
            Show_WAIT_BOX_OPEN();
        }
        else if (mCurStep == TUTORIAL_STEP.CLICK_WORK_SHOP_BTN)
        {
            Show_CLICK_WORK_SHOP_BTN();
        }
        else if (mCurStep == TUTORIAL_STEP.CLICK_PRODUCE_AXE_BTN)
        {
            Show_CLICK_PRODUCE_AXE_BTN();
        }
        else if (mCurStep == TUTORIAL_STEP.WAIT_PRODUCE_AXE)
        {
            Show_WAIT_PRODUCE_AXE();
        }
        else if (mCurStep == TUTORIAL_STEP.CLOSE_WORK_SHOP)
        {
            Show_CLOSE_WORK_SHOP();
        }
        else if (mCurStep == TUTORIAL_STEP.MOVE_TO_TREE)
        {
            Show_MOVE_TO_TREE();
        }
        else if (mCurStep == TUTORIAL_STEP.CLICK_COLLECT_TREE_BTN)
        {
            Show_CLICK_COLLECT_TREE_BTN();
        }
        else if (mCurStep == TUTORIAL_STEP.CLICK_AXE_TASK_INFO)
        {
            Show_CLICK_AXE_TASK_INFO();
        }
        else if (mCurStep == TUTORIAL_STEP.WAIT_COLLECT_TREE)
        {
            Show_WAIT_COLLECT_TREE();
        }
        else if (mCurStep == TUTORIAL_STEP.CLICK_PICKAXE_TASK_INFO)
        {
            Show_CLICK_PICKAXE_TASK_INFO();
        }
        else if (mCurStep == TUTORIAL_STEP.CLICK_WORK_SHOP_BTN_PICKAXE)
        {
            Show_CLICK_WORK_SHOP_BTN_PICKAXE();
        }
        else if (mCurStep == TUTORIAL_STEP.CLICK_PICKAXE_ICON)
        {
            Show_CLICK_PICKAXE_ICON();
        }
        else if (mCurStep == TUTORIAL_STEP.CLICK_PRODUCE_PICKAXE_BTN)
        {
            Show_CLICK_PRODUCE_PICKAXE_BTN();
        }
        else if (mCurStep == TUTORIAL_STEP.WAIT_PRODUCE_PICKAXE)
        {
            Show_WAIT_PRODUCE_PICKAXE();
        }
        else if (mCurStep == TUTORIAL_STEP.CLICK_WORKSHOP_CLOSE_BTN_PICKAXE)
        {
            Show_CLICK_WORKSHOP_CLOSE_BTN_PICKAXE();
        }
        else if (mCurStep == TUTORIAL_STEP.CLICK_BACKPACK_BTN)
        {
            Show_CLICK_BACKPACK_BTN();
        }
        else if (mCurStep == TUTORIAL_STEP.CLICK_ITEM)
        {
            Show_CLICK_ITEM();
        }
        else if (mCurStep == TUTORIAL_STEP.CLICK_EQUIP_BTN)
        {
            Show_CLICK_EQUIP_BTN();
        }
        else if (mCurStep == TUTORIAL_STEP.CLICK_CLOSE_BACKPACK_BTN)
        {
            Show_CLICK_CLOSE_BACKPACK_BTN();
        }
        else if (mCurStep == TUTORIAL_STEP.KILL_NPC)
        {
            Show_KILL_NPC();
        }
        else if (mCurStep == TUTORIAL_STEP.CLICK_NPC_TASK_INFO)
        {
            Show_CLICK_NPC_TASK_INFO();
        }
        else if (mCurStep == TUTORIAL_STEP.MOVE_TO_STORE)
        {
            Show_MOVE_TO_STORE();
        }
        else if (mCurStep == TUTORIAL_STEP.CLICK_BUILD_STORE_BTN)
        {
            Show_CLICK_BUILD_STORE_BTN();
        }
        else if (mCurStep == TUTORIAL_STEP.WAIT_BUILD_PAGE_OPEN)
        {
            Show_WAIT_BUILD_PAGE_OPEN();
        }
        else if (mCurStep == TUTORIAL_STEP.CLICK_BUILD_BTN)
        {
            Show_CLICK_BUILD_BTN();
        }
        else if (mCurStep == TUTORIAL_STEP.WAIT_STORE_BUILD)
        {
            Show_WAIT_STORE_BUILD();
        }
        else if (mCurStep == TUTORIAL_STEP.SHOW_EXIT_POS)
        {
            Show_SHOW_EXIT_POS();
        }
        else if (mCurStep == TUTORIAL_STEP.SHOW_STATE_TIP)
        {
            Show_SHOW_STATE_TIP();
        }
        else if (mCurStep == TUTORIAL_STEP.CLICK_MAP_TARGET)
        {
            Show_CLICK_MAP_TARGET();
        }
        else if (mCurStep == TUTORIAL_STEP.CLICK_RUN)
        {
            Show_CLICK_RUN();
        }
        else if (mCurStep == TUTORIAL_STEP.CLICK_ENTER_BTN)
        {
            Show_CLICK_ENTER_BTN();
        }
        else if (mCurStep == TUTORIAL_STEP.CLICK_UPGRADE_BTN)
        {
            Show_CLICK_UPGRADE_BTN();
        }
        else if (mCurStep == TUTORIAL_STEP.CLICK_UPGRADE_SKILL_BTN)
        {
            Show_CLICK_UPGRADE_SKILL_BTN();
        }
    }
    #region 升级按钮
    /// <summary>
    /// Highlights the upgrade button on the main scene menu. The menu object gets MoveNext, so
    /// reporting the click advances to CLICK_UPGRADE_SKILL_BTN.
    /// </summary>
    public static void Show_CLICK_UPGRADE_BTN()
    {
        // Like most Show_ methods, this one first reports a numbered event through Platform to
        // Flurry analytics; each step uses its own number.
        Platform.flurryLogEventMap(131);

        MainSceneMenuRootLogic ms = SingletonUnity<MainSceneMenuRootLogic>.Instance;
        // MoveNext is registered before the highlight is shown, so the callback is already in
        // place when the player can click.
        ms.RegisterTutorialEvent(MoveNext);
        GameObject centerObj = ms.CenterObj;
        UIWidget widget = ms.UpgradeBtnRootWidget;
        List<UIWidget> widgetList = new List<UIWidget>();
        widgetList.Add(widget);
        // The panel is anchored on the menu's CenterObj, while the highlight size comes from the
        // upgrade button widget.
        TutorialUIRootLogic.ShowChangePannelTutorial(centerObj, widgetList, widget.width, widget.height,
            DataManager.GetTextById(4026), SCREEN_DIRECTION.TOP, true, true, true,
            showNextBtnFlag: true, caredCameraSize: true);
    }
    #endregion

    #region 技能升级按钮
    public static void Show_CLICK_UPGRADE_SKILL_BTN()
    {
        Platform.flurryLogEventMap(132);

        // Finds the upgrade line whose data ID is 50001 and points at its button. If no line
        // matches, the flow is ended instead.
        UpgradeRootLogic upgradeRoot = SingletonUnity<UpgradeRootLogic>.Instance;
        upgradeRoot.RegisterTutorialEvent(MoveNext);
        GameObject fireMatrixObj = null;
        // There is no break, so if several lines have ID 50001, the last one in UpgradeLineList is
        // used.
        for (int i = 0; i < upgradeRoot.UpgradeLineList.Count; i++)
        {
            if(upgradeRoot.UpgradeLineList[i].CurData.ID == 50001)
            {
                fireMatrixObj = upgradeRoot.UpgradeLineList[i].BtnRoot;
            }
        }
        if(fireMatrixObj != null)
        {
            UIWidget widget = fireMatrixObj.GetComponent<UIWidget>();
            List<UIWidget> widgetList = new List<UIWidget>();
            widgetList.Add(widget);
            TutorialUIRootLogic.ShowChangePannelTutorial(fireMatrixObj, widgetList, widget.width, widget.height,
                DataManager.GetTextById(4027), SCREEN_DIRECTION.BOTTOM, true, true, true,
                showNextBtnFlag: true, caredCameraSize: true);
        }
        else
        {
            // With no button to point at, CloseTutorial closes the window and resets mCurStep to
            // INVALID, so this chain stops here.
            CloseTutorial();
        }
    }
    #endregion
    #region 地图目标
    /// <summary>
    /// 展示第二个地图目标教程
    /// </summary>
    public static void Show_CLICK_MAP_TARGET()
    {
        // Points at one map item in the map selection scene and marks the map tutorial finished as
        // soon as the step is shown.
        Platform.flurryLogEventMap(129);

        // The `as` cast gives null unless the current scene manager is a ChooseMapSceneManager, so
        // this step may only run while the map selection scene is active.
        ChooseMapSceneManager manager = SingletonDontDestoryUnity<GameManager>.Instance.CurSceneManager as ChooseMapSceneManager;
        GameObject tutorialTarget = null;
        // Scans every map item without breaking, so the last item with ChooseMap ID 9 becomes the
        // target. At least one such item must exist, because the UI callback below dereferences
        // the target.
        for (int i = 0; i < manager.mCurMapItemList.Count; i++)
        {
            if (manager.mCurMapItemList[i].mCurData.ChooseMapData.ID == 9)
            {
                tutorialTarget = manager.mCurMapItemList[i].gameObject;
            }
        }
        // 展示指向对象
        SingletonUnity<UIManager>.Instance.ShowUI(UIInfo.MoveTargetRoot, (bln, paraObj) =>
        {
            // This runs in the ShowUI callback, after MoveTargetRoot is open, because the
            // move-target marker and its TargetPic root belong to that UI.
            SingletonUnity<MoveTargetRootLogic>.Instance.ShowMoveTarget(tutorialTarget.transform);
            TutorialUIRootLogic.ShowTutorial(SingletonUnity<MoveTargetRootLogic>.Instance.TargetPicRoot.gameObject,
                100, 60, // 展示大小
                DataManager.GetTextById(4024), SCREEN_DIRECTION.TOP_RIGHT, autoCloseTime: -1,
                    showNextBtnFlag: true, caredCameraSize: true);
        });
        // 容错：以防玩家关闭界面后引导失效，当该tutorial最后一步结束时，手动关闭界面并进入下一流程
        SingletonUnity<ChooseMapBottomRootLogic>.Instance.RegisterTutorialEvent(MoveNext);
        // The finish flag is set when the step is shown, not when it completes, so a player who
        // leaves now still counts as having seen the map tutorial.
        SingletonDontDestoryUnity<GameManager>.Instance.SetTutorialFinish(TUTORIAL_TYPE.MAP_TUTORIAL);
    }
    #endregion

    #region 进入地图
    /// <summary>
    /// 点击进入按钮教程
    /// </summary>
    public static void Show_CLICK_ENTER_BTN()
    {
        // Points at the enter button of the first map button whose EnterBtnRoot is active in the
        // hierarchy.
        Platform.flurryLogEventMap(133);

        // As in the map tutorial, the flag is recorded when the step is shown.
        SingletonDontDestoryUnity<GameManager>.Instance.SetTutorialFinish(TUTORIAL_TYPE.CLICK_ENTER);
        ChooseMapScreenBtnRoot chooseMapScreenBtnRoot = SingletonUnity<ChooseMapScreenBtnRoot>.Instance;
        ChooseMapScreenBtn tutorialTarget = null;
        // The loop breaks on the first active button, so list order decides which one is chosen.
        // If none is active, tutorialTarget stays null and the next line fails.
        for (int i = 0; i < chooseMapScreenBtnRoot.EnableBtnList.Count; i++)
        {
            if (chooseMapScreenBtnRoot.EnableBtnList[i].EnterBtnRoot.gameObject.activeInHierarchy)
            {
                tutorialTarget = chooseMapScreenBtnRoot.EnableBtnList[i];
                break;
            }
        }
        // The chosen button itself gets MoveNext. CLICK_ENTER_BTN maps to INVALID, so clicking it
        // ends this tutorial.
        tutorialTarget.RegisterTutorialEvent(MoveNext);
        GameObject enterBtn = tutorialTarget.EnterBtnRoot;
        UIWidget widget = tutorialTarget.EnterBtnRoot.GetComponent<UIWidget>();
        List<UIWidget> widgetList = new List<UIWidget>();
        widgetList.Add(widget);
        TutorialUIRootLogic.ShowChangePannelTutorial(enterBtn, widgetList, widget.width, widget.height,
           DataManager.GetTextById(4025), SCREEN_DIRECTION.TOP, true, true, true,
           showNextBtnFlag: true, caredCameraSize: true);
    }
    #endregion

    #region 点击运行按钮
    /// <summary>
    /// 点击运行按钮教程
    /// </summary>
    public static void Show_CLICK_RUN()
    {
        // Second step after CLICK_MAP_TARGET. It first takes down the map marker that step
        // created, then points at the run button on the map info panel.
        Platform.flurryLogEventMap(130);

        // The marker is hidden before MoveTargetRoot is closed, matching the order used by every
        // other step that cleans up a move target.
        SingletonUnity<MoveTargetRootLogic>.Instance.HideMoveTarget();
        SingletonUnity<UIManager>.Instance.CloseUI(UIInfo.MoveTargetRoot);
        MapInfoRootLogic mapInfoRootLogic = SingletonUnity<MapInfoRootLogic>.Instance;
        mapInfoRootLogic.RegisterTutorialEvent(MoveNext);
        GameObject runBtn = mapInfoRootLogic.RunBtnRoot.gameObject;
        UIWidget widget = mapInfoRootLogic.RunBtnRoot;
        List<UIWidget> widgetList = new List<UIWidget>();
        widgetList.Add(widget);
        TutorialUIRootLogic.ShowChangePannelTutorial(runBtn, widgetList, widget.width, widget.height,
            DataManager.GetTextById(4025), SCREEN_DIRECTION.TOP, true, true, true,
            showNextBtnFlag: true, caredCameraSize: true);
    }
    #endregion

    #region 展示状态栏
    public static void Show_SHOW_STATE_TIP()
    {
        Platform.flurryLogEventMap(127);

        // Opens the tip panel and shows a tutorial frame with no target, no size and no text. The
        // frame is closed by a tap or by the timer below.
        SingletonUnity<UIManager>.Instance.ShowUI(UIInfo.TutorialTipRoot);
        TutorialUIRootLogic.ShowChangePannelTutorial(null, // 不定位目标对象
            null, // 不使用定位对象列表
            0, 0, // 展示大小
            string.Empty, // 提示文字
            SCREEN_DIRECTION.BOTTOM,
            false, // 是否自动展示下一条教程
            true, // 是否允许点击随意位置关闭弹框，点击一次自动展示下一条教程。对于别的需求点击关闭的，可以修改参数为false、默认为false
            true, // 是否定位相机大小
            false, // 是否展示下一步按钮
            false);

        // 增加容错，2秒后注册教程事件，继续走下一流程
        vp_Timer.In(2, () =>
        {
            // MoveNext is registered only after 2 seconds, so until then nothing set up here can
            // advance to SHOW_EXIT_POS.
            SingletonUnity<TutorialUIRootLogic>.Instance.RegisterTutorialEvent(MoveNext, -1);
        });
    }
    #endregion

    #region 进入下一章节地图入口
    public static void Show_SHOW_EXIT_POS()
    {
        // Turns back on the settings root that Show_SHOW_JOY_STICK hid at the start of the main
        // tutorial, and the shop root.
        SingletonUnity<PlayerInfoRootLogic>.Instance.SettingRoot.SetActive(true);
        SingletonUnity<CtlBtnLogic>.Instance.ShopRoot.SetActive(true);
        Platform.flurryLogEventMap(128);

        // Closes the tip panel opened by Show_SHOW_STATE_TIP.
        SingletonUnity<UIManager>.Instance.CloseUI(UIInfo.TutorialTipRoot);
        // Moves the camera toward a fixed world position over 1 unit of the lerp call, the same
        // value every step here passes.
        SingletonUnity<CameraCtl>.Instance.SetLookAtLerp(new Vector3(23.25f, 2.61f, 27.73f), 1);
        // Re-enables the first teleport, which Show_MOVE_TO_TARGET disabled at the start of the
        // main tutorial.
        GameObject target = SingletonUnity<TeleportController>.Instance.TeleportList[0].gameObject;
        target.SetActive(true);
        SingletonUnity<UIManager>.Instance.ShowUI(UIInfo.MoveTargetRoot, (bln, paraObj) =>
        {
            // Arriving near the teleport with checkSqrDis 9 calls MoveNext. SHOW_EXIT_POS maps to
            // INVALID, so arriving ends the main tutorial.
            SingletonUnity<MoveTargetRootLogic>.Instance.ShowMoveTarget(target.transform, true, () => MoveNext(), checkSqrDis: 9f);
        });
        TutorialUIRootLogic.ShowTutorialPos(Vector3.up * 50,
            0, 0, // 展示大小
            DataManager.GetTextById(4023), // 提示文字
            SCREEN_DIRECTION.TOP,
            false, // 不定位目标对象
            false,
            true); // 是否允许点击随意位置关闭弹框，点击一次自动展示下一条教程。对于别的需求点击关闭的，可以修改参数为false、默认为false

        // 主线任务教程提示完成
        SingletonDontDestoryUnity<GameManager>.Instance.SetTutorialFinish(TUTORIAL_TYPE.START_TUTORIAL);

        // 容错：提示展示一段时间后自动关闭
        vp_Timer.In(TutorialTipDuration, () =>
        {
            // Runs after TutorialTipDuration seconds (10) whether or not the player has reached
            // the teleport. It only closes the window and leaves mCurStep unchanged.
            TutorialUIRootLogic.CloseWindow();
        });
    }
    #endregion

    #region 
    //等待建造商店成功
    public static void Show_WAIT_STORE_BUILD()
    {
        // Shows an empty tutorial frame with no target, text or size while the store is being
        // built. The main player object gets MoveNext to report when the build is done.
        Platform.flurryLogEventMap(126);

        List<UIWidget> widgetList = new List<UIWidget>();
        TutorialUIRootLogic.ShowChangePannelTutorial(null, // 不定位目标对象
            widgetList, // 不使用定位对象列表
            0, 0, // 展示大小
            string.Empty, // 提示文字
            SCREEN_DIRECTION.BOTTOM_LEFT,
            false, // 不展示下一步按钮
            true, false,
            showNextBtnFlag: false, caredCameraSize: false);
        // The step advances only through this registration; the empty frame itself has no next
        // button.
        Singleton<ObjManager>.Instance.MainPlayer.RegisterTutorialEvent(MoveNext);
    }
    #endregion
    #region 建造界面建造按钮
    public static void Show_CLICK_BUILD_BTN()
    {
        // Drops the store selection made in Show_CLICK_BUILD_STORE_BTN and removes the marker left
        // from Show_MOVE_TO_STORE. Neither step in between cleans them up.
        Platform.flurryLogEventMap(125);

        Singleton<ObjManager>.Instance.MainPlayer.SelectTarget(null);
        SingletonUnity<MoveTargetRootLogic>.Instance.HideMoveTarget();
        SingletonUnity<UIManager>.Instance.CloseUI(UIInfo.MoveTargetRoot);
        BuildingRootLogic bs = SingletonUnity<BuildingRootLogic>.Instance;
        bs.RegisterTutorialEvent(MoveNext);
        GameObject buildbtn = bs.BuildBtnWidget.gameObject;
        UIWidget widget = bs.BuildBtnWidget;
        List<UIWidget> widgetList = new List<UIWidget>();
        widgetList.Add(widget);
        // Points at the build button in the building UI. Its logic object has MoveNext registered,
        // so a build leads on to WAIT_STORE_BUILD.
        TutorialUIRootLogic.ShowChangePannelTutorial(buildbtn, widgetList, widget.width, widget.height,
            DataManager.GetTextById(4022), SCREEN_DIRECTION.TOP_RIGHT, true, true, true, showNextBtnFlag: true,
            caredCameraSize: true);
    }
    #endregion

    #region 等待建造商店界面
    public static void Show_WAIT_BUILD_PAGE_OPEN()
    {
        // Shows no UI. It looks up the same nearest store house as the two steps before it and
        // waits for that building to report that its build page opened.
        Platform.flurryLogEventMap(124);

        MainPlayerCtl player = Singleton<ObjManager>.Instance.MainPlayer;
        Obj targetStore = SingletonDontDestoryUnity<GameManager>.Instance.CurSceneManager
            .GetNearestItemObjByType(player.transform.position, MAP_OBJECT_TYPE.BUILDING_OBJ, (int)BUILDING_TYPE.STORE_HOUSE);
        // The `as` cast yields null unless the nearest store-house object is a BuildingItemObj,
        // and the next line dereferences it.
        BuildingItemObj buildingItem = targetStore as BuildingItemObj;
        buildingItem.RegisterTutorialEvent(MoveNext);
    }
    #endregion

    #region 移动到商店
    public static void Show_CLICK_BUILD_STORE_BTN()
    {
        //@FlurryCall
        Platform.flurryLogEventMap(123);

        // Finds the store house nearest the player, the same way Show_MOVE_TO_STORE did. If the
        // player stayed near it, both calls return the same building.
        MainPlayerCtl mainPlayer = Singleton<ObjManager>.Instance.MainPlayer;
        Obj targetStore = SingletonDontDestoryUnity<GameManager>.Instance.CurSceneManager
            .GetNearestItemObjByType(mainPlayer.transform.position, MAP_OBJECT_TYPE.BUILDING_OBJ, (int)BUILDING_TYPE.STORE_HOUSE);
        // Selecting the store before the collect button is shown makes it the player's current
        // target when the button is clicked.
        mainPlayer.SelectTarget(targetStore);
        SingletonUnity<CtlBtnLogic>.Instance.RegisterTutorialEvent(MoveNext);
        SingletonUnity<CtlBtnLogic>.Instance.CollectBtnRoot.SetActive(true);
        GameObject collectBtn = SingletonUnity<CtlBtnLogic>.Instance.CollectBtnRoot;
        UISprite collectItemPic = SingletonUnity<CtlBtnLogic>.Instance.CollectItemPic;
        List<UIWidget> widgetList = new List<UIWidget>();
        widgetList.Add(collectBtn.GetComponent<UIWidget>());
        // The frame targets the collect button object, while its size comes from the
        // CollectItemPic sprite inside the button rather than from the button widget.
        TutorialUIRootLogic.ShowChangePannelTutorial(collectBtn, widgetList, collectItemPic.width, collectItemPic.height,
            DataManager.GetTextById(4021), SCREEN_DIRECTION.TOP_LEFT, true, true, true, showNextBtnFlag: true,
            caredCameraSize: true);
        // Stops any joystick movement still in progress and hides the joystick pictures, so the
        // player is not still walking while pointed at the button. The other collect-button steps
        // do the same.
        SingletonUnity<JoyStickLogic>.Instance.EndMove();
        SingletonUnity<JoyStickLogic>.Instance.HidePic();
    }
    #endregion


    public static void Show_MOVE_TO_STORE()
    {
        // Turns the camera toward the nearest store house and puts a move-target marker on it.
        // Coming within checkSqrDis 4 of it calls MoveNext, leading to CLICK_BUILD_STORE_BTN.
        Platform.flurryLogEventMap(122);

        MainPlayerCtl mainPlayer = Singleton<ObjManager>.Instance.MainPlayer;
        Obj targetStore = SingletonDontDestoryUnity<GameManager>.Instance.CurSceneManager
            .GetNearestItemObjByType(mainPlayer.transform.position, MAP_OBJECT_TYPE.BUILDING_OBJ, (int)BUILDING_TYPE.STORE_HOUSE);
        SingletonUnity<CameraCtl>.Instance.SetLookAtLerp(targetStore.transform.position, 1);
        SingletonUnity<UIManager>.Instance.ShowUI(UIInfo.MoveTargetRoot, (bln, paraObj) =>
        {
            // Uses a smaller check distance (4) than the tree, box and exit steps (9).
            SingletonUnity<MoveTargetRootLogic>.Instance.ShowMoveTarget(targetStore.transform, true, () => MoveNext(), checkSqrDis: 4f);
        });
        TutorialUIRootLogic.ShowTutorialPos(Vector3.up * 50,
            0, 0, // 展示大小
            DataManager.GetTextById(4020), // 提示文字
            SCREEN_DIRECTION.TOP,
            false, // 不定位目标对象
            false,
            true); // 是否允许点击随意位置关闭弹框，点击一次自动展示下一条教程。对于别的需求点击关闭的，可以修改参数为false、默认为false
    }
    #region 点击找青蛙任务
    public static void Show_CLICK_NPC_TASK_INFO()
    {
        //@FlurryCall
        Platform.flurryLogEventMap(121);

        // Reached after KILL_NPC, so it removes that step's marker on the NPC before pointing at
        // the task bar.
        SingletonUnity<MoveTargetRootLogic>.Instance.HideMoveTarget();
        SingletonUnity<UIManager>.Instance.CloseUI(UIInfo.MoveTargetRoot);
        TaskInfoRootLogic taskInfoRoot = SingletonUnity<TaskInfoRootLogic>.Instance;
        taskInfoRoot.RegisterTutorialEvent(MoveNext);
        GameObject taskobj = taskInfoRoot.RootWidget.gameObject;
        UIWidget widget = taskInfoRoot.RootWidget;
        List<UIWidget> widgetList = new List<UIWidget>();
        widgetList.Add(widget);
        TutorialUIRootLogic.ShowChangePannelTutorial(taskobj, widgetList, widget.width, widget.height,
            DataManager.GetTextById(4019), SCREEN_DIRECTION.RIGHT, true, true, true, showNextBtnFlag: true,
            caredCameraSize: true);
    }
    #endregion
    #region 消灭NPC
    public static void Show_KILL_NPC()
    {
        // Targets the first entry of the scene's NPC list, so the list must hold at least one NPC
        // and its first entry must be an NPCCtl.
        Platform.flurryLogEventMap(120);

        Obj targetNpc = SingletonDontDestoryUnity<GameManager>.Instance.CurSceneManager.CurSceneNpcList[0];
        SingletonUnity<CameraCtl>.Instance.SetLookAtLerp(targetNpc.transform.position, 1);
        SingletonUnity<UIManager>.Instance.ShowUI(UIInfo.MoveTargetRoot, (bln, paraObj) =>
        {
            // No arrival callback is passed here, unlike the move steps, so getting close does
            // nothing. Only the event registered on the NPC below can advance the flow.
            SingletonUnity<MoveTargetRootLogic>.Instance.ShowMoveTarget(targetNpc.transform, checkSqrDis: 9f,
                isShowUITip: true);
        });
        TutorialUIRootLogic.ShowTutorialPos(Vector3.up * 50,
            0, 0, // 展示大小
            DataManager.GetTextById(4018), // 提示文字
            SCREEN_DIRECTION.TOP,
            false, // 不定位目标对象
            false,
            true); // 是否允许点击随意位置关闭弹框，点击一次自动展示下一条教程。对于别的需求点击关闭的，可以修改参数为false、默认为false
        (targetNpc as NPCCtl).RegisterTutorialEvent(MoveNext);
        // Enables the fire button so the player has a way to attack the NPC.
        SingletonUnity<CtlBtnLogic>.Instance.FireBtnRoot.SetActive(true);
    }
    #endregion
    public static void Show_CLICK_CLOSE_BACKPACK_BTN()
    {
        // No analytics call is made in this step. It points at the backpack close button, and the
        // backpack logic gets MoveNext.
        BackPackRootLogic backPack = SingletonUnity<BackPackRootLogic>.Instance;
        backPack.RegisterTutorialEvent(MoveNext);
        GameObject closeBtn = backPack.CloseBtnWidget.gameObject;
        // The frame targets the close button's object, but its size and widget list come from
        // CloseRootWidget.
        UIWidget widget = backPack.CloseRootWidget;
        List<UIWidget> widgetList = new List<UIWidget>();
        widgetList.Add(widget);
        TutorialUIRootLogic.ShowChangePannelTutorial(closeBtn, widgetList, widget.width, widget.height,
            DataManager.GetTextById(4010), SCREEN_DIRECTION.BOTTOM_LEFT, true, true, true, showNextBtnFlag: true,
             caredCameraSize: true);
    }
    public static void Show_CLICK_EQUIP_BTN()
    {
        //@FlurryCall
        Platform.flurryLogEventMap(109);

        // Points at the action button of the item detail view. The same backpack logic object that
        // got MoveNext in Show_CLICK_ITEM gets it again for this step.
        BackPackRootLogic backPack = SingletonUnity<BackPackRootLogic>.Instance;
        backPack.RegisterTutorialEvent(MoveNext);
        GameObject equipBtn = backPack.ActBtnRootWidget.gameObject;
        UIWidget widget = backPack.ActBtnRootWidget;
        List<UIWidget> widgetList = new List<UIWidget>();
        widgetList.Add(widget);
        TutorialUIRootLogic.ShowChangePannelTutorial(equipBtn, widgetList, widget.width, widget.height,
            DataManager.GetTextById(4009), SCREEN_DIRECTION.TOP_RIGHT, true, true, true, showNextBtnFlag: true,
             caredCameraSize: true);
    }
    public static void Show_CLICK_ITEM()
    {
        //@FlurryCall
        Platform.flurryLogEventMap(108);


        // Searches the backpack's item UI list for item ID 100011 and stops at the first match.
        // The item must already be in the backpack, because skinItem is dereferenced without a
        // null check.
        ItemRootLogic skinItem = null;
        BackPackRootLogic backPack = SingletonUnity<BackPackRootLogic>.Instance;
        backPack.RegisterTutorialEvent(MoveNext);
        for (int i = 0; i < backPack.BackPackRoot.ItemUIList.Count; i++)
        {
            if (backPack.BackPackRoot.ItemUIList[i].ItemGameData.ItemId == 100011)
            {
                skinItem = backPack.BackPackRoot.ItemUIList[i];
                break;
            }
        }
        // The frame's position and size both come from the item slot's own UIWidget.
        GameObject selectItem = skinItem.gameObject;
        UIWidget widget = skinItem.gameObject.GetComponent<UIWidget>();
        List<UIWidget> widgetList = new List<UIWidget>();
        widgetList.Add(widget);
        TutorialUIRootLogic.ShowChangePannelTutorial(selectItem, widgetList, widget.width, widget.height,
            DataManager.GetTextById(4008), SCREEN_DIRECTION.BOTTOM_RIGHT, true, true, true, showNextBtnFlag: true,
             caredCameraSize: true);
    }
    public static void Show_CLICK_BACKPACK_BTN()
    {
        //@FlurryCall
        Platform.flurryLogEventMap(107);

        CtlBtnLogic ct = SingletonUnity<CtlBtnLogic>.Instance;
        // The bag button is activated before being pointed at, in case it was hidden.
        ct.BagRoot.gameObject.SetActive(true);
        ct.RegisterTutorialEvent(MoveNext);
        GameObject bagbtn = ct.BagRoot.gameObject;
        UIWidget widget = ct.BagRoot.GetComponent<UIWidget>();
        List<UIWidget> widgetList = new List<UIWidget>();
        widgetList.Add(widget);
        TutorialUIRootLogic.ShowChangePannelTutorial(bagbtn, widgetList, widget.width, widget.height,
            DataManager.GetTextById(4007), SCREEN_DIRECTION.TOP_LEFT, true, true, true, showNextBtnFlag: true,
             caredCameraSize: true);
    }

    // 关闭选择镐子制造的界面
    public static void Show_CLICK_WORKSHOP_CLOSE_BTN_PICKAXE()
    {
        // Uses a literal English hint instead of a DataManager text and makes no analytics call,
        // as do the other pickaxe workshop steps below. Unlike most steps, it passes false for two
        // of the positional flags.
        PackWorkShopRootLogic ra = SingletonUnity<PackWorkShopRootLogic>.Instance;
        ra.RegisterTutorialEvent(MoveNext);
        GameObject closeBtn = ra.CloseBtnRootWidget.gameObject;
        UIWidget widget = ra.CloseBtnRootWidget;
        List<UIWidget> widgetList = new List<UIWidget>();
        widgetList.Add(widget);
        TutorialUIRootLogic.ShowChangePannelTutorial(closeBtn, widgetList, widget.width, widget.height,
            "Click Produce Btn", SCREEN_DIRECTION.BOTTOM_LEFT, true, false, false, showNextBtnFlag: true,
             caredCameraSize: true);
    }

    public static void Show_WAIT_PRODUCE_PICKAXE()
    {
        PackWorkShopRootLogic ra = SingletonUnity<PackWorkShopRootLogic>.Instance;
        // Shows no UI and only waits for the workshop to report a production result.
        ra.RegisterTutorialEvent(MoveNext);
    }

    // 开始制造镐子阶段
    public static void Show_CLICK_PRODUCE_PICKAXE_BTN()
    {
        PackWorkShopRootLogic ra = SingletonUnity<PackWorkShopRootLogic>.Instance;
        ra.RegisterTutorialEvent(MoveNext);
        GameObject produce = ra.ProduceBtn.gameObject;
        // NGUI's UISprite derives from UIWidget, so the sprite on the produce button works as the
        // widget that gives the frame its size.
        UIWidget widget = ra.ProduceBtn.gameObject.GetComponent<UISprite>();
        List<UIWidget> widgetList = new List<UIWidget>();
        widgetList.Add(widget);
        TutorialUIRootLogic.ShowChangePannelTutorial(produce, widgetList, widget.width, widget.height,
            "Click Produce Btn", SCREEN_DIRECTION.TOP, true, true, true, showNextBtnFlag: true,
             caredCameraSize: true);
    }

    // 选择制造镐子
    public static void Show_CLICK_PICKAXE_ICON()
    {
        // Scans every workshop item without breaking, so the last item with ID 100002 is chosen.
        // The lookup is dereferenced right after, so the item must be listed.
        PackWorkShopRootLogic ra = SingletonUnity<PackWorkShopRootLogic>.Instance;
        ra.RegisterTutorialEvent(MoveNext);
        GameObject selectItem = null;
        for (int i = 0; i < ra.ItemObjList.Count; i++)
        {
            if (ra.ItemObjList[i].CurItemData.ID == 100002)
            {
                selectItem = ra.ItemObjList[i].gameObject;
            }
        }
        UIWidget widget = selectItem.GetComponent<UIWidget>();
        List<UIWidget> widgetList = new List<UIWidget>();
        widgetList.Add(widget);
        TutorialUIRootLogic.ShowChangePannelTutorial(selectItem, widgetList, widget.width, widget.height,
            "Click PickAxe Item", SCREEN_DIRECTION.BOTTOM_RIGHT, true, true, true, showNextBtnFlag: true,
             caredCameraSize: true);
    }

    // 打开选择镐子制造的界面
    public static void Show_CLICK_WORK_SHOP_BTN_PICKAXE()
    {
        // Removes any move-target marker before pointing at the workshop button, then turns the
        // button on the same way Show_CLICK_WORK_SHOP_BTN does.
        SingletonUnity<MoveTargetRootLogic>.Instance.HideMoveTarget();
        SingletonUnity<UIManager>.Instance.CloseUI(UIInfo.MoveTargetRoot);
        CtlBtnLogic ct = SingletonUnity<CtlBtnLogic>.Instance;
        ct.WorkShopRoot.gameObject.SetActive(true);
        ct.RegisterTutorialEvent(MoveNext);
        GameObject workShopbtn = ct.WorkShopRoot.gameObject;
        UIWidget widget = ct.WorkShopRoot;
        List<UIWidget> widgetList = new List<UIWidget>();
        widgetList.Add(widget);
        TutorialUIRootLogic.ShowChangePannelTutorial(workShopbtn, widgetList, widget.width, widget.height,
            "Click WorkShop Btn", SCREEN_DIRECTION.TOP_LEFT, true, true, true, showNextBtnFlag: true,
             caredCameraSize: true);
    }

    // 制作镐子教程
    public static void Show_CLICK_PICKAXE_TASK_INFO()
    {
        //@FlurryCall
        Platform.flurryLogEventMap(119);

        // Points at the task bar with text 4017. Clicking it advances to KILL_NPC.
        TaskInfoRootLogic tr = SingletonUnity<TaskInfoRootLogic>.Instance;
        tr.RegisterTutorialEvent(MoveNext);
        GameObject noviceRoot = tr.RootWidget.gameObject;
        UIWidget widget = tr.RootWidget;
        List<UIWidget> widgetList = new List<UIWidget>();
        widgetList.Add(widget);
        TutorialUIRootLogic.ShowChangePannelTutorial(noviceRoot, widgetList, widget.width, widget.height,
            DataManager.GetTextById(4017), SCREEN_DIRECTION.RIGHT, true, true, true, showNextBtnFlag: true,
             caredCameraSize: true);

        // Removes the object named "LockArea". Show_MOVE_TO_TARGET instantiated it and gave it
        // that name so it could be found here; without that rename, Find would not match the
        // clone's default name.
        Object.Destroy(GameObject.Find("LockArea"));
    }

    // 等待树果实成熟
    public static void Show_WAIT_COLLECT_TREE()
    {
        //@FlurryCall
        Platform.flurryLogEventMap(118);
        // Advances when the main player reports that collecting has finished. The collect button
        // is still highlighted, with the same text 4016 as the step before.
        Singleton<ObjManager>.Instance.MainPlayer.RegisterTutorialEvent(MoveNext);
        SingletonUnity<CtlBtnLogic>.Instance.CollectBtnRoot.SetActive(true);
        GameObject collectBtn = SingletonUnity<CtlBtnLogic>.Instance.CollectBtnRoot;
        UISprite collectItemPic = SingletonUnity<CtlBtnLogic>.Instance.CollectItemPic;
        List<UIWidget> widgetList = new List<UIWidget>();
        widgetList.Add(collectBtn.GetComponent<UIWidget>());
        TutorialUIRootLogic.ShowChangePannelTutorial(collectBtn, widgetList, collectItemPic.width, collectItemPic.height,
            DataManager.GetTextById(4016), SCREEN_DIRECTION.TOP_LEFT, true, true, true, showNextBtnFlag: true,
             caredCameraSize: true);
        SingletonUnity<JoyStickLogic>.Instance.EndMove();
        SingletonUnity<JoyStickLogic>.Instance.HidePic();
    }

    #region 点击斧头任务教程
    public static void Show_CLICK_AXE_TASK_INFO()
    {
        //@FlurryCall
        Platform.flurryLogEventMap(115);

        // Same layout as Show_CLICK_PICKAXE_TASK_INFO with text 4014, but this step leaves the
        // lock area in place.
        TaskInfoRootLogic tr = SingletonUnity<TaskInfoRootLogic>.Instance;
        tr.RegisterTutorialEvent(MoveNext);
        GameObject noviceRoot = tr.RootWidget.gameObject;
        UIWidget widget = tr.RootWidget;
        List<UIWidget> widgetList = new List<UIWidget>();
        widgetList.Add(widget);
        TutorialUIRootLogic.ShowChangePannelTutorial(noviceRoot, widgetList, widget.width, widget.height,
            DataManager.GetTextById(4014), SCREEN_DIRECTION.RIGHT, true, true, true, showNextBtnFlag: true,
             caredCameraSize: true);
    }
    #endregion

    // 收集木头教程提示
    public static void Show_CLICK_COLLECT_TREE_BTN()
    {
        //@FlurryCall
        Platform.flurryLogEventMap(117);

        // Takes down the marker that Show_MOVE_TO_TREE put on the tree, then highlights the
        // collect button.
        SingletonUnity<MoveTargetRootLogic>.Instance.HideMoveTarget();
        SingletonUnity<UIManager>.Instance.CloseUI(UIInfo.MoveTargetRoot);
        SingletonUnity<CtlBtnLogic>.Instance.RegisterTutorialEvent(MoveNext);
        SingletonUnity<CtlBtnLogic>.Instance.CollectBtnRoot.SetActive(true);
        GameObject collectBtn = SingletonUnity<CtlBtnLogic>.Instance.CollectBtnRoot;
        UISprite collectItemPic = SingletonUnity<CtlBtnLogic>.Instance.CollectItemPic;
        List<UIWidget> widgetList = new List<UIWidget>();
        widgetList.Add(collectBtn.GetComponent<UIWidget>());
        TutorialUIRootLogic.ShowChangePannelTutorial(collectBtn, widgetList, collectItemPic.width, collectItemPic.height,
            DataManager.GetTextById(4016), SCREEN_DIRECTION.TOP_LEFT, true, true, true, showNextBtnFlag: true,
             caredCameraSize: true);
        SingletonUnity<JoyStickLogic>.Instance.EndMove();
        SingletonUnity<JoyStickLogic>.Instance.HidePic();
    }

    // 引导玩家走到树附近
    public static void Show_MOVE_TO_TREE()
    {
        //@FlurryCall
        Platform.flurryLogEventMap(116);

        MainPlayerCtl mainPlayer = Singleton<ObjManager>.Instance.MainPlayer;
        // Finds the resource of tree type nearest the player's current position. The camera and
        // marker both follow that same object.
        Obj targetTree = SingletonDontDestoryUnity<GameManager>.Instance.CurSceneManager
            .GetNearestItemObjByType(mainPlayer.transform.position, (int)OBJ_TYPE.RESOURCE, (int)RESOURCE_TYPE.TREE);
        SingletonUnity<CameraCtl>.Instance.SetLookAtLerp(targetTree.transform.position, 1);
        SingletonUnity<UIManager>.Instance.ShowUI(UIInfo.MoveTargetRoot, (bln, paraObj) =>
        {
            // The marker calls MoveNext once the player is within checkSqrDis 9 of the tree, which
            // advances to CLICK_COLLECT_TREE_BTN.
            SingletonUnity<MoveTargetRootLogic>.Instance.ShowMoveTarget(targetTree.transform, true, () => MoveNext(), checkSqrDis: 9f,
                isShowUITip: true);
        });
        TutorialUIRootLogic.ShowTutorialPos(Vector3.up * 50,
            0, 0, // 展示大小
            DataManager.GetTextById(4015), // 提示文字
            SCREEN_DIRECTION.TOP,
            false, // 不定位目标对象
            false,
            true); // 是否允许点击随意位置关闭弹框，点击一次自动展示下一条教程。对于别的需求点击关闭的，可以修改参数为false、默认为false
    }

    // 关闭制作界面
    public static void Show_CLOSE_WORK_SHOP()
    {
        //@FlurryCall
        Platform.flurryLogEventMap(114);

        PackWorkShopRootLogic ra = SingletonUnity<PackWorkShopRootLogic>.Instance;
        ra.RegisterTutorialEvent(MoveNext);
        GameObject workShopbtn = ra.CloseBtnRootWidget.gameObject;
        // The frame targets the close button root, but its size comes from CloseBtnCollider.
        // Unlike the produce step, the third flag is false.
        UIWidget widget = ra.CloseBtnCollider;
        List<UIWidget> widgetList = new List<UIWidget>();
        widgetList.Add(widget);
        TutorialUIRootLogic.ShowChangePannelTutorial(workShopbtn, widgetList, widget.width, widget.height,
            DataManager.GetTextById(4013), SCREEN_DIRECTION.BOTTOM_LEFT, true, true, false, showNextBtnFlag: true,
             caredCameraSize: true);
    }

    // 开始制造斧子
    public static void Show_CLICK_PRODUCE_AXE_BTN()
    {
        //@FlurryCall
        Platform.flurryLogEventMap(112);

        PackWorkShopRootLogic ra = SingletonUnity<PackWorkShopRootLogic>.Instance;
        ra.RegisterTutorialEvent(MoveNext);
        GameObject produce = ra.ProduceBtn.gameObject;
        // Same widget lookup as the pickaxe produce step. This version uses DataManager text 4012.
        UIWidget widget = ra.ProduceBtn.gameObject.GetComponent<UISprite>();
        List<UIWidget> widgetList = new List<UIWidget>();
        widgetList.Add(widget);
        TutorialUIRootLogic.ShowChangePannelTutorial(produce, widgetList, widget.width, widget.height,
            DataManager.GetTextById(4012), SCREEN_DIRECTION.TOP, true, true, true, showNextBtnFlag: true,
             caredCameraSize: true);
    }

    // 等待制造结果
    public static void Show_WAIT_PRODUCE_AXE()
    {
        //@FlurryCall
        Platform.flurryLogEventMap(113);

        PackWorkShopRootLogic ra = SingletonUnity<PackWorkShopRootLogic>.Instance;
        // No UI is shown. The workshop logic gets MoveNext and advances to CLOSE_WORK_SHOP once
        // production reports a result.
        ra.RegisterTutorialEvent(MoveNext);
    }

    // 引导玩家打开制作台
    public static void Show_CLICK_WORK_SHOP_BTN()
    {
        //@FlurryCall
        Platform.flurryLogEventMap(111);

        CtlBtnLogic ct = SingletonUnity<CtlBtnLogic>.Instance;
        // The workshop button is activated before being pointed at, so it is visible even if it
        // was hidden before this step.
        ct.WorkShopRoot.gameObject.SetActive(true);
        ct.RegisterTutorialEvent(MoveNext);
        GameObject workShopbtn = ct.WorkShopRoot.gameObject;
        UIWidget widget = ct.WorkShopRoot;
        List<UIWidget> widgetList = new List<UIWidget>();
        widgetList.Add(widget);
        TutorialUIRootLogic.ShowChangePannelTutorial(workShopbtn, widgetList, widget.width, widget.height,
            DataManager.GetTextById(4011), SCREEN_DIRECTION.TOP_LEFT, true, true, true, showNextBtnFlag: true,
             caredCameraSize: true);
    }

    // 等待箱子打开
    public static void Show_WAIT_BOX_OPEN()
    {
        Platform.flurryLogEventMap(104);

        // The empty widget list and empty text give a frame with no highlight. The step waits for
        // the main player to report that the box has opened.
        List<UIWidget> widgetList = new List<UIWidget>();
        TutorialUIRootLogic.ShowChangePannelTutorial(null, // 不定位目标对象
            widgetList, // 不使用定位对象列表
            0, 0, // 展示大小
            string.Empty, // 提示文字
            SCREEN_DIRECTION.BOTTOM_LEFT,
            false, // 不展示下一步按钮
            true, false,
            showNextBtnFlag: false, caredCameraSize: false);
        // This registration is the only way out of WAIT_BOX_OPEN, which then moves on to
        // CLICK_TAKE_ALL_BTN.
        Singleton<ObjManager>.Instance.MainPlayer.RegisterTutorialEvent(MoveNext);
    }

    // 关闭箱子UI
    public static void Show_CLOSE_BOX_UI()
    {
        Platform.flurryLogEventMap(106);

        BoxRootLogic boxRootLogic = SingletonUnity<BoxRootLogic>.Instance;
        boxRootLogic.RegisterTutorialEvent(MoveNext);
        // The frame is anchored on the close button picture, but its size and widget list come
        // from CloseBtnRoot.
        GameObject closeBtn = boxRootLogic.CloseBtnPic.gameObject;
        UIWidget widget = boxRootLogic.CloseBtnRoot;
        List<UIWidget> widgetList = new List<UIWidget>();
        widgetList.Add(widget);
        TutorialUIRootLogic.ShowChangePannelTutorial(closeBtn, // 不定位目标对象
            widgetList, // 不使用定位对象列表
            widget.width, widget.height, // 展示大小
            DataManager.GetTextById(4006), // 提示文字
            SCREEN_DIRECTION.BOTTOM_LEFT,
            true, // 展示下一步按钮
            showNextBtnFlag: true,
             caredCameraSize: true);

    }

    // 点击全部领取按钮教程
    public static void Show_CLICK_TAKE_ALL_BTN()
    {
        Platform.flurryLogEventMap(105);

        // Points at the take-all button in the box UI. Taking all advances to CLOSE_BOX_UI.
        BoxRootLogic ba = SingletonUnity<BoxRootLogic>.Instance;
        ba.RegisterTutorialEvent(MoveNext);
        GameObject takeAllBtn = ba.TakeAllBtnRoot.gameObject;
        UIWidget widget = ba.TakeAllBtnRoot;
        List<UIWidget> widgetList = new List<UIWidget>();
        widgetList.Add(widget);
        TutorialUIRootLogic.ShowChangePannelTutorial(takeAllBtn,
            widgetList, widget.width, widget.height,
            DataManager.GetTextById(4005), SCREEN_DIRECTION.TOP, true, showNextBtnFlag: true,
             caredCameraSize: true);
    }
    #region 教程UI第一个提示
    public static void Show_SHOW_JOY_STICK()
    {
        // First step of the main tutorial. It hides the settings root, which Show_SHOW_EXIT_POS
        // turns back on at the end.
        SingletonUnity<PlayerInfoRootLogic>.Instance.SettingRoot.SetActive(false);
        Platform.flurryLogEventMap(101);

        // The joystick gets MoveNext before its container is looked up, so its use can advance to
        // MOVE_TO_TARGET.
        SingletonUnity<JoyStickLogic>.Instance.RegisterTutorialEvent(MoveNext);
        JoyStickLogic bl = SingletonUnity<JoyStickLogic>.Instance;
        GameObject stick = bl.BottomContainer.gameObject;
        UIWidget widget = bl.BottomContainer;
        List<UIWidget> widgetList = new List<UIWidget>();
        widgetList.Add(widget);
        TutorialUIRootLogic.ShowChangePannelTutorial(stick,
            widgetList, widget.width, widget.height,
            DataManager.GetTextById(4002), SCREEN_DIRECTION.TOP_RIGHT, true, true, true, showNextBtnFlag: true,
             caredCameraSize: true);
    }
    #endregion
    #region 点击收集目标按钮
    public static void Show_CLICK_COLLECT_BTN()
    {
        Platform.flurryLogEventMap(103);

        // Removes the marker Show_MOVE_TO_TARGET placed on the box, then highlights the collect
        // button sized by its CollectItemPic sprite.
        SingletonUnity<MoveTargetRootLogic>.Instance.HideMoveTarget();
        SingletonUnity<UIManager>.Instance.CloseUI(UIInfo.MoveTargetRoot);
        SingletonUnity<CtlBtnLogic>.Instance.RegisterTutorialEvent(MoveNext);
        SingletonUnity<CtlBtnLogic>.Instance.CollectBtnRoot.SetActive(true);
        GameObject collectBtn = SingletonUnity<CtlBtnLogic>.Instance.CollectBtnRoot;
        UISprite collectItemPic = SingletonUnity<CtlBtnLogic>.Instance.CollectItemPic;
        List<UIWidget> widgetList = new List<UIWidget>();
        widgetList.Add(collectBtn.GetComponent<UIWidget>());
        TutorialUIRootLogic.ShowChangePannelTutorial(collectBtn,
            widgetList, collectItemPic.width, collectItemPic.height,
            DataManager.GetTextById(4004), SCREEN_DIRECTION.TOP_LEFT, true, true, true, showNextBtnFlag: true,
             caredCameraSize: true);
        SingletonUnity<JoyStickLogic>.Instance.EndMove();
        SingletonUnity<JoyStickLogic>.Instance.HidePic();
    }

    #endregion

    #region 玩家走到编辑态材料点
    public static void Show_MOVE_TO_TARGET()
    {
        Platform.flurryLogEventMap(102);

        GameManager gameManager = SingletonDontDestoryUnity<GameManager>.Instance;
        MainPlayerCtl mainPlayer = Singleton<ObjManager>.Instance.MainPlayer;
        // The frame width scales with the screen aspect ratio: floor(width / height × 240). For
        // example, 1920×1080 gives floor(1.777… × 240) = floor(426.67) = 426; the height is fixed
        // at 290.
        TutorialUIRootLogic.ShowTutorial(SingletonUnity<JoyStickLogic>.Instance.BottomContainer.gameObject,
            Mathf.FloorToInt(Screen.width * 1.0f / Screen.height * 240),
            290,
            DataManager.GetTextById(4003), // 提示文字
            SCREEN_DIRECTION.TOP_RIGHT, // 相对按键的提示方向
            -1, // 不用自动关闭
            true, false,
            true); // 展示下一步按钮，并跳过下面等待sp的流程
        // Spawns the lock-area prefab and renames it "LockArea". Show_CLICK_PICKAXE_TASK_INFO
        // finds and destroys it by that name.
        GameObject tutorialLockArea = ResourcesManager.LoadAndInstantiate("Items/LockArea1") as GameObject;
        tutorialLockArea.name = "LockArea";

        // Hides the first teleport for the rest of the main tutorial. Show_SHOW_EXIT_POS activates
        // it again.
        GameObject tutorialTeleport = SingletonUnity<TeleportController>.Instance.TeleportList[0].gameObject;
        tutorialTeleport.SetActive(false);

        SingletonUnity<UIManager>.Instance.ShowUI(UIInfo.MoveTargetRoot, (bln, paraObj) =>
        {
            //展示第一个指向路标
            Obj targetBox = gameManager.CurSceneManager.GetNearestItemObjByType(mainPlayer.transform.position, MAP_OBJECT_TYPE.BUILDING_OBJ, 3001);
            // The box is looked up inside the callback, from the player's position at the moment
            // MoveTargetRoot opens. Reaching within checkSqrDis 9 of it calls MoveNext, which
            // leads to CLICK_COLLECT_BTN.
            SingletonUnity<MoveTargetRootLogic>.Instance.ShowMoveTarget(targetBox.transform, true, () => MoveNext(), checkSqrDis: 9f, isShowUITip: true);
        });
    }

    /// <summary>
    /// Advances the state machine one step. It closes the current tutorial window and shows the
    /// successor of mCurStep from the table. That successor may be INVALID, which ends the flow.
    /// </summary>
    public static void MoveNext(bool needDelayFlag = false)
    {
        // Without the flag, the successor is shown right away, inside the caller's own event
        // handling.
        if (!needDelayFlag)
        {
            TutorialUIRootLogic.CloseWindow();
            ShowTutorial(mTutorialStepDic[mCurStep]);
        }
        else
        {
            // The delay is two times the last frame's deltaTime. At 60 fps that is about 2 ×
            // 0.0167 ≈ 0.033 s. mCurStep is read when the timer fires, so if ShowTutorial changes
            // the step before then, the successor of the newer step is shown.
            vp_Timer.In(Time.deltaTime * 2, () =>
                                {
                                    TutorialUIRootLogic.CloseWindow();
                                    ShowTutorial(mTutorialStepDic[mCurStep]);
                                });
        }
    }

    /// <summary>
    /// Ends whatever tutorial is running without looking at the table. It closes the window and
    /// calls ShowTutorial(INVALID), which only resets mCurStep.
    /// </summary>
    public static void CloseTutorial()
    {
        TutorialUIRootLogic.CloseWindow();
        ShowTutorial(TUTORIAL_STEP.INVALID);
    }

    public static bool IsTutorialCanShow()
    {
        return true;
    }

    #endregion
}
