/*
 * When a Player that isn't DISABLED enters the trigger, this passes Shrink a rotation and a world
 * point derived from the mushroom, together with pushForce and shrinkTime. It plays the shrink
 * animation and a random clip and locks the parent Switchable. didBounce ignores further contacts
 * until a 0.3-second fixed-time wait re-enables switching.
 */
using UnityEngine;
using System.Collections;

public class ShrinkMushroom : MonoBehaviour {
    
    public float pushForce = 1000f;
    public float shrinkTime = 2f;

    public bool isRight = false;
    public bool isLeft = false;

    public AudioClip[] soundShrink;

    private bool didBounce;

    void OnTriggerEnter2D(Collider2D otherCollider)
    {
        if (didBounce)
            return;

        Player character = otherCollider.GetComponentInParent<Player>();
        if (character != null && character.characterState != Player.CharacterState.DISABLED)
        {
            GetComponentInParent<Switchable>().disableSwitching();

            didBounce = true;
            Quaternion r = transform.parent.localRotation;
            Vector3 pos;
            // isLeft is tested first, so it wins when both flags are set. Side mushrooms add a
            // quarter turn to the parent rotation (-90 for left, +90 for right) and use local
            // point (1,-1). The default keeps the parent rotation and uses (0,-1).
            if (isLeft)
            {
                r *= Quaternion.Euler(0, 0, -90);
                pos = transform.TransformPoint(new Vector3(1f, -1f, 0f));
            }
            else if (isRight)
            {
                r *= Quaternion.Euler(0, 0, 90);
                pos = transform.TransformPoint(new Vector3(1f, -1f, 0f));
            }
            else
            {
                pos = transform.TransformPoint(new Vector3(0f, -1f, 0f));
            }

            character.Shrink(pos, r, pushForce, shrinkTime);

            GetComponent<Animator>().SetBool("shrink", true);
            audio.PlayOneShot(soundShrink[Random.Range(0, soundShrink.Length)]);
            StartCoroutine(destroyAnimation());
        }
    }
    private IEnumerator destroyAnimation()
    {
        yield return StartCoroutine(FixedTimeUtil.WaitForFixedSeconds(0.3f));
        didBounce = false;
        GetComponentInParent<Switchable>().enableSwitching();
    }

    public void ShrinkAnimationComplete()
    {
        GetComponent<Animator>().SetBool("shrink", false);
    }
}
