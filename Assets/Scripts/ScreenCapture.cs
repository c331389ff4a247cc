/*
 * Each time K is pressed, saves a PNG of the lower-left resWidth by resHeight pixels of the
 * screen, naming the file from its size and the current time.
 */
using System;
using UnityEngine;

public class ScreenCapture : MonoBehaviour {
    public int resWidth;
    public int resHeight;

    // Runs after every Update, so the capture shows the finished frame.
    private void LateUpdate() {
        if (Input.GetKeyDown(KeyCode.K)) {
            Texture2D screenShot = new Texture2D(resWidth, resHeight);
            screenShot.ReadPixels(new Rect(0, 0, resWidth, resHeight), 0, 0);
            string filename = ScreenShotName(resWidth, resHeight);
            System.IO.File.WriteAllBytes(filename, screenShot.EncodeToPNG());
            Debug.Log(String.Format("Took screenshot to: {0}", filename));
        }
    }

    /// <summary>
    /// The path is a fixed folder plus width, height and a timestamp to the second, so two captures
    /// in the same second get the same name.
    /// </summary>
    public static string ScreenShotName(int width, int height) {
       return String.Format("c:\\users\\syviza\\desktop\\bowscreenshots\\{1}x{2}_{3}.png",
                             Application.dataPath,
                             width, height,
                             System.DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss"));
    }
}
