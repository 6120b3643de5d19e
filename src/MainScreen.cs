using UnityEngine;

/// <summary>
/// The MainMenu scene's behaviour; scenes that return to the menu clear firstTime.
/// </summary>
public class MainScreen : MonoBehaviour
{
	public static bool firstTime = true;
}
