/*
 * A launched bubble. Fly pushes it along its own x axis and sets its gravity scale, then a
 * fixed-time coroutine waits lifetime seconds, disables KillOnHit, starts the destroy animation
 * and plays a random clip. The animation event OnAnimationComplete removes the object.
 */
using System.Collections;
using UnityEngine;

public class Bubble : MonoBehaviour
{
	public AudioClip[] soundBubble;
	public float lifetime = 3.0f;

	public void Fly(float xForce = 150f, float gravityScale = -0.25f)
	{
		// The force is multiplied by the mass, so the acceleration equals xForce whatever mass the
		// prefab has.
		rigidbody2D.AddRelativeForce(new Vector2(xForce*rigidbody2D.mass,0));
		// The default of -0.25 inverts a quarter of gravity, so the bubble drifts slowly upward.
		rigidbody2D.gravityScale = gravityScale;
		StartCoroutine(destroyMe());
	}
    private IEnumerator destroyMe()
    {
        yield return StartCoroutine(FixedTimeUtil.WaitForFixedSeconds(lifetime));
        gameObject.GetComponent<KillOnHit>().enabled = false;
        GetComponent<Animator>().SetBool("destroy", true);
		audio.PlayOneShot(soundBubble[UnityEngine.Random.Range(0, soundBubble.Length)]);
    }

    public void OnAnimationComplete()
    {
        Object.Destroy(gameObject);
    }
}
