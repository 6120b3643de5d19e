/*
 * Exercises the two bubble kinds in a rigged level. Ground bubbles are spawned by a shooter,
 * pushed along the shooter's turn and taken back when the shooter is disabled; they lift a
 * shrunken player or burst under a normal one. Flying bubbles are launched by a mouth shooter and
 * burst after their lifetime. Each test builds its bubbles through Bubble or GroundBubble, drives
 * time with Host.Step, then checks positions, velocities, animator flags, played clips and
 * destruction.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// Ground bubbles and flying bubbles.
/// </summary>
public class BubbleTests : EngineTest
{
	private readonly Level level;
	private readonly Player player;

	public BubbleTests()
	{
		level = Rig();
		player = Find<Player>("Player");
	}

	/// <summary>
	/// Gives the object an animator, a sound source and a body with gravityScale 0 so gravity does
	/// not pull it, sizes it with Scenes.Box(go, 2, 2), then adds the bubble script itself last.
	/// </summary>
	private static T Bubble<T>(GameObject go) where T : Component, new()
	{
		go.AddComponent<Animator>();
		go.AddComponent<AudioSource>();
		go.AddComponent<Rigidbody2D>().gravityScale = 0;
		Scenes.Box(go, 2, 2);
		return go.AddComponent<T>();
	}

	private GroundBubble GroundBubble(GameObject go)
	{
		GroundBubble bubble = Bubble<GroundBubble>(go);
		bubble.soundBubble = Scenes.Clips("bubble");
		return bubble;
	}

	[Fact]
	public void AGroundBubbleShooterSpawnsABubbleAndPushesItAlongItsTurn()
	{
		GameObject parent = Scenes.Make("Base", level.transform, 20, -10);
		// A quarter turn about z, so the shooter's (0, 600) force comes out pointing along -x in
		// the world.
		parent.transform.localRotation = Quaternion.Euler(0, 0, 90);
		GroundBubbleShooter shooter = Scenes.Add<GroundBubbleShooter>("Shooter", parent.transform);
		shooter.groundBubblePrefab = GroundBubble(Host.Asset("GroundBubble"));
		shooter.nextShootAfter = 1;
		shooter.force = new Vector2(0, 600);
		Host.Step();

		// Child 0 is the shooter and child 1 is the bubble it has just spawned at the base's world
		// position.
		Assert.Equal(2, parent.transform.childCount);
		Rigidbody2D bubble = parent.transform.GetChild(1).GetComponent<Rigidbody2D>();
		Assert.Equal(new Vector3(20, -10, 0).ToString(), bubble.transform.position.ToString());
		Host.Step(30);
		// Still unpushed 31 steps after spawning; the push lands within the next two steps, and
		// its velocity of (-10, 0) points left, as the quarter turn predicts.
		Assert.Equal(Vector2.zero.ToString(), bubble.velocity.ToString());
		Host.Step(2);
		Assert.Equal(new Vector2(-10, 0).ToString(), bubble.velocity.ToString());
		Host.Step(61);
		// 61 more steps bring a second bubble, so the base has three children.
		Assert.Equal(3, parent.transform.childCount);

		// Disabled, the shooter takes away only a bubble it has not pushed yet.
		shooter.enabled = false;
		Host.Step();
		Assert.Equal(2, parent.transform.childCount);
		shooter.enabled = true;
		// After 33 steps the newest bubble has been pushed, so disabling the shooter now leaves it
		// in place and the count stays at three.
		Host.Step(33);
		shooter.enabled = false;
		Host.Step();
		Assert.Equal(3, parent.transform.childCount);
	}

	[Fact]
	public void ASmallPlayerIsCaughtByAGroundBubbleAndRises()
	{
		GroundBubble bubble = GroundBubble(Scenes.Make("GroundBubble", level.transform, 0, -12));
		// Kinematic, so the frame loop does not move the bubble.
		bubble.GetComponent<Rigidbody2D>().isKinematic = true;
		player.Shrink(player.transform.position, Quaternion.identity, 0.2f, 3f);
		StepUntil(() => player.characterState == Player.CharacterState.IN_BUBBLE);
		Host.Step();

		// The caught bubble is destroyed at the end of a frame, so one extra Step is taken before
		// checking that it equals null.
		Assert.True(bubble == null);
		Assert.True(player.playerBubble.GetBool("enabled"));
		Host.Step(20);
		float y = player.transform.position.y;
		Host.Step(20);
		// While in the bubble the player rises 0.75 times ySpeed per step, so 20 steps give 15
		// times ySpeed, checked to one decimal place.
		Assert.Equal(0.75f * player.ySpeed * 20, player.transform.position.y - y, 1);

		Host.SetButton("Action", true);
		Host.Step(20);
		y = player.transform.position.y;
		// Holding Action for 20 steps stops the rise, so y stays put, to one decimal, over the
		// next 60 steps.
		Host.Step(60);
		Assert.Equal(y, player.transform.position.y, 1);
	}

	[Fact]
	public void ANormalPlayerBurstsAGroundBubbleAndBouncesBackAtHalfSpeed()
	{
		GroundBubble bubble = GroundBubble(Scenes.Make("GroundBubble", level.transform, 0, -12));
		bubble.GetComponent<Rigidbody2D>().isKinematic = true;
		float y = player.transform.position.y, fall = 0;
		// Steps until the bubble disables itself, at most 100 times, keeping the last step's
		// change in y as fall, which is negative while falling.
		for (int i = 0; bubble.enabled && i < 100; i++)
		{
			Host.Step();
			fall = player.transform.position.y - y;
			y = player.transform.position.y;
		}
		Host.Step();

		// The burst sets the animator's burst flag; with fall at -0.4 per step, the following step
		// must lift the player by 0.14 to 0.2.
		Assert.True(bubble.GetComponent<Animator>().GetBool("burst"));
		// Half the fall speed upwards, less one frame of the player's own turn deceleration.
		Assert.InRange(player.transform.position.y - y, -fall / 2 - 0.06f, -fall / 2);
		// The bubble still exists one step after bursting.
		Assert.True(bubble != null);
	}

	[Fact]
	public void ABubbleShooterLaunchesDriftingBubblesThatBurstAfterTheirLifetime()
	{
		BubbleShooter shooter = Scenes.Add<BubbleShooter>("Shooter", Scenes.Make("Base", level.transform, 20, -10).transform);
		shooter.mouthAnimator = shooter.gameObject.AddComponent<Animator>();
		GameObject prefab = Host.Asset("Bubble");
		prefab.AddComponent<KillOnHit>();
		shooter.bubblePrefab = Bubble<Bubble>(prefab);
		shooter.bubblePrefab.soundBubble = Scenes.Clips("pop");
		shooter.bubblePrefab.lifetime = 1;
		Host.Step();

		// Child 0 of the base is the shooter and child 1 is the spawned bubble.
		Bubble bubble = shooter.transform.parent.GetChild(1).GetComponent<Bubble>();
		Assert.True(shooter.mouthAnimator.GetBool("opened"));
		Host.Step(5);
		Assert.Equal(new Vector3(20, -10, 0).ToString(), bubble.transform.position.ToString());

		// The mouth-opened message clears the mouth flag and releases the bubble, which until now
		// stayed at the base's position.
		shooter.gameObject.SendMessage("OnMouthOpened");
		Assert.False(shooter.mouthAnimator.GetBool("opened"));
		Host.Step(30);
		Rigidbody2D body = bubble.GetComponent<Rigidbody2D>();
		// After 30 steps the x velocity is 150/60, that is 2.5, to three decimals, and the bubble
		// is rising.
		Assert.Equal(150f / 60, body.velocity.x, 3);
		Assert.True(body.velocity.y > 0);
		Assert.True(bubble.transform.position.x > 21);
		Assert.True(bubble.GetComponent<KillOnHit>().enabled);

		// 32 more steps pass the lifetime of 1: the kill is switched off, the destroy flag is set
		// and exactly one clip has played.
		Host.Step(32);
		Assert.False(bubble.GetComponent<KillOnHit>().enabled);
		Assert.True(bubble.GetComponent<Animator>().GetBool("destroy"));
		Assert.Single(bubble.audio.played);
		// Destruction waits for the animation-complete message and then for the end of a frame.
		bubble.gameObject.SendMessage("OnAnimationComplete");
		Host.Step();
		Assert.True(bubble == null);
	}
}
