/*
 * Settings panel. Init restores audio, performance and notch preferences from PlayerPrefs, applies
 * them, wires the controls, and then hides the panel. Each control handler writes its value
 * straight back to PlayerPrefs and applies it at once. MusicEnable and SoundEnable are static, so
 * other code can read the current choice without a panel reference.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 设置面板
/// </summary>
public class SettingsPanel : MonoEnhanced
{
    [SerializeField]
    private Toggle              MusicToggle;
    [SerializeField]
    private Toggle              SoundToggle;
    [SerializeField]
    private Toggle              HighPerformanceToggle;
    [SerializeField]
    private Slider              VolumeSlider;
    [SerializeField]
    private Slider              NotchSlider;
    [SerializeField]
    private EButton             CloseButton;
    [SerializeField]
    private Light               GlobalLight;

    public static bool MusicEnable { get; private set; }
    public static bool SoundEnable { get; private set; }

    public override void Init()
    {
        base.Init();
        // Volume defaults to 0.5 when nothing is saved, and the music, sound and performance
        // toggles default to on (1).
        VolumeSlider.value = PlayerPrefs.GetFloat("GAME_VOLUME", 0.5f);
        AudioListener.volume = VolumeSlider.value;

        MusicEnable = PlayerPrefs.GetInt("MUSIC_TOGGLE", 1) == 1;
        SoundEnable = PlayerPrefs.GetInt("SOUND_TOGGLE", 1) == 1;
        HighPerformanceToggle.isOn = PlayerPrefs.GetInt("HIGH_PERFORMANCE", 1) == 1;
        MusicToggle.isOn = MusicEnable;
        SoundToggle.isOn = SoundEnable;
        AudioManager.Instance.SetBGMVolume();

        MusicToggle.SetClickEvent(OnClickMusic);
        SoundToggle.SetClickEvent(OnClickSound);
        HighPerformanceToggle.SetClickEvent(OnPerformanceChange);
        // The sliders' values are restored before AddListener is called, so restoring them does
        // not fire the save handlers.
        VolumeSlider.onValueChanged.AddListener(OnVolumeChange);

        NotchSlider.value = PlayerPrefs.GetFloat("NOTCH_VALUE", 0f);
        NotchSlider.onValueChanged.AddListener(OnNotchValueChange);

        CloseButton.SetClickEvent(OnClickClose);
        // High performance means an uncapped target (-1) with vSync on every frame and hard
        // shadows. Otherwise the panel uses a 30 fps target with no shadows, and vSync off so the
        // 30 cap takes effect.
        if (HighPerformanceToggle.isOn)
        {
            Application.targetFrameRate = -1;
            GlobalLight.shadows = LightShadows.Hard;
            QualitySettings.vSyncCount = 1;
        }
        else
        {
            Application.targetFrameRate = 30;
            GlobalLight.shadows = LightShadows.None;
            QualitySettings.vSyncCount = 0;
        }
        Disable();
    }

    private void OnClickMusic(bool value)
    {
        PlayerPrefs.SetInt("MUSIC_TOGGLE", value ? 1 : 0);
        MusicEnable = value;
        AudioManager.Instance.SetBGMVolume();
    }

    private void OnClickClose()
    {
        // Closing the panel also closes the banner ad before hiding.
        ADManager.Instance.CloseBanner();
        Disable();
    }

    private void OnClickSound(bool value)
    {
        PlayerPrefs.SetInt("SOUND_TOGGLE", value ? 1 : 0);
        SoundEnable = value;
    }

    private void OnVolumeChange(float value)
    {
        PlayerPrefs.SetFloat("GAME_VOLUME", value);
        AudioListener.volume = value;
    }

    private void OnPerformanceChange(bool value)
    {
        PlayerPrefs.SetInt("HIGH_PERFORMANCE", value ? 1 : 0);
        // Turning the toggle on at runtime sets a 60 fps target and hard shadows and leaves
        // vSyncCount as it was. Turning it off matches the Init low-performance settings.
        if (value)
        {
            Application.targetFrameRate = 60;
            GlobalLight.shadows = LightShadows.Hard;
        }
        else
        {
            Application.targetFrameRate = 30;
            GlobalLight.shadows = LightShadows.None;
            QualitySettings.vSyncCount = 0;
        }
    }

    private void OnNotchValueChange(float value)
    {
        PlayerPrefs.SetFloat("NOTCH_VALUE", value);
        // The value is saved first, then UIManager asks both the main and gaming menus to re-apply
        // the notch fix.
        UIManager.Instance.OnFixNotch();
    }
}
