/*
 * Shows the neutral sprite when no direction is pressed, otherwise the left sprite or the right
 * sprite. Left wins when both are pressed.
 */
using UnityEngine;
using UnityEngine.UI;

public class MobileNavi : MonoBehaviour
{
	public Sprite upSprite;
	public Sprite leftSprite;
	public Sprite rightSprite;
	public Image image;

	public void updateImage(bool leftDown, bool rightDown)
	{
		if (!leftDown && !rightDown) 
		{
			image.sprite = upSprite;
		} else if (leftDown) {
			image.sprite = leftSprite;
		} else if (rightDown) {
			image.sprite = rightSprite;
		}
	}
}
