/*
 * Checks dying and what follows it in a played game. Steering the player into a placed coin and on
 * to death counts one death and some play time; the level then reloads with the coins reset. In a
 * climbing level, falling below the screen kills the player and stops the camera following.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// Dying and the restart.
/// </summary>
public class DeathTests : EngineTest
{
	[Fact]
	public void SteeringOffTheCoinsOntoTheSpikesKillsAndRestartsTheLevel()
	{
		Game game = Play();
		Player player = ThePlayer(game);
		Level first = game.currentLevel;
		Host.SetAxis("Horizontal", -1);
		Host.Step(20);
		Host.ClearInput();
		// A coin under the level's fourth child, directly below the player at y -35, widened to 6
		// so it still lies in the player's path.
		Coin coin = Scenes.Coin(first.transform.GetChild(3), WorldType.EARTH, player.transform.position.x, -35);
		coin.GetComponent<Collider2D>().size = new Vector2(6, 1);

		StepUntil(() => player.characterState == Player.CharacterState.DISABLED);
		PlayerProfile profile = Profiles.getActive();
		Assert.Equal(1, profile.getDeaths());
		Assert.True(profile.getPlayTime() > 0.5f);
		Assert.Equal(1, player.coinHolderEarth.numberOfCoins);
		Assert.False(player.codeHead.activeSelf);
		Assert.NotNull(player.transform.GetChild(player.transform.childCount - 1).GetComponent<PlayerDie>());

		// Within 120 steps the player is back to DEFAULT: the old level is destroyed, Tutorial00
		// is loaded again, the player is back near (0, -2) and the collected coin is gone, while
		// the death count stays at one.
		StepUntil(() => player.characterState == Player.CharacterState.DEFAULT, 120);
		Assert.True(first == null);
		Assert.Equal("Tutorial00", game.currentLevel.name);
		Assert.Equal(0f, player.transform.position.x);
		Assert.InRange(player.transform.position.y, -2.1f, -2f);
		Assert.Equal(0, player.coinHolderEarth.numberOfCoins);
		Assert.Equal(0, player.coinHolderEarth.transform.childCount);
		Assert.Equal(1, profile.getDeaths());
	}

	[Fact]
	public void FallingBelowTheScreenInAClimbingLevelKills()
	{
		Host.RegisterScene("Climb", () =>
		{
			// The camera's base offset of 0.05 in y is what the first assert reads back as the gap
			// between the desired and current camera height.
			Scenes.Level("Climb", new Vector2(0, 0), new Vector2(0, 100), new Vector2(0, 2), "Tutorial00").baseCameraOffset = new Vector2(0, 0.05f);
		});
		Game game = Play("Climb");
		Player player = ThePlayer(game);
		Assert.True(game.currentLevel.isDownToUpLevel);
		FollowCam camera = Find<FollowCam>("MainCamera");
		Assert.Equal(0.05f, camera.CalculateDesiredPosition().y - camera.transform.position.y, 3);

		StepUntil(() => player.characterState == Player.CharacterState.DISABLED, 120);
		// Death comes when the player is more than a screen height below the camera, which then
		// stops following.
		Assert.True(player.transform.position.y < camera.transform.position.y - Game.SCREEN_HEIGHT);
		Assert.True(camera.followDisabled);
		Assert.Equal(1, Profiles.getActive().getDeaths());
	}
}
