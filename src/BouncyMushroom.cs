/*
 * When a Player that isn't DISABLED enters the trigger, this launches it along the parent's
 * rotated up direction and plays the bounce animation and a random clip. It also locks the parent
 * Switchable, and didBounce ignores further contacts until a 0.3-second fixed-time wait re-enables
 * switching.
 */
using UnityEngine;
using System.Collections;

public class BouncyMushroom : MonoBehaviour {

    public float bounceForce = 3f;
    public float invincibleTime;

    private bool didBounce;

    public AudioClip[] soundBounce;

    void OnTriggerEnter2D(Collider2D otherCollider)
    {
        if (didBounce)
            return;

        Player character = otherCollider.GetComponentInParent<Player>();

        if (character != null && character.characterState != Player.CharacterState.DISABLED)
        {
            GetComponentInParent<Switchable>().disableSwitching();
            didBounce = true;

            Vector3 bounceForceVector = new Vector3(0, 1);
            // The parent's rotation turns local up into the launch direction: at 90 degrees about
            // z, (0,1) becomes (-1,0), so the default force of 3 pushes (-3,0).
            bounceForceVector = transform.parent.localRotation * bounceForceVector;

            character.Bounce(bounceForceVector * bounceForce, invincibleTime);

            StartCoroutine(destroyAnimation());

            GetComponent<Animator>().SetBool("bounce", true);
            audio.PlayOneShot(soundBounce[Random.Range(0, soundBounce.Length)]);
        }
    }

    private IEnumerator destroyAnimation()
    {
        yield return StartCoroutine(FixedTimeUtil.WaitForFixedSeconds(0.3f));
        didBounce = false;
        GetComponentInParent<Switchable>().enableSwitching();

    }

    public void BounceAnimationComplete()
    {
        GetComponent<Animator>().SetBool("bounce", false);
    }
}
