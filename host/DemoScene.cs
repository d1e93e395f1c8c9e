// Stands in for the small demo scene that holds the project's other scripts: an object with the Test
// component and its button and progress bar, and an object with the GDT ad demos, whose public
// methods are wired to buttons named after them as the scene's buttons call them.
using UnityEngine;
using I = Inspector;

public static class DemoScene
{
    public static void Load(string dataDir)
    {
        EngineLoop.Reset();
        Application.persistentDataPath = dataDir;
        EngineLoop.LoadScene(Build);
        EngineLoop.Step();
    }

    static void Build()
    {
        Transform canvas = I.UI("Canvas", null).transform;
        Test test = new GameObject("Test").AddComponent<Test>();
        test.button = I.Button("button", canvas, "Button");
        test.progressBar = I.UI<ProgressBar>("progressBar", canvas);

        GameObject demo = new GameObject("GDTDemo");
        Intersititial interstitial = demo.AddComponent<Intersititial>();
        BannerExample banner = demo.AddComponent<BannerExample>();
        I.Button("LoadNoVideoAd", canvas).onClick.AddListener(interstitial.LoadNoVideoAd);
        I.Button("ShowNoVideoAd", canvas).onClick.AddListener(interstitial.ShowNoVideoAd);
        I.Button("LoadVideoAd", canvas).onClick.AddListener(interstitial.LoadVideoAd);
        I.Button("ShowVideoAd", canvas).onClick.AddListener(interstitial.ShowVideoAd);
        I.Button("LoadFullScreenVideoAd", canvas).onClick.AddListener(interstitial.LoadFullScreenVideoAd);
        I.Button("ShowFullScreenVideoAd", canvas).onClick.AddListener(interstitial.ShowFullScreenVideoAd);
        I.Button("LoadAndShowBanner", canvas).onClick.AddListener(banner.LoadAndShowBanner);
        I.Button("CloseBannerAdView", canvas).onClick.AddListener(banner.CloseBannerAdView);
    }
}
