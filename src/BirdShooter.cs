/*
 * Spawns birds in a loop for as long as the component is enabled. After firstShootAfter, each bird
 * appears half-width at a fixed spot beside the shooter, waits showTime, then is launched and
 * scaled to full size. A pause of nextShootAfter follows before the next bird. Disabling stops the
 * loop and destroys a bird that has not yet been launched.
 */
using UnityEngine;
using System.Collections;

public class BirdShooter : MonoBehaviour 
{
    public float firstShootAfter;
    public Bird birdPrefab;

    private Bird bird;
    public float showTime = 1f;
    public float nextShootAfter = 2f;
    public float birdSpeed = 25f;

    public void OnEnable()
    {
        StartCoroutine(shoot());
    }

    public void OnDisable()
    {
        StopAllCoroutines();
        if (bird != null)
        {
            Destroy(bird.gameObject);
        }
    }

    public void StartShooting()
    {

    }

    IEnumerator shoot()
    {
        yield return StartCoroutine(FixedTimeUtil.WaitForFixedSeconds(firstShootAfter));

        while (true) 
        {
            bird = (Bird) GameObject.Instantiate(birdPrefab, transform.position, Quaternion.identity);
            bird.transform.parent = transform.parent;
            bird.transform.localScale = new Vector2(0.5f, 1);
            bird.transform.localPosition = new Vector2(0.2f, 0);

            yield return StartCoroutine(FixedTimeUtil.WaitForFixedSeconds(showTime));

            if (bird != null)
            {
                bird.Fly(birdSpeed);
                LeanTween.scale(bird.gameObject, new Vector3(1, 1, 1), 0.1f);
                // Once launched, the bird is no longer held, so OnDisable only destroys one that
                // is still waiting to fly.
                bird = null;
            }

            yield return StartCoroutine(FixedTimeUtil.WaitForFixedSeconds(nextShootAfter));
        }
    }          
}
