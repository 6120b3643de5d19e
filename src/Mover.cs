/*
 * Moves the target back and forth between the start and end points with LeanTween. It waits for
 * delay first and for waitInCorner at each end. Disabling stops the loop and cancels the tween,
 * and enabling starts again with the leg toward the end point.
 */
using UnityEngine;
using System.Collections;

public class Mover : MonoBehaviour
{
	public Transform startPoint;
	public Transform endPoint;
	public GameObject target;
	public float duration = 3;
	public float delay;
	public LeanTweenType curve = LeanTweenType.easeInOutSine;
	public float waitInCorner;

	public void OnEnable ()
	{
		StartCoroutine(Move());
	}

	public void OnDisable ()
	{
		StopAllCoroutines ();
		LeanTween.cancel (target);
	}

	public IEnumerator Move ()
	{
		// The extra 0.01 makes even a zero delay wait at least one frame, because a zero wait
		// returns at once.
		yield return StartCoroutine(FixedTimeUtil.WaitForFixedSeconds(delay + 0.01f));
		while (true) {
			LeanTween.move (target, endPoint.transform.position, duration).setEase (curve);
			// Each leg waits for its duration in fixed-step time before the corner pause, and only
			// then does the next tween start.
			yield return StartCoroutine(FixedTimeUtil.WaitForFixedSeconds(duration));
			yield return StartCoroutine(FixedTimeUtil.WaitForFixedSeconds(waitInCorner));
			LeanTween.move (target, startPoint.transform.position, duration).setEase (curve);
			yield return StartCoroutine(FixedTimeUtil.WaitForFixedSeconds(duration));
			yield return StartCoroutine(FixedTimeUtil.WaitForFixedSeconds(waitInCorner));
		}
	}
}
