/*
 * Confirmation panel for leaving the game: Disable runs on Awake and on Cancel, while Confirm
 * saves through GamingManager before calling Application.Quit.
 */
using UnityEngine;

/// <summary>
/// 退出确认面板
/// </summary>
public class ExitPanel : MonoEnhanced
{
    [SerializeField]
    private EButton CancelButton;
    [SerializeField]
    private EButton ConfirmButton;

    private void Awake()
    {
        CancelButton.SetClickEvent(OnClickCancel);
        ConfirmButton.SetClickEvent(OnClickConfirm);
        Disable();
    }

    //保存并退出游戏
    private void OnClickConfirm()
    {
        GamingManager.Instance.SaveGame();
        Application.Quit();
    }

    private void OnClickCancel()
    {
        Disable();
    }
}
