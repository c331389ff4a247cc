// The example's scene: the menu's objects as the Unity scene holds them, and each typed command as the
// click, key press, animation event or playing field's call it stands for.
using Assets.Scripts.ZenviNo.General;
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public class Scene {
    /// <summary>
    /// Public so the tests can reach the menu's objects and the settings toggles.
    /// </summary>
    public MenuController menu;
    public SettingsController settings;

    public Scene(string serverUrl) {
        // Drops behaviours whose objects were not kept and any pending coroutines, and resets the
        // frame count, so each Scene starts a fresh loop.
        Engine.LoadScene();
        Camera.main = Make<Camera>("Camera");
        ScreenCapture capture = Camera.main.gameObject.AddComponent<ScreenCapture>();
        // The ScreenshotTool test expects this size in the saved file's name and height.
        capture.resWidth = 1080;
        capture.resHeight = 1920;
        menu = Make<MenuController>("Menu");
        menu.googleAnalytics = Make<GoogleAnalyticsV3>("Analytics");
        menu.gameController = Make<GameController>("Game");
        HighScoreController scores = menu.highScoreController = Make<HighScoreController>("HighScores");
        scores.serverUrl = serverUrl;
        scores.localHighScoresText = Make<Text>("Local");
        scores.globalHighScoresText = Make<Text>("Global");
        menu.secondaryMenuController = Make<SecondaryMenuController>("Secondary");
        // The panels start hidden; their names are what "panel" looks up and what State prints.
        menu.secondaryMenuController.childPanels = new[] { "Settings", "Credits", "HighScores" }.Select(name => Make<RectTransform>(name, false)).ToArray();
        menu.localHighScorePopup = Make<HighScorePopup>("LocalPopup", false);
        menu.localHighScorePopup.scoreText = Make<Text>("Score");
        // Only the global popup gets a nominations text and a name input, which is why State reads
        // extraDataText with ?.
        HighScorePopup popup = menu.globalHighScorePopup = Make<HighScorePopup>("GlobalPopup", false);
        popup.scoreText = Make<Text>("Score");
        popup.extraDataText = Make<Text>("Nominations");
        popup.playerNameInput = Make<InputField>("Name");
        menu.mainCanvas = Make<Canvas>("Canvas");
        GameObject canvas = menu.mainCanvas.gameObject;
        canvas.AddComponent<Animator>();
        canvas.AddComponent<CanvasEventsHelper>();
        settings = canvas.AddComponent<SettingsController>();
        settings.isMusicMutedToggle = Make<Toggle>("Music");
        settings.isSFXMutedToggle = Make<Toggle>("SFX");
        menu.globalHighScoreIndicatorAnimator = Make<Animator>("Indicator");
        menu.gamePanel = Make<RectTransform>("GamePanel");
        menu.gamePanel.position = new Vector3(240, 300, 0);
        menu.menuPanel = Make<RectTransform>("MenuPanel");
        menu.menuPanel.position = new Vector3(240, 100, 0);
        menu.gotYaPanel = Make<RectTransform>("GotYa", false);
        menu.bottomBoundry = Make<PositionInViewport>("Boundary").gameObject;
        menu.gameMusic = Make<AudioSource>("GameMusic");
        menu.menuMusic = Make<AudioSource>("MenuMusic");
        // One frame runs every active behaviour's Start and Update before any command, so start-up
        // output appears at construction.
        Engine.PlayFrame();
    }

    public static string StartHighScoreServer() {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        string url = "http://" + IPAddress.Loopback + ":" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
        probe.Stop();
        // The server is not stored here; its own background task keeps it serving.
        new HighScoreServer(url);
        return url;
    }

    private static T Make<T>(string name, bool active = true) where T : Component, new() {
        var holder = new GameObject(name);
        holder.SetActive(active);
        // A new GameObject already holds a RectTransform, so Make<RectTransform> returns that one
        // rather than adding a second.
        return holder.GetComponent<T>() ?? holder.AddComponent<T>();
    }

    // Runs one command, plays a frame and prints the state.
    public void Run(string line) {
        // The line splits only at the first space, so "name Ann Lee" gives the argument "Ann Lee".
        string[] words = line.Split(' ', 2);
        string arg = words.Length > 1 ? words[1] : "";
        SecondaryMenuController secondary = menu.secondaryMenuController;
        GameController game = menu.gameController;
        switch (words[0]) {
            case "play":
                menu.PlayButtonClicked();
                // The animation event is fired at once, as if the start clip had run to its end.
                menu.mainCanvas.GetComponent<CanvasEventsHelper>().StartGameAnimationAlmostReachedTheEnd();
                break;
            case "point":
                for (int i = 0; i < int.Parse(arg); i++) game.AddPoint();
                break;
            case "lose": game.EndGame(); break;
            // This writes only the plain score, leaving the masked copy behind, so the next
            // EndGame sees the mismatch.
            case "cheat": typeof(GameController).GetField("_score", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(game, int.Parse(arg)); break;
            case "wait":
                // The loop starts at 1 because Run plays one more frame below: "wait 1" gives 59 +
                // 1 = 60 frames at 60 per second.
                for (int i = 1; i < float.Parse(arg) * 60; i++) Engine.PlayFrame();
                break;
            case "name": menu.globalHighScorePopup.playerNameInput.text = arg; break;
            // Whichever popup is shown closes, the global one first.
            case "close": (menu.globalHighScorePopup.gameObject.activeSelf ? menu.globalHighScorePopup : menu.localHighScorePopup).CloseButtonWasPressed(); break;
            // First throws when no panel has that name.
            case "panel": secondary.PanelWasPressed(secondary.childPanels.First(p => p.gameObject.name == arg)); break;
            case "highscores": menu.HighscoresButtonClicked(); break;
            case "music":
                // The toggle flips first and then its handler runs, as a click would.
                settings.isMusicMutedToggle.isOn ^= true;
                settings.UpdateMusicMute();
                break;
            case "sfx":
                settings.isSFXMutedToggle.isOn ^= true;
                settings.UpdateSFXMute();
                break;
            case "rate": secondary.RateButtonWasClicked(); break;
            case "share": secondary.ShareCurrentScreenshot(); break;
            case "hack": secondary.HackShowAdButtonCommand(); break;
            case "facebook": menu.FacebookButtonWasClicked(); break;
            // The key becomes "down" during the frame played after the switch.
            case "key": Input.pressed = Enum.Parse<KeyCode>(arg); break;
            case "offline": Application.internetReachability = NetworkReachability.NotReachable; break;
            case "online": Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork; break;
            // An unknown command plays no frame and prints no state.
            default: Console.WriteLine("unknown command"); return;
        }
        Engine.PlayFrame();
        // State leaves out the global table, so it is printed here for "highscores".
        if (words[0] == "highscores") Console.Write(menu.highScoreController.globalHighScoresText.text);
        Console.WriteLine(State());
    }

    public string State() {
        // Lists the active panels by name, then each active popup with its score and extra text.
        // Extra lines are joined with ", ", as in "GlobalPopup 7 1st place in All time, 1st place
        // in Today"; Trim drops the trailing space when there is no extra text.
        var shown = menu.secondaryMenuController.childPanels.Append(menu.gotYaPanel).Where(p => p.gameObject.activeSelf).Select(p => p.gameObject.name)
            .Concat(new[] { menu.localHighScorePopup, menu.globalHighScorePopup }.Where(p => p.gameObject.activeSelf)
                .Select(p => (p.gameObject.name + " " + p.scoreText.text + " " + p.extraDataText?.text).Trim().Replace(Environment.NewLine, ", ")));
        // Game music is reported when it plays, else the menu source, which prints "none" if it is
        // silent too.
        AudioSource music = menu.gameMusic.isPlaying ? menu.gameMusic : menu.menuMusic;
        return menu.gameController.GameStatus + "; shown: " + string.Join("; ", shown)
            + "; music: " + (music.isPlaying ? music.gameObject.name + (music.mute ? " (muted)" : "") : "none");
    }
}
