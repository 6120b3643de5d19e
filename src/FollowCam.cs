/*
 * Moves the camera smoothly each LateUpdate toward a target built from the player position, the
 * offset and the current level's bounds. Game turns following off while it places or tweens the
 * camera during spawns, and calls Reset to clear the damping velocity.
 */
using UnityEngine;

public class FollowCam : MonoBehaviour 
{
	public Game game;
	private Vector3 velocity = Vector3.zero;
	public Vector2 offset = Vector2.zero;
	public bool followDisabled;

    void LateUpdate () 
	{
		if (followDisabled) {
			return;
		}

        // SmoothDamp gets the fixed step instead of deltaTime, with a 0.1 smooth time, so the
        // catch-up per frame does not depend on the real frame time.
        transform.position = Vector3.SmoothDamp(transform.position, CalculateDesiredPosition(), ref velocity, .1f,
                                                Mathf.Infinity, FixedTimeUtil.FIXED_TIME_STEP);
    }

	public Vector3 CalculateDesiredPosition()
	{
        Vector3 desiredPosition;

		// Down-to-up levels do not track the player; the offset added below makes the camera
		// creep by the offset each frame until the clamp stops it.
		if (game.currentLevel != null && game.currentLevel.isDownToUpLevel) {
			desiredPosition = transform.position;
		} else {
			desiredPosition = new Vector3 (transform.position.x, 0, transform.position.z);
			desiredPosition.y = game.player.transform.position.y;
			desiredPosition.x = game.player.transform.position.x;
		}
		desiredPosition += (Vector3)offset;

		if (game.currentLevel != null)
		{
			if (game.currentLevel.isLeftToRightLevel) {
				// In left-to-right levels, x stays at least SCREEN_WIDTH (10) inside both the
				// start and the end point. If start x is 0, a target x of 4 becomes 10.
				if (desiredPosition.x < game.currentLevel.startPoint.position.x + Game.SCREEN_WIDTH)
				{
					desiredPosition.x = game.currentLevel.startPoint.position.x + Game.SCREEN_WIDTH;
				} 
				else if (desiredPosition.x > game.currentLevel.endPoint.position.x - Game.SCREEN_WIDTH)
				{
					desiredPosition.x = game.currentLevel.endPoint.position.x - Game.SCREEN_WIDTH;
				}
			} else {
                // Other levels lock x to the start point, so vertical levels never scroll
                // sideways.
                desiredPosition.x = game.currentLevel.startPoint.position.x;
			}

			if (!game.currentLevel.isDownToUpLevel)
			{
				// The camera stays at least SCREEN_HEIGHT (7.5) below the start and above the end.
				// With start y 0, a target y of -3 becomes -7.5.
				if (desiredPosition.y > game.currentLevel.startPoint.position.y - Game.SCREEN_HEIGHT)
				{
					desiredPosition.y = game.currentLevel.startPoint.position.y - Game.SCREEN_HEIGHT;
				} 
				else if (desiredPosition.y < game.currentLevel.endPoint.position.y + Game.SCREEN_HEIGHT)
				{
					desiredPosition.y = game.currentLevel.endPoint.position.y + Game.SCREEN_HEIGHT;
				}
			} else {
				// Climbing levels only cap y at 7.5 below the end point and have no lower limit.
				if (desiredPosition.y > game.currentLevel.endPoint.position.y - Game.SCREEN_HEIGHT)
				{
					desiredPosition.y = game.currentLevel.endPoint.position.y - Game.SCREEN_HEIGHT;
				} 
			}
		}

        return desiredPosition;
	}

	public void Reset()
	{
		// Zeroes the damping velocity so the next SmoothDamp starts from rest instead of carrying
		// earlier motion.
		velocity = Vector3.zero;
	}
}
