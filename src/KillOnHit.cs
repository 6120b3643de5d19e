/*
 * Calls GotHit(false) on any Player that enters this trigger while the component is enabled.
 */
using UnityEngine;

public class KillOnHit : MonoBehaviour
{
	void OnTriggerEnter2D (Collider2D otherCollider)
	{
		if (enabled) {
			Player player = otherCollider.GetComponent<Player>();
			if (player != null) {
				player.GotHit(false);
			}
		}
	}
}
