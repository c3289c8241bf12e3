using System;
using System.Collections.Generic;

/// <summary>
/// A set of models loaded from Resources, of which the player owns some.
/// </summary>
public interface IModelsStorage<T>
{
    T GetModel(string name);

    bool HasModel(string name);

    void SetModel(string name, bool have);

    IEnumerable<T> QueryModels(Func<T, bool> where = null);

    void LoadModels();
}
