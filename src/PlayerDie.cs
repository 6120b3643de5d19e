/*
 * Handles animation-end events: the die effect removes its whole object, while the blood effect is
 * only hidden.
 */
using UnityEngine;

public class PlayerDie : MonoBehaviour 
{
    public GameObject PlayerDieObject;
    public GameObject Blood;

    public void OnDieAnimationComplete()
    {
        Destroy(gameObject);
    }

    public void OnBloodAnimationComplete()
    {
        Blood.SetActive(false);
    }
}
