using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Message panel.提示面板
/// </summary>
public class MessagePanel : MonoEnhanced
{
    //提示消息文本
    [SerializeField]
    private Text MessageText;

    //确认按钮
    [SerializeField]
    private EButton ConfirmButton;

    /// <summary>
	/// 完成初始化
	/// </summary>
	public override void Init()
    {
        //执行初始化
        base.Init();

        //为确认按钮设定客户端回调
        ConfirmButton.SetClickEvent(OnClickConfirm);

        Disable();
    }

    /// <summary>
    /// 设置信息文本
    /// </summary>
    /// <param name="msg"></param>
    public void SetMessage(string msg)
    {
        Enable();
        ADManager.Instance.ShowBanner();
        MessageText.text = msg;
    }

    /// <summary>
    /// 响应确认
    /// </summary>
    private void OnClickConfirm()
    {
        MessageText.text = string.Empty;
        ADManager.Instance.CloseBanner();
        Disable();
    }
}
