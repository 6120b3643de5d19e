/*
 * When a Player that isn't DISABLED enters the trigger, this hands it to the cannon with a spin
 * speed, push force and optional fixed angle. It starts the barrel-rotation sound, locks the
 * parent Switchable and shifts the FollowCam offset by cameraOffset. ShootMe later plays the
 * launch animation and sound. destroyAnimation then undoes the camera shift and, after 0.3 fixed
 * seconds, clears didBounce and re-enables switching.
 */
using UnityEngine;
using System.Collections;

public class CannonMushroom : MonoBehaviour {
    
    public float pushForce = 1000f;
    public float rotateSpeed = 0.1f;
    public AudioClip[] sndBarrelLaunch;
    public AudioSource barrelRotateSource;
    public AudioSource shootSource;

    private bool didBounce;

    [HideInInspector]
    public Quaternion originalRotation;

    public bool rotateNegateWhenAngleNegative;

    public float fixedAngleZ;
    public bool useFixedAngle = false;
    public Vector2 cameraOffset = Vector2.zero;

    public void Start()
    {
        originalRotation = transform.parent.localRotation;
    }

    void OnTriggerEnter2D(Collider2D otherCollider)
    {
        if (didBounce)
            return;

        Player character = otherCollider.GetComponentInParent<Player>();

        if (character != null && character.characterState != Player.CharacterState.DISABLED)
        {

            didBounce = true;

            GetComponentInParent<Switchable>().disableSwitching();

            // The spin direction comes from the parent's z angle: above 180, for example at 270,
            // the speed is negated (0.1 becomes -0.1), while at 45 it stays 0.1.
            if ((rotateNegateWhenAngleNegative && transform.parent.localRotation.eulerAngles.z < 0f) || 
                transform.parent.localRotation.eulerAngles.z > 180f)
            {
                character.InCannon(this, -rotateSpeed, pushForce, useFixedAngle, fixedAngleZ);
            }
            else
            {
                character.InCannon(this, rotateSpeed, pushForce, useFixedAngle, fixedAngleZ);
            }

            barrelRotateSource.Play();
            // The offset added here is subtracted only in destroyAnimation, so each entry needs
            // one ShootMe call to bring the camera back.
            GameObject.FindGameObjectWithTag("MainCamera").GetComponent<FollowCam>().offset += cameraOffset;
        }
    }

    public void StopRotation()
    {
        barrelRotateSource.Stop();
    }

    public void ShootMe()
    {
        GetComponent<Animator>().SetBool("shoot", true);
        barrelRotateSource.Stop();
        shootSource.PlayOneShot(sndBarrelLaunch[Random.Range(0, sndBarrelLaunch.Length)]);
        StartCoroutine(destroyAnimation());

    }

    private IEnumerator destroyAnimation()
    {
        GameObject.FindGameObjectWithTag("MainCamera").GetComponent<FollowCam>().offset -= cameraOffset;
        yield return StartCoroutine(FixedTimeUtil.WaitForFixedSeconds(0.3f));
        didBounce = false;
        GetComponentInParent<Switchable>().enableSwitching();

    }

    public void ShootAnimationComplete()
    {
        GetComponent<Animator>().SetBool("shoot", false);
    }
}
