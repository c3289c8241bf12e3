/*
 * Debug overlay that mirrors Unity log messages as on-screen text entries, lists every variable
 * from VariablesManager with a live value, and lets the user edit one through a panel. Start
 * builds a clickable name and a value label per variable, and Update rewrites those labels each
 * frame while the canvas is shown. Clicking a name opens the edit panel with the editor for that
 * variable's type, and OK writes the edited value back and closes the panel. Show sets IsShow,
 * which gates both the value refresh and SetExecBlocks. It can also load a scene by day number.
 */
using System.Collections.Generic;
using System.Collections;
using GalveLia;
using UnityEngine;
using UnityEngine.UI;

public class DebugCanvas : BaseManager<DebugCanvas>
{
    /// <summary>
    /// Receives text through SetExecBlocks; its font is also reused for the variable labels built
    /// in Start.
    /// </summary>
    [SerializeField] private Text _flowchartExecBlocks;
    [SerializeField] private CanvasGroup _variablesPanel;
    [SerializeField] private Transform _variablesRoot;
    [SerializeField] private Transform _valuesRoot;
    [SerializeField] private InputField _goSceneInput;
    [SerializeField] private CanvasGroup _variablePanel;
    [SerializeField] private Text _variablePanelName;
    [SerializeField] private InputField _inputField;
    [SerializeField] private Toggle _toggle;
    [SerializeField] private Transform _toggles;
    [SerializeField] private Transform _logPanel;
    [SerializeField] private Transform _logs;
    [SerializeField] private Font _logFont;

    /// <summary>
    /// Only Show sets this in the code here, so values refresh and exec-block text stay idle until
    /// Show is called.
    /// </summary>
    public static bool IsShow { get; private set; }

    //Эта функция  вызывается при включении объекта 
    void OnEnable()
    {
        // Paired with the removal in OnDisable, so a disabled canvas stops receiving messages and
        // no handler stays attached to the static event.
        Application.logMessageReceived += HandleLog;
    }
    //Эта функция вызывается  при выключении объекта
    void OnDisable()
    {
        Application.logMessageReceived -= HandleLog;
    }
    public static void Show()
    {
        // Show needs a CanvasGroup on the same object as the singleton instance.
        var canvasGroup = Instance.GetComponent<CanvasGroup>();
        canvasGroup.alpha = 1;
        canvasGroup.interactable = true;
        canvasGroup.blocksRaycasts = true;
        IsShow = true;
    }
    /// <summary>
    /// Maps each variable name to its value label; Start fills it and Update reads it, and Add
    /// throws if a name repeats.
    /// </summary>
    private Dictionary<string, Text> _variables = new Dictionary<string, Text>();
    public string output = string.Empty;
    public string stack = string.Empty;
    private bool hidden = true;
    static string myLog;
    static Queue myLogQueue = new Queue();
    private Vector2 scrollPos;
    public int maxLines = 30;

    //Когда получили сообщение
    void HandleLog(string logString, string stackTrace, LogType type)
    {
        output = logString;
        stack = stackTrace;
        // A message "x" of type Log becomes "\n [Log] : x"; this form is what goes into the queue.
        string log = "\n [" + type + "] : " + output;
        myLogQueue.Enqueue(log);
        // For exceptions, the on-screen entry shows only the stack trace and not the message,
        // while the queued copy keeps the message.
        if (type == LogType.Exception)
            log = "\n" + stackTrace;

        // Each message creates a new Text object under _logs, and nothing in this file removes
        // these entries.
        Text logField = new GameObject("log", typeof(Text)).GetComponent<Text>();
        logField.font = _logFont;
        logField.fontStyle = FontStyle.Normal;
        logField.fontSize = 30;
        logField.lineSpacing = 1;
        logField.supportRichText = true;
        logField.alignment = TextAnchor.UpperLeft;
        logField.horizontalOverflow = HorizontalWrapMode.Wrap;
        logField.verticalOverflow = VerticalWrapMode.Truncate;
        logField.color = new Color(0, 0, 0, 1);
        logField.text = log;
        // The scale is reset after parenting so the parent's scale does not shrink or enlarge the
        // entry.
        logField.transform.SetParent(_logs);
        logField.transform.localScale = Vector3.one;
    }
    private string _currentVariable = string.Empty;
    public void HideLog()
    {
        _logPanel.gameObject.SetActive(!_logPanel.gameObject.activeSelf);
    }
    public void OnGoScene()
    {
        // Variables are cleared before the load; an input of "3" loads "Day3", and the text is not
        // checked.
        GalveLia.VariablesManager.Clear();
        LayersManager.GetLayer<LoadingLayer>().Instantiate("Day" + _goSceneInput.text, null, null);
    }

    public void RegisterSaveables()
    {
        SaveLoadManager.RegisterObjects();
    }
    public void ShowVariables(bool on)
    {
        // Alpha, interactable and blocksRaycasts change together, so a hidden panel neither shows
        // nor catches clicks.
        _variablesPanel.alpha = on ? 1 : 0;
        _variablesPanel.interactable = on;
        _variablesPanel.blocksRaycasts = on;
    }
    public void VariablePanelOk()
    {
        _variablePanel.alpha = 1;
        _variablePanel.interactable = true;
        _variablePanel.blocksRaycasts = true;
        // _currentVariable was set by VariableClick, which also prepared the control read here for
        // that type.
        switch (VariablesManager.Instance.GetType(_currentVariable))
        {
            case VariableType.Boolean:
                VariablesManager.Instance.SetValue(_currentVariable, _toggle.isOn);
                break;
            case VariableType.String:
                VariablesManager.Instance.SetValue(_currentVariable, _inputField.text);
                break;
            case VariableType.Numeric:
                // Empty or non-integer text leaves the value unchanged.
                int number;
                if (int.TryParse(_inputField.text, out number))
                    VariablesManager.Instance.SetValue(_currentVariable, number);
                break;
            case VariableType.Enum:
                _toggles.gameObject.SetActive(true);
                var values = VariablesManager.Instance.GetEnumValues(_currentVariable) as List<string>;
                string chosenFlag = null;
                // The loop is bounded by both the value list and the toggle count. The first
                // toggle that is on wins, and if none is on the value stays unchanged.
                for (int i = 0; i < values.Count && i < _toggles.childCount; i++)
                {
                    var t = _toggles.GetChild(i).GetComponent<Toggle>();
                    if (t.isOn)
                    {
                        chosenFlag = values[i];
                        break;
                    }
                }
                if (chosenFlag != null)
                {
                    // The chosen name is quoted and parsed as a condition, so a value Open becomes
                    // "'Open'", and the calculated result is stored.
                    VariablesManager.Instance.SetValue(_currentVariable, GalveLia.Play.VariableCondition.Parse("'" + chosenFlag + "'").Calculate(VariablesManager.Instance));
                }
                break;
            default:
                break;
        }

        CloseVariablePanel();
    }

    public void VariablePanelCancel()
    {
        CloseVariablePanel();
    }

    private void CloseVariablePanel()
    {
        // All three editors are hidden so that the next VariableClick shows only the one matching
        // its variable's type.
        _toggle.gameObject.SetActive(false);
        _inputField.gameObject.SetActive(false);
        _toggles.gameObject.SetActive(false);

        _variablePanel.alpha = 0;
        _variablePanel.interactable = false;
        _variablePanel.blocksRaycasts = false;
    }
    public static void SetExecBlocks(string text)
    {
        if (IsShow)
        {
            // Text sent while the canvas is not shown is dropped.
            Instance._flowchartExecBlocks.text = text.Trim();
        }
    }

    private void Start()
    {
        // Each variable gets two objects: a clickable name under _variablesRoot and a value label
        // under _valuesRoot, paired by creation order.
        foreach (var v in VariablesManager.Instance.Variables)
        {
            var go = new GameObject(v, typeof(RectTransform), typeof(Text), typeof(Button));
            var tr = go.GetComponent<Transform>();
            tr.SetParent(_variablesRoot);
            tr.localScale = Vector3.one;
            var text = go.GetComponent<Text>();
            text.font = _flowchartExecBlocks.font;
            text.fontSize = 36;
            text.color = Color.black;
            text.text = v;
            var btn = go.GetComponent<Button>();
            // The local copy gives each click handler its own variable name.
            string variable = v;
            btn.onClick.AddListener(() =>
            {
                VariableClick(variable);
            });

            go = new GameObject(v, typeof(RectTransform), typeof(Text));
            tr = go.GetComponent<Transform>();
            tr.SetParent(_valuesRoot);
            tr.localScale = Vector3.one;
            text = go.GetComponent<Text>();
            text.font = _flowchartExecBlocks.font;
            text.fontSize = 36;
            text.color = Color.black;
            _variables.Add(v, text);
        }
    }

    private void Update()
    {
        if (IsShow)
        {
            foreach (var kv in _variables)
            {
                // Labels are rewritten from the manager every frame while shown, so edits made
                // elsewhere appear without further calls.
                kv.Value.text = VariablesManager.Instance.GetStringVirtualValue(kv.Key);
            }
        }
    }
    /// <summary>
    /// Records the variable for VariablePanelOk, opens the panel and fills the editor that matches
    /// the variable's type with its current value.
    /// </summary>
    private void VariableClick(string variable)
    {
        _currentVariable = variable;
        _variablePanelName.text = variable;

        _variablePanel.alpha = 1;
        _variablePanel.interactable = true;
        _variablePanel.blocksRaycasts = true;
        switch (VariablesManager.Instance.GetType(variable))
        {
            case VariableType.Boolean:
                _toggle.gameObject.SetActive(true);
                _toggle.isOn = VariablesManager.Instance.GetBoolValue(variable);
                break;
            case VariableType.String:
                _inputField.gameObject.SetActive(true);
                _inputField.contentType = InputField.ContentType.Standard;
                _inputField.text = VariablesManager.Instance.GetStringValue(variable);
                break;
            case VariableType.Numeric:
                _inputField.gameObject.SetActive(true);
                // Restricting input to integers keeps the text parseable when OK runs TryParse.
                _inputField.contentType = InputField.ContentType.IntegerNumber;
                _inputField.text = VariablesManager.Instance.GetIntValue(variable).ToString();
                break;
            case VariableType.Enum:
                _toggles.gameObject.SetActive(true);
                var values = VariablesManager.Instance.GetEnumValues(variable) as List<string>;
                var currentFlag = VariablesManager.Instance.GetStringValue(variable);
                // Toggles beyond the value count are hidden; with 3 values and 5 toggles, toggles
                // 3 and 4 are hidden, and only the toggle matching the current value starts on.
                for (int i = 0; i < _toggles.childCount; i++)
                {
                    var t = _toggles.GetChild(i).GetComponent<Toggle>();
                    if (i < values.Count)
                    {
                        t.gameObject.SetActive(true);
                        t.GetComponentInChildren<Text>().text = values[i];
                        t.isOn = values[i] == currentFlag;
                    }
                    else
                    {
                        t.gameObject.SetActive(false);
                    }
                }
                break;
            default:
                break;
        }
    }
}
