/*
 * Keeps process-wide translation tables filled from the JSON files of every
 * OwlLocalizationExtraAsset and pushes the active language's strings into all known ILocalizable
 * objects. Start clears the static tables, parses each file, picks a language, then finds and
 * translates every ILocalizable component. SetActiveLanguage retranslates everything cached, and
 * GetLocalizedText serves single lookups from the same tables.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PNetJson;

public class OwlLocalization : OwlLocalizationExtraAsset
{
	/// <summary>
	/// Label to language code to text, shared by all instances; for a repeated label and language,
	/// the last file read wins.
	/// </summary>
	private static Dictionary<string, Dictionary<string, string> > _strings = new Dictionary<string, Dictionary<string, string> >();
	private static List<Fungus.ILocalizable>                       _cachedObjects = new List<Fungus.ILocalizable> ();
	/// <summary>
	/// Language codes in the order they were first seen across files.
	/// </summary>
	private static List<string>                                    _languages = new List<string> ();
	
    public static string ActiveLanguage { get; private set; }

    public static IEnumerable<string> TextAssets
    {
        get
        {
            // FindObjectsOfTypeAll also returns inactive objects, so files on disabled holders are
            // read too; this class derives from the holder type, so its own file counts as well.
            // Each file's name is printed.
            foreach (var obj in Resources.FindObjectsOfTypeAll<OwlLocalizationExtraAsset>())
            {
                if (obj._localizationFile != null)
                {
                    print(obj._localizationFile.name);
                    yield return obj._localizationFile.text;
                }
            }
        }
    }

    /// <summary>
    /// The language is set before objects are cached, because caching translates each object right
    /// away. A saved language no file supplies falls back to the first code read: saved "de" with
    /// files giving "ru" then "en" picks "ru".
    /// </summary>
    void Start ()
    {
        _strings.Clear();
        _languages.Clear();
        _cachedObjects.Clear();

        foreach (var asset in TextAssets)
        {
            ReadTextAsset(asset);
        }

        // установка языка
        // если сохранённый язык поддерживается, используем его.
        // иначе устанавливаем первый доступный язык
        SetActiveLanguage(_languages.Contains(GameSettings.Language) ? GameSettings.Language 
                            : _languages.Count > 0 ? _languages[0] 
                            : string.Empty);

        // кеширование локализуемых объектов
        CacheLocalizeableObjects();
    }

    private static void ReadTextAsset(string asset)
    {
        ReadTextAsset(asset, _strings, _languages);
    }

    /// <summary>
    /// Expects an object of labels, each an object of language code to string. Either collection
    /// may be null; with strings null only language codes are gathered.
    /// </summary>
    public static void ReadTextAsset(string asset, Dictionary<string, Dictionary<string, string>> strings, List<string> languages)
    {
        var json = JSONValue.Parse (asset);
        // метки label переводов
        foreach (var label in json.Obj)
        {
            // ключ перевода
            if (strings != null && (!strings.ContainsKey(label.Key)))
                strings.Add(label.Key, new Dictionary<string, string>());

            // перебираем поддерживаемые языки
            foreach (var lang in label.Value.Obj)
            {
                // добавляем язык данной записи
                if (strings != null)
                {
                    if (strings[label.Key].ContainsKey(lang.Key))
                    {
                        strings[label.Key][lang.Key] = (string) lang.Value;
                    }
                    else
                    {
                        strings[label.Key].Add(lang.Key, (string) lang.Value);
                    }
                }

                if (languages != null && !languages.Contains(lang.Key))
                    languages.Add(lang.Key);
            }
        }
    }

    /// <summary>
    /// Кеширование локализуемых объектов
    /// </summary>
    private static void CacheLocalizeableObjects()
    {
        // Includes inactive components as well.
        foreach (var obj in Resources.FindObjectsOfTypeAll(typeof(Component)))
        {
            var localizable = obj as Fungus.ILocalizable;
            if (localizable != null)
            {
                CacheLocalizableObject(localizable);
            }
        }
    }

    public static void CacheLocalizableObject(Fungus.ILocalizable obj)
    {
        // Duplicates are ignored, and a newly cached object gets the active translation at once.
        if (obj != null && !_cachedObjects.Contains(obj))
        {
            _cachedObjects.Add(obj);
            UpdateLocalizableObject(obj);
        }
	}

	public static void SetActiveLanguage(string lang)
	{
	    // Codes no file supplied are ignored, leaving the current language, the saved setting and
	    // all texts unchanged.
	    if (_languages.Contains(lang))
	    {
	        ActiveLanguage = lang;
            GameSettings.Language = lang;

			UpdateLocalizableObjects ();
	    }
	}

    private static void UpdateLocalizableObjects()
    {
		foreach (var obj in _cachedObjects)
        {
            UpdateLocalizableObject(obj);
        }
    }

    /// <summary>
    /// An object whose label or active language has no entry keeps its current text. Any exception
    /// is logged as a warning and not rethrown, so one object can't stop the loop over the rest.
    /// </summary>
    private static void UpdateLocalizableObject(Fungus.ILocalizable obj)
    {
        try
        {
            if (obj != null)
            {
                var label = obj.GetStringId();
                if (_strings.ContainsKey(label))
                {
                    var translations = _strings[label];
                    if (translations.ContainsKey(ActiveLanguage))
                    {
                        obj.SetStandardText(translations[ActiveLanguage]);
                    }
                }
            }
        }
        catch (Exception e)
        {
            Debug.LogWarning(e.Message);
        }
    }

    // finds a localized string
    // returns string.Empty, if there is no such label or language
    static public string GetLocalizedText(string label)
    {
        if (_strings.ContainsKey(label))
        {
            var translations = _strings[label];
            if (translations.ContainsKey(ActiveLanguage))
            {
                return translations[ActiveLanguage];
            }
        }
        return string.Empty;
    }

	/// <summary>
	/// Количество записей в перечне
	/// </summary>
	public static int Count
	{
		// Counts labels, not label and language pairs.
		get { return OwlLocalization._strings.Count; }
	}
}
