/*
 * Drives the MobileUI built by Scenes.MobileUI with one synthetic touch per frame and with direct
 * button calls. It then checks the direction flags and which sprite each world's button image
 * shows. Flags and image objects change at once on a call, but the earth and shadow sprites are
 * only updated on the next stepped frame.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The touch controls.
/// </summary>
public class MobileTests : EngineTest
{
	private readonly MobileUI ui;

	public MobileTests()
	{
		ui = Scenes.MobileUI();
	}

	private static void Touch(TouchPhase phase, float x)
	{
		// Each call replaces the touch list with a single touch at y 100 and runs one frame.
		Host.SetTouches(new Touch { phase = phase, position = new Vector2(x, 100) });
		Host.Step();
	}

	[Fact]
	public void TouchesOnTheNavPadSteerOnlyWhileItIsHeld()
	{
		// A touch before the nav pad is held steers nothing.
		Touch(TouchPhase.Began, 50);
		Assert.False(ui.IsButtonLeftDown);

		ui.ButtonNavDown();
		// With the pad held, a touch at x 50 steers left; moving the touch to x 300 flips the
		// direction to right.
		Touch(TouchPhase.Stationary, 50);
		Assert.True(ui.IsButtonLeftDown);
		Assert.Same(ui.earthNavi.leftSprite, ui.earthNavi.image.sprite);

		Touch(TouchPhase.Moved, 300);
		Assert.True(ui.IsButtonRightDown);
		Assert.False(ui.IsButtonLeftDown);
		Assert.Same(ui.earthNavi.rightSprite, ui.earthNavi.image.sprite);

		// Ended touches and touches right of the centre leave the direction as it was.
		Touch(TouchPhase.Ended, 50);
		Touch(TouchPhase.Began, 900);
		Assert.True(ui.IsButtonRightDown);

		// Releasing the pad clears the direction on the next frame and shows the up sprite.
		ui.ButtonNavUp();
		Host.Step();
		Assert.False(ui.IsButtonRightDown);
		Assert.Same(ui.earthNavi.upSprite, ui.earthNavi.image.sprite);
	}

	[Fact]
	public void TheActionButtonShowsThePressedFormOfTheShownIcon()
	{
		// The down action's pressed image is switched at once, and the earth action sprite follows
		// one frame later.
		ui.SetDownAction();
		ui.ButtonActionDown();
		Assert.True(ui.IsActionButtonDown);
		Assert.True(ui.downDownImage.gameObject.activeSelf);
		Assert.False(ui.downUpImage.gameObject.activeSelf);
		Host.Step();
		Assert.Same(ui.earthAction.downSprite, ui.earthAction.image.sprite);

		ui.SetShootAction();
		Assert.True(ui.shootDownImage.gameObject.activeSelf);
		Assert.False(ui.downDownImage.gameObject.activeSelf);
		ui.ButtonActionUp();
		Assert.True(ui.shootUpImage.gameObject.activeSelf);
		Assert.False(ui.shootDownImage.gameObject.activeSelf);
		Host.Step();
		Assert.Same(ui.earthAction.upSprite, ui.earthAction.image.sprite);

		// Reset goes back to the down action's released image and hides the shoot images.
		ui.Reset();
		Assert.True(ui.downUpImage.gameObject.activeSelf);
		Assert.False(ui.shootUpImage.gameObject.activeSelf);
	}

	[Fact]
	public void OnlyTheActiveWorldsButtonsChangeSprite()
	{
		Host.Step();
		// With only the shadow pad active, the action press changes just the shadow sprite; the
		// earth sprite stays up, and the wonder image stays empty.
		ui.earthNavi.gameObject.SetActive(false);
		ui.shadowNavi.gameObject.SetActive(true);
		ui.ButtonActionDown();
		Host.Step();
		Assert.Same(ui.shadowAction.downSprite, ui.shadowAction.image.sprite);
		Assert.Same(ui.earthAction.upSprite, ui.earthAction.image.sprite);
		Assert.Null(ui.wonderAction.image.sprite);
	}
}
