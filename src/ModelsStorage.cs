/*
 * Reads the models once into a dictionary keyed by asset name and ordered by the alphanumeric
 * comparer, then answers lookups from it while the ownership flags stay in the prefs storage.
 * LoadModels must run before GetModel, HasModel or QueryModels, which read the dictionary;
 * SetModel needs only the prefs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Models of type T read from Resources ("Models/&lt;TypeName&gt;s/"); which ones the player owns is
/// kept in the prefs storage.
/// </summary>
public class ModelsStorage<T> : IModelsStorage<T> where T : UnityEngine.Object
{
    private readonly IPrefsStorage _prefsStorage;
    private SortedDictionary<string, T> _modelsDictionary;

    public ModelsStorage(IPrefsStorage prefsStorage)
    {
        _prefsStorage = prefsStorage;
    }

    public T GetModel(string name)
    {
        return _modelsDictionary.ContainsKey(name) ? _modelsDictionary[name] : null;
    }

    public bool HasModel(string name)
    {
        // A flag left for a name with no loaded model still reads as not owned.
        return _modelsDictionary.ContainsKey(name) && _prefsStorage.GetBool(PrefsKey(name), false);
    }

    public void SetModel(string name, bool have)
    {
        _prefsStorage.SetBool(PrefsKey(name), have);
    }

    public IEnumerable<T> QueryModels(Func<T, bool> where = null)
    {
        return where != null ? _modelsDictionary.Values.Where(where) : _modelsDictionary.Values;
    }

    public void LoadModels()
    {
        var path = string.Format("Models/{0}s/", typeof(T).Name);
        _modelsDictionary = new SortedDictionary<string, T>(AlphanumComparatorFast.GetComparator());

        foreach (var model in Resources.LoadAll<T>(path))
        {
            // With two assets of one name the first one added stays; later ones are only logged.
            if (_modelsDictionary.ContainsKey(model.name))
                Debug.LogErrorFormat("Storage({0}) already contains model with name - \"{1}\"!", typeof(T).Name, model.name);
            else
                _modelsDictionary.Add(model.name, model);
        }
    }

    private static string PrefsKey(string name)
    {
        // E.g. T Sprite and name "Red" give the key "Sprite.Red".
        return typeof(T).Name + "." + name;
    }
}
