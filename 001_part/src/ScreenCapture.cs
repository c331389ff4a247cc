using System;
using UnityEngine;

public class ScreenCapture : MonoBehaviour {
    public int resWidth;
    public int resHeight;

    /// <summary>
    /// The name holds width, height and a timestamp to the second, so captures taken in different
    /// seconds get different names.
    /// </summary>
    public static string ScreenShotName(int width, int height) {
       return String.Format("c:\\users\\syviza\\desktop\\bowscreenshots\\{1}x{2}_{3}.png",
                             Application.dataPath,
                             width, height,
                             System.DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss"));
    }
}
