/*
 * Jitters the camera around the position and rotation it had at Start. Shake sets the intensity
 * and decay and starts a coroutine, which moves the camera every frame until the intensity reaches
 * zero.
 */
using UnityEngine;
using System.Collections;

public class CameraShake : MonoBehaviour {
	private Vector3 originPosition;
	private Quaternion originRotation;
	private float shake_decay;
    private float shake_intensity;
	private Vector3 shakeDirection;

	// Use this for initialization
	public void Start () {
		originPosition = transform.position;
		originRotation = transform.rotation;
	}

	public void Shake(float shakeIntensity = .15f, float shakeDecay = 0.01f){
		shake_intensity = shakeIntensity;
		shake_decay = shakeDecay;
		StartCoroutine(shakeUpdate());
	}

	private IEnumerator shakeUpdate(){

		while(shake_intensity > 0){
			transform.position = originPosition + Random.insideUnitSphere * shake_intensity;
			transform.rotation = new Quaternion(
				originRotation.x + Random.Range(-shake_intensity,shake_intensity) * .2f,
				originRotation.y + Random.Range(-shake_intensity,shake_intensity) * .2f,
				originRotation.z + Random.Range(-shake_intensity,shake_intensity) * .2f,
				originRotation.w + Random.Range(-shake_intensity,shake_intensity) * .2f);
			// The decay is scaled by deltaTime times 60, so at 60 fps the intensity drops by
			// shake_decay each frame. With the defaults of .15 and .01, the shake lasts about 15
			// frames.
			shake_intensity -= shake_decay * Time.deltaTime * 60;
			yield return null;
		}
	}
}
