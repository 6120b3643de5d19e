/*
 * Animation-event hooks that play Alice's happy or angry clip through the object's AudioSource.
 */
using UnityEngine;

public class IntroAlice : MonoBehaviour
{
    public AudioClip happySound;
	public AudioClip angrySound;

    public void PlayHappySound()
	{
		audio.PlayOneShot(this.happySound);
	}

	public void PlayAngrySound()
	{
		audio.PlayOneShot(this.angrySound);
	}
}
