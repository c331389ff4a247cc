/*
 * Copies the music and sound effect mute states from SoundTools into two toggles at start, and
 * sends each toggle's new value back to SoundTools when it changes.
 */
using Assets.Scripts;
using UnityEngine;
using UnityEngine.UI;

public class SettingsController : MonoBehaviour {

    public Toggle isMusicMutedToggle;
    public Toggle isSFXMutedToggle;

    private void Start() {
        isMusicMutedToggle.isOn = SoundTools.GetMusicMute();
        isSFXMutedToggle.isOn = SoundTools.GetSFXMute();
    }

    public void UpdateMusicMute() {
        SoundTools.ToggleMusicMute(isMusicMutedToggle.isOn);
    }

    public void UpdateSFXMute() {
        SoundTools.ToggleSFXMute(isSFXMutedToggle.isOn);
    }
}
