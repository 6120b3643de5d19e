using UnityEngine;
using System.Collections;

/// <summary>
/// Cycle: spawn a frozen fireball, show it for showTime, launch it along the parent's rotation,
/// wait nextShootAfter.
/// </summary>
public class FireballShooter : MonoBehaviour {

	public float firstShootAfter = 0.0f;
	public float showTime = 0.5f;
	public float nextShootAfter = 2.0f;
	public float ballSpeed = 25f;
	public Fireball fireballPrefab;

	private Fireball fireball;
	
	// Use this for initialization
	public void OnEnable () {
		StartCoroutine(shoot());
	}
	
	public void OnDisable() {
		StopAllCoroutines();
		// if the fireball has not been shot before this component is disabled, destroy the fireball
		if(fireball != null)
		{
			// Only a fireball still waiting to be launched is tracked; launched ones are left
			// alone.
			Object.Destroy(fireball.gameObject);
		}
	}

	private IEnumerator shoot()
	{
		yield return StartCoroutine(FixedTimeUtil.WaitForFixedSeconds(firstShootAfter));
		while(true)
		{
			//create a fireball and show it for a short time
			fireball = (Fireball)Object.Instantiate(fireballPrefab, transform.position, Quaternion.identity);
			fireball.transform.parent = transform.parent;
			// Kinematic so the fireball stays put at the muzzle while it is shown.
			fireball.rigidbody2D.isKinematic = true;

			yield return StartCoroutine(FixedTimeUtil.WaitForFixedSeconds(showTime));
			//then apply a force
			if(fireball != null)
			{
				fireball.rigidbody2D.isKinematic = false;
				// Velocity points along the parent's local up; e.g. parent rotated 90 degrees
				// gives (-ballSpeed, 0).
				Vector2 force = transform.parent.localRotation * new Vector2(0f, ballSpeed);
				fireball.Shoot(force);
				fireball = null;
			}	
			yield return StartCoroutine(FixedTimeUtil.WaitForFixedSeconds(nextShootAfter));
       	}
	}
}
