/*
 * Hands itself to the Player that touches it and then disables itself. Burst plays the burst
 * animation and a random bubble clip.
 */
using System;
using UnityEngine;

public class GroundBubble : MonoBehaviour
{
	public AudioClip[] soundBubble;

    private void OnTriggerEnter2D(Collider2D otherCollider)
    {
        // Trigger callbacks still arrive while the component is disabled, so enabled serves as a
        // one-shot flag.
        if(this.enabled) {
            Player player = otherCollider.GetComponent<Player>();
            if (player != null)
            {
                player.OnGroundBubbleHit(this);
    			this.enabled = false;
            }
        }
    }

    public void Burst()
    {
        GetComponent<Animator>().SetTrigger("burst");
		int rand = UnityEngine.Random.Range(0, soundBubble.Length);
		audio.PlayOneShot(soundBubble[rand]);
        this.enabled = false;
    }

}
