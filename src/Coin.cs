using UnityEngine;

public class Coin : MonoBehaviour {
	public WorldType worldType;
	public Sprite uiSprite;

	/// <summary>
	/// Switching is disabled before the player check, so any trigger contact freezes this coin's
	/// world variant even if it is not collected.
	/// </summary>
	void OnTriggerEnter2D (Collider2D otherCollider) {
		GetComponentInParent<Switchable>().disableSwitching();
		Player player = otherCollider.GetComponent<Player>();
		// A disabled player, e.g. during a level change tween, cannot collect coins.
		if (player != null && player.characterState != Player.CharacterState.DISABLED) {
            GameObject.FindGameObjectWithTag("Game").GetComponent<Game> ().AddCoin (worldType, transform.position);
			GameObject.FindGameObjectWithTag("Game").GetComponent<Game> ().player.GetComponent<Player>().PlayCollectSound ();
			// Destroyed only after the coin is counted, so AddCoin still sees this coin's
			// position.
			Destroy (gameObject);
		}
	}

}
