/*
 * Runs the level flow. Each loaded Level registers itself through the static initialLevel, and
 * Update places it: the first one where it stands, later ones joined to the end of the current
 * level. Spawning freezes time and control resumes once the player is in position. Update also
 * checks whether the player has passed the level's end point and then loads the next scene. It
 * handles debug keys, a limited cheat skip and Escape to the menu. Three coins of one world switch
 * to that world, which updates every Switchable, the camera backgrounds and the music.
 */
using System;
using UnityEngine;
using System.Collections;

public class Game : MonoBehaviour
{
	public static int MAX_CHEATS = 5;
	/// <summary>
	/// Level.Start sets this when a level scene loads, and Update reads it and sets it back to
	/// null.
	/// </summary>
	public static Level initialLevel;
	public static bool DEBUG_MODE = false;
	
	public static string TAG_WORLD_SWITCHABLE = "World_Switchable";
	public static string TAG_SHADOW_WORLD = "World_ShadowWorld";
	public static string TAG_WONDER_LAND = "World_Wonderland";
	public static string TAG_EARTH = "World_Earth";

    public static float SCREEN_HEIGHT = 7.5f;
    /// <summary>
    /// 10 units, a 4:3 width for the 7.5 unit height. FollowCam and the fall check use both values
    /// as margins.
    /// </summary>
    public static float SCREEN_WIDTH = SCREEN_HEIGHT * (4f / 3f);

	public GameObject player;

	private bool musicDisabled = false;

	private int shadowCoins = 0;
	private int earthCoins = 0;
	private int wonderCoins = 0;

	private MusicChanger musicChanger;
	public Level currentLevel = null;
	private Level previousLevel = null;
	private FollowCam followCam;
	/// <summary>
	/// Recorded at each Spawn and copied back into currentWorldType by Restart.
	/// </summary>
	private WorldType spawnedInWorldType = WorldType.NONE;
	private WorldType currentWorldType = WorldType.NONE;
	/// <summary>
	/// True from StartControl until the next StartNextLevel, and only then does the cheat skip
	/// work.
	/// </summary>
	private bool levelReady = false;

	public AudioClip sndDarkness;
	public AudioClip sndWonder;
	public AudioClip sndEarth;

	public MobileUI mobileUI;

	public void Start()
	{
		// The camera and the player are found by the MainCamera and Player tags.
		followCam = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<FollowCam> ();
		player = GameObject.FindGameObjectWithTag("Player");
		musicChanger = MusicChanger.getInstance ();
		// Unfreezes time in case a previous scene left timeScale at 0, as Spawn does.
		Time.timeScale = 1;
		followCam.Reset ();
		mobileUI.gameObject.SetActive (false);
	}

	public void Update()
	{
		if (DEBUG_MODE) {
			if (Input.GetKeyDown(KeyCode.Alpha1)) {
				ChangeToDark();
			} else if (Input.GetKeyDown(KeyCode.Alpha2)) {
				ChangeToDefault();
			} else if (Input.GetKeyDown(KeyCode.Alpha3)) {
				ChangeToMagic();
			} else if (Input.GetKeyDown(KeyCode.F1)) {
				Restart ();
				return;
			} else if (Input.GetKeyDown(KeyCode.F2)) {
				StartNextLevel();
				return;
			} else if (Input.GetKeyDown(KeyCode.F3)) {
				if (musicChanger != null) { musicChanger.SwitchTo (WorldType.NONE); }
				musicDisabled = true;
				return;
			}
		}

		// All three keys must be held together. Each skip counts against MAX_CHEATS.
		if (levelReady && Input.GetKey (KeyCode.L) && Input.GetKey (KeyCode.M) && Input.GetKey (KeyCode.I) && Profiles.getActive().getCheatsUsed() < MAX_CHEATS) {
			Profiles.getActive().incCheatsUsed();
			StartNextLevel ();
            return;
		}

		if (Input.GetKeyDown(KeyCode.Escape))
		{
			Time.timeScale = 1;
			MainScreen.firstTime = false;
			Application.LoadLevel("MainMenu");
            return;
		}

		// A level scene has just registered itself. With no current level it is treated as the
		// first spawn, otherwise as the next section joined to the current one.
		if (initialLevel != null) {
			if (currentLevel == null) {
				currentLevel = initialLevel;
				currentWorldType = currentLevel.defaultWorldType;
				switchToCurrentWorldType(false);
				initialLevel = null;
				Spawn ();
				StartPlayerInitial ();
			} else {
				Level newLevel = initialLevel;
				initialLevel = null;
				if (currentLevel.isLeftToRightLevel) {
					// Moves the new level by the current end x minus its start x, and by the
					// current start y minus its start y. For example, an end x of 100, a start y
					// of 0 and a new start of (5, 2) give a root position of (95, -2).
					newLevel.transform.position = new Vector2 (currentLevel.endPoint.position.x - newLevel.startPoint.position.x, currentLevel.startPoint.position.y - newLevel.startPoint.position.y);
				} else {
					// Vertical levels join y to the current end point instead of the start.
					newLevel.transform.position = new Vector2 (currentLevel.endPoint.position.x - newLevel.startPoint.position.x, currentLevel.endPoint.position.y - newLevel.startPoint.position.y);
				}
				// The previous level stays until the transition finishes and moveComplete destroys
				// it.
				previousLevel = currentLevel;
				currentLevel = newLevel;
				currentWorldType = currentLevel.defaultWorldType;
				switchToCurrentWorldType(false);
				Spawn ();
				StartPlayerLevelChange ();
			}
		}

		// Exit checks run only while there is a next level and the player is not disabled. Each
		// branch returns as soon as it starts the next level.
		if (currentLevel != null && currentLevel.nextLevel != null && player.GetComponent<Player>().characterState != Player.CharacterState.DISABLED) {
			if (currentLevel.isUpToDownLevel) {
				if (player.transform.position.y < currentLevel.endPoint.position.y) {
					StartNextLevel();
                    return;
				}
			}
			if (currentLevel.isLeftToRightLevel) {
				if (player.transform.position.x > currentLevel.endPoint.position.x) {
					StartNextLevel();
                    return;
				}
			}
			if (currentLevel.isDownToUpLevel) {
				if (player.transform.position.y > currentLevel.endPoint.position.y) {
					StartNextLevel();
                    return;
				} else if (player.transform.position.y < followCam.transform.position.y - Game.SCREEN_HEIGHT) {
					followCam.followDisabled = true;
					player.GetComponent<Player>().GotHit(true);
                    return;
				}
			}
			// This flagged level ends when the player rises above its start point.
			if (currentLevel.isWLevel12) {
				if (player.transform.position.y > currentLevel.startPoint.position.y) {
					StartNextLevel();
                    return;
				}
			}
		}
	}

	public void StartNextLevel()
	{ 
        // Progress is written to the profile and flushed before loading, so the saved level name
        // already names the next scene.
        levelReady = false;
        Time.timeScale = 1;
        player.GetComponent<Player>().Reset();
        Profiles.getActive().incCurrentLevel();
        Profiles.getActive().incPlayTime(player.GetComponent<Player>().pollPlayTime());
        Profiles.getActive().setCurrentLevelname(currentLevel.nextLevel);
        Profiles.getActive().Flush();

        // Scenes whose names start with Sequence, and the Ending scene, replace everything. Other
        // levels load additively and register through initialLevel.
        if (currentLevel.nextLevel.StartsWith("Sequence") || currentLevel.nextLevel.Equals("Ending"))
        {
            initialLevel = null;
            Application.LoadLevel(currentLevel.nextLevel);
        }
        else
        {
            Application.LoadLevelAdditive(currentLevel.nextLevel);
        }
    }

    public void Restart()
    {
        if (currentLevel == null) return;
        this.StopAllCoroutines();
        // Cancels the camera and player tweens so they stop moving into the reloaded level.
        LeanTween.cancel(followCam.gameObject);
        LeanTween.cancel(player);
        Time.timeScale = 1;
        if (previousLevel != null) {
            Destroy (previousLevel.gameObject);
            previousLevel = null;
        }
        // The name is read before the destroy because it is the scene to reload.
        string levelname = currentLevel.name;
        if (currentLevel != null)
        {
            Destroy(currentLevel.gameObject);
            currentLevel = null;
        }
        currentWorldType = spawnedInWorldType;
		resetCoins ();
        // With currentLevel now null, the reloaded Level's registration goes through the
        // first-spawn path in Update.
        Application.LoadLevelAdditive(levelname);
    }
		
	private void Spawn ()
	{
		// Time stays frozen until StartControl. The level-change tweens use estimated time, so
		// they still run at timeScale 0.
		Time.timeScale = 0;
		Debug.Log ("Spawn");
		spawnedInWorldType = currentWorldType;
		player.GetComponent<Player>().Reset();
		followCam.offset = currentLevel.baseCameraOffset;
		// Following is off so the camera can be placed or tweened directly without SmoothDamp
		// pulling it back.
		followCam.followDisabled = true;
		followCam.Reset();
	}

	private void StartPlayerInitial ()
	{
		player.transform.position = new Vector3 (currentLevel.spawnPoint.position.x, currentLevel.spawnPoint.position.y, 0);
		Vector3 desiredPosition = followCam.CalculateDesiredPosition ();
		if (currentLevel.isDownToUpLevel) {
			// Climbing levels start with the camera one screen height above the start point, at z
			// -10.
			desiredPosition = new Vector3 (currentLevel.startPoint.transform.position.x, currentLevel.startPoint.transform.position.y + Game.SCREEN_HEIGHT, -10);
		}
		followCam.transform.position = desiredPosition;
		StartControl ();
	}

	private void StartPlayerLevelChange ()
	{
		Vector3 desiredPosition = followCam.CalculateDesiredPosition ();
		if (currentLevel.isDownToUpLevel) {
			desiredPosition = new Vector3 (currentLevel.startPoint.transform.position.x, currentLevel.startPoint.transform.position.y + Game.SCREEN_HEIGHT, -10);
		}
        // The player glides to the spawn point over 2 s and the camera over 1.5 s. Control returns
        // after 2 s through moveComplete.
        LeanTween.move(player, new Vector3(currentLevel.spawnPoint.position.x, currentLevel.spawnPoint.position.y, 0), 2f).setUseEstimatedTime(true);
        LeanTween.move(followCam.gameObject, desiredPosition, 1.5f).setUseEstimatedTime(true);
        LeanTween.delayedCall(2, moveComplete).setUseEstimatedTime(true);

		// Clears the coin counters and the player's collected coins for the new level.
		resetCoins ();
	}
	       
	private void moveComplete() 
	{
		// Removes the level that stayed visible during the transition.
		Destroy(previousLevel.gameObject);
		StartControl ();
	}

	private void StartControl()
	{
		// Re-enables the player and the camera and unfreezes time, and levelReady allows the cheat
		// skip again.
		player.GetComponent<Player>().Enable();
		followCam.followDisabled = false;
		Time.timeScale = 1;
		levelReady = true;

		if (currentLevel.isDownToUpLevel) {
			player.GetComponent<Player>().Bounce (new Vector3(0.25f, 0.25f), 0f);
		}
	}

	public void ChangeToDark()
	{
		currentWorldType = WorldType.SHADOW;
		ChangeToTag(TAG_SHADOW_WORLD);
	}
	
	public void ChangeToMagic()
	{
		currentWorldType = WorldType.WONDER;
		ChangeToTag(TAG_WONDER_LAND);
	}
	
	public void ChangeToDefault()
	{
		currentWorldType = WorldType.EARTH;
		ChangeToTag(TAG_EARTH);
	}

	public void ChangeToTag(string tagName)
	{
		// The world type is worked out again from the tag, and any unknown tag becomes EARTH.
		currentWorldType = tagToWorldType (tagName);
		switchToCurrentWorldType (true);
	}
	
	private void switchToCurrentWorldType(bool animated)
	{
		GameObject[] allSwitchableObjects = GameObject.FindGameObjectsWithTag(TAG_WORLD_SWITCHABLE);
		GameObject camera = GameObject.FindGameObjectWithTag ("MainCamera");
		// The camera y is read once and passed to every Switchable for its switch.
		float cam_y = camera.transform.position.y;
		camera.GetComponent<CameraSwitcher> ().SwitchTo (currentWorldType, currentLevel.isLeftToRightLevel, currentLevel.isDownToUpLevel);
		foreach (GameObject gameObject in allSwitchableObjects)
		{
			// Objects with the switchable tag but no Switchable component are logged and skipped.
			if (gameObject.GetComponent<Switchable>() == null)
			{
				Debug.LogError ("No Switchable Component: " + gameObject);
				continue;
			}
			gameObject.GetComponent<Switchable>().SwitchTo(currentWorldType, cam_y, animated);
		}
		// Once F3 has set musicDisabled, world switches leave the music alone.
		if (!musicDisabled && musicChanger != null) {
			musicChanger.SwitchTo(currentWorldType);
		}
	}

	public WorldType tagToWorldType(string tagname)
	{
		if (tagname == TAG_SHADOW_WORLD)
		{
			return WorldType.SHADOW;
		}
		if (tagname == TAG_WONDER_LAND)
		{
			return WorldType.WONDER;
		}
		return WorldType.EARTH;
	}

	public void AddCoin(WorldType worldType, Vector2 position)
	{

		if (worldType == WorldType.EARTH) {
			earthCoins++;
		}
		if (worldType == WorldType.SHADOW) {
			shadowCoins++;
		}
		if (worldType == WorldType.WONDER) {
			wonderCoins++;
		}
		// The player is told of every coin. The third coin of one world (a count above 2) plays
		// that world's sound, resets the counter and switches to that world.
		player.GetComponent<Player>().AddCoin(worldType, position);
		if (earthCoins > 2) {
			earthCoins = 0;
			GameObject.FindGameObjectWithTag ("MainCamera").audio.PlayOneShot(sndEarth);
			ChangeToDefault();
		}
		if(shadowCoins > 2)
		{
			GameObject.FindGameObjectWithTag ("MainCamera").audio.PlayOneShot(sndDarkness);
			shadowCoins = 0;
			ChangeToDark();
		}
		if(wonderCoins > 2)
		{
			GameObject.FindGameObjectWithTag ("MainCamera").audio.PlayOneShot(sndWonder);
			wonderCoins = 0;
			ChangeToMagic();
		}
	}

	private IEnumerator removeCoinsDelayed(WorldType worldType)
	{
		yield return StartCoroutine(FixedTimeUtil.WaitForFixedSeconds(0.5f));
		player.GetComponent<Player>().RemoveCoins(worldType);
	}

	private void resetCoins()
	{
		earthCoins = 0;
		shadowCoins = 0;
		wonderCoins = 0;
		// Removes the player's collected coins for each of the three worlds.
		player.GetComponent<Player>().RemoveCoins(WorldType.EARTH);
		player.GetComponent<Player>().RemoveCoins(WorldType.SHADOW);
		player.GetComponent<Player>().RemoveCoins(WorldType.WONDER);
	}
}
