/*
 * Builds a bare scene with a Player and a SoundSystem and checks music fade-in, cross-fades, the
 * music and sound settings and pitch slowdown on plain AudioSources.
 */
using UnityEngine;
using Xunit;

public class SoundTests : GameTest
{
	static AudioSource NewScene()
	{
		new GameObject("Player").AddComponent<Player>();
		new GameObject("SoundSystem").AddComponent<SoundSystem>();
		// One step runs the new components' first frame before any track is played.
		Engine.Step();
		return NewTrack();
	}

	static AudioSource NewTrack()
	{
		return new GameObject("Track").AddComponent<AudioSource>();
	}

	[Fact]
	public void MusicFadesInAndASecondTrackCrossFades()
	{
		AudioSource first = NewScene(), second = NewTrack();
		SoundSystem.PlayMusic(first);
		Engine.Step();
		Assert.True(first.isPlaying && first.volume < 0.75f);
		Engine.Run(1.5f);
		Assert.Equal(0.75f, first.volume, 3);

		// The second track waits while the first fades out, then starts at the 0.75 target once
		// the first has stopped.
		SoundSystem.PlayMusic(second);
		Engine.Run(0.5f);
		Assert.True(first.volume > 0f && first.volume < 0.75f);
		Assert.False(second.isPlaying);
		Engine.Run(2f);
		Assert.False(first.isPlaying);
		Assert.True(second.isPlaying);
		Assert.Equal(0.75f, second.volume, 3);
	}

	[Fact]
	public void MusicOffFadesOutAndOnResumesTheSameTrackButUnpausingCannotOverrideTheSetting()
	{
		AudioSource track = NewScene();
		SoundSystem.PlayMusic(track);
		Engine.Run(1.5f);

		Player.EnableMusic(false);
		Engine.Run(1.5f);
		Assert.False(track.isPlaying);
		Assert.Equal(0f, track.volume);

		// Unpausing does not restart music that the setting turned off. Turning music on resumes
		// the same track at 0.75.
		SoundSystem.PauseMusic(false);
		Engine.Run(1.5f);
		Assert.False(track.isPlaying);

		Player.EnableMusic(true);
		Engine.Run(1.5f);
		Assert.True(track.isPlaying);
		Assert.Equal(0.75f, track.volume, 3);
	}

	[Fact]
	public void SlowDownMusicEasesThePitchToTheTarget()
	{
		AudioSource track = NewScene();
		SoundSystem.PlayMusic(track);
		SoundSystem.SlowDownMusic(0.5f);
		// The pitch eases from 1 toward 0.5 over time instead of jumping there.
		Engine.Run(0.2f);
		Assert.True(track.pitch < 1f && track.pitch > 0.5f);
		Engine.Run(3f);
		Assert.Equal(0.5f, track.pitch);
	}

	[Fact]
	public void NoEffectPlaysWhileSoundIsOff()
	{
		AudioSource effect = NewScene();
		Player.EnableSound(false);
		SoundSystem.PlaySoundEffect(effect);
		Assert.False(effect.isPlaying);

		Player.EnableSound(true);
		SoundSystem.PlaySoundEffect(effect, 0.5f);
		Assert.True(effect.isPlaying);
	}
}
