/*
 * Spawns a bubble at the shooter on a fixed-time cycle and opens the mouth; the mouth animation's
 * event OnMouthOpened launches the held bubble with Fly and closes the mouth. The bubble field
 * holds the spawned but not yet launched bubble. If the event has not fired before the next spawn,
 * the loop launches that bubble itself, and OnDisable destroys a bubble still held.
 */
using System.Collections;
using UnityEngine;

public class BubbleShooter : MonoBehaviour
{
	public float firstShootAfter = 0.0f;
	public float nextShootAfter = 2.0f;
	public float xForce = 150f;
	public Animator mouthAnimator;
	public Bubble bubblePrefab;
	private Bubble bubble;
	
	// Use this for initialization
	public void OnEnable () {
		StartCoroutine(shoot());
	}

	public void OnDisable()
	{
		// The loop is stopped first so it cannot spawn a new bubble after the held one is
		// destroyed.
		StopAllCoroutines();	
		// if the bubble has not been shot before this component is disabled, destroy the bubble
		if(bubble != null)
		{
			Object.Destroy(bubble.gameObject);
			bubble = null;
		}
	}

    public void OnSpawnComplete()
    {
    }

	private IEnumerator shoot()
	{
		yield return StartCoroutine(FixedTimeUtil.WaitForFixedSeconds(firstShootAfter));
		while(true)
		{
			if(bubble != null)
			{
				 bubble.Fly(xForce);
				 bubble = null;
			}
			bubble = (Bubble)Object.Instantiate(bubblePrefab, transform.position, Quaternion.identity);
			// The bubble is parented to the shooter's parent, not to the shooter, so the shooter's
			// own movement does not carry it.
			bubble.transform.parent = transform.parent;
			mouthAnimator.SetBool ("opened", true);
			yield return StartCoroutine(FixedTimeUtil.WaitForFixedSeconds(nextShootAfter));
       	}
	} 

	// hook for animation event
	public void OnMouthOpened()
	{
		if(bubble != null)
		{
			bubble.Fly(xForce);
			bubble = null;
		}
		mouthAnimator.SetBool ("opened", false);
	}
}
