/*
 * Registers small Intro1, Intro2 and Intro3 scenes that hold only the objects the intro scripts
 * are given. The tests load them and step frames until each expected state appears, with each
 * StepUntil bound being the frame window the test allows. Animation events are sent by hand in the
 * order a clip would send them. PressEscape and the menu-button test check the same way out: the
 * scene becomes MainMenu, the time scale returns to 1 and MainScreen.firstTime is cleared.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The intro scenes, the ending, boot and the way back to the menu.
/// Animation events that Unity's clips would send are sent with SendMessage.
/// </summary>
public class SceneTests : EngineTest
{
	/// <summary>
	/// The scene builders assign these when their scene loads, so they are null until then, hence
	/// the null check before reading intro1.
	/// </summary>
	private IntroSceneMushroom intro1;
	private IntroScene2 intro2;
	private IntroScene3 intro3;

	public SceneTests()
	{
		Host.RegisterScene("Intro1", () =>
		{
			intro1 = Scenes.Add<IntroSceneMushroom>("Intro1");
			intro1.clouds = Scenes.Add<Animator>("Clouds", intro1.transform);
			intro1.clouds.gameObject.AddComponent<IntroSceneCloudsComplete>();
			// The stripes start inactive so the test can time when each appears and goes.
			intro1.stripes1 = Inactive("Stripes1");
			intro1.stripes2 = Inactive("Stripes2");
		});
		Host.RegisterScene("Intro2", () =>
		{
			intro2 = Scenes.Add<IntroScene2>("Intro2");
			intro2.cameraShake = Scenes.Add<CameraShake>("Camera");
			intro2.cameraShake.gameObject.AddComponent<Camera>();
			intro2.mushroom1 = Scenes.Add<Animator>("Mushroom").gameObject;
			intro2.alice = Character<IntroAlice>("Alice").gameObject;
			intro2.rabbit = Character<IntroRabbit>("Rabbit").gameObject;
			intro2.rabbitBody = Scenes.Make("Body", intro2.rabbit.transform);
			// There are six mushrooms; the test expects the first to appear before the rabbit's
			// fear and the last by the time Intro3 loads.
			intro2.mushrooms = new[] { Inactive("M1"), Inactive("M2"), Inactive("M3"), Inactive("M4"), Inactive("M5"), Inactive("M6") };
			intro2.mushroomsHolder1 = Scenes.Make("Holder1");
			intro2.mushroomsHolder2 = Scenes.Make("Holder2");
			intro2.endscreenAnimator = Scenes.Add<Animator>("EndScreen");
			intro2.endscreenAnimator.enabled = false;
			intro2.audioFallDown = Scenes.Add<AudioSource>("FallDown");
			intro2.audioEarthQuake = Scenes.Add<AudioSource>("EarthQuake");
			intro2.audioManyMushrooms = Scenes.Add<AudioSource>("ManyMushrooms");
			intro2.sndCrash = Scenes.Clip("crash");
		});
		Host.RegisterScene("Intro3", () =>
		{
			intro3 = Scenes.Add<IntroScene3>("Intro3");
			intro3.aliceAnimator = Scenes.Add<Animator>("Alice");
			intro3.rabbitAnimator = Scenes.Add<Animator>("Rabbit");
			intro3.walls = Scenes.Add<Animator>("Walls");
			intro3.foreground = Scenes.Add<AudioSource>("Foreground").gameObject;
			// The foreground sound plays from the start, so the test can wait for it to end.
			intro3.foreground.audio.Play();
		});
	}

	private static GameObject Inactive(string name)
	{
		GameObject go = Scenes.Make(name);
		go.SetActive(false);
		return go;
	}

	private static T Character<T>(string name) where T : Component, new()
	{
		T character = Scenes.Add<T>(name);
		character.gameObject.AddComponent<Animator>();
		character.gameObject.AddComponent<AudioSource>();
		return character;
	}

	[Fact]
	public void TheIntroPlaysThroughToTheActiveProfilesLevel()
	{
		// The music box exists before the intro starts, so the intro can move the menu track to
		// 120 seconds.
		MusicChanger music = Scenes.MusicBox();
		Application.LoadLevel("Intro1");
		StepUntil(() => intro1 != null && intro1.stripes1.activeSelf, 50);
		Assert.False(intro1.stripes2.activeSelf);
		StepUntil(() => intro1.stripes2.activeSelf, 13);
		StepUntil(() => !intro1.stripes1.activeSelf, 110);
		Assert.True(intro1.stripes2.activeSelf);
		StepUntil(() => !intro1.stripes2.activeSelf, 25);
		Assert.Equal(120f, music.musicMenu.time);

		// FlyDown sets slow at once and slower after 60 frames.
		intro1.gameObject.SendMessage("FlyDown");
		Assert.True(intro1.clouds.GetBool("slow"));
		Host.Step(59);
		Assert.False(intro1.clouds.GetBool("slower"));
		Host.Step(2);
		Assert.True(intro1.clouds.GetBool("slower"));

		// cloudsComplete leads to Intro2, whose fields are set by the time of the next check.
		intro1.clouds.gameObject.SendMessage("cloudsComplete");
		Host.Step(2);
		Assert.False(intro2.alice.activeSelf);
		// The camera starts at y 70.
		Assert.Equal(70f, intro2.cameraShake.transform.position.y);
		StepUntil(() => intro2.alice.activeSelf, 250);
		Assert.True(intro2.mushroom1.activeSelf);
		StepUntil(() => intro2.rabbit.activeSelf, 250);
		Assert.True(intro2.alice.GetComponent<Animator>().GetBool("happy"));
		StepUntil(() => intro2.mushrooms[0].activeSelf, 1200);
		// The rabbit keeps its body while the first mushroom is taken off its parent.
		Assert.Same(intro2.rabbitBody.transform.parent, intro2.rabbit.transform);
		Assert.Null(intro2.mushroom1.transform.parent);
		Assert.True(intro2.rabbit.GetComponent<Animator>().GetBool("fear"));
		// Intro3 loads only once the last mushroom is shown and the end screen animator is
		// enabled.
		StepUntil(() => Host.loadedScene == "Intro3", 300);
		Assert.True(intro2.mushrooms[5].activeSelf);
		Assert.True(intro2.endscreenAnimator.enabled);
		Assert.InRange(intro2.cameraShake.transform.position.x, 27, 29);

		Host.Step(2);
		Assert.True(intro3.aliceAnimator.GetBool("fallDown") && intro3.rabbitAnimator.GetBool("fallDown"));
		StepUntil(() => intro3.walls.GetBool("slower"), 130);
		Assert.True(intro3.aliceAnimator.GetBool("fallDownRobe"));
		StepUntil(() => intro3.walls.GetBool("slowest"), 70);
		StepUntil(() => !intro3.foreground.audio.isPlaying, 130);
		Host.Step(61);
		Assert.Equal(2f, intro3.aliceAnimator.transform.localScale.x);
		// After the foreground sound ends and 61 more frames, Alice is doubled in width; then the
		// active profile's level loads, which is Tutorial00 on a fresh profile.
		StepUntil(() => Host.loadedScene == Profiles.getActive().getCurrentLevelname(), 320);
		Assert.False(intro3.walls.enabled);
		Host.Step(3);
		Assert.Equal("Tutorial00", Find<Game>("Game").currentLevel.name);
	}

	[Fact]
	public void TheCharactersPlayTheirSoundsAndTheCameraShakesAndSettles()
	{
		IntroAlice alice = Character<IntroAlice>("Alice");
		alice.happySound = Scenes.Clip("happy");
		alice.angrySound = Scenes.Clip("angry");
		IntroRabbit rabbit = Character<IntroRabbit>("Rabbit");
		rabbit.happySound = Scenes.Clip("happy");
		rabbit.laughsSound = Scenes.Clip("laughs");
		rabbit.pickupSound = Scenes.Clip("pickup");
		alice.gameObject.SendMessage("PlayHappySound");
		alice.gameObject.SendMessage("PlayAngrySound");
		// Sending the rabbit's three events twice plays happy and laughs once each but pickup both
		// times.
		for (int i = 0; i < 2; i++)
		{
			rabbit.gameObject.SendMessage("PlayHappySound");
			rabbit.gameObject.SendMessage("PlayLaughsSound");
			rabbit.gameObject.SendMessage("PlayPickupSound");
		}
		Assert.Equal(new[] { alice.happySound, alice.angrySound }, alice.audio.played);
		Assert.Equal(new[] { rabbit.happySound, rabbit.laughsSound, rabbit.pickupSound, rabbit.pickupSound }, rabbit.audio.played);

		CameraShake shake = Scenes.Add<CameraShake>("Camera", null, 5, 5);
		Host.Step();
		// A shake of 0.15 moves the camera by a non-zero amount of at most 0.15; 20 frames later,
		// the position no longer changes.
		shake.Shake(0.15f, 0.01f);
		Host.Step();
		Vector3 offset = shake.transform.position - new Vector3(5, 5, 0);
		Assert.InRange(offset.magnitude, 0.0001f, 0.15f);
		Host.Step(20);
		Vector3 settled = shake.transform.position;
		Host.Step();
		Assert.Equal(settled, shake.transform.position);
	}

	private static void PressEscape()
	{
		// Setting scale 0.5 and firstTime true lets the check show that Escape resets both.
		Time.timeScale = 0.5f;
		MainScreen.firstTime = true;
		Host.SetKey(KeyCode.Escape, true);
		Host.Step();
		Host.ClearInput();
		Host.Step();
		Assert.Equal("MainMenu", Host.loadedScene);
		Assert.Equal(1f, Time.timeScale);
		Assert.False(MainScreen.firstTime);
	}

	[Fact]
	public void EscapeInTheIntroOrTheGameGoesToTheMenu()
	{
		foreach (string scene in new[] { "Intro1", "Intro2", "Intro3", "Tutorial00" })
		{
			Application.LoadLevel(scene);
			// Four frames let each scene start before Escape is pressed.
			Host.Step(4);
			PressEscape();
		}
	}

	[Fact]
	public void TheEndingShowsTheStatsStepsAliceAndFadesTheMagma()
	{
		// No Profiles object exists, so the ending reads FALLBACK; 125 seconds is 2 min 5 s, shown
		// as 00:02.
		PlayerProfile profile = Profiles.FALLBACK;
		profile.incPlayTime(125);
		profile.incDeaths();
		profile.incCheatsUsed();
		MusicChanger music = Scenes.MusicBox();
		// Disabling the menu track shows that the ending turns it back on.
		music.musicMenu.enabled = false;
		Ending ending = Scenes.Ending();
		Host.Step();

		Assert.Equal("Play Time: 00:02\nDeaths*: 1\nCheats Used: 1/" + Game.MAX_CHEATS, ending.endingText.text);
		Assert.True(music.musicMenu.enabled);
		Assert.True(ending.alice.GetBool("jumpup"));
		// Each animation event moves Alice to the next state: jump, fall, happy, then stop.
		ending.gameObject.SendMessage("AliceJumpComplete");
		Assert.True(ending.alice.GetBool("fallDownDirect"));
		ending.gameObject.SendMessage("AliceFallComplete");
		Assert.False(ending.alice.GetBool("jumpup") || ending.alice.GetBool("fallDownDirect"));
		Assert.True(ending.alice.GetBool("happy"));
		ending.gameObject.SendMessage("AliceStopHappy");
		Assert.False(ending.alice.GetBool("happy"));

		// The magma sound rises to 0.5 after 180 frames and 1 after 360, then falls to 0.5 after
		// 420 and to 0 after 481.
		Host.Step(180);
		Assert.Equal(0.5f, ending.magmaErrupts.volume, 1);
		Host.Step(180);
		Assert.Equal(1f, ending.magmaErrupts.volume, 1);
		Host.Step(60);
		Assert.Equal(0.5f, ending.magmaErrupts.volume, 1);
		Host.Step(61);
		Assert.Equal(0f, ending.magmaErrupts.volume);
		PressEscape();
	}

	[Fact]
	public void BootSetsTheFrameRateAndGoesToTheMenu()
	{
		BootstapScene boot = null;
		// Loading Boot sets the frame rate to 60 within two frames; its finishing event leads to
		// MainMenu.
		Host.RegisterScene("Boot", () => boot = Scenes.Add<BootstapScene>("Boot"));
		Application.LoadLevel("Boot");
		Host.Step(2);
		Assert.Equal(60, Application.targetFrameRate);
		boot.gameObject.SendMessage("BootsrapFinished");
		Host.Step();
		Assert.Equal("MainMenu", Host.loadedScene);
	}

	[Fact]
	public void TheMenuButtonLeavesThePlayForTheMenuKeepingProfilesAndMusic()
	{
		Game game = Play();
		// The menu button must restore the time scale even from a full pause, and keep the
		// Profiles and MusicBox objects while the game object goes.
		Time.timeScale = 0;
		game.mobileUI.ButtonMenuDown();
		Host.Step();
		Assert.Equal("MainMenu", Host.loadedScene);
		Assert.Equal(1f, Time.timeScale);
		Assert.False(MainScreen.firstTime);
		Assert.Null(GameObject.FindGameObjectWithTag("Game"));
		Assert.NotNull(GameObject.FindGameObjectWithTag("Profiles"));
		Assert.NotNull(GameObject.FindGameObjectWithTag("MusicBox"));
	}
}
