/*
 * Launches the bird horizontally, in the direction its x-scale faces.
 */
using UnityEngine;

public class Bird : MonoBehaviour 
{
    public void Fly(float speed = 25f)
    {
        rigidbody2D.velocity = new Vector2(transform.localScale.x > 0 ? speed : -speed, 0);
    }

}
