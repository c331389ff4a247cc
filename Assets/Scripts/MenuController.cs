/*
 * Runs the main menu around the game's lifecycle. Start logs an analytics session and whether this
 * is a first or returning launch, which it tracks with a PlayerPrefs key. It also sets up sound
 * and ads and subscribes to events from the game controller, the high score popups and the canvas
 * animations. When a game ends, the score goes to the local table, and half a second later a
 * nomination request goes out while a loading indicator plays for at least a minimum time. Play
 * goes through the ad helper; the start animation's near-end event loads high score data and
 * starts the game.
 */
using Assets.Scripts;
using Assets.Scripts.ZenviNo.General;
using Assets.Scripts.ZenviNo.HighScores.Model;
using Assets.Scripts.ZenviNo.Sharing;
using System;
using System.Collections;
using UnityEngine;

public class MenuController : MonoBehaviour {

    public GoogleAnalyticsV3 googleAnalytics;

    public GameController gameController;

    public HighScoreController highScoreController;

    public SecondaryMenuController secondaryMenuController;

    public HighScorePopup localHighScorePopup;

    public HighScorePopup globalHighScorePopup;

    public Canvas mainCanvas;

    public Animator globalHighScoreIndicatorAnimator;

    public RectTransform gamePanel;

    public RectTransform menuPanel;

    public RectTransform gotYaPanel;

    public GameObject bottomBoundry;

    public AudioSource gameMusic;

    public AudioSource menuMusic;

    private RectTransform currentBottomBoundryControl;

    /// <summary>
    /// True from the end of a game until the indicator's exit animation plays; PlayButtonClicked
    /// reads it to dismiss the indicator early.
    /// </summary>
    private bool _IscurrentlyWaitingForServerForGlobalHighScores;

    private bool _DidTheUserPlayedBefore;

    /// <summary>
    /// Lower bound on how long the indicator stays up: with 1.5 and a server reply after 0.4 s, the
    /// exit animation waits another 1.1 s.
    /// </summary>
    public float minimumTimeInSecondsThatTheHighscoreIndicatorLoaderWillAppear = 1.5f;

    /// <summary>
    /// -1 means no game has ended yet this session, so PlayButtonClicked skips its timing log;
    /// otherwise it holds Time.time at the last game end.
    /// </summary>
    private float timeThatWeStartedTheGlobalIndicator = -1;

    // Use this for initialization
    private void Start() {
        try {
            googleAnalytics.StartSession();

            googleAnalytics.LogScreen("MainScene");
        }
        catch {
        }
        secondaryMenuController.googleAnalytics = googleAnalytics;
        // Only the presence of the key marks a returning user; its stored value is never read.
        _DidTheUserPlayedBefore = PlayerPrefs.HasKey("DidTheUserPlayedBefore");

        if (!_DidTheUserPlayedBefore) {
            googleAnalytics.LogEvent(
                 "Game",
                 "GameWasStarted",
                 "FirstTime",
                 1L);
            // Written and saved right away so the next launch is logged as a returning user.
            PlayerPrefs.SetInt("DidTheUserPlayedBefore", 1);
            PlayerPrefs.Save();
        }
        else {
            googleAnalytics.LogEvent(
                "Game",
                "GameWasStarted",
                "ReturningUser",
                1L);
        }

        SoundTools.Initialize(new AudioSource[] { gameMusic, menuMusic }, menuMusic);
        // Get informed when the game state transitions
        gameController.GameStatusWasChanged += gameController_GameStatusWasChanged;

        // Get informed when the game has ended
        gameController.GameWasEnded += gameController_GameWasEnded;

        gameController.TriedToFoolUs += GameController_TriedToFoolUs;

        // Both popups share one handler that deactivates whichever popup raised the event.
        localHighScorePopup.CloseButtonPressed += highScorePopup_CloseButtonPressed;

        globalHighScorePopup.CloseButtonPressed += highScorePopup_CloseButtonPressed;

        // The start animation raises this near its end, and that handler is where the game
        // actually starts, not the Play button.
        mainCanvas.GetComponent<CanvasEventsHelper>().StartGameAnimationAlmostReachedTheEndEvent += MenuController_StartGameAnimationAlmostReachedTheEndEvent;

        // Places the bottom boundary against the menu panel before any status change arrives.
        ChangeBottomBoundryPosition(menuPanel);

        Application.targetFrameRate = 60;

        try {
            // First-time users are flagged to the ad helper by negating the played-before flag
            // read above.
            AdvertiseHelper.Instance.Initialize(!_DidTheUserPlayedBefore, googleAnalytics);
        }
        catch {
        }
    }

    private void Awake() { }

    #region AppStart

    /// <summary>
    /// The sender must be a HighScorePopup, or the cast throws.
    /// </summary>
    private void highScorePopup_CloseButtonPressed(object sender, EventArgs e) {
        ((HighScorePopup)sender).gameObject.SetActive(false);
    }

    /// <summary>
    /// The start time and the waiting flag are set first so handleNominationsResponse can measure
    /// the elapsed time and PlayButtonClicked can cancel the indicator.
    /// </summary>
    private void gameController_GameWasEnded(int score) {
        timeThatWeStartedTheGlobalIndicator = Time.time;
        globalHighScoreIndicatorAnimator.Play("GlobalHighScoreIndicatorEntrance");
        _IscurrentlyWaitingForServerForGlobalHighScores = true;

        highScoreController.AddToLocalHighScore(score, x => {
            // The local popup appears only for a new first-place record, not for lower placements.
            if (x.BrokeRecord && x.Place == 1) {
                localHighScorePopup.Score = score;
                localHighScorePopup.gameObject.SetActive(true);
            }
        });

        // The nomination request starts half a second after the game ends, and its reply goes to
        // handleNominationsResponse with the same score.
        StartCoroutine(CoroutineHelper.RunDelayed(() => {
            StartCoroutine(highScoreController.GetNominationData(score, true, x => handleNominationsResponse(x, score)));
        }, 0.5f));
    }

    private void GameController_TriedToFoolUs(int score) {
        googleAnalytics.LogEvent(
            "Fraud",
            "TriedToFoolScore",
            "TriedToFoolScore",
            score);
        gotYaPanel.gameObject.SetActive(true);
    }

    private void handleNominationsResponse(Nominations nominations, int score) {
        // Elapsed time since GameWasEnded: with a start at 10.0 and a reply at 10.6 this gives
        // 0.6, so with the default 1.5 the exit waits 0.9 s.
        float timePassed = Time.time - timeThatWeStartedTheGlobalIndicator;

        if (timePassed < minimumTimeInSecondsThatTheHighscoreIndicatorLoaderWillAppear) {
            StartCoroutine(WaitAndPlayTheGlobalHighScoreExitAnimation(minimumTimeInSecondsThatTheHighscoreIndicatorLoaderWillAppear - timePassed));
        }
        else {
            StartCoroutine(WaitAndPlayTheGlobalHighScoreExitAnimation(0));
        }

        // Check if a nomination was made
        if (nominations != null && nominations.Result == NominationResult.PlayerNameRequired) {
            // Skipped if the player has already started a new game while waiting for the reply.
            if (gameController.GameStatus != GameStatus.Playing) {
                // Show Global High Score Nomination
                globalHighScorePopup.Score = score;
                string extraData = string.Empty;
                foreach (Nomination res in nominations.NominationsData) {
                    // Adds one line per nomination: place 2 in a category gives "2nd place in"
                    // followed by that category's name.
                    extraData += String.Format("{0} place in {1}", AddOrdinal(res.Place), res.Category) + Environment.NewLine;
                }

                globalHighScorePopup.ExtraData = extraData;
                globalHighScorePopup.gameObject.SetActive(true);

                // Link nomination submission event
                EventHandler handler = null;
                // A self-removing handler. When the popup closes, it reshows the indicator and
                // requests nominations again with false. After the reply it hides the indicator
                // and forces a leaderboard reload. Removing itself stops later closes of the popup
                // from submitting again.
                handler = delegate {
                    globalHighScoreIndicatorAnimator.Play("GlobalHighScoreIndicatorEntrance");

                    // Get nomination data
                    StartCoroutine(highScoreController.GetNominationData(score, false, (Nominations d) => {
                        StartCoroutine(WaitAndPlayTheGlobalHighScoreExitAnimation(0));
                        // Get the new leaderboards for the highscores popup
                        highScoreController.MakeSureGlobalHighScoreDataIsLoaded(true);
                    }));
                    globalHighScorePopup.CloseButtonPressed -= handler;
                };

                globalHighScorePopup.CloseButtonPressed += handler;
            }
        }
    }

    private void globalHighScorePopup_CloseButtonPressed(object sender, EventArgs e) {
    }

    private IEnumerator WaitAndPlayTheGlobalHighScoreExitAnimation(float waitTime) {
        // A zero wait skips the yield, so the exit animation plays in the same frame the coroutine
        // starts.
        if (waitTime != 0) yield return new WaitForSeconds(waitTime);
        globalHighScoreIndicatorAnimator.Play("GlobalHighScoreIndicatorExit");
        _IscurrentlyWaitingForServerForGlobalHighScores = false;
    }

    private void MenuController_StartGameAnimationAlmostReachedTheEndEvent(object sender, EventArgs e) {
        highScoreController.LoadDataToMemory();
        gameController.StartGame();
    }

    #endregion AppStart

    #region Position Logic

    /// <summary>
    /// Stores the panel and passes its position, with y doubled, as a screen position to
    /// PositionInViewport, which moves the boundary object there.
    /// </summary>
    private void ChangeBottomBoundryPosition(RectTransform panelToChangeTo) {
        currentBottomBoundryControl = panelToChangeTo;
        bottomBoundry.GetComponent<PositionInViewport>().ChangePositioningInScreenView(new Vector2(panelToChangeTo.position.x, panelToChangeTo.position.y * 2.0f));
    }

    #endregion Position Logic

    #region Game State
    private void gameController_GameStatusWasChanged(GameStatus newStatus) {
        switch (newStatus) {
            case GameStatus.Playing:
                ChangeBottomBoundryPosition(gamePanel);
                menuMusic.Stop();
                gameMusic.Play();
                break;

            case GameStatus.Menu:
                secondaryMenuController.ChangeButtonsEnable(true);
                ChangeBottomBoundryPosition(menuPanel);
                break;

            // On a loss the menu buttons are re-enabled, the lost animation plays, and menu music
            // is scheduled for two seconds later.
            case GameStatus.Lost:
                gameMusic.Stop();
                secondaryMenuController.ChangeButtonsEnable(true);
                mainCanvas.GetComponent<Animator>().Play("GameLostAnimation");
                ChangeBottomBoundryPosition(menuPanel);
                StartCoroutine(StartPlayMenuMusicInCaseStillInMenu(2f));
                break;

            default:
                break;
        }
    }

    private IEnumerator StartPlayMenuMusicInCaseStillInMenu(float delay) {
        yield return new WaitForSeconds(delay);

        // Menu music starts only if no new game began during the delay.
        if (gameController.GameStatus != GameStatus.Playing) {
            menuMusic.Play();
        }
    }

    #endregion

    #region Keyboard and Controllers

    private void Update() {
        if (Input.GetKeyDown(KeyCode.Escape)) {
            // Escape quits only from menu-like states, never while playing or while waiting for
            // the game to start.
            if ((gameController.GameStatus != GameStatus.Playing) && (gameController.GameStatus != GameStatus.WaitingToStartTheGame)) {
                Application.Quit();
            }
        }
    }

    #endregion Keyboard and Controllers

    public void PlayButtonClicked() {
        // Logs the milliseconds since the last game end: 3.25 s becomes 3250.
        if (timeThatWeStartedTheGlobalIndicator != -1f) {
            googleAnalytics.LogTiming(
                "Gameplay",
                (long)((Time.time - timeThatWeStartedTheGlobalIndicator) * 1000), /* duration in milliseconds */
                "TimePassedSinceTheUserLostAndPressedPlay",
                "TimePassedSinceTheUserLostAndPressedPlay");
        }
        googleAnalytics.LogEvent(
                "Gameplay",
                "PlayClicked",
                "PlayClicked",
                1L);
        // Hides an indicator that is still showing right away instead of waiting for the server
        // reply.
        if (_IscurrentlyWaitingForServerForGlobalHighScores) {
            StartCoroutine(WaitAndPlayTheGlobalHighScoreExitAnimation(0));
        }

        secondaryMenuController.HideAllSecondaryPanels();
        secondaryMenuController.ChangeButtonsEnable(false);
        // StartGame runs as the ad helper's continuation, so the game starts after any ad the
        // helper shows.
        AdvertiseHelper.Instance.ShowAdIfNeededAndContinueToAction(() => StartGame(), false);
    }

    /// <summary>
    /// Only prepares the game and plays the animation; gameController.StartGame is called later
    /// from the animation's near-end event.
    /// </summary>
    private void StartGame() {
        gameController.GetReadyToStartGame();
        mainCanvas.GetComponent<Animator>().Play("StartGameAnimation");
    }

    public void HighscoresButtonClicked() {
        highScoreController.MakeSureGlobalHighScoreDataIsLoaded(false);
    }

    public void FacebookButtonWasClicked()
    {
        Application.OpenURL("https://facebook.com/zenvino");
    }

    /// <summary>
    /// Appends an English ordinal suffix, and numbers of 0 or below get none. 11, 12, 13 and 111
    /// take "th", 21 gives 21st and 102 gives 102nd.
    /// </summary>
    private string AddOrdinal(int num) {
        if (num <= 0) return num.ToString();

        switch (num % 100) {
            case 11:
            case 12:
            case 13:
                return num + "th";
        }

        switch (num % 10) {
            case 1:
                return num + "st";
            case 2:
                return num + "nd";
            case 3:
                return num + "rd";
            default:
                return num + "th";
        }
    }
}
