using Steamworks;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Achievement models come from Resources, and their unlocked state comes from Steam user stats.
/// </summary>
public class SteamAchievementsManager : BaseManager<SteamAchievementsManager>,
    IModelsStorage<Achievement>
{
    /// <summary>
    /// This stays null until LoadModels runs, so every lookup before that throws.
    /// </summary>
    protected SortedDictionary<string, Achievement> _modelsDictionary = null;

    public SteamAchievementsManager()
    {
    }

    /// <summary>
    /// Метод для получения модели по ее имени
    /// </summary>
    /// <param name="name">Имя модели</param>
    /// <returns>Модель либо null</returns>
    public Achievement GetModel(string name)
    {
        return _modelsDictionary.ContainsKey(name) ? _modelsDictionary[name] : null;
    }

    /// <summary>
    /// Метод проверяет, есть ли модель у игрока.
    /// </summary>
    /// <param name="name">Имя модели, которую нужно проверить</param>
    /// <returns>Возвращает true, если модель есть у игрока</returns>
    public bool HasModel(string name)
    {
        bool achieved;
        // An achievement counts only if it is loaded locally and Steam both answers the query and
        // reports it as achieved.
        return _modelsDictionary.ContainsKey(name) &&
            SteamUserStats.GetAchievement(name, out achieved) && achieved;
    }

    /// <summary>
    /// Метод добавляет или убирает у игрока модель в соответствии с флагом have.
    /// </summary>
    /// <param name="name">Имя модели</param>
    /// <param name="have">If set to <c>true</c> устанавливает модель игроку.</param>
    public void SetModel(string name, bool have)
    {
        if (have)
            SteamUserStats.SetAchievement(name);
        else
            SteamUserStats.ClearAchievement(name);

        // Stats are stored after every change so each set or clear is sent to Steam immediately.
        SteamUserStats.StoreStats();
    }

    public IEnumerable<Achievement> QueryModels(System.Func<Achievement, bool> where = null)
    {
        return where != null ? _modelsDictionary.Values.Where(where) : _modelsDictionary.Values;
    }

    /// <summary>
    /// Метод используется для загрузки моделей, которые будут доступны игроку 
    /// </summary>
    public void LoadModels()
    {
        // This call does not block. Stats that have not arrived yet can make HasModel return
        // false.
        SteamUserStats.RequestCurrentStats();

        // For the Achievement type this resolves to "Models/Achievements/".
        var path = string.Format("Models/{0}s/", typeof(Achievement).Name);
        _modelsDictionary = new SortedDictionary<string, Achievement>(AlphanumComparatorFast.GetComparator());

        var models = UnityEngine.Resources.LoadAll<Achievement>(path);

        foreach (var model in models)
        {
            // When names are duplicated, the first loaded model is kept and the others are logged
            // as errors.
            if (_modelsDictionary.ContainsKey(model.name))
                UnityEngine.Debug.LogErrorFormat("Storage({0}) already contains model with name - \"{1}\"!",
                    typeof(Achievement).Name, model.name);
            else
                _modelsDictionary.Add(model.name, model);
        }
    }
}
