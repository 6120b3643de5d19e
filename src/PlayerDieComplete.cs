/*
 * Forwards animation-end events from a child object to the nearest PlayerDie on itself or above.
 */
using UnityEngine;

public class PlayerDieComplete : MonoBehaviour {

	public void OnDieAnimationComplete()
    {
        GetComponentInParent<PlayerDie>().OnDieAnimationComplete();
    }

    public void OnBloodAnimationComplete()
    {
        GetComponentInParent<PlayerDie>().OnBloodAnimationComplete();
    }
}
