/*
 * Static front end that forwards session, screen, event and exception logging to one
 * GoogleAnalyticsV4 component, skipping every call when Enabled is false. The component comes from
 * the first GoogleAnalytics to wake in the scene, or from a host object created on first use
 * through GA, and destroying that instance stops the session.
 */
using UnityEngine;

[RequireComponent(typeof(GoogleAnalyticsV4))]
public class GoogleAnalytics : MonoBehaviour
{
    #region Data
    private static bool Enabled = true;
    private static GoogleAnalytics _instance;
    private static GoogleAnalyticsV4 _ga;
    #endregion

    #region Creation
    /// <summary>
    /// Creating the host object adds this class and, through RequireComponent, GoogleAnalyticsV4;
    /// Inst returns early once _ga is set, so setup runs once even if Awake got there first.
    /// </summary>
    private static GoogleAnalyticsV4 GA
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameObject("Google Analytics", typeof(GoogleAnalytics)).
                        GetComponent<GoogleAnalytics>();
                _instance.Inst();
            }

            return _ga;
        }
    } 

    private void Inst()
    {
        if (_ga != null) return;

        _ga = base.GetComponent<GoogleAnalyticsV4>();
        _ga.transform.SetParent(base.transform);
        // Reports the application's version string as the bundle version.
        _ga.bundleVersion = Application.version;
    }

    private void Awake()
    {
        // Later instances don't replace the first one and are never used.
        if (_instance != null) return;

        _instance = this;
        _instance.Inst();
    }
    #endregion

    #region Interface
    public static void StartSession()
    {
        if (!Enabled) return;
        GA.StartSession();
    }

    public static void StopSession()
    {
        if (!Enabled) return;
        GA.StopSession();
    }

    public static void LogScreen(string title)
    {
        if (!Enabled) return;
        GA.LogScreen(title);
    }

    public static void LogEvent(string evtCategory, string evtAction, string evtLabel, long evtValue)
    {
        if (!Enabled) return;
        GA.LogEvent(evtCategory, evtAction, evtLabel, evtValue);
    }

    public static void LogException(string excDescription, bool isFatal)
    {
        if (!Enabled) return;
        GA.LogException(excDescription, isFatal);
    } 
    #endregion

    /// <summary>
    /// Destroying the instance in use ends the session; an unused one leaves it running.
    /// </summary>
    private void OnDestroy()
    {
        if (_instance != this) return;
        StopSession();
    }
}
