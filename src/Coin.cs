using UnityEngine;

public class Coin : MonoBehaviour {
	public WorldType worldType;
	public Sprite uiSprite;

	/// <summary>
	/// Switching is disabled only when the player collects the coin, freezing its world variant.
	/// </summary>
	void OnTriggerEnter2D (Collider2D otherCollider) {
		Player player = otherCollider.GetComponent<Player>();
		// A disabled player, e.g. during a level change tween, cannot collect coins.
		if (player != null && player.characterState != Player.CharacterState.DISABLED) {
			GetComponentInParent<Switchable>().disableSwitching();
            GameObject.FindGameObjectWithTag("Game").GetComponent<Game> ().AddCoin (worldType, transform.position);
			GameObject.FindGameObjectWithTag("Game").GetComponent<Game> ().player.GetComponent<Player>().PlayCollectSound ();
			// Destroyed only after the coin is counted, so AddCoin still sees this coin's
			// position.
			Destroy (gameObject);
		}
	}

}
