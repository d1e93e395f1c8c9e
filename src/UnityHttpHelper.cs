/*
 * Runs web requests as coroutines on one persistent helper object: text or byte GETs, form POSTs,
 * and a download that can drive a Text and a Slider. The download shares state with LateUpdate:
 * the coroutine stores the request and raises updateDownloadProgress, LateUpdate copies the
 * request's progress into the widgets every frame while the flag is up, and the latest download's
 * coroutine clears the flag and widget references when it ends.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using System.Collections;
using System.Collections.Generic;
public class UnityHttpHelper : SingletonMono<UnityHttpHelper>
{
    /// <summary>
    /// Request of the current progress-tracked download, read every frame by LateUpdate.
    /// </summary>
    private UnityWebRequest downloadRequest;
    /// <summary>
    /// 是否需要更新下载进度
    /// </summary>
    private bool updateDownloadProgress;
    /// <summary>
    /// 显示下载进度文本
    /// </summary>
    private Text mProgressText;
    /// <summary>
    /// 显示下载进度条
    /// </summary>
    private Slider mProgressSlider;
    /// <summary>
    /// 使用UnityWebRequest网络请求
    /// </summary>
    /// <param name="url">请求地址</param>
    /// <param name="callback">请求回调</param>
    public void UnityHTTPGet(string url, System.Action<string> callback)
    {
        StartCoroutine(_UnityHTTPGet(url, callback));
    }
    /// <summary>
    /// 使用UnityWebRequest网络请求
    /// </summary>
    /// <param name="url">请求地址</param>
    /// <param name="callback">请求回调</param>
    private IEnumerator _UnityHTTPGet(string url, System.Action<string> callback)
    {
        UnityWebRequest request = UnityWebRequest.Get(url);
        yield return request.SendWebRequest();
        // Only a request that succeeded hands its body on; with no connection or an error status
        // the callback does not run. The request is disposed once it is done.
        if (request.result == UnityWebRequest.Result.Success)
        {
            callback?.Invoke(request.downloadHandler.text);
        }
        request.Dispose();
    }
    /// <summary>
    /// 使用UnityWebRequest网络请求
    /// </summary>
    /// <param name="url">请求地址</param>
    /// <param name="callback">请求回调</param>
    public void UnityHTTPGet(string url, System.Action<byte[]> callback)
    {
        StartCoroutine(_UnityHTTPGet(url, callback));
    }
    /// <summary>
    /// 使用UnityWebRequest网络请求
    /// </summary>
    /// <param name="url">请求地址</param>
    /// <param name="callback">请求回调</param>
    private IEnumerator _UnityHTTPGet(string url, System.Action<byte[]> callback)
    {
        UnityWebRequest request = UnityWebRequest.Get(url);
        yield return request.SendWebRequest();
        if (request.result == UnityWebRequest.Result.Success)
        {
            callback?.Invoke(request.downloadHandler.data);
        }
        request.Dispose();
    }
    /// <summary>
    /// 使用UnityWebRequest网络请求
    /// </summary>
    public void UnityHTTPDownload(string url, System.Action<byte[]> callback, Text showText = null, Slider progressSlider = null)
    {
        // While a tracked download runs, further calls return at once and their callback never
        // runs.
        if (updateDownloadProgress)
        {
            return;
        }
        if (showText != null)
        {
            mProgressText = showText;
        }
        if (progressSlider != null)
        {
            mProgressSlider = progressSlider;
        }
        // StartCoroutine runs the coroutine up to its first yield right away, so the flag is
        // already set when this method returns.
        StartCoroutine(_UnityHTTPDownload(url, callback));
    }
    /// <summary>
    /// 使用UnityWebRequest网络请求
    /// </summary>
    private IEnumerator _UnityHTTPDownload(string url, System.Action<byte[]> callback)
    {
        // Progress is tracked only when both widgets are set; with just one, the flag stays false,
        // nothing is updated and a second download is not blocked.
        if (mProgressSlider != null && mProgressText != null)
        {
            updateDownloadProgress = true;
        }
        UnityWebRequest request = this.downloadRequest = UnityWebRequest.Get(url);
        yield return request.SendWebRequest();
        if (request.result == UnityWebRequest.Result.Success)
        {
            callback?.Invoke(request.downloadHandler.data);
        }
        // Only the latest download clears the flag and the widget references, so an earlier one
        // ending leaves a tracked download running. Each download must pass its widgets again.
        if (this.downloadRequest == request)
        {
            updateDownloadProgress = false;
            mProgressSlider = null;
            mProgressText = null;
        }
        request.Dispose();
    }
    /// <summary>
    /// 使用UnityWebRequest网络请求
    /// </summary>
    /// <param name="url">请求地址</param>
    /// <param name="datas">请求数据</param>
    /// <param name="callback">请求回调</param>
    public void UnityPost(string url, Dictionary<string, string> datas, System.Action<string> callback)
    {
        StartCoroutine(_UnityPost(url, datas, callback));
    }
    /// <summary>
    /// 使用UnityWebRequest网络请求
    /// </summary>
    /// <param name="url">请求地址</param>
    /// <param name="datas">请求数据</param>
    /// <param name="callback">请求回调</param>
    private IEnumerator _UnityPost(string url, Dictionary<string, string> datas, System.Action<string> callback)
    {
        // The dictionary entries are sent as form fields.
        UnityWebRequest request = UnityWebRequest.Post(url, datas);
        yield return request.SendWebRequest();
        if (request.result == UnityWebRequest.Result.Success)
        {
            callback?.Invoke(request.downloadHandler.text);
        }
        request.Dispose();
    }

    private void LateUpdate()
    {
        if (updateDownloadProgress)
        {
            if (mProgressText != null)
            {
                // P formats the 0-to-1 progress as a percentage with two decimals, e.g. 0.5 as
                // 50.00 %, spacing depending on culture.
                mProgressText.text = this.downloadRequest.downloadProgress.ToString("P");

            }
            if (mProgressSlider != null)
            {
                mProgressSlider.value = this.downloadRequest.downloadProgress;
            }
        }
    }

}
