/*
 * Singleton that runs timed callbacks as coroutines on its own GameObject. Calls can run once
 * after a delay, a fixed number of times, or forever under an integer key that StopRepeatCoroutine
 * cancels. RemoveIntance stops the keyed ones and destroys the object, which also ends any
 * untracked ones.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using System;

public class CoroutineAssisant : SingletonMono<CoroutineAssisant>
{
    /// <summary>
    /// Keyed endless repeats only; the delayed and counted coroutines are not stored here.
    /// </summary>
    private Dictionary<int, Coroutine> CoroutineList;
    private int CoroutineIndex = 0;

    public override void Init()
    {
        base.Init();
    }

    public override void RemoveIntance()
    {
        base.RemoveIntance();
        foreach (KeyValuePair<int, Coroutine> i in CoroutineList)
        {
            StopCoroutine(i.Value);
        }
        CoroutineList.Clear();
        Destroy(gameObject);
    }

    private void Awake()
    {
        // The dictionary is created in Awake, so keyed calls need the component to have woken
        // first.
        CoroutineList = new Dictionary<int, Coroutine>();
    }

    public void StartCoroutineDelay(float delay, Action callback)
    {
        StartCoroutine(_StartCoroutineDelay(delay, callback));
    }

    IEnumerator _StartCoroutineDelay(float delay, Action callback)
    {
        yield return new WaitForSeconds(delay);
        callback?.Invoke();
    }

    public void StartCoroutineRepeat(float interval, int repeatCount, Action func)
    {
        StartCoroutine(_StartCoroutineRepeat(interval, repeatCount, func));
    }

    /// <summary>
    /// Waits the interval before each call. A repeatCount of 0 or less never calls func, and 3 with
    /// interval 1 calls at 1, 2 and 3 s.
    /// </summary>
    IEnumerator _StartCoroutineRepeat(float interval, int repeatCount, Action func)
    {
        while (repeatCount > 0)
        {
            yield return new WaitForSeconds(interval);
            func();
            repeatCount--;
        }
    }

    /// <summary>
    /// A key already in use is ignored, so the first coroutine under that key keeps running.
    /// </summary>
    public void StartCoroutineRepeat(float interval, Action func, int index)
    {
        if (CoroutineList.ContainsKey(index))
            return;
        Coroutine coroutine = StartCoroutine(_StartCoroutineRepeat(interval, func));
        CoroutineList.Add(index, coroutine);
    }

    public void StopRepeatCoroutine(int index)
    {
        if (CoroutineList.ContainsKey(index))
        {
            Coroutine coroutine = CoroutineList[index];
            CoroutineList.Remove(index);
            StopCoroutine(coroutine);
        }
    }

    /// <summary>
    /// Loops with no exit; only StopRepeatCoroutine, RemoveIntance or destroying the object ends
    /// it.
    /// </summary>
    IEnumerator _StartCoroutineRepeat(float interval, Action func)
    {
        while (true)
        {
            yield return new WaitForSeconds(interval);
            func();
        }
    }

}
