/*
 * Loads the Intro2 scene when cloudsComplete is called.
 */
using UnityEngine;

public class IntroSceneCloudsComplete : MonoBehaviour
{

    public void cloudsComplete()
	{
		Application.LoadLevel ("Intro2");
	}
}
