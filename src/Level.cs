/*
 * Holds a level's start, end and spawn points and its next scene. At Start it works out the
 * orientation and registers with Game through initialLevel, and it loads MainScene additively when
 * no Game object exists.
 */
using UnityEngine;

public class Level : MonoBehaviour
{
    public bool isWLevel12;
	public Transform startPoint;
	public Transform endPoint;
	public Transform spawnPoint;
	public string nextLevel;
	public WorldType defaultWorldType = WorldType.EARTH;
	public Vector2 baseCameraOffset = new Vector2 (0, -3);
	[HideInInspector]
	public bool isUpToDownLevel;
	[HideInInspector]
	public bool isDownToUpLevel;
	[HideInInspector]
	public bool isLeftToRightLevel;
	private GameObject game;

	public void Start()
	{
		// The level is left-to-right when the x travel exceeds the vertical distance. For example,
		// a start of (0, 0) and an end of (50, -10) give 50 > 10.
		isLeftToRightLevel = (endPoint.position.x - startPoint.position.x) > Mathf.Abs (startPoint.position.y - endPoint.position.y);
		if (!isLeftToRightLevel) {
			isUpToDownLevel = startPoint.position.y > endPoint.position.y;
			isDownToUpLevel = !isUpToDownLevel;
		}
		if (spawnPoint == null) {
			// Without a spawn point, the player spawns at the start point.
			spawnPoint = startPoint;
		}
		game = GameObject.FindGameObjectWithTag ("Game");

		Game.initialLevel = this;
		if (game == null) {
			Debug.Log ("Loading MainScene");
			Application.LoadLevelAdditive ("MainScene");
		}
	}
}
