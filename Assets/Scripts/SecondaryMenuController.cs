/*
 * Manages a set of secondary menu panels where at most one is open at a time, along with rating,
 * sharing and a hidden ad button, and logs each click to analytics. The googleAnalytics field is
 * internal and has no default, so its owner must set it (MenuController does so in its Start)
 * before any click handler runs. MenuController can turn panel switching off and on through
 * ChangeButtonsEnable.
 */
using Assets.Scripts.ZenviNo.Sharing;
using UnityEngine;

public class SecondaryMenuController : MonoBehaviour {
    private int _hackButtonCounter = 0;
    public RectTransform[] childPanels;

    private bool _panelsSwitchAreEnabled;

    internal GoogleAnalyticsV3 googleAnalytics;

    // Use this for initialization
    private void Start() {
        _panelsSwitchAreEnabled = true;
        _hackButtonCounter = 0;
    }

    // Update is called once per frame
    private void Update() {
    }

    public void RateButtonWasClicked() {
        googleAnalytics.LogEvent(
            "Rating",
            "RatingStarWasClicked",
            "RatingStarWasClicked",
            1L);
        UniRate.Instance.PromptIfNetworkAvailable();
    }

    public void ShareCurrentScreenshot() {
        googleAnalytics.LogEvent(
            "Sharing",
            "ShareWasClicked",
            "ShareWasClicked",
            1L);

        StartCoroutine(SharingManager.ShareCurrentScreenshot());
    }

    public void PanelWasPressed(RectTransform panel) {
        // The click is logged even when switching is disabled.
        googleAnalytics.LogEvent(
           "MenuClicked",
           panel.gameObject.name,
           panel.gameObject.name,
           1L);

        if (!_panelsSwitchAreEnabled) {
            return;
        }

        // Toggles the pressed panel and hides every other one; pressing a panel that is already
        // open closes it, leaving none shown.
        for (int i = 0; i < childPanels.Length; i++) {
            bool showPanel = false;
            bool isActive = childPanels[i].gameObject.activeSelf;
            if (panel == childPanels[i])
            {
                if (isActive)
                {
                    showPanel = false;
                }
                else {
                    showPanel = true;
                }
            }

            childPanels[i].gameObject.SetActive(showPanel);

            if (showPanel) {
                var parent = childPanels[i].gameObject.transform.parent;
                var pos = childPanels[i].gameObject.transform.position;

                // Detaching and reattaching to the same parent makes the panel the last sibling,
                // so it draws above the others; the saved world position is restored afterwards.
                childPanels[i].gameObject.transform.SetParent(null);
                childPanels[i].gameObject.transform.SetParent(parent);
                childPanels[i].gameObject.transform.position = pos;
            }
        }
    }
    public void HideAllSecondaryPanels() {
        for (int i = 0; i < childPanels.Length; i++) {
            childPanels[i].gameObject.SetActive(false);
        }
    }

    public void ChangeButtonsEnable(bool isEnable) {
        _panelsSwitchAreEnabled = isEnable;
    }

    public void HackShowAdButtonCommand() {
        _hackButtonCounter++;
        // Shows an ad on every third press, then resets the counter.
        if (_hackButtonCounter % 3 == 0) {
            AdvertiseHelper.Instance.ShowUnrelatedAd();
            _hackButtonCounter = 0;
        }
    }
}
