/*
 * Tracks the on-screen touch controls. UI events set the nav and action flags, and Update reads
 * active touches to decide left or right from their canvas position. Update then refreshes the
 * sprites of whichever world's navi and action widgets are active. The action button swaps paired
 * pressed and released images, and SetDownAction and SetShootAction choose which pair is visible.
 */
using UnityEngine;
using UnityEngine.UI;

public class MobileUI : MonoBehaviour 
{
	private bool isButtonNavDown = false;
	private bool isButtonRightDown = false;
	private bool isButtonLeftDown = false;
	private bool isActionButtonDown = false;

	public MobileNavi earthNavi;
	public MobileNavi wonderNavi;
	public MobileNavi shadowNavi;
	public MobileAction earthAction;
	public MobileAction wonderAction;
	public MobileAction shadowAction;

	public Image shootDownImage;
	public Image downDownImage;
	public Image shootUpImage;
	public Image downUpImage;

	public Canvas canvas;

	/// <summary>
	/// A direction counts only while the nav button is held, so left/right flags left over from
	/// Update are ignored after release.
	/// </summary>
	public bool IsButtonRightDown { get { return isButtonNavDown && isButtonRightDown; } }
	public bool IsButtonLeftDown { get { return isButtonNavDown && isButtonLeftDown; } }
	public bool IsActionButtonDown { get { return isActionButtonDown; } }

	public void ButtonNavDown()
	{
		isButtonNavDown = true;
	}

	public void ButtonNavUp()
	{
		isButtonNavDown = false;
	}

	public void ButtonActionDown()
	{
		isActionButtonDown = true;
		// Each pressed image takes the visibility of its released twin, so only the action
		// currently shown changes to its pressed look.
		downDownImage.gameObject.SetActive(downUpImage.gameObject.activeSelf);
		downUpImage.gameObject.SetActive(false);
		shootDownImage.gameObject.SetActive(shootUpImage.gameObject.activeSelf);
		shootUpImage.gameObject.SetActive(false);
	}

	public void ButtonActionUp()
	{
		isActionButtonDown = false;
		// The reverse swap on release turns the shown action back to its released look.
		downUpImage.gameObject.SetActive(downDownImage.gameObject.activeSelf);
		downDownImage.gameObject.SetActive(false);
		shootUpImage.gameObject.SetActive(shootDownImage.gameObject.activeSelf);
		shootDownImage.gameObject.SetActive(false);
	}

	public void ButtonMenuDown()
	{
		// Restores timeScale before leaving for the menu, since gameplay may have frozen it.
		Time.timeScale = 1;
		MainScreen.firstTime = false;
		Application.LoadLevel("MainMenu");
	}

	public void ButtonMenuUp()
	{
	}

	public void Reset()
	{
		// Gives the same result as SetDownAction: the down image in its current pressed state,
		// with both shoot images hidden.
		downUpImage.gameObject.SetActive(!IsActionButtonDown);
		downDownImage.gameObject.SetActive(IsActionButtonDown);
		shootUpImage.gameObject.SetActive(false);
		shootDownImage.gameObject.SetActive(false);
	}

	public void SetDownAction()
	{
		downUpImage.gameObject.SetActive(!IsActionButtonDown);
		downDownImage.gameObject.SetActive(IsActionButtonDown);
		shootUpImage.gameObject.SetActive(false);
		shootDownImage.gameObject.SetActive(false);
	}

	public void SetShootAction()
	{
		downUpImage.gameObject.SetActive(false);
		downDownImage.gameObject.SetActive(false);
		shootUpImage.gameObject.SetActive(!IsActionButtonDown);
		shootDownImage.gameObject.SetActive(IsActionButtonDown);
	}

	public void Update()
	{
		if (isButtonNavDown) {
			// Every active touch is checked, so the last one on the left half decides the
			// direction.
			foreach (Touch touch in Input.touches) 
			{
				if (touch.phase == TouchPhase.Began|| touch.phase == TouchPhase.Stationary|| touch.phase == TouchPhase.Moved) {
					Vector2 localPoint = new Vector2(0, 0);
					RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.transform as RectTransform, touch.position, canvas.worldCamera, out localPoint);

					// Only touches left of the canvas origin count. An x between -416 (20.8 × 20)
					// and 0 means right, and anything further left means left. Touches at x ≥ 0
					// leave the flags unchanged.
					if (localPoint.x < 0) 
					{
						isButtonRightDown = (localPoint.x > -(20.8f * 20));
						isButtonLeftDown = !isButtonRightDown;
					}
				}
			}
		}

		if (earthNavi.gameObject.activeSelf) {
			earthNavi.updateImage (IsButtonLeftDown, IsButtonRightDown);
			earthAction.updateImage (IsActionButtonDown);
		}

		if (wonderNavi.gameObject.activeSelf) {
			wonderNavi.updateImage (IsButtonLeftDown, IsButtonRightDown);
			wonderAction.updateImage (IsActionButtonDown);
		}

		if (shadowNavi.gameObject.activeSelf) {
			shadowNavi.updateImage (IsButtonLeftDown, IsButtonRightDown);
			shadowAction.updateImage (IsActionButtonDown);
		}
	}
}
