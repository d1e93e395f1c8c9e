/*
 * Reusable confirm/cancel dialog: DisplayConfirm shows it with a message and stores the actions,
 * and either button runs its action, if any, then hides the dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class ConfirmDialog : MonoEnhanced
{
    private Action mCallback;
    private Action mCancelCallback;
    [SerializeField]
    private EButton CancelButton;
    [SerializeField]
    private EButton ConfirmButton;
    [SerializeField]
    private Text MsgText;

    private void Awake()
    {
        CancelButton.SetClickEvent(OnClickCancel);
        ConfirmButton.SetClickEvent(OnClickConfirm);
        // Hidden from the start so it appears only through DisplayConfirm.
        Disable();
    }

    public void DisplayConfirm(string msg, Action callback, Action cancelcallback = null)
    {
        Enable();
        MsgText.text = msg;
        mCallback = callback;
        mCancelCallback = cancelcallback;
    }

    private void OnClickConfirm()
    {
        mCallback?.Invoke();
        Disable();
    }

    private void OnClickCancel()
    {
        mCancelCallback?.Invoke();
        Disable();
    }

    private void OnDisable()
    {
        // Only the confirm action is cleared on hide; the cancel action stays until the next
        // DisplayConfirm replaces it.
        mCallback = null;
    }
}
