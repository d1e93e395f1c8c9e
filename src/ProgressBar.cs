/*
 * Slider that raises onCompeletedEvent each time a value change lands at or above maxValue; the
 * listener is hooked up in Awake.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 进度条：数值到达最大值时触发完成事件
/// </summary>
public class ProgressBar : Slider
{
    public event Action onCompeletedEvent;

    private void Awake()
    {
        onValueChanged.AddListener(OnValueChanged);
    }

    private void OnValueChanged(float v)
    {
        if (v >= maxValue)
        {
            onCompeletedEvent?.Invoke();
        }
    }
}
