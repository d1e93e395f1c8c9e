// The Test scene, the GDT ad demos and UnityHttpHelper, run as their demo scene runs them.
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Harness;

public class DemoTests
{
    [Fact]
    public void TestSceneRunsItsCoroutinesDoubleClickAndProgressBar()
    {
        Demo();
        // After 2.3 seconds the CoroutineAssistant message must not have appeared yet, and after
        // 0.3 seconds more it must have, which pins its delay between those two times.
        Assert.DoesNotContain("test message", Run("wait 2.3"));
        string later = Run("wait 0.3", "wait 10");
        Assert.Contains("This is a test message from CoroutineAssistant", later);
        // A leading newline lets a first line match, and dropping carriage returns lets Windows
        // line endings match, so this asserts a line that reads exactly 10.
        Assert.Contains("\n10\n", "\n" + later.Replace("\r", ""));
        // No 11 in the next 2 seconds shows the count stopped at 10, and the lookup below then
        // expects the GameObject named CoroutineAssisant to be gone.
        Assert.DoesNotContain("11", Run("wait 2"));
        Assert.Null(GameObject.Find("CoroutineAssisant"));

        // Two clicks 1 second apart must not count as a double click; the next line's click, right
        // after the second, must.
        Assert.DoesNotContain("Double Click", Run("click button", "wait 1", "click button"));
        Assert.Contains("Double Click", Run("click button"));
        Assert.Contains("100%", Run("slide progressBar 1"));
    }

    [Fact]
    public void InterstitialDemoWaitsForALoadThenShowsEachKind()
    {
        Demo();
        // Showing before any load only raises this toast, so each kind below is loaded before it
        // is shown.
        Assert.Contains("[Toast] 等待广告加载完成", Run("click ShowNoVideoAd"));
        foreach (string kind in new[] { "NoVideoAd", "VideoAd", "FullScreenVideoAd" })
        {
            Assert.Contains("OnAdLoaded", Run("click Load" + kind));
            string shown = Run("click Show" + kind);
            Assert.Contains("ecpmlevel=", shown);
            Assert.Contains("OnAdExposured", shown);
            Assert.Contains("OnAdClosed", shown);
        }
    }

    [Fact]
    public void BannerDemoAttachesAndRemovesItsView()
    {
        Demo();
        string shown = Run("click LoadAndShowBanner");
        Assert.Contains("OnAdLoaded", shown);
        Assert.Contains("showAdView", shown);
        string closed = Run("click CloseBannerAdView");
        Assert.Contains("OnAdClosed", closed);
        Assert.Contains("removeAdView", closed);
    }

    [Fact]
    public void HttpHelperGetsDownloadsAndPostsOverLoopback()
    {
        Demo();
        using var listener = new HttpListener();
        int port = 0;
        // Ports are tried upward from 18080 until Start succeeds; a port in use throws
        // HttpListenerException, and clearing the prefixes first keeps a failed prefix from being
        // tried again.
        for (int p = 18080; port == 0; p++)
        {
            try
            {
                listener.Prefixes.Clear();
                listener.Prefixes.Add("http://127.0.0.1:" + p + "/");
                listener.Start();
                port = p;
            }
            catch (HttpListenerException)
            {
            }
        }
        Task server = Task.Run(() =>
        {
            // The server answers exactly five requests, one for each helper call below, and then
            // its task completes.
            for (int i = 0; i < 5; i++)
            {
                HttpListenerContext c = listener.GetContext();
                c.Response.StatusCode = c.Request.Url.AbsolutePath == "/missing" ? 404 : 200;
                // A POST echoes its form body, so the form {a: 1} comes back as posted a=1; a GET
                // echoes its path.
                string body = c.Request.HttpMethod == "POST"
                    ? "posted " + new System.IO.StreamReader(c.Request.InputStream).ReadToEnd()
                    : "hello " + c.Request.Url.AbsolutePath;
                byte[] bytes = Encoding.UTF8.GetBytes(body);
                c.Response.OutputStream.Write(bytes, 0, bytes.Length);
                c.Response.Close();
            }
        });
        string url = "http://127.0.0.1:" + port;
        var results = new List<string>();
        Text text = new GameObject("ProgressText").AddComponent<Text>();
        Slider slider = new GameObject("ProgressSlider").AddComponent<Slider>();
        UnityHttpHelper.Instance.UnityHTTPGet(url + "/text", (string s) => results.Add(s));
        UnityHttpHelper.Instance.UnityHTTPGet(url + "/bytes", (byte[] b) => results.Add(Encoding.UTF8.GetString(b)));
        UnityHttpHelper.Instance.UnityHTTPDownload(url + "/file", b => results.Add(Encoding.UTF8.GetString(b)), text, slider);
        UnityHttpHelper.Instance.UnityPost(url + "/form", new Dictionary<string, string> { { "a", "1" } }, s => results.Add(s));
        // The 404 from /missing must add nothing: the count of 4 asserted below holds only if this
        // callback is never called.
        UnityHttpHelper.Instance.UnityHTTPGet(url + "/missing", (string s) => results.Add("failed " + s));
        // Each Step runs one frame, which is when pending requests are marked done and their
        // callbacks run; this waits up to 500 steps of 10 ms for four results and a finished
        // server.
        for (int i = 0; i < 500 && (results.Count < 4 || !server.IsCompleted); i++)
        {
            EngineLoop.Step();
            Thread.Sleep(10);
        }
        // Fifty more frames give a late callback, such as one for /missing, time to add a fifth
        // result that the count below would catch.
        for (int i = 0; i < 50; i++)
        {
            EngineLoop.Step();
            Thread.Sleep(10);
        }
        Assert.Equal(4, results.Count);
        Assert.Contains("hello /text", results);
        Assert.Contains("hello /bytes", results);
        Assert.Contains("hello /file", results);
        Assert.Contains("posted a=1", results);
        // Once the download is done its progress reads 1, so the slider is expected at exactly 1
        // and the text to show 100.
        Assert.Equal(1f, slider.value);
        Assert.Contains("100", text.text);
    }
}
