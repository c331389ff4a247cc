/*
 * Drives a Scene with the same typed commands the example reads and checks printed output and
 * saved prefs. Each test gets a fresh instance, so the constructor sends Console output to a
 * buffer, clears PlayerPrefs and restores the network before any Scene exists. A test that builds
 * a second Scene sees it as a later launch sharing the first one's prefs.
 */
using Assets.Scripts;
using SixLabors.ImageSharp;
using System;
using System.IO;
using UniRateWP;
using UnityEngine;
using Xunit;

// One class: the engine is static, so the tests run one at a time.
public class GameTests {
    private readonly StringWriter output = new StringWriter();
    /// <summary>
    /// Runs for each test, so each test gets its own empty in-memory server on a new port.
    /// </summary>
    private readonly string server = Scene.StartHighScoreServer();

    public GameTests() {
        Console.SetOut(output);
        // DeleteAll also writes the prefs file, so the first Scene in a test is a first launch.
        PlayerPrefs.DeleteAll();
        // The "offline" command changes a static value that would otherwise carry into the next
        // test.
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
    }

    private string Run(Scene scene, params string[] commands) {
        // Clearing first drops anything the Scene printed on construction, so the result holds
        // only these commands' output.
        output.GetStringBuilder().Clear();
        foreach (string command in commands) scene.Run(command);
        return output.ToString();
    }

    // Commands typed after a first start, and the parts of what they print.
    [Theory]
    [InlineData("panel Settings|play|panel Credits", "PlayClicked/1|Playing; shown: ; music: GameMusic\n[analytics] event MenuClicked/Credits/Credits/1\nPlaying; shown: ;")]
    [InlineData("play|lose|wait 1|play", "timing Gameplay/1016/")]
    [InlineData("hack|hack|hack", "MenuMusic\nMenu; shown: ; music: MenuMusic\n[analytics] event Ads/AdWasShown/Unrelated/1")]
    [InlineData("play|point 7|lose|wait 0.4|wait 0.2|name Ann|close|wait 0.1|highscores",
        "LocalPopup 7; music: none\nLost; shown: LocalPopup 7; GlobalPopup 7 1st place in All time, 1st place in Today;|All time 1 Ann 7\nToday 1 Ann 7")]
    [InlineData("play|point 2|cheat 99|lose", "Fraud/TriedToFoolScore/TriedToFoolScore/99\nMenu; shown: GotYa;")]
    [InlineData("panel Settings|panel Credits|panel Credits", "Menu; shown: Settings;|Menu; shown: Credits;|Credits/1\nMenu; shown: ;")]
    [InlineData("offline|rate", "RatingStarWasClicked/1\nUniRate: no network\nMenu")]
    [InlineData("facebook", "open https://facebook.com/zenvino")]
    [InlineData("play|key Escape|lose|key Escape", "GameMusic\nPlaying; shown: ; music: GameMusic\n[Canvas]|quit")]
    public void Commands(string commands, string expected) {
        // Each row starts from a first launch, and its parts must all appear, in any order.
        string printed = Run(new Scene(server), commands.Split('|'));
        foreach (string part in expected.Split('|')) Assert.Contains(part, printed);
    }

    [Fact]
    public void Start() {
        Scene scene = new Scene(server);
        // Run has not been called yet, so the buffer still holds what construction printed.
        Assert.Contains("session start\n[analytics] screen MainScene\n[analytics] event Game/GameWasStarted/FirstTime", output.ToString());
        Assert.Equal(-2.5f, scene.menu.bottomBoundry.transform.position.y);
        Run(scene, "play");
        Assert.Equal(2.5f, scene.menu.bottomBoundry.transform.position.y);
        // This Scene reads the prefs the first one wrote, so it starts as a returning user.
        new Scene(server);
        Assert.Contains("ReturningUser", output.ToString());
    }

    [Fact]
    public void AdsBeforeEveryThirdRound() {
        // A first launch never shows an ad, even on the third round.
        Assert.DoesNotContain("[ads]", Run(new Scene(server), "play", "lose", "play", "lose", "play"));
        Scene scene = new Scene(server);
        Assert.DoesNotContain("[ads]", Run(scene, "play", "lose", "play", "lose"));
        // On a later launch the third play is the first to show one.
        Assert.Contains("Ads/AdWasShown/BeforeRound", Run(scene, "play"));
    }

    [Fact]
    public void RoundEnd() {
        Scene scene = new Scene(server);
        string printed = Run(scene, "play", "lose", "panel Settings", "wait 1.4");
        Assert.Contains("GameLostAnimation\n[Indicator] animation GlobalHighScoreIndicatorEntrance\nLost;", printed);
        Assert.Contains("Lost; shown: Settings", printed);
        Assert.DoesNotContain("Exit", printed);
        // The Exit output appears only after the extra 0.2 seconds, pinning its delay between 1.4
        // and 1.6 seconds after the loss.
        Assert.Contains("Exit", printed = Run(scene, "wait 0.2"));
        Assert.EndsWith("none\n", printed);
        Assert.EndsWith("MenuMusic\n", Run(scene, "wait 0.4"));
        Assert.EndsWith("GameMusic\n", Run(scene, "lose", "wait 1", "play", "wait 1.5"));
    }

    [Fact]
    public void LocalRecord() {
        Run(new Scene(server), "play", "point 5", "lose");
        Scene scene = new Scene(server);
        // With [5] stored, a 5 lands at Place 2 and then a 3 at Place 3, so neither is first.
        Assert.DoesNotContain("LocalPopup", Run(scene, "play", "point 5", "lose", "play", "point 3", "lose"));
        // Each 4 goes after the 5s and earlier 4s, ahead of the 3. The eighth 4 pushes the 3 past
        // tenth, and the ninth lands at index 10 and is cut, leaving eight 4s.
        for (int i = 0; i < 9; i++) Run(scene, "play", "point 4", "lose");
        Assert.Equal("5,5,4,4,4,4,4,4,4,4", PlayerPrefs.GetString("LocalHighScores"));
    }

    [Fact]
    public void NominationWithoutNameIsRefused() {
        // Bo's 9 goes straight to the server, so a 7 ranks second in both tables.
        new WWW(server + "nominations?score=9&check=False&name=Bo");
        Scene scene = new Scene(server);
        Assert.Contains("GlobalPopup 7 2nd place in All time, 2nd place in Today", Run(scene, "play", "point 7", "lose", "wait 0.6"));
        // PlayerName was cleared and no name was typed, so the submission has an empty name, and
        // the server answers 400 without storing it.
        Run(scene, "close", "wait 0.1");
        Assert.Equal("All time 1 Bo 9\nToday 1 Bo 9\n", scene.menu.highScoreController.globalHighScoresText.text);
    }

    [Fact]
    public void HighScoresLoadOnce() {
        Scene scene = new Scene(server);
        new WWW(server + "nominations?score=4&check=False&name=Al");
        Assert.Contains("Al 4", Run(scene, "highscores"));
        // Cy is added after the first load; the second "highscores" does not fetch again, so Cy
        // stays missing.
        new WWW(server + "nominations?score=8&check=False&name=Cy");
        Assert.DoesNotContain("Cy", Run(scene, "highscores"));
    }

    [Fact]
    public void Settings() {
        Assert.Contains("music: GameMusic (muted)", Run(new Scene(server), "music", "sfx", "play"));
        Scene scene = new Scene(server);
        // The second launch reads both saved flags back into the toggles and the music mute.
        Assert.True(scene.settings.isMusicMutedToggle.isOn && scene.settings.isSFXMutedToggle.isOn && scene.menu.menuMusic.mute);
        Run(scene, "music");
        Assert.False(SoundTools.GetMusicMute() || scene.menu.gameMusic.mute);
    }

    [Fact]
    public void Rate() {
        // The three prompts read answers 2, 3 and 1 in turn; only the last leads to the store
        // page.
        Console.SetIn(new StringReader("2\n3\n1\n"));
        string printed = Run(new Scene(server), "rate", "rate", "rate");
        Assert.Contains("[phone] Rate Phone Game", printed);
        Assert.Contains("UniRate: Cancel", printed);
        Assert.EndsWith("Later\n[phone] store page " + UniRate.Instance.appStoreId + "\nMenu; shown: ; music: MenuMusic\n", printed);
    }

    [Fact]
    public void PollResult() {
        Console.SetIn(new StringReader("3\n"));
        Interface.ShowPrompt("Title", "Message", "Rate", "Cancel", "Later");
        Assert.Equal(UniRatePromptResult.Later, Interface.PollResult());
        // A result is returned once; the next poll finds none.
        Assert.Equal(UniRatePromptResult.None, Interface.PollResult());
        Assert.Equal("Phone Game 1.0.0.0", Interface.GetAppName() + " " + Interface.GetAppVersion());
    }

    [Fact]
    public void Share() {
        string path = Path.Combine(Application.persistentDataPath, "screenshot.png");
        // Deleting first means the file checked below must come from this share.
        File.Delete(path);
        Assert.Contains("ShareWasClicked/1\n[phone] share " + path, Run(new Scene(server), "share"));
        // The width of 480 comes from Screen.width.
        Assert.Equal(480, Image.Identify(path).Width);
    }

    [Fact]
    public void ScreenshotTool() {
        // Drops the first 20 characters of the first printed line, leaving the saved file's path.
        string path = Run(new Scene(server), "key K").Split('\n')[0].Substring(20);
        Assert.Contains("1080x1920_", path);
        Assert.Equal(1920, Image.Identify(path).Height);
    }
}
