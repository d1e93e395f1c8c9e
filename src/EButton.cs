/*
 * Button that can relabel its child Text and runs registered callbacks when two clicks land within
 * 0.3 seconds of unscaled time.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 扩展按钮：可设置文本，支持双击事件
/// </summary>
public class EButton : Button
{
    //双击的间隔时间
    private const float DoubleClickTime = 0.3f;

    private Action mDoubleClick;

    private float mLastClickTime = -1;

    /// <summary>
    /// 设置按钮文本
    /// </summary>
    public void SetText(string text)
    {
        GetComponentInChildren<Text>().text = text;
    }

    /// <summary>
    /// 添加双击事件
    /// </summary>
    public void AddDoubleClickEvent(Action callback)
    {
        mDoubleClick += callback;
    }

    public override void OnPointerClick(PointerEventData eventData)
    {
        base.OnPointerClick(eventData);
        if (!interactable)
            return;
        // Unscaled time keeps the window working while timeScale is zero; after a double click the
        // stamp goes back to -1, whose gap is always over 0.3 seconds, so a third quick click
        // starts a new pair instead of firing again.
        if (Time.unscaledTime - mLastClickTime <= DoubleClickTime)
        {
            mLastClickTime = -1;
            mDoubleClick?.Invoke();
        }
        else
        {
            mLastClickTime = Time.unscaledTime;
        }
    }
}
