/*
 * A trigger zone that shifts the FollowCam offset by changeOffset while a Player is inside. The
 * offset is added on entry and subtracted again on exit.
 */
using UnityEngine;

public class CameraOffsetZone : MonoBehaviour {
	public Vector2 changeOffset;

	public void OnTriggerEnter2D (Collider2D other) {
		if (other.GetComponent<Player>() != null) {
			GameObject.FindGameObjectWithTag ("MainCamera").GetComponent<FollowCam> ().offset += changeOffset;
		}
	}

	public void OnTriggerExit2D(Collider2D other)
	{
		if (other.GetComponent<Player>() != null)
		{
			GameObject.FindGameObjectWithTag ("MainCamera").GetComponent<FollowCam> ().offset -= changeOffset;
		}
	}
}
