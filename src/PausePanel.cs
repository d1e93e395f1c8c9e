/*
 * Pauses a battle: enabling the panel sets timeScale to 0, shifts its rect by the notch setting
 * and shows a banner. Resume restores the saved time scale, while Exit sets it to 1, returns to
 * the main UI and ends the battle early.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Pause panel.暂停面板
/// </summary>
public class PausePanel : MonoEnhanced
{
    //继续按钮
    [SerializeField]
    private EButton ResumeButton;

    //退出战斗按钮
    [SerializeField]
    private EButton ExitFightButton;

    //相关矩形对象
    private RectTransform mRect;

    /// <summary>
	/// 完成初始化
	/// </summary>
	public override void Init()
    {
        base.Init();

        ResumeButton.SetClickEvent(OnClickResume); //为继续按钮设定客户端回调

        ExitFightButton.SetClickEvent(OnClickExitFight);//为退出战斗按钮设定客户端回调

        mRect = GetComponent<RectTransform>();

        // The panel is disabled at the end of Init, so OnEnable does its pausing work only when
        // the panel is later shown.
        Disable();
    }

    private void OnEnable()
    {
        Time.timeScale = 0;

        float notch = PlayerPrefs.GetFloat("NOTCH_VALUE", 0);
        Vector2 offset = Vector2.one;
        // The offset is the negative of the notch factor × 75, the opposite direction to the main
        // panel's inset.
        offset.x = -notch * 75;

        // mRect is set in Init, so an OnEnable that runs before Init skips the offset instead of
        // touching a null reference.
        if (mRect != null)
            mRect.offsetMin = offset;

        ADManager.Instance.ShowBanner();
    }

    /// <summary>
    /// 响应继续
    /// </summary>
    private void OnClickResume()
    {
        // Restores the saved speed setting (1 when nothing is stored), so a chosen speed survives
        // the pause.
        Time.timeScale = PlayerPrefs.GetInt("TIME_SCALE", 1);

        ADManager.Instance.CloseBanner();

        Disable();
    }

    /// <summary>
    /// 响应退出战斗
    /// </summary>
    private void OnClickExitFight()
    {
        // Exiting always runs at normal speed, whatever speed was saved.
        Time.timeScale = 1;

        Disable();

        //隐藏战斗面板
        UIManager.Instance.ShowUI(0);

        //战斗系统
        BattleSystem.Instance.OnBattleForceEnd();

        //BGM切换
        AudioManager.Instance.PlayerBGM(0, true);

        ADManager.Instance.CloseBanner();
    }
}
