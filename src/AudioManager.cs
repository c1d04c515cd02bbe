/*
 * Plays the game's sound effects and background music from one shared manager. The first
 * AudioManager to wake becomes the static instance, and the other scripts call it. One-shot
 * effects all go through a single oneShotSource, scaled by the UI, shoot or effect volume, and
 * only while the player's Sound setting is on. Music alternates between two bgSource entries. Each
 * scene load picks a theme from audioFiles and crossfades to it on the idle source. Coroutine
 * handles are kept so that a new fade of the same kind stops the one already running.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class AudioManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first AudioManager to wake; any later copy destroys its own GameObject in
    /// SingletoneInit.
    /// </summary>
    public static AudioManager instance = null;
    public AudioFiles audioFiles;

    [Range(0, 1)]
    public float effectVolume;

    [Range(0, 1)]
    public float shootVolume;

    [Range(0, 1)]
    public float UIVolume;

    [Range(0, 1)]
    public float BGVolume;

    // audio sources

    public AudioSource oneShotSource;
    /// <summary>
    /// Crossfades only ever switch between indices 0 and 1 through activeBgSourceIndex and 1 -
    /// activeBgSourceIndex, so at least two sources are needed.
    /// </summary>
    public AudioSource[] bgSource;
    /// <summary>
    /// Index of the audible music source; it starts at 0, which OnSceneLoaded relies on when it
    /// first starts bgSource[0].
    /// </summary>
    int activeBgSourceIndex;
    public float changeBgCrossfadeDur;
    /// <summary>
    /// False until the first scene load has started music directly, without a crossfade.
    /// </summary>
    bool startGame;
    /// <summary>
    /// Handles of running coroutines, kept so a new request can stop the previous one of the same
    /// kind; each coroutine clears its own handle when it finishes.
    /// </summary>
    Coroutine crossfade, turnMusic, muteAndPlay;
    /// <summary>
    /// Looping source on its own GameObject, created by PlayEffectWithNewSourceMixer; at most one
    /// exists because the old object is destroyed first.
    /// </summary>
    AudioSource drumSource;
    internal bool isThornsPlaying = false;
    private void Awake()
    {
        SingletoneInit();
    }

    private void Start()
    {
        // Applies the saved music preference once at startup; with music off the sources get
        // volume 0, so they can keep playing silently.
        if (PlayerGlobalSettings.Instance.Music)
        {
            foreach (AudioSource audioSource in bgSource)
            {
                audioSource.volume = BGVolume;
            }
        }
        else
        {
            foreach (AudioSource audioSource in bgSource)
            {
                audioSource.volume = 0f;
            }
        }
    }

    private void OnEnable()
    {
        // Subscribing here and unsubscribing in OnDisable keeps a disabled manager from reacting
        // to scene loads.
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    private void OnDisable()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    void SingletoneInit()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            // Removes the duplicate's whole GameObject, leaving the first instance in charge.
            Destroy(this.gameObject);
        }
        
    }

    #region UI_AUDIO

    // UI SOUND LOGIC

    public void SlidePlane()
    {
        PlayOneShot(UIVolume, audioFiles.slidePlane);
    }

    public void Select()
    {
        PlayOneShot(UIVolume, audioFiles.selectSound);
    }

    public void Scrolling()
    {
        PlayOneShot(UIVolume, audioFiles.scrolling);
    }

    public void TurnSoundOn()
    {
        PlayOneShotTurnSound(UIVolume, audioFiles.turnSoundOn);
    }

    /// <summary>
    /// Unlike PlayOneShot, this plays without checking the player's Sound setting; only a null clip
    /// is skipped.
    /// </summary>
    private void PlayOneShotTurnSound(float volume, AudioClip clip)
    {
        if (clip != null)
        {
            oneShotSource.PlayOneShot(clip, volume);
        }
    }

    public void BackButton()
    {
        PlayOneShot(UIVolume, audioFiles.backButton);
    }

    public void Click()
    {
        PlayOneShot(UIVolume, audioFiles.click);
    }

    public void NoCoins()
    {
        PlayOneShot(UIVolume, audioFiles.notEnoughtCoins);
    }

    public void NoSouls()
    {
        PlayOneShot(UIVolume, audioFiles.notEnoughSouls);
    }

    public void MenuAndSettingsButtonAudio()
    {
        PlayOneShot(UIVolume, audioFiles.buttonMenuAndSettingsClick);
    }

    


    #endregion

    #region SHOOTING_AUDIO
    public void RandomPunch()
    {
        // Random.Range with ints excludes the upper bound, so with three clips the index is 0, 1
        // or 2; a null or empty array plays nothing.
        if (audioFiles.punches != null && audioFiles.punches.Length > 0)
            PlayOneShotShootMixer(audioFiles.punches[Random.Range(0, audioFiles.punches.Length)]);
    }

    public void PlayOneShotShootMixer(AudioClip clip)
    {
        PlayOneShot(shootVolume, clip);
    }
    #endregion

    #region EFFECTS_AUDIO

    public void PlayOneShotEffectsMixer(AudioClip clip)
    {
        PlayOneShot(effectVolume, clip);
    }

    public void StopDrums()
    {
        if (drumSource != null && drumSource.isPlaying)
        {
            drumSource.loop = false;
            drumSource.Stop();
        }
    }

    public void PlayEffectWithNewSourceMixer(AudioClip clip)
    {
        // Nothing happens for a null clip or when sound is off; otherwise the previous drum object
        // is destroyed before a new one is made, so drum loops never stack.
        if (clip != null && PlayerGlobalSettings.Instance.Sound)
        {
            if (drumSource != null)
                Destroy(drumSource.gameObject);
            GameObject drumEffectSound = new GameObject("Drums Effect Sound");
            drumSource = drumEffectSound.AddComponent<AudioSource>();
            drumSource.clip = clip;
            drumSource.volume = effectVolume;
            drumSource.loop = true;
            drumSource.Play();
        }
    }
    #endregion

    #region GENERAL_METHODS

    public void PlayOneShotUiMixer(AudioClip clip)
    {
        PlayOneShotUI(UIVolume, clip);
    }

    public void PlayOneShotUI(float volume, AudioClip clip)
    {
        if (clip != null && PlayerGlobalSettings.Instance.Sound)
        {
            oneShotSource.PlayOneShot(clip, volume);
        }
    }

    /// <summary>
    /// Most one-shots take this path: every clip shares oneShotSource, so clips can overlap, and
    /// the volume argument scales only this clip.
    /// </summary>
    public void PlayOneShot(float volume, AudioClip clip)
    {
        if (clip != null && PlayerGlobalSettings.Instance.Sound)
        {
            oneShotSource.PlayOneShot(clip, volume);
        }
    }

    public void PlayOneShotTrapEffectsMixer(AudioClip clip)
    {
        PlayTrapOneShot(effectVolume, clip);
    }

    public void PlayTrapOneShot(float volume, AudioClip clip)
    {
        if (clip != null && PlayerGlobalSettings.Instance.Sound)
        {
            oneShotSource.PlayOneShot(clip, volume);
        }
    }

    internal bool IsOneShotPlaying()
    {
        return oneShotSource.isPlaying;
    }

    #endregion

    #region SCENEMANAGER_AUDIO_CONTROLS

    /// <summary>
    /// Restarting leaves activeBgSourceIndex unswapped, so the new run reloads the source that was
    /// fading in and fades the active one out from its current partial volume.
    /// </summary>
    public void CrossfadeBgAudio(AudioClip clip)
    {
        if (crossfade != null)
            StopCoroutine(crossfade);

        crossfade = StartCoroutine(AnimateMusicCrossfade(changeBgCrossfadeDur,clip));
    }

    public void MuteBgAndPlaySound(AudioClip clip)
    {
        if (muteAndPlay != null)
            StopCoroutine(muteAndPlay);
        muteAndPlay = StartCoroutine(_MuteBgAndPlaySound(changeBgCrossfadeDur, clip));
    }

    /// <summary>
    /// Fades the active source from BGVolume to 0 using scaled time, so the fade pauses when
    /// timeScale is 0. If a clip is given and sound is on, that clip then plays once at BGVolume.
    /// With a null clip the source keeps playing at volume 0.
    /// </summary>
    IEnumerator _MuteBgAndPlaySound(float duration, AudioClip sound)
    {
        float percent = 0;

        while(percent < 1)
        {
            percent += Time.deltaTime * 1 / duration;

            bgSource[activeBgSourceIndex].volume = Mathf.Lerp(BGVolume, 0, percent);

            yield return null;
        }
        if (sound != null && PlayerGlobalSettings.Instance.Sound)
        {
            bgSource[activeBgSourceIndex].Stop();

            bgSource[activeBgSourceIndex].volume = BGVolume;
            bgSource[activeBgSourceIndex].clip = sound;
            bgSource[activeBgSourceIndex].loop = false;
            bgSource[activeBgSourceIndex].Play();

        }

        muteAndPlay = null;
    }

    /// <summary>
    /// Starts newAudio silently on the idle source, then fades the active source out from its
    /// current volume while the idle one rises to BGVolume. With music off both stay at 0, but the
    /// switch still happens. A null newAudio only fades the active source out from BGVolume.
    /// </summary>
    IEnumerator AnimateMusicCrossfade(float duration, AudioClip newAudio)
    {
        float percent = 0;

        bgSource[1 - activeBgSourceIndex].clip = newAudio;
        bgSource[1 - activeBgSourceIndex].loop = true;
        bgSource[1 - activeBgSourceIndex].volume = 0;
        bgSource[1 - activeBgSourceIndex].Play();

        float activeVolume = bgSource[activeBgSourceIndex].volume;
        if (newAudio != null)
        {
            while (percent < 1)
            {
                // Mathf.Lerp clamps t at 1, so overshooting on the last frame is harmless; e.g. a
                // duration of 0.5 at 50 fps adds 0.04 per frame and ends after about 25 frames.
                percent += Time.deltaTime * 1 / duration;
                if (PlayerGlobalSettings.Instance.Music)
                {
                    bgSource[activeBgSourceIndex].volume = Mathf.Lerp(activeVolume, 0, percent);
                    bgSource[1-activeBgSourceIndex].volume = Mathf.Lerp(0, BGVolume, percent);
                }
                else
                {
                    bgSource[activeBgSourceIndex].volume = 0f;
                    bgSource[1 - activeBgSourceIndex].volume = 0f;
                }
                yield return null;
            }
        }
        else
        {
            while (percent < 1)
            {
                percent += Time.deltaTime * 1 / duration;
                if (PlayerGlobalSettings.Instance.Music)
                {
                    bgSource[activeBgSourceIndex].volume = Mathf.Lerp(BGVolume, 0, percent);
                }
                else
                {
                    bgSource[activeBgSourceIndex].volume = 0f;
                }
                yield return null;
            }
        }
        
        // Stops the faded-out source and makes the other one active, so the next crossfade runs
        // the other way round.
        bgSource[activeBgSourceIndex].Stop();
        activeBgSourceIndex = 1 - activeBgSourceIndex;

        crossfade = null;
    }

    void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        // A null clip means the scene has no theme and leads to the fade-out branch below.
        AudioClip newClip = instance.audioFiles.GetBgTheme(scene.name);
        bool music = PlayerGlobalSettings.Instance.Music;

        if (!startGame)
        {
            bgSource[0].clip = newClip;
            if (music)
            {
                bgSource[0].volume = BGVolume;
            }
            else
            {
                bgSource[0].volume = 0f;
            }
            bgSource[0].loop = true;
            bgSource[0].Play();
            startGame = true;
        }
        else
        {
            // Checks the active scene's name rather than the loaded scene passed in. On "Load" the
            // loading theme is crossfaded in; on "MultiReset" the current music carries on
            // unchanged.
            if (SceneManager.GetActiveScene().name == "Load")
            {
                CrossfadeBgAudio(audioFiles.loadSceneBG);
            }
            else if (SceneManager.GetActiveScene().name == "MultiReset")
            {
                return;
            }
            else
            {
                // Crossfades only when the theme differs from the clip playing now, so scenes that
                // share a theme keep the music running without a restart.
                if (newClip != null && newClip != bgSource[activeBgSourceIndex].clip)
                {
                    if (crossfade != null) 
                        StopCoroutine(crossfade);
                    crossfade = StartCoroutine(AnimateMusicCrossfade(changeBgCrossfadeDur, newClip));
                }
                if (newClip == null)
                {
                    MuteBgAndPlaySound(null);
                }
            }
        }
        
    }

    public void TurnOffMusic()
    {
        if (turnMusic != null)
            StopCoroutine(turnMusic);
        turnMusic = StartCoroutine(TurnMusic(false, changeBgCrossfadeDur));
    }

    public void TurnOnMusic()
    {
        if (turnMusic != null)
            StopCoroutine(turnMusic);
        turnMusic = StartCoroutine(TurnMusic(true, changeBgCrossfadeDur));
    }

    /// <summary>
    /// Fades the active source between 0 and BGVolume using unscaled time, so the fade still runs
    /// while timeScale is 0. It always starts from the end point: turning on begins at 0, whatever
    /// the current volume.
    /// </summary>
    IEnumerator TurnMusic(bool b, float duration)
    {
        float percent = 0;

        while (percent < 1)
        {
            percent += Time.unscaledDeltaTime * 1 / duration;
            if (b)
            {
                bgSource[activeBgSourceIndex].volume = Mathf.Lerp(0f, BGVolume, percent);
            }
            else
            {
                bgSource[activeBgSourceIndex].volume = Mathf.Lerp(BGVolume, 0f, percent);
            }

            yield return null;
        }
        turnMusic = null;
    }
    #endregion
}
