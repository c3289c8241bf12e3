/*
 * Keeps boolean flags in one text file in the persistent data folder. Each read parses the whole
 * file. Each write reads it, sets the key and rewrites every line.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// Flags kept in a file under persistentDataPath, one "key=true|false" a line.
/// </summary>
public class FilePrefsStorage : IPrefsStorage
{
    private const string FileName = "prefs.storage";

    private string FilePath
    {
        get { return Path.Combine(Application.persistentDataPath, FileName); }
    }

    public bool GetBool(string key, bool defaultValue)
    {
        bool value;
        return Read().TryGetValue(key, out value) ? value : defaultValue;
    }

    public void SetBool(string key, bool value)
    {
        var values = Read();
        values[key] = value;
        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllLines(FilePath, values.Select(p => p.Key + "=" + p.Value));
    }

    private Dictionary<string, bool> Read()
    {
        var values = new Dictionary<string, bool>();
        if (!File.Exists(FilePath))
            return values;

        foreach (var line in File.ReadAllLines(FilePath))
        {
            // The last '=' splits the key from the value, so a key may itself hold '=': "a=b=true"
            // gives the key "a=b". A line with no '=', or one that starts with it, is skipped.
            var separator = line.LastIndexOf('=');
            if (separator > 0)
                values[line.Substring(0, separator)] = bool.Parse(line.Substring(separator + 1));
        }
        return values;
    }
}
