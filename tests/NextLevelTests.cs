/*
 * Plays Tutorial00 and follows the player through the hand-over to the next level, the ending, the
 * L-M-I skip cheat and the debug keys. Each test checks the active profile, the current level and
 * the time scale. HoldSkipKeys and Press hold keys for a single frame and then clear input, so
 * each call counts as one press.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The next level, the skip cheat and the debug keys.
/// </summary>
public class NextLevelTests : EngineTest
{
	[Fact]
	public void PassingTheEndPointStitchesTheNextLevelOnAndHandsOver()
	{
		Game game = Play();
		Player player = ThePlayer(game);
		Level first = game.currentLevel;
		// During the hand-over, the profile already names Tutorial01, the new start lies on the
		// old end, time is frozen and the player is disabled. Frames still run while the time
		// scale is 0.
		StepUntil(() => game.currentLevel.name == "Tutorial01");

		PlayerProfile profile = Profiles.getActive();
		Assert.Equal(1, profile.getCurrentLevel());
		Assert.Equal("Tutorial01", profile.getCurrentLevelname());
		Assert.Equal(first.endPoint.position.ToString(), game.currentLevel.startPoint.position.ToString());
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal(Player.CharacterState.DISABLED, player.characterState);

		Host.Step(100);
		Assert.True(first != null);
		// The old level is removed on the 121st frame, and play resumes with the player near (2,
		// -100).
		Host.Step(21);
		Assert.True(first == null);
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(Player.CharacterState.DEFAULT, player.characterState);
		Assert.InRange(player.transform.position.x, 1.9f, 2.1f);
		Assert.InRange(player.transform.position.y, -100.1f, -99.9f);
	}

	[Fact]
	public void ReachingTheEndingReplacesTheScene()
	{
		Play("Tutorial01");
		// Holding right runs the player to the end of Tutorial01 within 400 frames.
		Host.SetAxis("Horizontal", 1);
		StepUntil(() => Host.loadedScene == "Ending", 400);
		Host.Step();

		// The Ending scene drops the game and the player but keeps the Profiles object, whose
		// progress now reads 100%.
		Assert.Null(GameObject.FindGameObjectWithTag("Game"));
		Assert.Null(GameObject.FindGameObjectWithTag("Player"));
		Assert.NotNull(GameObject.FindGameObjectWithTag("Profiles"));
		Assert.Equal("Ending", Profiles.getActive().getCurrentLevelname());
		Assert.Equal("100%", Profiles.getActive().getProgressString());
	}

	private static void HoldSkipKeys()
	{
		Host.SetKey(KeyCode.L, true);
		Host.SetKey(KeyCode.M, true);
		Host.SetKey(KeyCode.I, true);
		Host.Step();
		Host.ClearInput();
	}

	[Fact]
	public void LMISkipsALevelUntilTheCheatsAreUsedUp()
	{
		PlayerProfile profile = Profiles.FALLBACK;
		// The loop runs MAX_CHEATS - 1 times, so exactly one skip is left.
		for (int i = 1; i < Game.MAX_CHEATS; i++) profile.incCheatsUsed();
		Game game = Play();

		HoldSkipKeys();
		Host.Step(125);
		Assert.Equal("Tutorial01", game.currentLevel.name);
		Assert.Equal(Game.MAX_CHEATS, profile.getCheatsUsed());

		// With no cheats left, a second press changes neither the level nor the count.
		HoldSkipKeys();
		Host.Step(5);
		Assert.Equal("Tutorial01", profile.getCurrentLevelname());
		Assert.Equal(Game.MAX_CHEATS, profile.getCheatsUsed());
	}

	private static void Press(KeyCode key)
	{
		Host.SetKey(key, true);
		Host.Step();
		Host.ClearInput();
		Host.Step();
	}

	[Fact]
	public void DebugKeysSwitchWorldsStopTheMusicRestartAndSkip()
	{
		Game.DEBUG_MODE = true;
		Game game = Play();
		MusicChanger music = Find<MusicChanger>("MusicBox");
		// The test tracks the first child of the level's fifth child: Alpha1 and Alpha3 hide it,
		// and Alpha2 shows it.
		GameObject earthSpikes = game.currentLevel.transform.GetChild(4).GetChild(0).gameObject;

		Press(KeyCode.Alpha1);
		Assert.False(earthSpikes.activeSelf);
		Press(KeyCode.Alpha2);
		Assert.True(earthSpikes.activeSelf);
		Press(KeyCode.Alpha3);
		Assert.False(earthSpikes.activeSelf);

		// After F3 the music stays off, so switching worlds with Alpha1 leaves the shadow theme
		// silent 61 frames later.
		Press(KeyCode.F3);
		Press(KeyCode.Alpha1);
		Host.Step(61);
		Assert.Equal(0f, music.musicShadow.volume);

		Level first = game.currentLevel;
		// F1 restarts: the old level object is destroyed and Tutorial00 is current again, while F2
		// skips to Tutorial01.
		Press(KeyCode.F1);
		Host.Step();
		Assert.True(first == null);
		Assert.Equal("Tutorial00", game.currentLevel.name);

		Press(KeyCode.F2);
		Assert.Equal("Tutorial01", Profiles.getActive().getCurrentLevelname());
	}
}
