/*
 * The dog's head aims at the tagged Player every frame. While the player is within 7.5 units and
 * not invincible, it charges with a shaking head and sound, then fires the head at the player.
 * After the shot the head speeds up for shootCount frames, stops, and the other children detach.
 * After resetTime the head tweens back to the pose cached in OnEnable and the counters clear.
 * OnDisable clears the shot state unless a reset tween is running.
 */
using UnityEngine;

public class ShadowDog : MonoBehaviour {
	public GameObject dogHead;
	public AudioSource prepareSource;
	public AudioSource attackSource;
	public int prepareCount = 60;
	public int shootCount = 10;
	public float shootVelocity = 5.0f;
	public float resetTime = 4.0f;
	public float resetDuration = 0.5f;

	private GameObject player;
	private Vector3 dogHeadPosition;
	private Quaternion dogHeadRotation;
	private int count;
	private int preparing;
	private int shooting;
	private bool shooted;
	public bool isLeft;
	private Vector2 shootVector;
	private Vector2 initialPosition;
	private bool resetting;

	private void Update() {
		if(player != null) {
			if(!shooted) {
				Vector3 between = player.transform.position - dogHead.transform.position;
				// rotate head in the player direction
				float angle = Mathf.Atan2(between.y, between.x)*Mathf.Rad2Deg;
				if(isLeft) {
					dogHead.transform.rotation = Quaternion.AngleAxis(180.0f-angle, Vector3.forward);
				} else {
					dogHead.transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
				}

				// if player is near, prepare shooting
				if(between.magnitude < 7.5f && !player.GetComponent<Player>().isInvincible) {
					if(!prepareSource.isPlaying) {
						prepareSource.Play();
					}
					count++;
					preparing++;
					// perc is charge progress. The head jitters once count exceeds 1/perc, so at
					// preparing 30 of 60 it jumps every third frame by an offset scaled by 0.1. It
					// jumps more often and farther as the charge grows.
					float perc = (float)preparing/prepareCount;
					if(count > 1.0f/perc) {
						count = 0;
						dogHead.transform.position = dogHeadPosition + Quaternion.AngleAxis(Random.value*360.0f, Vector3.forward)*Vector3.one*perc*0.2f;
					}
					if(preparing > prepareCount) {
						shooted = true;
						// The aim is fixed at this moment, and later frames keep adding it. With
						// shootCount 10 the head reaches 11 times this velocity before stopping.
						shootVector = between.normalized * shootVelocity;
						dogHead.rigidbody2D.velocity = shootVector;
						prepareSource.Stop();
						attackSource.Play();
					}
				} else {
					count = 0;
					preparing = 0;
					prepareSource.Stop();
				}
			} else {
				// shooting keeps counting past shootCount, so this branch and the reset it
				// schedules run once per shot.
				if(shooting == shootCount) {
					dogHead.rigidbody2D.velocity = Vector3.zero;
					for(int i = 0; i < transform.childCount; i++) {
						Transform child = transform.GetChild(i);
						if(child.gameObject.name != "chainstart") {
							child.parent = transform.parent;
						}
					}
					// reset after some time
					LeanTween.delayedCall(resetTime, () => {
						// The callback checks shooted because OnDisable may have cleared the shot
						// in the meantime.
						if(shooted) {
							resetting = true;
							for(int i = 0; i < transform.childCount; i++) {
								Transform child = transform.GetChild(i);
								if(child.gameObject.name != "chainstart") {
									child.parent = transform;
								}
							}
							LeanTween.move(dogHead, dogHeadPosition, resetDuration);
							LeanTween.rotateZ(dogHead, dogHeadRotation.eulerAngles.z, resetDuration).setOnComplete(() => {
								resetting = false;
								shooted = false;
								shooting = 0;
								count = 0;
								preparing = 0;
							});
						}
					});
				} else if(shooting < shootCount) {
					dogHead.rigidbody2D.velocity += shootVector;
				}
				shooting++;
			}
		}
	}
	
    public void OnDisable()
    {
        if(shooted && !resetting) {
			dogHead.rigidbody2D.isKinematic = false;
			shooted = false;
			shooting = 0;
			preparing = 0;
			prepareSource.Stop();
			attackSource.Stop();
        }
    }
	public void OnEnable()
    {
        player = GameObject.FindGameObjectWithTag("Player");
        // The head's pose at enable time is the rest pose that the reset tween returns to.
        dogHeadPosition = dogHead.transform.position;
        dogHeadRotation = dogHead.transform.rotation;
    }
}
