// Stand-in for the Google Analytics plugin: prints each hit.
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour {
    public void StartSession() => Debug.Log("[analytics] session start");
    public void LogScreen(string title) => Debug.Log("[analytics] screen " + title);
    public void LogEvent(string category, string action, string label, long value) {
        Debug.Log("[analytics] event " + category + "/" + action + "/" + label + "/" + value);
    }
    public void LogTiming(string category, long interval, string name, string label) {
        Debug.Log("[analytics] timing " + category + "/" + interval + "/" + name + "/" + label);
    }
}
