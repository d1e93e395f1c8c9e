/*
 * Extension methods for Unity UI: event binding, show and hide, sprite setting, and per-button
 * click sounds kept in a static table keyed by instance ID.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public static class UIBasicExtend
{
    public static void SetClickEvent(this Toggle toggle, UnityEngine.Events.UnityAction<bool> e)
    {
        // RemoveAllListeners clears only listeners added from code, not those set in the
        // Inspector, so this replaces earlier code bindings.
        toggle.onValueChanged.RemoveAllListeners();
        toggle.onValueChanged.AddListener(e);
    }
    public static void SetEndEditEvent(this InputField inputfield, UnityEngine.Events.UnityAction<string> e)
    {
        inputfield.onEndEdit.RemoveAllListeners();
        inputfield.onEndEdit.AddListener(e);
    }
    public static void SetValueChangeEvent(this InputField input, UnityEngine.Events.UnityAction<string> e)
    {
        input.onValueChanged.RemoveAllListeners();
        input.onValueChanged.AddListener(e);
    }
    public static void Show(this Image img)
    {
        img.gameObject.SetActive(true);
    }
    public static void Hide(this Image img)
    {
        img.gameObject.SetActive(false);
    }

    public static void SetSprite(this Image img, Sprite sprte)
    {
        img.sprite = sprte;
    }

    public static void SetSprite(this Image img, byte[] bytes, int width = 100, int height = 100)
    {
        Texture2D texture2d = new Texture2D(width, height);
        // LoadImage resizes the texture to the image's own size, so width and height only seed it;
        // the sprite covers the loaded size with its pivot at the bottom-left.
        texture2d.LoadImage(bytes);
        img.sprite = Sprite.Create(texture2d, new Rect(0, 0, texture2d.width, texture2d.height), Vector2.zero);
    }
    public static void Show(this Button btn)
    {
        btn.gameObject.Show();
    }
    public static void Hide(this Button btn)
    {
        btn.gameObject.Hide();
    }

    public static Dictionary<int, AudioSource> ButtonAudioSources = new Dictionary<int, AudioSource>();

    public static void SetClickEvent(this Button button, UnityEngine.Events.UnityAction e, bool clearListeners = false)
    {
        // By default the listener is appended; pass true to replace earlier code-added ones.
        if (clearListeners)
            button.onClick.RemoveAllListeners();
        button.onClick.AddListener(e);
    }

    public static void SetClickSound(this Button button, AudioSource source)
    {
        // Dictionary.Add throws if the same button is registered twice.
        ButtonAudioSources.Add(button.GetInstanceID(), source);
    }
    public static void PlayButtonClickSound(this Button btn)
    {
        // A button with no registered source leaves source null, and nothing plays.
        ButtonAudioSources.TryGetValue(btn.GetInstanceID(), out var source);
        if (source != null)
        {
            source.Play();
        }
    }
    public static void InteractiveOn(this Button btn)
    {
        btn.interactable = true;
    }
    public static void InteractiveOff(this Button btn)
    {
        btn.interactable = false;
    }

}
