/*
 * Shows and hides direct children by tag for the chosen world type. SwitchTo picks an immediate or
 * a delayed switch; the delay comes from flipDelay or, with useYDelay, from the height difference
 * to the camera. While switching is disabled, only the latest requested world is kept, and
 * enableSwitching applies it.
 */
using System.Collections;
using UnityEngine;

public class Switchable : MonoBehaviour
{
	public bool useYDelay = false;
	public float flipDelay = 0.0f;
	public bool isCamera = false;

	private float delayNextSwitchAt = 0;
	private bool switchDisabled = false;
	private WorldType wantedSwitch = WorldType.NONE;

    public void SwitchTo(WorldType worldType, float camY, bool animated)
    {
		// Any pending delayed switch is cancelled, so the latest request wins.
		StopAllCoroutines();
		// if switching is disabled, remember this call and do the switch afterwards
		if(switchDisabled) {
			wantedSwitch = worldType;
			return;
		}
		// use y delay (the higher the longer) for delayed switch or immediately do
        if (useYDelay && animated)
        {
            // The delay is 0.015 s per unit of height difference. 10 units gives 0.15 s and a
            // delayed switch; 20 units gives 0.3 s, which is not below 0.25, so the switch happens
            // at once.
            float delay = Mathf.Abs(transform.position.y - camY) * 0.015f;
			if (delay < 0.25f)
            {
                StartCoroutine(switchToDelayed(worldType, flipDelay + delay));
            } else
			{
				switchTo(worldType);
			}
        } else if(flipDelay > 0f && animated)
		{
			StartCoroutine(switchToDelayed(worldType, flipDelay));
		} else
		{
			switchTo(worldType);
		}
    }

    private IEnumerator switchToDelayed(WorldType worldType, float delay)
    {
        yield return StartCoroutine(FixedTimeUtil.WaitForFixedSeconds(delay));
        // Passing animated false forces the immediate branch, but the call still respects disabled
        // switching.
        SwitchTo(worldType, 0f, false);
    }

	/// <summary>
	/// A child with a plain world tag is active only in its world, and a child with a Hide_ tag is
	/// active in every other world. Children with other tags are left alone.
	/// </summary>
	private void switchTo(WorldType worldType)
	{
        for(int i=0; i<transform.childCount; i++)
        {
			GameObject child = transform.GetChild(i).gameObject;
			if(child.tag == Game.TAG_SHADOW_WORLD)
			{
				child.SetActive(worldType == WorldType.SHADOW);
			} else if(child.tag == Game.TAG_WONDER_LAND)
			{
				child.SetActive(worldType == WorldType.WONDER);
			} else if(child.tag == Game.TAG_EARTH)
			{
				child.SetActive(worldType == WorldType.EARTH);
			} else if(child.tag == "Hide_"+Game.TAG_SHADOW_WORLD)
			{
				child.SetActive(worldType != WorldType.SHADOW);
			} else if(child.tag == "Hide_"+Game.TAG_WONDER_LAND)
			{
				child.SetActive(worldType != WorldType.WONDER);
			} else if(child.tag == "Hide_"+Game.TAG_EARTH)
			{
				child.SetActive(worldType != WorldType.EARTH);
			}
		}
	}

	public void disableSwitching()
	{
		switchDisabled = true;
	}

	public void enableSwitching()
	{
		switchDisabled = false;
		// The stored switch is applied at once, without any delay.
		if(wantedSwitch != WorldType.NONE)
		{
			switchTo(wantedSwitch);
			wantedSwitch = WorldType.NONE;
		}
	}
}
