/*
 * Keeps the local top-ten list in PlayerPrefs as comma-separated scores and shows it in a Text. It
 * also fetches nominations and the global table from serverUrl over HTTP. LoadDataToMemory must
 * run before AddToLocalHighScore, which inserts into the loaded list. The network methods are
 * coroutines and report through a callback or by filling the global Text.
 */
using Assets.Scripts.ZenviNo.HighScores.Model;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class HighScoreController : MonoBehaviour {

    public string serverUrl;

    public Text localHighScoresText;

    public Text globalHighScoresText;

    private List<int> _localHighScores;

    private bool _isGlobalHighScoreDataLoaded;

    public void LoadDataToMemory() {
        // A missing key reads as an empty string, which RemoveEmptyEntries turns into an empty
        // list; any entry that is not a number makes int.Parse throw.
        _localHighScores = PlayerPrefs.GetString("LocalHighScores").Split(',', StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToList();
        localHighScoresText.text = string.Join(Environment.NewLine, _localHighScores);
    }

    public void AddToLocalHighScore(int score, Action<HighScoreResult> callback) {
        // The score goes after every equal or higher one.
        int place = _localHighScores.Count(s => s >= score);
        _localHighScores.Insert(place, score);
        // Only the first ten are stored, and the reload on the next line trims the in-memory list
        // back to them.
        PlayerPrefs.SetString("LocalHighScores", string.Join(",", _localHighScores.Take(10)));
        PlayerPrefs.Save();
        LoadDataToMemory();
        // The place is zero-based internally. With [5,5,4] and score 4, three entries are ≥4, so
        // the score goes in at 3, Place is 4 and BrokeRecord is true. A place of 10 or more means
        // it fell off the list.
        callback(new HighScoreResult { BrokeRecord = place < 10, Place = place + 1 });
    }

    // The callback gets null when the request fails.
    public IEnumerator GetNominationData(int score, bool checkOnly, Action<Nominations> callback) {
        // The check flag goes out as bool.ToString, "True" or "False", and the stored player name
        // is URL-escaped.
        WWW www = new WWW(serverUrl + "nominations?score=" + score + "&check=" + checkOnly + "&name=" + Uri.EscapeDataString(PlayerPrefs.GetString("PlayerName")));
        yield return www;
        if (www.error != null) {
            callback(null);
            yield break;
        }
        // Each response line is "category;place"; a line with fewer than two fields makes the
        // indexing throw.
        List<Nomination> nominations = www.text.Split('\n', StringSplitOptions.RemoveEmptyEntries).Select(line => line.Split(';'))
            .Select(p => new Nomination { Category = p[0], Place = int.Parse(p[1]) }).ToList();
        // A submission reports Submitted whatever came back; a check reports PlayerNameRequired
        // only if at least one category placed.
        NominationResult result = !checkOnly ? NominationResult.Submitted
            : nominations.Count > 0 ? NominationResult.PlayerNameRequired : NominationResult.NotNominated;
        callback(new Nominations { Result = result, NominationsData = nominations });
    }

    public void MakeSureGlobalHighScoreDataIsLoaded(bool forceReload) {
        if (forceReload || !_isGlobalHighScoreDataLoaded) {
            StartCoroutine(LoadGlobalHighScoreData());
        }
    }

    private IEnumerator LoadGlobalHighScoreData() {
        WWW www = new WWW(serverUrl + "highscores");
        yield return www;
        // On error the flag stays false and the old text remains, so the next non-forced call
        // tries again.
        if (www.error == null) {
            _isGlobalHighScoreDataLoaded = true;
            globalHighScoresText.text = www.text.Replace(';', ' ');
        }
    }
}
