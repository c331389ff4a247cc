using Microsoft.Phone.Tasks;
using System.Collections;
using System.IO;
using UnityEngine;

namespace Assets.Scripts.ZenviNo.Sharing {
    public static class SharingManager {

        // Waits until the frame is drawn, then saves the screen as a PNG and hands it to the share sheet.
        public static IEnumerator ShareCurrentScreenshot() {
            yield return new WaitForEndOfFrame();
            Texture2D screenshot = new Texture2D(Screen.width, Screen.height);
            screenshot.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
            string path = Path.Combine(Application.persistentDataPath, "screenshot.png");
            File.WriteAllBytes(path, screenshot.EncodeToPNG());
            new ShareMediaTask { FilePath = path }.Show();
        }
    }
}
