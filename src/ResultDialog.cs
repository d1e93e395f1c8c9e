/*
 * Shows a battle's reward. OpenDialog stores the ResultData, shifts the background by the notch
 * setting and slides mRect in, and the Obtain button appears only once that slide finishes. A
 * reward ad can double mData.Reward once. Obtain credits the reward, returns to the main UI and
 * tells the battle system, then puts mRect back at its start position for the next time.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Result dialog.结算面板
/// </summary>
public partial class ResultDialog : MonoEnhanced
{
    /// <summary>
    /// This is the sliding part of the dialog, separate from bgRect, which is this object's own
    /// rect and takes the notch offset.
    /// </summary>
    [SerializeField]
    private RectTransform mRect;

    //双倍按钮
    [SerializeField]
    private EButton DoubleButton;

    //收取按钮
    [SerializeField]
    private EButton ObtainButton;

    //获得金币奖励的文本显示
    [SerializeField]
    private Text RewardText;

    //结算数据载体
    private ResultData mData;

    //背景矩形
    private RectTransform bgRect;

    //广告播放的计数
    private int ADCount;

    /// <summary>
	/// 完成初始化
	/// </summary>
	public override void Init()
    {
        //执行初始化
        base.Init();

        DoubleButton.SetClickEvent(OnClickDouble);//为双倍按钮设定客户端回调

        ObtainButton.SetClickEvent(OnClickObtain);//为收取按钮设定客户端回调

        bgRect = GetComponent<RectTransform>();

        Disable();
    }


    /// <summary>
    /// 打开结算面板
    /// </summary>
    /// <param name="data">Data.</param>
    public void OpenDialog(ResultData data)
    {
        Enable();

        DoubleButton.Show();

        // timeScale goes to 0 here and is set back to 1 before the method returns.
        Time.timeScale = 0;

        float notch = PlayerPrefs.GetFloat("NOTCH_VALUE", 0);
        Vector2 offset = Vector2.one;
        offset.x = -notch * 75;
        bgRect.offsetMin = offset;

        mData = data;

        RewardText.text = "+" + mData.Reward;

        // Slides mRect to (0, 89) over 0.5 seconds, starting from (0, 1000), where OnClickObtain
        // left it.
        mRect.DOAnchorPos(new Vector2(0, 89), 0.5f).OnComplete(OnTweenEnd);

        ObtainButton.Hide();

        Time.timeScale = 1;

        // An interstitial ad is shown on roughly half of the openings, and only when one is
        // loaded.
        if (UnityEngine.Random.Range(0f, 1f) < 0.5f && ADManager.IntersitialADLoaded)
            ADManager.Instance.CallInterstitialAD();
    }

    /// <summary>
    /// 滑入结束后显示收取按钮
    /// </summary>
    private void OnTweenEnd()
    {
        ObtainButton.Show();
    }

    /// <summary>
    /// 响应双倍领取
    /// </summary>
    private void OnClickDouble()
    {
        if (!ADManager.RewardADLoaded)
        {
            ToastPlugin.ToastHelper.ShowToast("奖励广告仍未加载完成", false);
            return;
        }

        ADManager.Instance.CallRewardAD(DoubleRewardCallback);
    }

    /// <summary>
    /// 响应领取
    /// </summary>
    private void OnClickObtain()
    {
        // Closes the dialog and credits mData.Reward, the doubled value if the ad was watched.
        Disable();

        GamingManager.Instance.AddGold(mData.Reward);

        UIManager.Instance.ShowUI(0);

        //执行结算回调
        BattleSystem.Instance.OnConfirmResult();

        //BGM切换
        AudioManager.Instance.PlayerBGM(0, true);

        // Moves mRect back to (0, 1000) so that the next opening slides in again.
        mRect.anchoredPosition = new Vector2(0, 1000);
    }

    /// <summary>
    /// 行为激励回调
    /// </summary>
    private void DoubleRewardCallback()
    {
        DoubleButton.Hide();

        // Doubles the stored reward once, since the button is hidden; for example, 300 becomes
        // 600, and Obtain pays that amount.
        mData.Reward *= 2;

        RewardText.text = "+" + mData.Reward;
    }
}
