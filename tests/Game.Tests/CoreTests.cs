/*
 * Checks the boot object's audio and settings behaviour through the fixture's `Core` and the test
 * engine. The audio tests read clip names and volumes back from the sources, and they can tell the
 * mixers apart because `Core` names each clip after its field and gives each volume a different
 * value. The scene tests load scenes one after another and advance time past the one-second
 * crossfade. The remaining tests cover the settings round trip through a file, the broadcasts from
 * the panel and the particle callback, and how the object pool hands out and reuses copies.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class CoreTests : EngineTest
{
    [Fact]
    public void ASecondAudioManagerDestroysItself()
    {
        // `Core` builds and activates the first manager, so it claims the shared instance before a
        // second one exists.
        AudioManager first = Core();
        var second = Add<AudioManager>("Audio 2");
        // The duplicate removes itself only when its startup code runs, so one engine step is
        // needed before the checks.
        Engine.Step();
        Assert.Same(first, AudioManager.instance);
        // A destroyed Unity object compares equal to null only through Unity's overloaded `==`, so
        // `Assert.Null` would fail here.
        Assert.True(second == null);
    }

    [Fact]
    public void UiSoundsPlayOnlyWhileSoundIsOnButTurnSoundOnAlwaysPlays()
    {
        // Sound starts on. Both UI clips played before it is switched off are expected, while the
        // two played after it is off are not.
        AudioManager audio = Core();
        audio.Click();
        Add<PlayAchievementSound>("Badge").PlaySound();
        PlayerGlobalSettings.Instance.Sound = false;
        audio.SlidePlane();
        audio.PlayOneShotUiMixer(audio.audioFiles.achievementAudio);
        // `TurnSoundOn` is expected to play even though sound is still off when it is called.
        audio.TurnSoundOn();

        // All three play at the UI volume of 0.5 that `Core` sets.
        Assert.Equal(new[] { ("click", 0.5f), ("achievementAudio", 0.5f), ("turnSoundOn", 0.5f) },
            audio.oneShotSource.oneShots.Select(s => (s.clip.name, s.volume)));
    }

    [Fact]
    public void ShotsEffectsAndTrapsPlayAtTheirVolumesAndDrumsLoopUntilStopped()
    {
        AudioManager audio = Core();
        // The punch is picked from the two `punch1`/`punch2` clips, so only the prefix is checked.
        audio.RandomPunch();
        audio.PlayOneShotEffectsMixer(audio.audioFiles.click);
        audio.PlayOneShotTrapEffectsMixer(audio.audioFiles.scrolling);
        var played = audio.oneShotSource.oneShots;
        Assert.StartsWith("punch", played[0].clip.name);
        // The volumes come from `Core`: 0.6 for shots, and 0.7 for both the effects mixer and the
        // trap mixer.
        Assert.Equal(new[] { 0.6f, 0.7f, 0.7f }, played.Select(p => p.volume));

        AudioClip drums = Clip("drums");
        audio.PlayEffectWithNewSourceMixer(drums);
        // The drums get their own new source, which is found by its clip because the manager's
        // fields do not hold it.
        AudioSource source = Object.FindObjectsOfType<AudioSource>().Single(s => s.clip == drums);
        // After three seconds the clip is still playing, which shows it loops rather than ending.
        Engine.Run(3);
        Assert.True(source.isPlaying && source.loop);
        audio.StopDrums();
        Assert.False(source.isPlaying);
    }

    [Fact]
    public void EachSceneCrossfadesToItsOwnThemeWhileTheBootObjectIsKept()
    {
        AudioManager audio = Core();
        AddScenes("Menu", "Arena", "Load", "MultiReset", "Quiet");
        // Each added scene only builds a root object, so any music must come from the kept
        // manager.
        SceneManager.LoadScene("Menu");
        Engine.Step();
        // The first theme goes on source 0 at the background volume of 0.8.
        Assert.Equal("menuTheme", audio.bgSource[0].clip.name);
        Assert.Equal(0.8f, audio.bgSource[0].volume);

        SceneManager.LoadScene("Arena");
        // 1.2 seconds is longer than the one-second crossfade, so the fade from source 0 to source
        // 1 has finished.
        Engine.Run(1.2f);
        Assert.Equal("arenaTheme", audio.bgSource[1].clip.name);
        Assert.Equal(0.8f, audio.bgSource[1].volume);
        Assert.False(audio.bgSource[0].isPlaying);

        // "MultiReset" has no theme of its own, so the arena music keeps playing on source 1.
        SceneManager.LoadScene("MultiReset");
        Engine.Run(1.2f);
        Assert.True(audio.bgSource[1].isPlaying);
        SceneManager.LoadScene("Load");
        Engine.Run(1.2f);
        // "Load" has no entry in `bgThemes`. Its clip is the `loadSceneBG` field that `Core`
        // filled by name.
        Assert.Equal("loadSceneBG", audio.bgSource[0].clip.name);
        SceneManager.LoadScene("Quiet");
        Engine.Run(1.2f);
        // "Quiet" has no theme and is expected to leave the background at volume 0.
        Assert.Equal(0, audio.bgSource[0].volume);
        // Loading a scene in single mode unloads the earlier scene's root, while the manager,
        // which is still used above, survives every load.
        Assert.Null(Object.FindObjectsOfType<Transform>().FirstOrDefault(t => t.name == "Menu root"));
    }

    [Fact]
    public void MusicOffStartsSilentTurnOnFadesUpAndMuteBgPlaysTheClipOnce()
    {
        // Music is switched off before the manager starts, so it starts up already silent.
        PlayerGlobalSettings.Instance.Music = false;
        AudioManager audio = Core();
        AddScenes("Menu");
        SceneManager.LoadScene("Menu");
        Engine.Step();
        // The theme still plays at volume 0, so turning music on only needs a fade and no restart.
        Assert.True(audio.bgSource[0].isPlaying);
        Assert.Equal(0, audio.bgSource[0].volume);

        audio.TurnOnMusic();
        // With a one-second crossfade, 1.1 seconds is enough for the volume to reach the full 0.8.
        Engine.Run(1.1f);
        Assert.Equal(0.8f, audio.bgSource[0].volume);
        audio.TurnOffMusic();
        Engine.Run(1.1f);
        Assert.Equal(0, audio.bgSource[0].volume);
        audio.MuteBgAndPlaySound(audio.audioFiles.achievementAudio);
        Engine.Run(1.1f);
        // The muted background source plays the given clip without looping and at full background
        // volume.
        Assert.Equal(("achievementAudio", false, 0.8f), (audio.bgSource[0].clip.name, audio.bgSource[0].loop, audio.bgSource[0].volume));
    }

    [Fact]
    public void SettingsAreSavedAndReadBackWhenTheGameStartsAgain()
    {
        PlayerGlobalSettings settings = PlayerGlobalSettings.Instance;
        settings.Music = false;
        settings.NoAds = true;
        settings.PremiumTime = new System.DateTime(2027, 1, 2);
        settings.CustomMenu = 6;
        settings.selectedHero = CharacterStore.HeroType.Rick;
        // The save path lies under the fixture's per-test temporary folder.
        settings.SaveToDefaultPath();

        // Clearing the cached instance makes `Instance` load again from the saved file.
        PlayerGlobalSettings.instance = null;
        PlayerGlobalSettings again = PlayerGlobalSettings.Instance;
        Assert.NotSame(settings, again);
        Assert.False(again.Music);
        // `Sound` was never changed, so it keeps its default of on.
        Assert.True(again.Sound && again.NoAds);
        Assert.Equal(new System.DateTime(2027, 1, 2), again.PremiumTime);
        Assert.Equal(6, again.CustomMenu);
        Assert.Equal(CharacterStore.HeroType.Rick, again.GetCurrentType());
    }

    [Fact]
    public void SlidePanelAndGameOverBroadcastTheirMessages()
    {
        string heard = "";
        // Each listener appends a word, so the final string shows both which messages were sent
        // and their order.
        Messenger.AddListener("slideMiddle", () => heard += "middle ");
        Messenger.AddListener("slideStart", () => heard += "start ");
        Messenger.AddListener("gameOverSW", () => heard += "over");
        SlidePanelMiddle panel = Add<SlidePanelMiddle>("Panel");
        GameObject particles = new GameObject("GameOver");
        // The callback is added before the particle system exists, and the test expects it to
        // react when the system added below is stopped.
        particles.AddComponent<GameOverSWCallBack>();

        panel.Middle();
        panel.ResetTimeScale();
        particles.AddComponent<ParticleSystem>().Stop();
        panel.End();
        Assert.Equal("middle start over", heard);
        // `End` also deactivates the panel's own object.
        Assert.False(panel.gameObject.activeSelf);
    }

    [Fact]
    public void PoolHandsOutPlacedInactiveCopiesUntilItRunsDry()
    {
        GameObject bomb = Engine.Prefab("Bomb");
        GameObject go = Inactive("Pooler");
        ObjectPooler pooler = go.AddComponent<ObjectPooler>();
        // The pooler starts inactive, so its pool list is filled before it initialises.
        pooler.pools.Add(new ObjectPooler.Pool { prefab = bomb, size = 2 });
        go.SetActive(true);

        GameObject a = ObjectPooler.instance.GetPooledObject(bomb, new Vector3(1, 2, 0), Quaternion.identity);
        // The copy comes back placed but still inactive, and the caller decides when to show it.
        Assert.False(a.activeSelf);
        Assert.Equal(new Vector3(1, 2, 0), a.transform.position);
        a.SetActive(true);
        ObjectPooler.instance.GetPooledObject(bomb, Vector3.zero, Quaternion.identity).SetActive(true);
        // With size 2, both copies are now active, so a third request yields null.
        Assert.Null(ObjectPooler.instance.GetPooledObject(bomb, Vector3.zero, Quaternion.identity));
        a.SetActive(false);
        // Deactivating a copy returns it to the pool, and the next request gets that same object.
        Assert.Same(a, ObjectPooler.instance.GetPooledObject(bomb, Vector3.zero, Quaternion.identity));
    }
}
