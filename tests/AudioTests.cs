/*
 * These tests drive the game's static Audio calls, advance time with Run frames, and check the
 * results in two places: the AudioSource components left on the "[Audio]" object and the exposed
 * floats of the MasterMixer asset. Sources and Volume are the two readers every test shares.
 * Stops, fades and mutes are checked only after enough frames have run, because removal and fading
 * take effect across frames rather than at the call.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using Xunit;

public class AudioTests : GameTest
{
    /// <summary>
    /// Each playing clip is checked through the AudioSource it leaves on the "[Audio]" object, so a
    /// count or name list here is the set of sounds still alive.
    /// </summary>
    static AudioSource[] Sources() { return GameObject.Find("[Audio]").GetComponents<AudioSource>(); }
    /// <summary>
    /// GetFloat's success flag is ignored, so only the parameter names the tests pass are
    /// meaningful here.
    /// </summary>
    static float Volume(string aName) { ((AudioMixer)Resources.Load("Audio/Mixer/MasterMixer")).GetFloat(aName, out float v); return v; }

    [Fact]
    public void EffectsAndMusicPlayByNameAndStop()
    {
        AudioSource next = Audio.PlaySFX("Interface/Next");
        Audio.PlaySFX("Interface/TakePicture");
        AudioSource music = Audio.PlayMusic("Theme");
        Assert.True(next.isPlaying && music.isPlaying && music.loop);
        Assert.Equal("Theme", Audio.currentMusicName);
        // The Next clip is expected to last 0.25 s, compared to three decimals.
        Assert.Equal(0.25f, next.clip.length, 3);

        // StopSFX takes the bare name "Next" though the clip was played as "Interface/Next"; after
        // one frame the sources left are TakePicture_SFX then Theme_MSC, which shows the suffixes
        // the manager adds.
        Audio.StopSFX("Next");
        Run("frames 1");
        Assert.Equal(new[] { "TakePicture_SFX", "Theme_MSC" }, Sources().Select(s => s.clip.name));
        Audio.PauseAll(true);
        Assert.False(music.isPlaying);
        Audio.PauseAll(false);
        Assert.True(music.isPlaying);
        Audio.StopAllMusic();
        // StopAllMusic was the only stop call, yet after 40 frames no source at all is expected,
        // the TakePicture effect included, and the current music name is empty.
        Run("frames 40");
        Assert.Empty(Sources());
        Assert.Equal("", Audio.currentMusicName);

        var host = new GameObject("Bird");
        // A 3D effect sits on the given host rather than on "[Audio]" and is fully spatial (blend
        // 1); a null host gives null.
        AudioSource chirp = Audio.PlaySFX3D("Interface/Next", host, 20f);
        Assert.Same(host, chirp.gameObject);
        Assert.Equal(1f, chirp.spatialBlend);
        Assert.Null(Audio.PlaySFX3D("Interface/Next", null));
    }

    [Fact]
    public void MutingStoresTheVolumeAndUnmutingRestoresIt()
    {
        Audio.SFXVolume(-10f);
        Audio.MuteSFX(true);
        Assert.Equal(-80f, Volume("SFXVolume"));
        // A second mute, then a volume change while muted, still leave -80 in the mixer; unmuting
        // gives -20, the last value set, not the -10 held before the first mute.
        Audio.MuteSFX(true);
        Audio.SFXVolume(-20f);
        Assert.Equal(-80f, Volume("SFXVolume"));
        Audio.MuteSFX(false);
        Assert.Equal(-20f, Volume("SFXVolume"));

        Audio.MuteAll(true);
        Assert.Equal(-80f, Volume("MusicVolume"));
        Assert.Equal(-80f, Volume("SFX3DVolume"));
        Audio.MuteAll(false);
        // Music was never set in this test, so unmuting all returns it to 0.
        Assert.Equal(0f, Volume("MusicVolume"));
    }

    [Fact]
    public void AFadeOutLowersTheVolumeOverItsDurationThenStops()
    {
        AudioSource music = Audio.PlayMusic("Theme", 0.8f);
        Audio.FadeAudio(music, Audio.FadeTypes.Out, 0.5f);
        Run("frames 15");
        // Half of the 0.8 start after 15 frames means the 0.5 s fade is half done; by 31 frames it
        // is silent, stopped, and its FadeAudio component is gone.
        Assert.Equal(0.4f, music.volume, 2);
        Assert.True(music.isPlaying);
        Run("frames 16");
        Assert.Equal(0f, music.volume);
        Assert.False(music.isPlaying);
        Assert.Null(GameObject.Find("[Audio]").GetComponent<FadeAudio>());

        // A fade can also find its source by clip name; fading in drops the volume to 0 at once
        // and reaches the 0.6 target within 40 frames.
        Audio.FadeAudio("Theme_MSC", Audio.FadeTypes.In, 0.5f, 0.6f);
        Assert.Equal(0f, music.volume);
        Run("frames 40");
        Assert.Equal(0.6f, music.volume, 3);
    }

    [Fact]
    public void TheSettingsMuteSilencesEffectsButNotMusicAndMissingClipsAreNull()
    {
        Settings.audio.mute = true;
        Assert.Null(Audio.PlaySFX("Interface/Next"));
        Assert.NotNull(Audio.PlayMusic("Theme"));
        // Mute is turned back off so the two null results below come from the missing clips, not
        // from the mute.
        Settings.audio.mute = false;

        Assert.Null(Audio.PlaySFX("Interface/Nothing"));
        Assert.Null(Audio.PlayMusic("Nothing"));
        Assert.True(Logged("No such clip. Name was: Interface/Nothing_SFX"));
    }

    [Fact]
    public void InitializingAgainKeepsOneManagerAndListener()
    {
        Audio.Initialize();
        Assert.Single(Object.FindObjectsOfType<Audio>());
        Assert.Single(Object.FindObjectsOfType<AudioListener>());
    }

    /// <summary>
    /// Submit, given after 20 frames, skips the preloader: it fades from white, shows SplashPanel
    /// and plays Next, whose source is gone 20 frames later.
    /// </summary>
    [Fact]
    public void SkippingThePreloaderFadesAndPlaysTheNextSound()
    {
        Run("frames 20", "key Submit");
        Assert.True(Logged("Fade was FadeFromWhite"));
        Assert.True(Panel("SplashPanel").activeSelf);
        Assert.Equal("Next_SFX", Sources().Single().clip.name);
        Run("frames 20");
        Assert.Empty(Sources());
    }
}
