using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scenes, built in code where Unity would load them from scene files: each builder creates
/// the objects, components, tags and references that the scripts read, and nothing more.
/// </summary>
public static class Scenes
{
	public static void Register()
	{
		Host.RegisterScene("MainScene", MainScene);
		Host.RegisterScene("Tutorial00", Tutorial00);
		Host.RegisterScene("Tutorial01", Tutorial01);
		Host.RegisterScene("Ending", () => Ending());
		Host.RegisterScene("MainMenu", MainMenu);
	}

	public static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.localPosition = new Vector3(x, y, 0);
		return go;
	}

	public static T Add<T>(string name, Transform parent = null, float x = 0, float y = 0) where T : Component, new()
	{
		return Make(name, parent, x, y).AddComponent<T>();
	}

	public static Collider2D Box(GameObject go, float width, float height, bool trigger = true)
	{
		Collider2D box = go.AddComponent<Collider2D>();
		box.size = new Vector2(width, height);
		box.isTrigger = trigger;
		return box;
	}

	/// <summary>
	/// A prefab with a sprite.
	/// </summary>
	public static GameObject SpriteAsset(string name)
	{
		GameObject asset = Host.Asset(name);
		asset.AddComponent<SpriteRenderer>();
		return asset;
	}

	public static AudioClip Clip(string name)
	{
		return new AudioClip { name = name };
	}

	public static AudioClip[] Clips(string name)
	{
		return new[] { Clip(name + "1"), Clip(name + "2") };
	}

	/// <summary>
	/// The camera, the game, the player, the mobile controls, the music box and the profiles.
	/// </summary>
	public static void MainScene()
	{
		GameObject cameraObject = Make("Main Camera");
		cameraObject.tag = "MainCamera";
		cameraObject.transform.position = new Vector3(0, 0, -10);
		cameraObject.AddComponent<Camera>();
		cameraObject.AddComponent<AudioSource>();
		FollowCam followCam = cameraObject.AddComponent<FollowCam>();
		CameraSwitcher switcher = cameraObject.AddComponent<CameraSwitcher>();
		switcher.backgroundDarkness = Make("BackgroundDarkness", cameraObject.transform);
		switcher.backgroundWonder = Make("BackgroundWonder", cameraObject.transform);
		switcher.backgroundDarknessDown = Make("BackgroundDarknessDown", cameraObject.transform);
		switcher.backgroundWonderDown = Make("BackgroundWonderDown", cameraObject.transform);
		switcher.backgroundEarthDown = Make("BackgroundEarthDown", cameraObject.transform);
		switcher.spikeAmbience = Make("SpikeAmbience", cameraObject.transform);
		switcher.magmaAmbience = Make("MagmaAmbience", cameraObject.transform);
		switcher.wonderAmbience = Make("WonderAmbience", cameraObject.transform);
		Switchable ground = Add<Switchable>("Ground", cameraObject.transform, 0, -7);
		WorldPart(ground, Game.TAG_EARTH);
		WorldPart(ground, Game.TAG_SHADOW_WORLD);
		WorldPart(ground, Game.TAG_WONDER_LAND);
		switcher.ground = ground.gameObject;

		MobileUI mobileUI = MobileUI();

		Game game = Add<Game>("Game");
		game.gameObject.tag = "Game";
		game.mobileUI = mobileUI;
		game.sndDarkness = Clip("darkness");
		game.sndWonder = Clip("wonder");
		game.sndEarth = Clip("earth");
		followCam.game = game;

		Player player = Player(cameraObject.transform);
		player.mobileUI = mobileUI;
		MusicBox();
		Profiles();
	}

	public static GameObject WorldPart(Switchable switchable, string worldTag)
	{
		GameObject part = Make(worldTag, switchable.transform);
		part.tag = worldTag;
		return part;
	}

	public static Player Player(Transform mainCamera)
	{
		Player player = Add<Player>("Player");
		player.gameObject.tag = "Player";
		player.gameObject.AddComponent<Animator>();
		player.gameObject.AddComponent<Rigidbody2D>().isKinematic = true;
		player.bodyCollider = Box(player.gameObject, 1, 1.5f);
		player.codeBody = Make("Body", player.transform);
		player.codeHead = Make("Head", player.transform, 0, 1);
		player.headCollider = Box(player.codeHead, 0.8f, 0.6f);
		player.robe = Add<SpriteRenderer>("Robe", player.transform);
		player.playerBubble = Add<Animator>("Bubble", player.transform);
		player.fallFastSource = Add<AudioSource>("FallFast", player.transform);
		player.effectsSource = Add<AudioSource>("Effects", player.transform);
		player.playerSource = Add<AudioSource>("Voice", player.transform);
		player.collectSounds = Clips("collect");
		player.sndDie = Clips("die");
		player.sndHitSpikes = Clip("spikes");

		PlayerDie die = Host.Asset("PlayerDie").AddComponent<PlayerDie>();
		die.PlayerDieObject = Add<PlayerDieComplete>("Die", die.transform).gameObject;
		die.PlayerDieObject.AddComponent<Animator>();
		die.Blood = Add<PlayerDieComplete>("Blood", die.transform).gameObject;
		player.playerDiePrefab = die.gameObject;

		player.coinHolderEarth = CoinHolder(player, mainCamera, "Earth");
		player.coinHolderShadow = CoinHolder(player, mainCamera, "Shadow");
		player.coinHolderWonder = CoinHolder(player, mainCamera, "Wonder");
		return player;
	}

	private static PlayerCoinHolder CoinHolder(Player player, Transform mainCamera, string world)
	{
		PlayerCoinHolder holder = Add<PlayerCoinHolder>("CoinHolder" + world, player.transform);
		holder.mainCamera = mainCamera;
		holder.coinPrefab = SpriteAsset("Coin" + world);
		holder.fullCoinPrefab = SpriteAsset("FullCoin" + world);
		return holder;
	}

	/// <summary>
	/// The touch controls on a 1024 x 768 screen: the canvas centre is the screen centre.
	/// </summary>
	public static MobileUI MobileUI()
	{
		MobileUI ui = Add<MobileUI>("MobileUI");
		GameObject canvasObject = Make("Canvas", ui.transform);
		canvasObject.AddComponent<RectTransform>();
		canvasObject.transform.position = new Vector3(512, 384, 0);
		ui.canvas = canvasObject.AddComponent<Canvas>();
		ui.earthNavi = Navi(ui, "Earth", true);
		ui.wonderNavi = Navi(ui, "Wonder", false);
		ui.shadowNavi = Navi(ui, "Shadow", false);
		ui.earthAction = Action(ui, "Earth", true);
		ui.wonderAction = Action(ui, "Wonder", false);
		ui.shadowAction = Action(ui, "Shadow", false);
		ui.shootDownImage = Add<Image>("ShootDown", canvasObject.transform);
		ui.downDownImage = Add<Image>("DownDown", canvasObject.transform);
		ui.shootUpImage = Add<Image>("ShootUp", canvasObject.transform);
		ui.downUpImage = Add<Image>("DownUp", canvasObject.transform);
		return ui;
	}

	private static MobileNavi Navi(MobileUI ui, string world, bool active)
	{
		MobileNavi navi = Add<MobileNavi>("Navi" + world, ui.canvas.transform);
		navi.image = navi.gameObject.AddComponent<Image>();
		navi.upSprite = new Sprite { name = world + "NaviUp" };
		navi.leftSprite = new Sprite { name = world + "NaviLeft" };
		navi.rightSprite = new Sprite { name = world + "NaviRight" };
		navi.gameObject.SetActive(active);
		return navi;
	}

	private static MobileAction Action(MobileUI ui, string world, bool active)
	{
		MobileAction action = Add<MobileAction>("Action" + world, ui.canvas.transform);
		action.image = action.gameObject.AddComponent<Image>();
		action.upSprite = new Sprite { name = world + "ActionUp" };
		action.downSprite = new Sprite { name = world + "ActionDown" };
		action.gameObject.SetActive(active);
		return action;
	}

	public static MusicChanger MusicBox()
	{
		MusicChanger music = Add<MusicChanger>("MusicBox");
		music.gameObject.tag = "MusicBox";
		music.musicMenu = Add<AudioSource>("MusicMenu", music.transform);
		music.musicShadow = Add<AudioSource>("MusicShadow", music.transform);
		music.musicDefault = Add<AudioSource>("MusicDefault", music.transform);
		music.musicWonder = Add<AudioSource>("MusicWonder", music.transform);
		return music;
	}

	public static Profiles Profiles()
	{
		Profiles profiles = Add<Profiles>("Profiles");
		profiles.gameObject.tag = "Profiles";
		return profiles;
	}

	/// <summary>
	/// A level's root object, named as its scene, with its points.
	/// </summary>
	public static Level Level(string name, Vector2 start, Vector2 end, Vector2 spawn, string nextLevel)
	{
		Level level = Add<Level>(name);
		level.startPoint = Make("StartPoint", level.transform, start.x, start.y).transform;
		level.endPoint = Make("EndPoint", level.transform, end.x, end.y).transform;
		level.spawnPoint = Make("SpawnPoint", level.transform, spawn.x, spawn.y).transform;
		level.nextLevel = nextLevel;
		return level;
	}

	public static Switchable Switchable(Transform parent, float x = 0, float y = 0)
	{
		Switchable switchable = Add<Switchable>("Switchable", parent, x, y);
		switchable.gameObject.tag = Game.TAG_WORLD_SWITCHABLE;
		return switchable;
	}

	public static Coin Coin(Transform parent, WorldType worldType, float x, float y)
	{
		Coin coin = Add<Coin>("Coin", parent, x, y);
		coin.worldType = worldType;
		coin.uiSprite = new Sprite { name = worldType + "Coin" };
		coin.gameObject.AddComponent<SpriteRenderer>();
		Box(coin.gameObject, 1, 1);
		return coin;
	}

	/// <summary>
	/// Falling from the top: three shadow coins on the fall line switch to the shadow world, where
	/// the spikes below them are gone.
	/// </summary>
	public static void Tutorial00()
	{
		Level level = Level("Tutorial00", new Vector2(0, 0), new Vector2(0, -100), new Vector2(0, -2), "Tutorial01");
		Switchable coins = Switchable(level.transform);
		Coin(coins.transform, WorldType.SHADOW, 0, -20);
		Coin(coins.transform, WorldType.SHADOW, 0, -24);
		Coin(coins.transform, WorldType.SHADOW, 0, -28);
		GameObject spikes = Make("Spikes", WorldPart(Switchable(level.transform), Game.TAG_EARTH).transform, 0, -45);
		spikes.AddComponent<KillOnHit>();
		Box(spikes, 40, 1);
	}

	/// <summary>
	/// Walking right to the end point.
	/// </summary>
	public static void Tutorial01()
	{
		Level("Tutorial01", new Vector2(0, 0), new Vector2(60, 0), new Vector2(2, 0), "Ending");
	}

	public static Ending Ending()
	{
		Ending ending = Add<Ending>("Ending");
		ending.alice = Add<Animator>("Alice", ending.transform);
		ending.endingText = Add<Text>("EndingText", ending.transform);
		ending.magmaErrupts = Add<AudioSource>("MagmaErrupts", ending.transform);
		return ending;
	}

	public static void MainMenu()
	{
		Add<MainScreen>("MainMenu");
	}
}
