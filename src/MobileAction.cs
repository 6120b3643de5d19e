/*
 * Swaps the button image between the down and up sprites to match the pressed state.
 */
using UnityEngine;
using UnityEngine.UI;

public class MobileAction : MonoBehaviour
{
	public Sprite upSprite;
	public Sprite downSprite;
	public Image image;

	public void updateImage(bool isDown)
	{
		if (isDown) 
		{
			image.sprite = downSprite;
		} else 
		{
			image.sprite = upSprite;
		}
	}
}
