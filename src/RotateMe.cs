using UnityEngine;

/// <summary>
/// Spins the object every frame by rotateSpeed degrees around z.
/// </summary>
public class RotateMe : MonoBehaviour {

	public float rotateSpeed;

	private Quaternion rotate;
	// Use this for initialization
	void Start () {
		rotate = Quaternion.Euler(0, 0, rotateSpeed);
	}
	
	// Update is called once per frame
	void Update () {
		// Rotation is per frame, so speed depends on frame rate.
		transform.localRotation = transform.localRotation * rotate;
	}
}
