/*
 * Waits a number of seconds by taking one fixed step times timeScale off the remaining time each
 * frame, so a timeScale of 0 never finishes.
 */
using UnityEngine;
using System.Collections;

public class FixedTimeUtil : MonoBehaviour 
{
	public static float FIXED_TIME_STEP = 0.0165f;
	
	public static IEnumerator WaitForFixedSeconds (float dt) 
	{
		while (dt > 0)
		{
			yield return null;
			dt -= FIXED_TIME_STEP * Time.timeScale;
		}
	}
}
