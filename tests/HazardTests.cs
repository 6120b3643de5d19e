/*
 * Lets the player fall from the origin through the empty Rig level and places hazards, shooters,
 * the shadow dog and moving parts in its path. Each test then steps frames and reads positions,
 * velocities, child counts and the active profile's deaths. The constructor rebuilds the level and
 * finds the player for every test, because xUnit makes a new instance per test. Spikes and Prefab
 * are the builders the tests share.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// Hazards, shooters, the shadow dog and the moving parts.
/// </summary>
public class HazardTests : EngineTest
{
	/// <summary>
	/// Every object the tests add is parented to this level's transform, and each test gets a fresh
	/// level.
	/// </summary>
	private readonly Level level;
	private readonly Player player;

	public HazardTests()
	{
		level = Rig();
		player = Find<Player>("Player");
	}

	private KillOnHit Spikes(float y)
	{
		// The spikes are centred at x 0, right below the falling player, and Box gives them a 10
		// by 1 shape to pass through.
		KillOnHit spikes = Scenes.Add<KillOnHit>("Spikes", level.transform, 0, y);
		Scenes.Box(spikes.gameObject, 10, 1);
		return spikes;
	}

	[Fact]
	public void KillOnHitKillsAPlayerWhoIsNotInvincibleWhileEnabled()
	{
		// Only the spikes at -40 may kill: the first are disabled and the second are passed while
		// invincible, so deaths stay 0 until then.
		Spikes(-10).enabled = false;
		Spikes(-20);
		Spikes(-40);
		StepUntil(() => player.transform.position.y < -15);
		player.isInvincible = true;
		StepUntil(() => player.transform.position.y < -25);
		player.isInvincible = false;
		Assert.Equal(0, Profiles.getActive().getDeaths());

		// A kill must leave the player DISABLED within 60 frames, add exactly one death and stop
		// the player between -42 and -38.
		StepUntil(() => player.characterState == Player.CharacterState.DISABLED, 60);
		Assert.Equal(1, Profiles.getActive().getDeaths());
		Assert.InRange(player.transform.position.y, -42, -38);
	}

	private static GameObject Prefab<T>(string name) where T : Component, new()
	{
		// The zero-gravity Rigidbody2D keeps a shot still until it is given a velocity, so the
		// velocity checks can compare exact values.
		GameObject prefab = Host.Asset(name);
		prefab.AddComponent<T>();
		prefab.AddComponent<Rigidbody2D>().gravityScale = 0;
		return prefab;
	}

	[Fact]
	public void ShootersShowTheirShotThenLaunchItAndStopWhenTheirWorldGoes()
	{
		// Both shooters sit in the earth part of a switchable at (20, -10), so switching it to
		// shadow at the end takes their world away.
		Switchable switchable = Scenes.Switchable(level.transform, 20, -10);
		GameObject world = Scenes.WorldPart(switchable, Game.TAG_EARTH);
		GameObject birdBase = Scenes.Make("BirdBase", world.transform);
		BirdShooter birds = Scenes.Add<BirdShooter>("Birds", birdBase.transform);
		birds.birdPrefab = Prefab<Bird>("Bird").GetComponent<Bird>();
		GameObject fireBase = Scenes.Make("FireBase", world.transform, 5, 0);
		// Turned 90 degrees about z, the fire base's shot is expected to leave along -x, while the
		// unturned bird leaves along +x at the same speed of 25.
		fireBase.transform.localRotation = Quaternion.Euler(0, 0, 90);
		FireballShooter fire = Scenes.Add<FireballShooter>("Fire", fireBase.transform);
		fire.fireballPrefab = Prefab<Fireball>("Fireball").GetComponent<Fireball>();
		// With the same show time, both shots launch on the same frame, so one step checks both.
		fire.showTime = birds.showTime;
		Host.Step(2);

		// The shooter object is the base's first child, so the shown shot is child 1; while shown,
		// the bird is still at half width.
		Transform bird = birdBase.transform.GetChild(1);
		Assert.Equal(new Vector2(0.5f, 1).ToString(), ((Vector2)bird.localScale).ToString());
		Assert.Equal(new Vector3(20.2f, -10, 0).ToString(), bird.position.ToString());
		Rigidbody2D fireball = fireBase.transform.GetChild(1).rigidbody2D;
		Assert.True(fireball.isKinematic);
		// After 2 + 59 frames of showing, both shots are still at rest; the 62nd frame launches
		// them and turns the fireball non-kinematic.
		Host.Step(59);
		Assert.Equal(Vector2.zero.ToString(), fireball.velocity.ToString());
		Assert.Equal(Vector2.zero.ToString(), bird.rigidbody2D.velocity.ToString());

		Host.Step();
		Assert.False(fireball.isKinematic);
		Assert.Equal(new Vector2(-25, 0).ToString(), fireball.velocity.ToString());
		Assert.Equal(new Vector2(25, 0).ToString(), bird.rigidbody2D.velocity.ToString());
		Host.Step(7);
		Assert.True(fireball.transform.position.x < 25);
		Assert.Equal(Vector3.one.ToString(), bird.localScale.ToString());

		Host.Step(130);
		// After 130 more frames, each base holds its shooter and two shots; once the earth part is
		// switched off, 200 frames later only two children are left.
		Assert.Equal(3, birdBase.transform.childCount);
		Assert.Equal(3, fireBase.transform.childCount);
		switchable.SwitchTo(WorldType.SHADOW, 0, false);
		Host.Step(200);
		Assert.Equal(2, birdBase.transform.childCount);
		Assert.Equal(2, fireBase.transform.childCount);
	}

	[Fact]
	public void AFireballImpactPointPlaysOncePerPass()
	{
		// The fireball starts inside the impact box, and that alone must not set contact; it has
		// to leave (x 30) and come back (x 20, then 20.5). Moving within the box must not play a
		// second sound.
		FireballImpactPoint impact = Scenes.Add<FireballImpactPoint>("Impact", level.transform, 20, -10);
		impact.animator = impact.gameObject.AddComponent<Animator>();
		impact.gameObject.AddComponent<AudioSource>();
		Scenes.Box(impact.gameObject, 2, 2);
		GameObject fireball = Prefab<Fireball>("Fireball");
		fireball = (GameObject)Object.Instantiate(fireball, impact.transform.position, Quaternion.identity);
		Scenes.Box(fireball, 1, 1);
		Host.Step();
		Assert.False(impact.animator.GetBool("contact"));

		fireball.transform.position = new Vector3(30, -10, 0);
		Host.Step();
		fireball.transform.position = new Vector3(20, -10, 0);
		Host.Step();
		fireball.transform.position = new Vector3(20.5f, -10, 0);
		Host.Step();
		Assert.True(impact.animator.GetBool("contact"));
		Assert.Single(impact.audio.played);
	}

	[Fact]
	public void TheShadowDogAimsChargesLungesAndReturns()
	{
		// With no vertical speed, the player stays at the origin, left of the dog at (4, -2), so
		// the head turns to about 180 degrees.
		player.ySpeed = 0;
		ShadowDog dog = Scenes.Add<ShadowDog>("Dog", level.transform, 4, -2);
		Scenes.Make("chainstart", dog.transform);
		dog.dogHead = Scenes.Make("Head", dog.transform);
		dog.dogHead.AddComponent<Rigidbody2D>().gravityScale = 0;
		dog.prepareSource = Scenes.Add<AudioSource>("Prepare", dog.transform);
		dog.attackSource = Scenes.Add<AudioSource>("Attack", dog.transform);
		// Small counts and a short reset keep each phase brief: the attack sound replaces the
		// charge within 15 frames, and the lunge at -5 on x stops 4 frames later.
		dog.prepareCount = 10;
		dog.shootCount = 3;
		dog.resetTime = 0.5f;
		Host.Step(2);
		Assert.InRange(dog.dogHead.transform.rotation.eulerAngles.z, 175f, 185f);
		Assert.True(dog.prepareSource.isPlaying);

		StepUntil(() => dog.attackSource.isPlaying, 15);
		Assert.False(dog.prepareSource.isPlaying);
		Assert.Equal(-5f, dog.dogHead.rigidbody2D.velocity.x, 0);
		Host.Step(4);
		Assert.Equal(Vector2.zero.ToString(), dog.dogHead.rigidbody2D.velocity.ToString());
		// After a lunge, the head hangs from the level rather than the dog, past x 3.5 toward the
		// player.
		Assert.Same(level.transform, dog.dogHead.transform.parent);
		Assert.True(dog.dogHead.transform.position.x < 3.5f);

		// Out of reach, so the dog does not charge again once it is back.
		player.isInvincible = true;
		// 60 frames, more than the 0.5 reset time, bring the head back to the dog's own position.
		Host.Step(60);
		Assert.Equal(new Vector3(4, -2, 0).ToString(), dog.dogHead.transform.position.ToString());

		// Switched off after a lunge and on again before the reset: it charges afresh, then stops.
		player.isInvincible = false;
		StepUntil(() => dog.dogHead.rigidbody2D.velocity.x < 0, 15);
		Host.Step(4);
		// Turning the dog off and on mid-lunge must not keep the attack sound going; it charges
		// afresh within 15 frames and stops again after its lunge.
		dog.gameObject.SetActive(false);
		dog.gameObject.SetActive(true);
		Host.Step(2);
		Assert.False(dog.attackSource.isPlaying);
		StepUntil(() => dog.attackSource.isPlaying, 15);
		Host.Step(4);
		Assert.Equal(Vector2.zero.ToString(), dog.dogHead.rigidbody2D.velocity.ToString());
	}

	[Fact]
	public void MoverRotateMeAndDestroyAfterRunOverFrames()
	{
		// The platform starts on A at x 20 and moves toward B at x 30 over 0.5 seconds, then waits
		// 0.5 in each corner.
		Mover mover = Scenes.Add<Mover>("Mover", level.transform);
		mover.startPoint = Scenes.Make("A", level.transform, 20, -10).transform;
		mover.endPoint = Scenes.Make("B", level.transform, 30, -10).transform;
		mover.target = Scenes.Make("Platform", level.transform, 20, -10);
		mover.duration = 0.5f;
		mover.waitInCorner = 0.5f;
		RotateMe turner = Scenes.Add<RotateMe>("Turner", level.transform);
		turner.rotateSpeed = 2;
		DestroyAfter timed = Scenes.Add<DestroyAfter>("Timed", level.transform);
		timed.lifetime = 0.5f;
		Host.Step(10);
		// Ten frames give 20 degrees, so the turner advances 2 degrees per frame at this rate.
		Assert.Equal(20f, turner.transform.localRotation.eulerAngles.z, 2);
		float x = mover.target.transform.position.x;
		Assert.InRange(x, 20.1f, 25);

		// With the time scale at 0, 60 frames change nothing: the timed object survives and the
		// platform keeps its x. So all three run on scaled time.
		Time.timeScale = 0;
		Host.Step(60);
		Assert.True(timed != null);
		Assert.Equal(x, mover.target.transform.position.x);
		Time.timeScale = 1;
		// 10 + 30 scaled frames (40 in all) pass the 0.5-second move and lifetime. The platform
		// then waits at 30 for 20 frames and is back at 20 after 40 more.
		Host.Step(30);
		Assert.Equal(30f, mover.target.transform.position.x);
		Assert.True(timed == null);
		Host.Step(20);
		Assert.Equal(30f, mover.target.transform.position.x);
		Host.Step(40);
		Assert.Equal(20f, mover.target.transform.position.x);
	}
}
