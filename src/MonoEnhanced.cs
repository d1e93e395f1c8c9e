/*
 * Base MonoBehaviour that adds delayed callbacks and quick show/hide of its own GameObject. Each
 * StartCoroutineDelay overload starts a coroutine on this component that waits, then invokes the
 * callback with the argument captured at call time, so every pending callback is tied to this
 * object's lifetime. Subclasses override Init for their own setup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MonoEnhanced : MonoBehaviour
{
    /// <summary>
    /// Empty hook for subclasses to override; nothing shown here calls it.
    /// </summary>
    public virtual void Init()
    {

    }
    protected void StartCoroutineDelay(float delay, System.Action callback)
    {
        StartCoroutine(_StartCoroutineDelay(delay, callback));
    }
    private IEnumerator _StartCoroutineDelay(float delay, System.Action callback)
    {
        // WaitForSeconds counts scaled time, so with Time.timeScale at 0 the callback is held
        // back; deactivating or destroying this object stops the coroutine and the callback never
        // runs.
        yield return new WaitForSeconds(delay);
        // A null callback is skipped, so the delay then has no effect.
        callback?.Invoke();
    }

    protected void StartCoroutineDelay(float delay, int arg0, System.Action<int> callback)
    {
        StartCoroutine(_StartCoroutineDelay(delay, arg0, callback));
    }
    private IEnumerator _StartCoroutineDelay(float delay, int arg0, System.Action<int> callback)
    {
        yield return new WaitForSeconds(delay);
        callback?.Invoke(arg0);
    }

    protected void StartCoroutineDelay(float delay, string arg0, System.Action<string> callback)
    {
        StartCoroutine(_StartCoroutineDelay(delay, arg0, callback));
    }
    private IEnumerator _StartCoroutineDelay(float delay, string arg0, System.Action<string> callback)
    {
        yield return new WaitForSeconds(delay);
        callback?.Invoke(arg0);
    }

    protected void StartCoroutineDelay(float delay, GameObject arg0, System.Action<GameObject> callback)
    {
        StartCoroutine(_StartCoroutineDelay(delay, arg0, callback));
    }
    private IEnumerator _StartCoroutineDelay(float delay, GameObject arg0, System.Action<GameObject> callback)
    {
        yield return new WaitForSeconds(delay);
        callback?.Invoke(arg0);
    }

    /// <summary>
    /// 快速激活物体
    /// </summary>
    public void Enable()
    {
        if (gameObject != null)
        {
            gameObject.Show();
        }
    }
    public void Disable()
    {
        if (gameObject != null)
        {
            gameObject.Hide();
        }
    }

}
