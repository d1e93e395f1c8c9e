/*
 * Exercises the coroutine helper, a double-click button and a progress bar: a log after 2.5
 * seconds, a counter ticking every second, and a log when the bar completes.
 */
using UnityEngine;
using UnityEngine.UI;
public class Test : MonoBehaviour
{

    public EButton button;
    public ProgressBar progressBar;
    private int tickCount = 0;
    void Start()
    {
        CoroutineAssisant.Instance.StartCoroutineDelay(2.5f, () =>
        {
            Debug.Log("This is a test message from CoroutineAssistant");
        });

        // The 1 passed here is the same value that Count later gives to StopRepeatCoroutine.
        CoroutineAssisant.Instance.StartCoroutineRepeat(1.0f, Count, 1);

        button.AddDoubleClickEvent(() =>
        {
            Debug.Log("Double Click");
        });

        progressBar.interactable = false;
        progressBar.onCompeletedEvent += OnProgressCompleted;
    }
    private void Count()
    {
        tickCount++;
        Debug.Log(tickCount);
        // After ten ticks the repeat is stopped and the helper's singleton reference is dropped.
        if (tickCount == 10)
        {
            CoroutineAssisant.Instance.StopRepeatCoroutine(1);
            CoroutineAssisant.Instance.RemoveIntance();
        }
    }
    private void OnProgressCompleted()
    {
        Debug.Log("100%");
    }

}
