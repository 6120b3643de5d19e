/*
 * Destroys its game object after lifetime seconds, counted in fixed steps scaled by timeScale.
 */
using UnityEngine;
using System.Collections;

public class DestroyAfter : MonoBehaviour {
	public float lifetime = 5;

	// Use this for initialization
	void Start () {
		StartCoroutine(destroyMe());
	}

	private IEnumerator destroyMe(){
		yield return StartCoroutine(FixedTimeUtil.WaitForFixedSeconds(lifetime));
		Destroy (gameObject);
	}
}
