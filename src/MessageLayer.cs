using System;
using System.Collections.Generic;
using Fungus;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A message with a header, a text, an optional icon and one button per setting. A click runs the
/// button's event and message, pops the layer and then calls onClose.
/// </summary>
public class MessageLayer : LayerBase
{
    public Text Header;
    public Text Content;
    public Image Icon;
    // Template of the buttons; its child Text shows the label.
    public Button ButtonPrefab;
    public Transform ButtonsRoot;
    // Dims and blocks what lies under the message.
    public GameObject Overlay;

    private readonly List<Button> _buttons = new List<Button>();
    private Action _onClose;

    /// <summary>
    /// The story and the settings ask for the overlay; the store's notices go without it.
    /// </summary>
    public void Initialize(string header, string content, Sprite icon, bool flipIcon,
        ShowMessage.ButtonSetting[] buttons, Action onClose = null, bool overlay = false)
    {
        Header.text = header;
        Content.text = content;
        Icon.gameObject.SetActive(icon != null);
        Icon.sprite = icon;
        var scale = Icon.transform.localScale;
        Icon.transform.localScale = new Vector3(flipIcon ? -Mathf.Abs(scale.x) : Mathf.Abs(scale.x), scale.y, scale.z);
        if (Overlay != null)
        {
            Overlay.SetActive(overlay);
        }
        _onClose = onClose;

        foreach (var old in _buttons)
        {
            Destroy(old.gameObject);
        }
        _buttons.Clear();
        foreach (var setting in buttons ?? new ShowMessage.ButtonSetting[0])
        {
            var button = Instantiate(ButtonPrefab);
            button.transform.SetParent(ButtonsRoot, false);
            button.gameObject.SetActive(true);
            button.GetComponentInChildren<Text>().text = OwlLocalization.GetLocalizedText(setting.TextId);
            var clicked = setting;
            button.onClick.AddListener(() => OnButtonClick(clicked));
            _buttons.Add(button);
        }
    }

    private void OnButtonClick(ShowMessage.ButtonSetting setting)
    {
        if (setting.Event != null)
        {
            setting.Event.Invoke();
        }
        if (!string.IsNullOrEmpty(setting.FungusMessage))
        {
            Flowchart.BroadcastFungusMessage(setting.FungusMessage);
        }
        LayersManager.Pop(this);
        var onClose = _onClose;
        _onClose = null;
        if (onClose != null)
        {
            onClose();
        }
    }
}
