using System.Collections;
using UnityEngine;

/// <summary>
/// Cycle: spawn a ground bubble, wait showTime, push it along the parent's rotated force, wait
/// nextShootAfter.
/// </summary>
public class GroundBubbleShooter : MonoBehaviour
{
	public float firstShootAfter = 0.0f;
	public float showTime = 0.5f;
	public float nextShootAfter = 2.0f;
	public Vector2 force = new Vector2(0, 10f);

	public GroundBubble groundBubblePrefab;
	private GroundBubble bubble;
	
	// Use this for initialization
	public void OnEnable () {
		StartCoroutine(shoot());
	}
	
	public void OnDisable() {
		StopAllCoroutines();
		// if the bubble has not been shot before this component is disabled, destroy the bubble
		if(bubble != null)
		{
			Object.Destroy(bubble.gameObject);
		}
	}

	private IEnumerator shoot()
	{
		yield return StartCoroutine(FixedTimeUtil.WaitForFixedSeconds(firstShootAfter));
		while(true)
		{
			//create a bubble and show it for a short time
			bubble = (GroundBubble)Object.Instantiate(groundBubblePrefab, transform.position, Quaternion.identity);
			// Parented to the shooter's parent so it does not follow the shooter's own motion.
			bubble.transform.parent = transform.parent;

			yield return StartCoroutine(FixedTimeUtil.WaitForFixedSeconds(showTime));
			//then apply a force
			Vector2 rotatedForce = transform.parent.localRotation * force;
			bubble.GetComponent<Rigidbody2D>().AddForce(rotatedForce);
			bubble = null;
			yield return StartCoroutine(FixedTimeUtil.WaitForFixedSeconds(nextShootAfter));
       	}
	}
}
