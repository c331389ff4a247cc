// Stand-in for the phone: its store page and share tasks, the ad network and the screen that shows a message box.
using System;

namespace Microsoft.Phone.Tasks {
    public class MarketplaceDetailTask {
        public string ContentIdentifier;
        public void Show() => Console.WriteLine("[phone] store page " + ContentIdentifier);
    }

    public class ShareMediaTask {
        public string FilePath;
        public void Show() => Console.WriteLine("[phone] share " + FilePath);
    }
}

namespace Phone {
    public static class AdNetwork {
        // Shows no ad: closed at once.
        public static void ShowInterstitial(Action closed) {
            Console.WriteLine("[ads] interstitial shown");
            closed();
        }
    }

    public static class MessageBoxScreen {
        public static int Show(string title, string message, string[] buttons) {
            Console.WriteLine("[phone] " + title + ": " + message);
            for (int i = 0; i < buttons.Length; i++) Console.WriteLine((i + 1) + " " + buttons[i]);
            return int.Parse(Console.ReadLine());
        }
    }
}
