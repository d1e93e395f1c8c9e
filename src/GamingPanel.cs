/*
 * Runs the in-battle HUD. It shows the level and unit counts, switches game speed between 1x and
 * 2x, and opens the pause, victory and defeat dialogs. Speed is kept both in Time.timeScale and in
 * the TIME_SCALE preference so each click can read the current value back; OnEnable resets both to
 * 1 for each battle.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class GamingPanel : MonoEnhanced
{
    [SerializeField] private EButton SpeedSwitchButton;
    [SerializeField] private EButton PauseButton;
    [SerializeField] private Image[] SpeedMark;
    [SerializeField] private Text LevelInfo;
    [SerializeField] private Text EnemyInfo;
    [SerializeField] private Text SelfInfo;
    [SerializeField] private Text BuildingInfo;
    [SerializeField] private ResultDialog VictoryDialog;
    [SerializeField] private ResultDialog DefeatedDialog;
    [SerializeField] private PausePanel PauseDialog;

    private ResultData mRsultData;
    private RectTransform mRect;
    public override void Init()
    {
        base.Init();
        this.SpeedSwitchButton.SetClickEvent(OnClickSpeedSwitch);
        this.PauseButton.SetClickEvent(OnClickPause);
        // 初始化一下Dialog
        VictoryDialog.Init();
        DefeatedDialog.Init();
        PauseDialog.Init();
        mRsultData = new ResultData();
        mRect = GetComponent<RectTransform>();
    }

    public void OnFixNotch()
    {
        float notchValue = PlayerPrefs.GetFloat("NOTCH_VALUE", 0);
        Vector2 offset = Vector2.one;
        // Only the left inset scales with the saved notch value: 0.5 gives an x of 37.5, while y
        // stays 1 from Vector2.one.
        offset.x = notchValue * 75;
        mRect.offsetMin = offset;
    }

    void OnEnable()
    {
        PlayerPrefs.SetInt("TIME_SCALE", 1);
        Time.timeScale = 1;
        // SpeedMark has three images; index 0 marks 1x, index 1 marks 2x, and index 2 is only ever
        // hidden here.
        this.SpeedMark[0].Show();
        this.SpeedMark[1].Hide();
        this.SpeedMark[2].Hide();
        this.LevelInfo.text = "第 <color=#FF25F1>" + ConstData.NumToLevel(GamingManager.Instance.GameLevel) + "</color> 关";
    }

    private void OnClickSpeedSwitch()
    {
        int timeScale = PlayerPrefs.GetInt("TIME_SCALE", 1);
        // Only when switching up from 1x, and with a loaded interstitial, there is a one-in-two
        // chance to show the ad before the speed changes.
        if(Random.Range(0.0f,1.0f) < 0.5f && timeScale == 1 && ADManager.IntersitialADLoaded)
        ADManager.Instance.CallInterstitialAD();
        // Toggles between 1 and 2; any other stored value passes through unchanged and falls to
        // the default case that shows the 1x mark.
        if (timeScale == 1)
        {
            timeScale = 2;
        }
        else if (timeScale == 2)
        {
            timeScale = 1;
        }

        Time.timeScale = timeScale;
        PlayerPrefs.SetInt("TIME_SCALE", timeScale);
        switch (timeScale)
        {
            case 1:
            default:
                this.SpeedMark[0].Show();
                this.SpeedMark[1].Hide();
                this.SpeedMark[2].Hide();
                break;
            case 2:
                this.SpeedMark[1].Show();
                this.SpeedMark[0].Hide();
                this.SpeedMark[2].Hide();
                break;
        }
    }


    private void OnClickPause()
    {
        PauseDialog.Enable();
    }

    public void UpgradeSelfInfo(int unitCount)
    {
        SelfInfo.text = "我方单位:<color=#20FF20>" + unitCount + "</color>";
    }

    public void UpgradeEnemyInfo(int unitCount,int maxCount)
    {
        EnemyInfo.text = "敌方单位:<color=red>" + unitCount+"/"+ maxCount +"</color>";
    }

    public void UpgradeBuildingInfo(int buildingCount)
    {
        BuildingInfo.text = "我方建筑:<color=#40A0EE>" + buildingCount + "</color>";
    }

    public void ShowResult(bool isVictory, int reward)
    {
        // One ResultData instance is reused and overwritten for every result shown.
        mRsultData.Reward = reward;
        mRsultData.IsVictory = isVictory;
        if (isVictory)
        {
            VictoryDialog.OpenDialog(mRsultData);
        }
        else
        {
            DefeatedDialog.OpenDialog(mRsultData);
        }
    }
}
