/*
 * Each frame this picks music for the active scene and restarts the source only when the clip
 * changes. An active boss gets the boss theme, numeric scenes get a level theme, Init gets the
 * main theme and other scenes get the instrumental. Intro gets a 1000 low-pass cutoff and Init a
 * louder volume.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MusicManager : MonoBehaviour {
    [SerializeField] private AudioSource musicSource;
    [SerializeField] private AudioLowPassFilter lowpassFilter;
    
    [SerializeField] private AudioClip mainTheme;
    [SerializeField] private AudioClip mainThemeInstrumental;
    [SerializeField] private AudioClip[] levelThemes;
    [SerializeField] private AudioClip bossTheme;

    protected void Update() {
        // update music clip
        var sceneName = SceneManager.GetActiveScene().name;

        // update filter on intro cutscene
        if (sceneName == "Intro") {
            lowpassFilter.cutoffFrequency = 1000;
        }
        else {
            lowpassFilter.cutoffFrequency = 22000;
        }

        var volume = sceneName == "Init" ? 0.6f : 0.2f;
        musicSource.volume = volume;

        AudioClip newClip;
        if (GameManager.Instance != null && GameManager.Instance.BossIsActive) {
            newClip = bossTheme;
        }
        else if (int.TryParse(sceneName, out var levelNum) && levelNum <= levelThemes.Length) {
            // Scene "2" maps to levelThemes[1]; a number above the array length falls through to
            // the instrumental.
            newClip = levelThemes[levelNum - 1];
        }
        else {
            if (sceneName == "Init") {
                newClip = mainTheme;
            }
            else {
                newClip = mainThemeInstrumental;
            }
        }

        if (musicSource.clip != newClip) {
            musicSource.clip = newClip;
            musicSource.Play();
        }
    }
}
