/*
 * One shared instance decides whether an interstitial comes before a round and logs each ad shown
 * to analytics. Initialize must run first, because ShowAd uses the analytics object. When an ad is
 * shown, the round's action runs only when the ad network calls back on close.
 */
using Phone;
using System;

namespace Assets.Scripts.ZenviNo.Sharing {
    public class AdvertiseHelper {

        public static readonly AdvertiseHelper Instance = new AdvertiseHelper();

        private bool _isFirstLaunch;

        private GoogleAnalyticsV3 _googleAnalytics;

        private int _roundsCounter;

        public void Initialize(bool isFirstLaunch, GoogleAnalyticsV3 googleAnalytics) {
            _isFirstLaunch = isFirstLaunch;
            _googleAnalytics = googleAnalytics;
            // Resetting here makes the count start over with each Initialize.
            _roundsCounter = 0;
        }

        // No ad during the first launch; else one before every third round, or when forced.
        public void ShowAdIfNeededAndContinueToAction(Action action, bool forceAd) {
            // The counter grows even on a first launch or a forced ad, so calls 1 and 2 show
            // nothing and call 3 shows an ad.
            _roundsCounter++;
            if (!_isFirstLaunch && (forceAd || _roundsCounter % 3 == 0)) {
                ShowAd("BeforeRound", action);
            }
            else {
                action();
            }
        }

        public void ShowUnrelatedAd() {
            ShowAd("Unrelated", () => { });
        }

        private void ShowAd(string label, Action closed) {
            _googleAnalytics.LogEvent("Ads", "AdWasShown", label, 1L);
            AdNetwork.ShowInterstitial(closed);
        }
    }
}
