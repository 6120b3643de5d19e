/*
 * Caps the frame rate at 60 and loads the MainMenu scene when the bootstrap finishes.
 */
using UnityEngine;

public class BootstapScene : MonoBehaviour {

	// Use this for initialization
	public void Start () {
		Application.targetFrameRate = 60;
	}

	public void BootsrapFinished()
	{
		Application.targetFrameRate = 60;
		Application.LoadLevel("MainMenu");
	}
}
