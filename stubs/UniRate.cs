// Replacement for the UniRate plugin's game side, written from its callers: prompts through the UniRateWP plug-in.
using UniRateWP;
using UnityEngine;

public class UniRate : MonoBehaviour {
    private static UniRate instance;
    public string appStoreId = "00000000-0000-0000-0000-000000000000";

    public static UniRate Instance {
        get {
            if (instance == null) {
                instance = new GameObject("UniRate").AddComponent<UniRate>();
                DontDestroyOnLoad(instance.gameObject);
            }
            return instance;
        }
    }

    public void PromptIfNetworkAvailable() {
        if (Application.internetReachability == NetworkReachability.NotReachable) {
            Interface.Log("UniRate: no network");
            return;
        }
        string name = Interface.GetAppName();
        Interface.ShowPrompt("Rate " + name, "Do you enjoy " + name + "?", "Rate it", "No, thanks", "Later");
    }

    private void Update() {
        UniRatePromptResult result = Interface.PollResult();
        if (result == UniRatePromptResult.Rate) {
            Interface.OpenWPMarket(appStoreId);
        }
        else if (result != UniRatePromptResult.None) {
            Interface.Log("UniRate: " + result);
        }
    }
}
