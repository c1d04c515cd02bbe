/*
 * An asset of sound clips: background themes keyed by scene name, a scene-loading clip, and the
 * clips for UI and game events.
 */
using System;
using UnityEngine;

[CreateAssetMenu(fileName = "AudioFiles", menuName = "Audio/Audio Files")]
public class AudioFiles : ScriptableObject
{
    [Serializable]
    public class SceneTheme
    {
        public string sceneName;
        public AudioClip clip;
    }

    [Header("Background")]
    public SceneTheme[] bgThemes;
    public AudioClip loadSceneBG;

    [Header("UI")]
    public AudioClip slidePlane;
    public AudioClip selectSound;
    public AudioClip scrolling;
    public AudioClip turnSoundOn;
    public AudioClip backButton;
    public AudioClip click;
    public AudioClip notEnoughtCoins;
    public AudioClip notEnoughSouls;
    public AudioClip buttonMenuAndSettingsClick;

    [Header("Game")]
    public AudioClip[] punches;
    public AudioClip waitCharacters;
    public AudioClip startTimerSecond;
    public AudioClip startTimerEnd;
    public AudioClip achievementAudio;
    public AudioClip addRewardForAchievement;

    /// <summary>
    /// The theme of that scene, or null when it has none.
    /// </summary>
    public AudioClip GetBgTheme(string sceneName)
    {
        // A null bgThemes is searched as an empty array. The first theme whose sceneName matches
        // exactly wins, and ?. yields null when none does.
        return Array.Find(bgThemes ?? new SceneTheme[0], t => t.sceneName == sceneName)?.clip;
    }
}
