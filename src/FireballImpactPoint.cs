/*
 * Plays the contact animation and sound when a fireball enters, but only if it has left a trigger
 * since. Exit sets left and entry clears it, so each re-entry counts once.
 */
using UnityEngine;

public class FireballImpactPoint : MonoBehaviour {

	public Animator animator;

	public void OnTriggerEnter2D(Collider2D otherCollider)
	{
		Fireball fireball = otherCollider.gameObject.GetComponent<Fireball>();
		if(fireball != null && fireball.left)
		{
			fireball.left = false;
			animator.SetTrigger("contact");
			audio.Play();
		}
	}

	public void OnTriggerExit2D(Collider2D otherCollider)
	{
		Fireball fireball = otherCollider.gameObject.GetComponent<Fireball>();
		if(fireball != null)
		{
			fireball.left = true;
		}
	}
}
