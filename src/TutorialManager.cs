/*
 * Stores each tutorial's completed flag in a static player-prefs storage under its id; ids that
 * were never set read as not completed.
 */
using UnityEngine.UI;
using UnityEngine;

public class TutorialManager : BaseManager<TutorialManager> {

    public TutorialManager() {
    }

    static IPrefsStorage _playerStorage = new PlayerPrefsStorage();

    public static void SetTutorCompleted(string id)
    {
        _playerStorage.SetBool(id, true);
    }

    public static bool GetTutorCompleted(string id)
    {
        return _playerStorage.GetBool(id, false);
    }

}
