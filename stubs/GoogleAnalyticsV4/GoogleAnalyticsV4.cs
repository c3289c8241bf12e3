// Stand-in for the analytics service's tracker (GoogleAnalyticsV4): records each hit and logs it; sends nothing.
using System.Collections.Generic;
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
    public string bundleVersion;

    public readonly List<string> Hits = new List<string>();

    public void StartSession()
    {
        Hit("session start");
    }

    public void StopSession()
    {
        Hit("session stop");
    }

    public void LogScreen(string title)
    {
        Hit("screen " + title);
    }

    public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
    {
        Hit(string.Format("event {0}/{1}/{2}/{3}", eventCategory, eventAction, eventLabel, value));
    }

    public void LogException(string exceptionDescription, bool isFatal)
    {
        Hit(string.Format("exception {0} fatal={1}", exceptionDescription, isFatal));
    }

    private void Hit(string hit)
    {
        Hits.Add(hit);
        Debug.Log("Analytics (" + bundleVersion + "): " + hit);
    }
}
