/*
 * Shows a score and extra text in a popup. When it closes, it saves any non-empty name typed into
 * the optional input as PlayerName, then raises CloseButtonPressed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class HighScorePopup : MonoBehaviour {

    public Text scoreText;

    public Text extraDataText;

    // Only the global popup asks for the player's name.
    public InputField playerNameInput;

    public event EventHandler CloseButtonPressed;

    public int Score {
        set { scoreText.text = value.ToString(); }
    }

    public string ExtraData {
        set { extraDataText.text = value; }
    }

    public void CloseButtonWasPressed() {
        if (playerNameInput != null && playerNameInput.text != "") {
            PlayerPrefs.SetString("PlayerName", playerNameInput.text);
            PlayerPrefs.Save();
        }
        CloseButtonPressed(this, EventArgs.Empty);
    }
}
