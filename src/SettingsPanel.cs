/*
 * Settings screen that copies GameSettings into its controls on each enable and writes each
 * control change back. Most handlers also reset two click counters that guard a hidden debug
 * canvas, so any real settings change breaks that sequence. It also switches the localization
 * language, manages windowed and fullscreen size, and offers a support email with optional device
 * details through the message layer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using Fungus;

using UnityEngine.Events;


public class SettingsPanel : MonoBehaviour
{
    Dictionary<string, int> _langs;

    public Slider MusicVolume;
    public Slider SoundVolume;
    public CustomDropdown LanguageSelect;
    public Toggle Fullscreen;
    public Toggle TextTyping;
    public Toggle Parallax;
    public Toggle Vibration;
    public GameObject RestoreTransactionsButton;
    public RectTransform LangCollection;

    [Tooltip("локализация содержимого письма")]
    public GameObject SendEmailButton;

    int _debugCounter1, _debugCounter2;
    const int DebugClicks = 7;

    int _preFsWidth;
    int _preFsHeight;

    protected void OnEnable()
    {
        // Maps saved language codes to dropdown indices; an empty code means nothing was saved yet
        // and shows index 0, which OnLanguageChanged turns back into ru.
        _langs = new Dictionary<string, int>
        {
            { "ru", 0 },
            { "en", 1 },
            { string.Empty, 0 }
        };

        _debugCounter1 = 0;
        _debugCounter2 = 0;

        MusicVolume.value = GameSettings.MusicVolume;
        SoundVolume.value = GameSettings.SoundVolume;
        LanguageSelect.value = _langs[GameSettings.Language];
        Fullscreen.isOn = Screen.fullScreen;
        TextTyping.isOn = GameSettings.TextTyping;
        Parallax.isOn = GameSettings.Parallax;
        Vibration.isOn = GameSettings.Vibration;

        // The fullscreen toggle and restore button start hidden; vibration shows only on devices
        // that support it.
        Fullscreen.gameObject.SetActive(false);
        RestoreTransactionsButton.SetActive(false);
        Vibration.gameObject.SetActive(SystemInfo.supportsVibration);


        StartCoroutine(LangSelModify());
    }

    public IEnumerator LangSelModify()
    {
        // Waits one frame so the dropdown's rect height is laid out, then places LangCollection
        // three dropdown heights down.
        yield return null;
        LangCollection.anchoredPosition = new Vector2(LangCollection.anchoredPosition.x,
                                                        -((RectTransform)LanguageSelect.transform).rect.height * 3);
    }

    /// <summary>
    /// The debug canvas opens after exactly seven clicks on the first button followed by seven on
    /// the second. An eighth first-button click, or a first-button click once the second count has
    /// started, resets both counts.
    /// </summary>
    public void OnDebugClick1()
    {
        _debugCounter1++;
        if (_debugCounter1 > DebugClicks || _debugCounter2 != 0)
        { _debugCounter1 = 0; _debugCounter2 = 0; }
    }

    public void OnDebugClick2()
    {
        // Second-button clicks only count while the first count is exactly seven, and any other
        // click resets the sequence; the seventh resets both counts and shows the canvas.
        if (_debugCounter1 == DebugClicks) _debugCounter2++;
        else { _debugCounter1 = 0; _debugCounter2 = 0; }

        if (_debugCounter2 == DebugClicks)
        {
            _debugCounter1 = 0;
            _debugCounter2 = 0;
            DebugCanvas.Show();
        }
    }

    public void OnParallaxChanged(bool val)
    {
        GameSettings.Parallax = val;
        _debugCounter1 = 0;
        _debugCounter2 = 0;
    }

    public void OnVibrationChanged(bool val)
    {
        GameSettings.Vibration = val;
        _debugCounter1 = 0;
        _debugCounter2 = 0;
        if (val) Handheld.Vibrate();
    }

    public void OnTextTypingChanged(bool val)
    {
        GameSettings.TextTyping = val;
        _debugCounter1 = 0;
        _debugCounter2 = 0;
    }

    public void OnFullscreenChanged(bool val)
    {
        GameSettings.Fullscreen = val;

        if (val)
        {
            // The windowed size is remembered before going fullscreen so leaving it can restore
            // that size; with none remembered, only the fullscreen flag is switched.
            _preFsWidth = Screen.width;
            _preFsHeight = Screen.height;

            Screen.SetResolution(Screen.width, Screen.height, val);
        }
        else
        {
            if (_preFsWidth == 0 || _preFsHeight == 0)
                Screen.fullScreen = val;
            else
                Screen.SetResolution(_preFsWidth, _preFsHeight, val);
        }

        _debugCounter1 = 0;
        _debugCounter2 = 0;
    }

    public void OnSoundVolumeChanged(float val)
    {
        GameSettings.SoundVolume = val;
        _debugCounter1 = 0;
        _debugCounter2 = 0;
    }
    public void OnMusicVolumeChanged(float val)
    {
        GameSettings.MusicVolume = val;
        _debugCounter1 = 0;
        _debugCounter2 = 0;
    }

    public void OnLanguageChanged(int val)
    {
        // Any index other than 0 means en; SetActiveLanguage ignores a code no localization file
        // supplies.
        string lang = val == 0 ? "ru" : "en";
        OwlLocalization.SetActiveLanguage(lang);
        GameSettings.LanguageManualSelected = true;
    }

    public void OnRestoreTransactions()
    {
        StoreManager.Instance.RestoreTransactions();
    }

    public void OnSendEmail()
    {
        var callback = new UnityEvent();
        callback.AddListener( () => SendEmail(true) );

        var callbackNever = new UnityEvent();
        callbackNever.AddListener( () => SendEmail(false) );

        // Only the yes button gets a callback, which sends the mail with device details; the
        // cancel button has no event.
        var messageLayer = LayersManager.Push<MessageLayer>();
        messageLayer.Initialize(
            OwlLocalization.GetLocalizedText("popup.send_email.header"),
            OwlLocalization.GetLocalizedText("popup.send_email.text"),
            null,
            false,
            new ShowMessage.ButtonSetting[] {
                new ShowMessage.ButtonSetting {
                    TextId = "popup.send_email.yes",
                    Event = callback
                },
                new ShowMessage.ButtonSetting {
                    TextId = "popup.send_email.cancel",
                    Event = null
                }
            },
            null,
            true);
        LayersManager.Top<MessageLayer>();
    }

    void SendEmail(bool withInfo)
    {
        // The subject is this localized text with " (Android)" appended; the body holds device
        // details only when withInfo is true and is empty otherwise.
        string subject = OwlLocalization.GetLocalizedText("menu.settings.send_email.content");
        string address = "info@support.example";
        string mail = "mailto:" + address;

        string content = subject;
        content += " (Android)";

        string additional = string.Empty;

        if (withInfo)
        {
            additional = "\r\n\r\n --- Devise Info ---\r\n" +
                         "Device Type : " + SystemInfo.deviceType + "\r\n" +
                         "Device Model : " + SystemInfo.deviceModel + "\r\n" +

                         "Operating System : " + SystemInfo.operatingSystem + "\r\n" +
                         "Processor Type : " + SystemInfo.processorType + "\r\n" +
                         "Processor Count : " + SystemInfo.processorCount + "\r\n" +
                         "Processor Frequency : " + SystemInfo.processorFrequency + "\r\n" +
                         "System Memory Size : " + SystemInfo.systemMemorySize + "\r\n" +

                         "Graphics Device Type : " + SystemInfo.graphicsDeviceType + "\r\n" +
                         "Graphics Memory Size : " + SystemInfo.graphicsMemorySize;

            additional = MyEscapeURL(additional);
        }

        Application.OpenURL(mail + "?" + "subject" + "=" + MyEscapeURL(content) + "&" + "body" + "=" + additional);
    }

    // replace + to %20
    string MyEscapeURL(string url)
    {
        return WWW.EscapeURL(url).Replace("+", "%20");
    }
}
