/*
 * Stores the music and sound-effect mute flags in PlayerPrefs as 1 or 0. Only the music flag is
 * applied, to the sources passed to Initialize. Initialize must come before ToggleMusicMute, which
 * walks that stored array.
 */
using UnityEngine;

namespace Assets.Scripts {
    public static class SoundTools {

        private static AudioSource[] _musicSources;

        public static void Initialize(AudioSource[] musicSources, AudioSource startingMusic) {
            _musicSources = musicSources;
            ApplyMusicMute(GetMusicMute());
            startingMusic.Play();
        }

        public static bool GetMusicMute() {
            // A key never set reads as 0, so music starts unmuted.
            return PlayerPrefs.GetInt("MusicMute") == 1;
        }

        public static bool GetSFXMute() {
            return PlayerPrefs.GetInt("SFXMute") == 1;
        }

        public static void ToggleMusicMute(bool isMuted) {
            PlayerPrefs.SetInt("MusicMute", isMuted ? 1 : 0);
            PlayerPrefs.Save();
            ApplyMusicMute(isMuted);
        }

        public static void ToggleSFXMute(bool isMuted) {
            PlayerPrefs.SetInt("SFXMute", isMuted ? 1 : 0);
            PlayerPrefs.Save();
        }

        private static void ApplyMusicMute(bool isMuted) {
            foreach (AudioSource source in _musicSources) {
                source.mute = isMuted;
            }
        }
    }
}
