/*
 * Shows the background and ambience objects that match the world type and the level's orientation,
 * then passes the world type to the ground's Switchable. Game passes isLeftToRightLevel as down
 * and isDownToUpLevel as up.
 */
using UnityEngine;

public class CameraSwitcher : MonoBehaviour {

	public GameObject backgroundDarkness;
	public GameObject backgroundWonder;
	public GameObject backgroundDarknessDown;
	public GameObject backgroundWonderDown;
	public GameObject backgroundEarthDown;
	public GameObject spikeAmbience;
	public GameObject magmaAmbience;
	public GameObject wonderAmbience;
	public GameObject ground;

	public void SwitchTo (WorldType worldType, bool down, bool up)
	{
		// The plain backgrounds show only when down is false, and the Down variants only when it
		// is true. There is no plain earth background.
		backgroundDarkness.SetActive (worldType == WorldType.SHADOW && !down);
		backgroundWonder.SetActive (worldType == WorldType.WONDER && !down);
		backgroundEarthDown.SetActive (worldType == WorldType.EARTH && down);
		backgroundWonderDown.SetActive (worldType == WorldType.WONDER && down);
		backgroundDarknessDown.SetActive (worldType == WorldType.SHADOW && down);
		// Ambience needs down or up, so no ambience plays when both flags are false.
		spikeAmbience.SetActive (worldType == WorldType.SHADOW && (down || up));
		wonderAmbience.SetActive (worldType == WorldType.WONDER && (down || up));
		magmaAmbience.SetActive (worldType == WorldType.EARTH && (down || up));
		ground.SetActive (up);
		ground.GetComponent<Switchable>().SwitchTo(worldType, 0, false);
	}
}
