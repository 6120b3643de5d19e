/*
 * Sets the rigidbody velocity directly; impact points read and toggle left.
 */
using UnityEngine;

public class Fireball : MonoBehaviour {

	public bool left = false;
	
	public void Shoot(Vector2 direction)
	{
		rigidbody2D.velocity = direction;
	}
}
