/*
 * Lets the player fall from the origin onto mushrooms placed under a turned parent inside a
 * switchable at (0, -10). It then checks state changes, invincibility, one frame's movement and
 * when a requested world switch takes effect. At creation, the holder's first child is its
 * inactive shadow part, so SwitchedToShadow reads whether a switch to shadow has been applied yet.
 * Move measures the player's displacement over a single frame, which the tests compare with forces
 * and tilt angles.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// Bouncy, shrink and cannon mushrooms.
/// </summary>
public class MushroomTests : EngineTest
{
	private readonly Level level;
	private readonly Player player;
	private readonly Switchable holder;

	public MushroomTests()
	{
		level = Rig();
		player = Find<Player>("Player");
		holder = Scenes.Switchable(level.transform, 0, -10);
		Scenes.WorldPart(holder, Game.TAG_SHADOW_WORLD).SetActive(false);
	}

	/// <summary>
	/// A mushroom under a turned parent, as in the scenes.
	/// </summary>
	private T Mushroom<T>(float angle) where T : Component, new()
	{
		// The tilt comes from the parent's rotation, which is why the cannon tests read the angle
		// from the parent.
		GameObject parent = Scenes.Make("Base", holder.transform);
		parent.transform.localRotation = Quaternion.Euler(0, 0, angle);
		T mushroom = Scenes.Add<T>(typeof(T).Name, parent.transform);
		mushroom.gameObject.AddComponent<Animator>();
		mushroom.gameObject.AddComponent<AudioSource>();
		Scenes.Box(mushroom.gameObject, 2, 1);
		return mushroom;
	}

	private Vector3 Move()
	{
		Vector3 before = player.transform.position;
		Host.Step();
		return player.transform.position - before;
	}

	private bool SwitchedToShadow()
	{
		return holder.transform.GetChild(0).gameObject.activeSelf;
	}

	[Fact]
	public void ABouncyMushroomBouncesThePlayerAlongItsTilt()
	{
		// A -30 degree tilt points the bounce toward +x. The y move is force × cos 30 = 0.866 ×
		// force, and x/y = tan 30 = 0.577.
		BouncyMushroom mushroom = Mushroom<BouncyMushroom>(-30);
		mushroom.soundBounce = Scenes.Clips("bounce");
		mushroom.invincibleTime = 0.5f;
		StepUntil(() => player.characterState == Player.CharacterState.JUMP);

		Assert.True(player.isInvincible);
		Assert.True(mushroom.GetComponent<Animator>().GetBool("bounce"));
		// A switch requested during the bounce is held back: it is not applied on the next frame
		// but within 18 more.
		holder.SwitchTo(WorldType.SHADOW, 0, false);
		Vector3 move = Move();
		Assert.Equal(mushroom.bounceForce * 0.866f, move.y, 1);
		Assert.Equal(0.577f, move.x / move.y, 2);
		Assert.False(SwitchedToShadow());
		Host.Step(18);
		Assert.True(SwitchedToShadow());
		// The 0.5-second invincibility has ended about 31 frames after the bounce.
		Host.Step(12);
		Assert.False(player.isInvincible);

		player.isSmall = true;
		// A small player bounced with a unit up vector is expected to rise about 1.3 in one frame.
		player.Bounce(new Vector3(0, 1));
		Assert.Equal(1.3f, Move().y, 1);
	}

	[Fact]
	public void AShrinkMushroomShrinksAndShootsThePlayerWhoGrowsBack()
	{
		ShrinkMushroom mushroom = Mushroom<ShrinkMushroom>(0);
		mushroom.soundShrink = Scenes.Clips("shrink");
		// isLeft with a push of 0.5 makes the shot player move -0.5 on x per frame.
		mushroom.isLeft = true;
		mushroom.pushForce = 0.5f;
		mushroom.shrinkTime = 1f;
		StepUntil(() => player.characterState == Player.CharacterState.SHOOT_SHRINK_PREPRE);
		Assert.True(player.isInvincible);
		Assert.True(mushroom.GetComponent<Animator>().GetBool("shrink"));

		StepUntil(() => player.isSmall, 30);
		Assert.Equal(Player.CharacterState.SHOOT_SHRINK, player.characterState);
		Assert.Equal(0.25f, player.transform.localScale.x, 3);
		Assert.False(player.isInvincible);
		Assert.True(player.codeHead.activeSelf);
		Vector3 move = Move();
		Assert.Equal(-0.5f, move.x, 1);

		// With a shrink time of 1, the player is still small 56 frames after the shot and back to
		// scale 1 after 70 more.
		Host.Step(55);
		Assert.True(player.isSmall);
		Host.Step(70);
		Assert.False(player.isSmall);
		Assert.Equal(1f, player.transform.localScale.x);
	}

	private CannonMushroom Cannon(float angle)
	{
		CannonMushroom cannon = Mushroom<CannonMushroom>(angle);
		cannon.sndBarrelLaunch = Scenes.Clips("launch");
		cannon.barrelRotateSource = Scenes.Add<AudioSource>("Rotate", cannon.transform);
		cannon.shootSource = Scenes.Add<AudioSource>("Shoot", cannon.transform);
		// The barrel turns 1 degree per frame while the player is inside, as the angle + 1 check
		// after one frame shows.
		cannon.rotateSpeed = 1;
		cannon.pushForce = 1;
		cannon.cameraOffset = new Vector2(0, 2);
		return cannon;
	}

	[Fact]
	public void ACannonTakesThePlayerInTurnsAndFiresOnAction()
	{
		CannonMushroom cannon = Cannon(0);
		FollowCam camera = Find<FollowCam>("MainCamera");
		StepUntil(() => player.characterState == Player.CharacterState.IN_CANNON);
		Assert.Equal(new Vector2(0, -1).ToString(), camera.offset.ToString());
		Assert.True(player.mobileUI.shootUpImage.gameObject.activeSelf);
		Assert.True(cannon.barrelRotateSource.isPlaying);

		Host.Step(20);
		float angle = cannon.transform.parent.localRotation.eulerAngles.z;
		// In the cannon, the player does not move while the barrel keeps turning.
		Assert.Equal(Vector3.zero.ToString(), Move().ToString());
		Assert.Equal(angle + 1, cannon.transform.parent.localRotation.eulerAngles.z, 2);

		// Holding Action for two frames fires; input is cleared at once so it does not fire again.
		Host.SetButton("Action", true);
		Host.Step(2);
		Host.ClearInput();
		angle = cannon.transform.parent.localRotation.eulerAngles.z * Mathf.Deg2Rad;
		Assert.Equal(Player.CharacterState.SHOOT_CANNON, player.characterState);
		Assert.Equal(new Vector2(0, -3).ToString(), camera.offset.ToString());
		Assert.True(cannon.GetComponent<Animator>().GetBool("shoot"));
		Assert.False(cannon.barrelRotateSource.isPlaying);
		Vector3 move = Move();
		// The shot follows the barrel: for a barrel angle a, the move gives -x/y = tan a.
		Assert.Equal((float)System.Math.Tan(angle), -move.x / move.y, 2);
		holder.SwitchTo(WorldType.SHADOW, 0, false);
		Assert.False(SwitchedToShadow());
		// As with the bounce, the pending switch to shadow is applied within 20 frames.
		Host.Step(20);
		Assert.True(SwitchedToShadow());
	}

	[Fact]
	public void ACannonTurnedClockwiseTurnsBackToItsFixedAngleAndStops()
	{
		// Starting at 350 with a fixed angle of 340, the barrel turns clockwise, stops at 340
		// within 40 frames, turns the player to match and silences the rotate sound. The player
		// stays in the cannon until input arrives.
		CannonMushroom cannon = Cannon(350);
		cannon.useFixedAngle = true;
		cannon.fixedAngleZ = 340;
		StepUntil(() => player.characterState == Player.CharacterState.IN_CANNON);
		Host.Step(40);
		Assert.Equal(340f, cannon.transform.parent.localRotation.eulerAngles.z, 2);
		Assert.Equal(340f, player.transform.localRotation.eulerAngles.z, 2);
		Assert.False(cannon.barrelRotateSource.isPlaying);
		Assert.Equal(Player.CharacterState.IN_CANNON, player.characterState);

		// Up on the vertical axis fires as the Action button does.
		Host.SetAxis("Vertical", 1);
		Host.Step(2);
		Assert.Equal(Player.CharacterState.SHOOT_CANNON, player.characterState);
	}
}
