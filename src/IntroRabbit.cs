/*
 * Animation-event sound hooks for the rabbit.
 */
using UnityEngine;

public class IntroRabbit : MonoBehaviour
{
    public AudioClip happySound;
	public AudioClip laughsSound;
	public AudioClip pickupSound;
	private bool played1 = false;
	private bool played2 = false;

    public void PlayHappySound()
	{
		// The played flags let the happy and laughs clips play only once per instance, even if the
		// event fires again. The pickup clip plays every time.
		if(played1) return;
		played1 = true;
		audio.PlayOneShot(this.happySound);
	}
	public void PlayLaughsSound()
	{
		if(played2) return;
		played2 = true;
		audio.PlayOneShot(this.laughsSound);
	}

	public void PlayPickupSound()
	{
		audio.PlayOneShot(this.pickupSound);
	}
}
