/*
 * Tests for starting a level, player motion, falling and the camera. Each test builds or loads a
 * level and advances the simulation frame by frame with Host.Step, driving input through
 * Host.SetAxis and Host.SetButton. It then checks positions, animator parameters and the camera's
 * desired position against the player's speeds and the screen size.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// Starting a level; moving, falling and the camera.
/// </summary>
public class StartAndMoveTests : EngineTest
{
	[Fact]
	public void ALevelOpenedAloneBringsTheGameWhichHandsOverControl()
	{
		Application.LoadLevel("Tutorial00");
		Host.Step();
		// One frame after loading the level, no object tagged Game exists yet; the test needs two
		// more frames before it can find one.
		Assert.Null(GameObject.FindGameObjectWithTag("Game"));
		Host.Step(2);

		Game game = Find<Game>("Game");
		Player player = ThePlayer(game);
		Assert.Equal("Tutorial00", game.currentLevel.name);
		Assert.Equal(Player.CharacterState.DEFAULT, player.characterState);
		Assert.False(player.isInvincible);
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(0f, player.transform.position.x);
		// The player starts at x 0, with y between -2.1 and -2.
		Assert.InRange(player.transform.position.y, -2.1f, -2f);
		Vector3 camera = GameObject.FindGameObjectWithTag("MainCamera").transform.position;
		Assert.Equal(0f, camera.x);
		// The camera starts one screen height below the origin, compared to three decimal places.
		Assert.Equal(-Game.SCREEN_HEIGHT, camera.y, 3);
	}

	[Fact]
	public void ALevelTakesItsDirectionFromItsPoints()
	{
		// In each level the second point lies away from the first mainly along one axis, and the
		// asserts expect that axis and its sign to set exactly one direction flag.
		Level right = Scenes.Level("Right", new Vector2(0, 0), new Vector2(60, 5), new Vector2(1, 0), null);
		Level down = Scenes.Level("Down", new Vector2(0, 0), new Vector2(5, -60), new Vector2(1, 0), null);
		Level up = Scenes.Level("Up", new Vector2(0, 0), new Vector2(0, 60), new Vector2(1, 0), null);
		// With no spawn point, the level's own start point is expected to take its place after a
		// frame.
		up.spawnPoint = null;
		Host.Step();

		Assert.True(right.isLeftToRightLevel && !right.isUpToDownLevel && !right.isDownToUpLevel);
		Assert.True(down.isUpToDownLevel && !down.isLeftToRightLevel && !down.isDownToUpLevel);
		Assert.True(up.isDownToUpLevel && !up.isLeftToRightLevel && !up.isUpToDownLevel);
		Assert.Same(up.startPoint, up.spawnPoint);
	}

	/// <summary>
	/// Average y change per frame over the given number of frames, negative while falling; for
	/// example, y going from -10 to -14 over 20 frames gives -0.2. frames must not be zero.
	/// </summary>
	private static float FallPerFrame(Player player, int frames)
	{
		float start = player.transform.position.y;
		Host.Step(frames);
		return (player.transform.position.y - start) / frames;
	}

	[Fact]
	public void FallingSettlesAtYSpeedAndTheRobeFallsFaster()
	{
		Game game = Play();
		Player player = ThePlayer(game);
		// The level's end point is moved 1000 units down, well below the fall measured here.
		game.currentLevel.endPoint.position = new Vector3(0, -1000, 0);
		// Thirty frames let the fall speed settle before it is measured.
		Host.Step(30);
		Assert.Equal(player.ySpeed, -FallPerFrame(player, 20), 0.01f);
		// The animator's yVel is expected to be the negative of ySpeed.
		Assert.Equal(player.ySpeed, -player.GetComponent<Animator>().GetFloat("yVel"), 0.01f);

		Host.SetButton("Action", true);
		// Holding Action for 40 frames lets the fall settle at the robe speed.
		Host.Step(40);
		Assert.Equal(player.ySpeedRobe, -FallPerFrame(player, 20), 0.01f);
		Assert.True(player.fallFastSource.isPlaying);
		Assert.True(player.GetComponent<Animator>().GetBool("robe"));
	}

	[Fact]
	public void HorizontalAcceleratesUpToXSpeedTiltsAndStopsWhenReleased()
	{
		Player player = ThePlayer(Play());
		Host.SetAxis("Horizontal", 1);
		Host.Step(5);
		float early = player.transform.position.x;
		// After 5 frames the player is still below top speed: with xSpeed 0.2, x must lie between
		// 0.1 and 0.5.
		Assert.InRange(early, 0.1f, 5 * player.xSpeed / 2);
		Host.Step(40);
		float x = player.transform.position.x;
		Host.Step();
		// After 45 frames, one frame's move is within 0.01 of xSpeed.
		Assert.InRange(player.transform.position.x - x, player.xSpeed - 0.01f, player.xSpeed);
		// The head is tilted 350 degrees, which is -10 because euler angles wrap into 0 to 360.
		Assert.Equal(350f, player.codeHead.transform.localRotation.eulerAngles.z, 0);

		Host.ClearInput();
		Host.Step(15);
		x = player.transform.position.x;
		Host.Step();
		// Fifteen frames after release the player no longer moves from one frame to the next.
		Assert.Equal(x, player.transform.position.x);
	}

	[Fact]
	public void TheCameraKeepsInsideTheLevel()
	{
		Game game = Play();
		FollowCam camera = Find<FollowCam>("MainCamera");
		game.player.transform.position = new Vector3(-6, -3, 0);
		// ToString rounds each component to one decimal place, so these comparisons tolerate small
		// float error.
		Assert.Equal(new Vector3(0, -7.5f, -10).ToString(), camera.CalculateDesiredPosition().ToString());
		game.player.transform.position = new Vector3(3, -50, 0);
		Assert.Equal(new Vector3(0, -53, -10).ToString(), camera.CalculateDesiredPosition().ToString());
		game.player.transform.position = new Vector3(0, -200, 0);
		// However far the player falls, the camera's y is held at -92.5.
		Assert.Equal(new Vector3(0, -92.5f, -10).ToString(), camera.CalculateDesiredPosition().ToString());

		NewRun();
		game = Play("Tutorial01");
		camera = Find<FollowCam>("MainCamera");
		// On Tutorial01 the camera x stays between SCREEN_WIDTH and 60 - SCREEN_WIDTH, following
		// the player only in between.
		Assert.Equal(Game.SCREEN_WIDTH, camera.CalculateDesiredPosition().x);
		game.player.transform.position = new Vector3(30, 0, 0);
		Assert.Equal(30f, camera.CalculateDesiredPosition().x);
		game.player.transform.position = new Vector3(59, 0, 0);
		Assert.Equal(60 - Game.SCREEN_WIDTH, camera.CalculateDesiredPosition().x);
	}

	[Fact]
	public void ACameraOffsetZoneShiftsTheCameraWhileThePlayerIsInside()
	{
		Game game = Play();
		FollowCam camera = Find<FollowCam>("MainCamera");
		GameObject zone = Scenes.Make("Zone", game.currentLevel.transform, 0, -12);
		zone.AddComponent<CameraOffsetZone>().changeOffset = new Vector2(1, -2);
		Scenes.Box(zone, 20, 4);

		StepUntil(() => game.player.transform.position.y < -12);
		// Inside the zone, the offset is the base (0, -3) plus the zone's (1, -2), giving (1, -5);
		// after leaving, it returns to (0, -3).
		Assert.Equal(new Vector2(1, -5).ToString(), camera.offset.ToString());
		StepUntil(() => game.player.transform.position.y < -20);
		Assert.Equal(new Vector2(0, -3).ToString(), camera.offset.ToString());
	}
}
