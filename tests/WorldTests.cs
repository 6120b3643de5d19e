/*
 * Tests for coin collection and switching between the earth and shadow worlds. Each Switchable
 * built here has three children in a fixed order: earth, shadow and hidden shadow. InShadow treats
 * the shadow world as showing when only the middle child is active.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// Coins and world switches.
/// </summary>
public class WorldTests : EngineTest
{
	private static GameObject Spikes(Level level)
	{
		// The spikes are reached by position, as the first child of the level's fifth child.
		return level.transform.GetChild(4).GetChild(0).gameObject;
	}

	[Fact]
	public void ThreeShadowCoinsSwitchToTheShadowWorld()
	{
		Game game = Play();
		Player player = ThePlayer(game);
		CameraSwitcher camera = Find<CameraSwitcher>("MainCamera");
		MusicChanger music = Find<MusicChanger>("MusicBox");
		Assert.True(Spikes(game.currentLevel).activeSelf);

		// The first shadow coin collected sits under the coin holder, and the spikes are still
		// active.
		StepUntil(() => player.coinHolderShadow.numberOfCoins == 1);
		Assert.Equal(1, player.coinHolderShadow.transform.childCount);
		Assert.True(Spikes(game.currentLevel).activeSelf);

		StepUntil(() => !Spikes(game.currentLevel).activeSelf, 30);
		Assert.True(camera.backgroundDarkness.activeSelf);
		Assert.False(camera.backgroundWonder.activeSelf);
		Assert.False(camera.spikeAmbience.activeSelf);
		Assert.False(camera.ground.activeSelf);
		Assert.True(camera.ground.transform.GetChild(1).gameObject.activeSelf);
		Assert.Contains(game.sndDarkness, camera.audio.played);
		// After 61 more frames, the shadow music is at full volume, the default music is silent
		// and the held coins are gone.
		Host.Step(61);
		Assert.Equal(MusicChanger.FULL_VOLUME, music.musicShadow.volume);
		Assert.Equal(0f, music.musicDefault.volume);
		Assert.Equal(0, player.coinHolderShadow.transform.childCount);

		StepUntil(() => player.transform.position.y < -50);
		// The player falls past y -50 with no death counted.
		Assert.Equal(0, Profiles.getActive().getDeaths());
	}

	private static Switchable Switchable(float y)
	{
		Switchable switchable = Scenes.Switchable(null, 0, y);
		Scenes.WorldPart(switchable, Game.TAG_EARTH);
		Scenes.WorldPart(switchable, Game.TAG_SHADOW_WORLD);
		Scenes.WorldPart(switchable, "Hide_" + Game.TAG_SHADOW_WORLD);
		return switchable;
	}

	private static bool InShadow(Switchable switchable)
	{
		Transform t = switchable.transform;
		return !t.GetChild(0).gameObject.activeSelf && t.GetChild(1).gameObject.activeSelf && !t.GetChild(2).gameObject.activeSelf;
	}

	[Fact]
	public void ASwitchAskedForWhileLockedHappensWhenUnlocked()
	{
		// Only the player collecting a coin locks the coin's switchable.
		Switchable switchable = Switchable(0);
		Scenes.Coin(switchable.transform, WorldType.SHADOW, 0, 0);
		// A non-player physics body overlaps the coin; per the comment above, it must not lock the
		// switchable.
		Scenes.Box(Scenes.Make("Body"), 1, 1).gameObject.AddComponent<Rigidbody2D>();
		Host.Step();
		switchable.SwitchTo(WorldType.SHADOW, 0, true);
		Assert.True(InShadow(switchable));

		switchable.disableSwitching();
		// While switching is disabled, the request is held and the children stay as they were;
		// enableSwitching then applies it at once.
		switchable.SwitchTo(WorldType.EARTH, 0, true);
		Assert.True(InShadow(switchable));
		switchable.enableSwitching();
		Assert.False(InShadow(switchable));
	}

	[Fact]
	public void AnimatedSwitchesWaitTheirDelay()
	{
		Switchable flip = Switchable(0);
		flip.flipDelay = 0.5f;
		Switchable near = Switchable(10);
		near.useYDelay = true;
		Switchable far = Switchable(20);
		far.useYDelay = true;
		// The last switch is not animated, so it ignores its flipDelay and switches at once.
		Switchable still = Switchable(0);
		still.flipDelay = 0.5f;
		Host.Step();

		foreach (Switchable switchable in new[] { flip, near, far })
		{
			switchable.SwitchTo(WorldType.SHADOW, 0, true);
		}
		still.SwitchTo(WorldType.SHADOW, 0, false);
		Assert.True(InShadow(far));
		Assert.True(InShadow(still));
		Assert.False(InShadow(near));
		Host.Step(10);
		// The switchable at y 10 switches within 10 frames, while the one with a 0.5 delay needs
		// up to 21 frames more.
		Assert.True(InShadow(near));
		Assert.False(InShadow(flip));
		Host.Step(21);
		Assert.True(InShadow(flip));
	}
}
