/*
 * Scene-level UI manager exposed through a static Instance. In Awake, the first instance
 * initialises the other singleton managers and the message panel in a fixed order. Start then
 * initialises the main and gaming menus, shows the main menu, loads the saved game, and starts the
 * first guide and ads. The remaining public methods forward text and counts to MainMenu,
 * GamingMenu or MessagePanel. GetGridByIndex resolves grid indices, for example for saved units.
 */
using UnityEngine;

/// <summary>
/// UI管理器
/// </summary>
public class UIManager : MonoEnhanced
{

    [SerializeField]
    private MainPanel       MainMenu;
    [SerializeField]
    private GamingPanel     GamingMenu;
    [SerializeField]
    private MessagePanel    MessagePanel;
    [SerializeField]
    private GridParent      gridParent;

    public static UIManager Instance { get; private set; }

    private void Awake()
    {
        // Only the first instance registers itself and runs manager setup. A later instance leaves
        // Instance unchanged, but its Start still calls Init.
        if (Instance == null)
        {
            Instance = this;
            CoroutineAssisant.Instance.Init();
            EffectManager.Instance.Init();
            AudioManager.Instance.Init();
            GamingManager.Instance.Init();
            BattleSystem.Instance.Init();
            MessagePanel.Init();
        }
    }

    private void Start()
    {
        // Init runs in Start, after Awake has run on the scene's objects, so the managers set up
        // in Awake exist before the menus initialise.
        Init();
    }

    public override void Init()
    {
        base.Init();
        this.MainMenu.Init();
        this.GamingMenu.Init();

        ShowUI(0);
        // LoadGame runs only after both menus are initialised and the main menu is shown.
        GamingManager.Instance.LoadGame();
        TipsPanel.Instance.FirstGuid();
        ADManager.Instance.Init();
    }

    public void ShowUI(int index)
    {
        // Index 1 shows the gaming menu; any other value, including 0, shows the main menu.
        switch (index)
        {
            case 1:
                MainMenu.gameObject.Hide();
                GamingMenu.gameObject.Show();
                break;
            default:
                MainMenu.gameObject.Show();
                GamingMenu.gameObject.Hide();
                break;
        }
    }

    public void UpgradeGoldInfo(string gold)
    {
        MainMenu.SetMonenyContent(gold);
    }

    public void UpgradePPInfo(string pp)
    {
        MainMenu.SetPPContent(pp);
    }

    public void UpgradePopulationInfo(string info)
    {
        MainMenu.SetPopulationContent(info);
    }

    public void ShowMessage(string msg)
    {
        MessagePanel.SetMessage(msg);
    }

    public void SetEnemyInfo(int enemyCount,int maxCount)
    {
        GamingMenu.UpgradeEnemyInfo(enemyCount, maxCount);
    }

    public void SetBuildingInfo(int buildingCount)
    {
        GamingMenu.UpgradeBuildingInfo(buildingCount);
    }

    public void SetSoldierInfo(int soldierCount)
    {
        GamingMenu.UpgradeSelfInfo(soldierCount);
    }

    public void ShowResult(bool isvictory,int reward)
    {
        GamingMenu.ShowResult(isvictory,reward);
    }

    /// <summary>
    /// 根据索引获取格子
    /// </summary>
    /// <param name="index">索引</param>
    /// <returns>返回格子</returns>
    public FieldGrid GetGridByIndex(int index)
    {
        return gridParent.GetGrid(index);
    }

    public void SetPPInfo(string pp)
    {
        MainMenu.SetPPContent(pp);
    }

    public void SetPPTimer(bool status = true)
    {
        MainMenu.SetPPTimer(status);
    }

    public void SetPPTimerText(string t)
    {
        MainMenu.SetPPTimerText(t);
    }

    public void OnFixNotch()
    {
        MainMenu.OnFixNotch();
        GamingMenu.OnFixNotch();
    }
}
