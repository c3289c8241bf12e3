using System.Collections.Generic;
using Fungus;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the say and menu dialogs and a history of recent lines. Entries are built by Push, then
/// Append and Add, then Flush to keep or ClearLastLog to drop.
/// </summary>
public class DialogsLayer : LayerBase
{
    public Transform SayDialogs;
    public Transform MenuDialogs;

    #region DialogLog
    //Root for dialogue logs
    public Transform DialogLogRoot;
    // Message Prefab
    public Text DialogLogPrefab;
    // Текущая реплика диалогового лога
    private Text _lastLogMember;
    // Последняя реплика
    private string _lastLogText;
    // Количество отображаемых в диалоговом логе ответов за один раз
    public int MaxLogs = 8;
    // Список ссылок на участки текста в диалоговом логе
    private List<Text> _dialogLogMembers = new List<Text>();
    // Диалоговый лог
    private string _logText = string.Empty;
    #endregion

    #region properties

    public override VisibilityType Visibility
    {
        get { return VisibilityType.NeverHiding; }
    }

    public override BordersType NeedBorders
    {
        // Borders follow the active say dialog, and are disabled when there is none.
        get { return SayDialog.ActiveSayDialog == null ? BordersType.Disable : SayDialog.ActiveSayDialog.NeedBorders; }
    }
    /// <summary>
    /// Проверяет, активен ли лог диалога
    /// </summary>
    public bool IsLogActive
    {
        get
        {
            return DialogLogRoot.gameObject.activeInHierarchy;
        }
    }
    #endregion
    #region statics
    /// <summary>
    /// Добавляет имя говорящего в лог диалога
    /// </summary>
    /// <param name="name">Имя говорящего</param>
    public static void PushDialogLog(string name)
    {
        LayersManager.GetLayer<DialogsLayer>().PushLog(string.Format("<b>{0}:</b>", name));
    }
    /// <summary>
    /// Добавляет текст в конец лога диалога
    /// </summary>
    /// <param name="text">Текст, который добавляется в лог диалога</param>
    public static void AppendDialogLog(string text)
    {
        LayersManager.GetLayer<DialogsLayer>().AppendLog(string.Format(" {0}", text));
    }
    /// <summary>
    /// Добавляет текст в буфер лога диалога
    /// </summary>
    /// <param name="text">Текст, заносимый в буфер лога диалога</param>
    public static void AddDialogLog(string text)
    {
        LayersManager.GetLayer<DialogsLayer>().AddLog(string.Format(" {0}", text));
    }
    /// <summary>
    /// Очищает буфер лога диалога, убирая последнюю реплику
    /// </summary>
    public static void ClearLastLog()
    {
        LayersManager.GetLayer<DialogsLayer>().ClearLog();
    }
    /// <summary>
    /// Добавляет содержимое буфера лога диалога к лог-панели
    /// </summary>
    public static void FlushDialogLog()
    {
        LayersManager.GetLayer<DialogsLayer>().FlushLog();
    }
    #endregion

    private void PushLog(string data)
    {
        // An uncommitted entry is reused, and its text is replaced by the new speaker line.
        if (_lastLogMember == null)
        {
            _lastLogMember = Instantiate(DialogLogPrefab);
        }
        _logText = data;

        var tr = _lastLogMember.GetComponent<Transform>();
        tr.SetParent(this.DialogLogRoot);
        tr.localScale = Vector3.one;
        // Kept hidden until FlushLog commits it.
        tr.gameObject.SetActive(false);
    }


    /// <summary>
    /// Добавляет текст в конец лога диалога
    /// </summary>
    /// <param name="text">Текст, добавляемый в лог диалога</param>
    private void AppendLog(string text)
    {
        // Ignored until PushLog has started an entry.
        if (_lastLogMember == null)
        {
            return;
        }
        _logText += text;
    }
    private void AddLog(string text)
    {
        if (_lastLogMember == null)
        {
            return;
        }
        // Only the latest text is kept, since each call replaces the one before.
        _lastLogText = text;
    }
    /// <summary>
    /// Удаляет последнюю реплику из диалогового лога
    /// </summary>
    private void ClearLog()
    {
        if (_lastLogMember != null)
        {
            Destroy(_lastLogMember.gameObject);
        }
        _lastLogMember = null;
        _lastLogText = null;
    }
    /// <summary>
    /// Закрепляет последнюю реплику диалогового лога: добавляет в список ссылок
    /// </summary>
    private void FlushLog()
    {
        if (_lastLogMember == null)
        {
            return;
        }
        // At most MaxLogs committed entries remain. With MaxLogs already present, the oldest is
        // destroyed before the new one is added.
        while (_dialogLogMembers.Count >= MaxLogs)
        {
            var log = _dialogLogMembers[0];
            Destroy(log.gameObject);
            _dialogLogMembers.RemoveAt(0);
        }
        _dialogLogMembers.Add(_lastLogMember);
        _logText += _lastLogText;
        // Line breaks are removed before the text goes to OwlTextTools.WrapInsert.
        _lastLogMember.text = OwlTextTools.WrapInsert(_logText.Replace("\n", string.Empty), _lastLogMember, false, false);
        _lastLogMember.GetComponent<Transform>().gameObject.SetActive(true);
        // Cleared so the next PushLog creates a new Text instead of rewriting a committed one.
        _lastLogMember = null;
        _lastLogText = null;
    }

    public enum SayDialogType : int
    {
        Left = 0,
        Right = 1,
        None = 2
    }
}
