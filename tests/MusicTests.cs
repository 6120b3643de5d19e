/*
 * Builds the music box with Scenes.MusicBox, lets its first frame run, then checks the volume,
 * time and enabled state of its tracks after set frame counts. Full is the level each track and
 * the listener reach when not muted. The fade checks read 30 frames as half of the one-second
 * fade.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// Mute, menu and intro music, and the world themes' cross-fade.
/// </summary>
public class MusicTests : EngineTest
{
	private const float Full = 0.6f;

	private static MusicChanger StartMusicBox()
	{
		MusicChanger music = Scenes.MusicBox();
		Host.Step();
		return music;
	}

	[Fact]
	public void MuteIsKeptAcrossRunsAndSetsTheListenerVolume()
	{
		MusicChanger music = StartMusicBox();
		// NewRun drops everything except PlayerPrefs, so the box in the second run finding itself
		// muted shows that mute is saved.
		Assert.Equal(Full, AudioListener.volume);
		music.ToggleMute();
		Assert.Equal(0f, AudioListener.volume);

		NewRun();
		music = StartMusicBox();
		Assert.True(music.isMuted);
		Assert.Equal(0f, AudioListener.volume);
		music.ToggleMute();
		Assert.Equal(Full, AudioListener.volume);
	}

	[Fact]
	public void AWorldThemeFadesInOverASecondAndTheOthersOut()
	{
		MusicChanger music = StartMusicBox();
		music.SwitchTo(WorldType.EARTH);
		Host.Step(61);
		Assert.Equal(Full, music.musicDefault.volume);
		Assert.Equal(0f, music.musicShadow.volume);
		Assert.False(music.musicMenu.enabled);

		music.SwitchTo(WorldType.SHADOW);
		Host.Step(30);
		// Halfway through the fade, both themes are at 0.3.
		Assert.Equal(Full / 2, music.musicShadow.volume, 2);
		Assert.Equal(Full / 2, music.musicDefault.volume, 2);
		// Asking again for the theme being faded in does not start its fade over.
		music.SwitchTo(WorldType.SHADOW);
		Host.Step(31);
		Assert.Equal(Full, music.musicShadow.volume);
		Assert.Equal(0f, music.musicDefault.volume);

		// NONE silences the shadow theme at once, without a frame.
		music.SwitchTo(WorldType.NONE);
		Assert.Equal(0f, music.musicShadow.volume);
	}

	[Fact]
	public void MenuMusicPlaysAtOnceAndRestartsOnlyAfterAFade()
	{
		MusicChanger music = StartMusicBox();
		// Menu music that is already playing keeps its place at 50 seconds.
		music.musicMenu.time = 50;
		music.ToMenuMusic();
		Assert.Equal(50f, music.musicMenu.time);

		music.SwitchTo(WorldType.SHADOW);
		Host.Step(10);
		// Coming back from a world theme, the menu track restarts from 0 and the theme is disabled
		// and silent after 10 frames.
		music.ToMenuMusic();
		Host.Step(10);
		Assert.Equal(0f, music.musicMenu.time);
		Assert.True(music.musicMenu.enabled);
		Assert.False(music.musicShadow.enabled);
		Assert.Equal(Full, music.musicMenu.volume);
		Assert.Equal(0f, music.musicShadow.volume);
	}

	[Fact]
	public void IntroMusicFadesTheMenuTrackOutAndBackInAt120Seconds()
	{
		MusicChanger music = StartMusicBox();
		// 15 frames bring the menu track down to half; by frame 35 it has jumped to 120 seconds
		// and is rising again, reaching Full by frame 65.
		music.ToIntroMusic();
		Host.Step(15);
		Assert.Equal(Full / 2, music.musicMenu.volume, 2);
		Assert.Equal(0f, music.musicMenu.time);
		Host.Step(20);
		Assert.Equal(120f, music.musicMenu.time);
		Assert.True(music.musicMenu.volume < Full / 2);
		Host.Step(30);
		Assert.Equal(Full, music.musicMenu.volume);
	}
}
