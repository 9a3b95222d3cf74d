/*
 * Switches buttons between enabled and disabled looks. It swaps the first child sprite between a
 * pair of sprite names and toggles the first child BoxCollider. The colour-named overloads only
 * pick the sprite pair and forward to SetButtonEnabled.
 */
using UnityEngine;
public sealed class ButtonHelper
{
	public ButtonHelper ()
	{
	}
	public static void SetButtonEnabledOrange (UIButton button, bool enable, bool forceEnabled = false)
	{
		SetButtonEnabledOrange (button.gameObject, enable, forceEnabled);
	}
	public static void SetButtonEnabledOrange (GameObject button, bool enable, bool forceEnabled = false)
	{
		SetButtonEnabled (button, enable, "ui_com_anniu1", "ui_com_anniu8", forceEnabled);
	}
	public static void SetButtonEnabledYellow (UIButton button, bool enable, bool forceEnabled = false)
	{
		SetButtonEnabledYellow (button.gameObject, enable, forceEnabled);
	}
	public static void SetButtonEnabledYellow (GameObject button, bool enable, bool forceEnabled = false)
	{
		SetButtonEnabled (button, enable, "ui_com_anniu12", "ui_com_anniu8", forceEnabled);
	}
	public static void SetButtonEnabledPink (UIButton button, bool enable, bool forceEnabled = false)
	{
		SetButtonEnabledYellow (button.gameObject, enable, forceEnabled);
	}
	public static void SetButtonEnabledPink (GameObject button, bool enable, bool forceEnabled = false)
	{
		SetButtonEnabled (button, enable, "ui_com_anniu12", "ui_com_anniu8", forceEnabled);
	}
	public static void SetButtonEnabledYellowExt (UIButton button, bool enable, bool forceEnabled = false)
	{
		SetButtonEnabledYellowExt (button.gameObject, enable, forceEnabled);
	}
	public static void SetButtonEnabledYellowExt (GameObject button, bool enable, bool forceEnabled = false)
	{
		SetButtonEnabled (button, enable, "ui_com_anniu14", "ui_com_anniu15", forceEnabled);
	}
	public static void SetButtonEnabledOrangeExt (UIButton button, bool enable, bool forceEnabled = false)
	{
		SetButtonEnabledOrangeExt (button.gameObject, enable, forceEnabled);
	}
	public static void SetButtonEnabledOrangeExt (GameObject button, bool enable, bool forceEnabled = false)
	{
		SetButtonEnabled (button, enable, "ui_com_anniu14", "ui_com_anniu15", forceEnabled);
	}
	public static void SetButtonEnabled (GameObject button, bool enable, string enableSprite, string disableSprite, bool forceEnabled = false)
	{
		BoxCollider boxCollider = button.GetComponentInChildren<BoxCollider>();
		if (boxCollider != null) {
			// With forceEnabled the collider stays on even while the disabled sprite is shown, so
			// the button can still react to clicks while it looks disabled.
			boxCollider.enabled = forceEnabled ? true : enable;
		}
		// Passing true includes inactive children, so the sprite changed is the first UISprite
		// found even if it is hidden. A button without sprites only gets its collider changed.
		UISprite[] sprites = button.GetComponentsInChildren<UISprite>(true);
		if (sprites.Length > 0) {
			sprites[0].spriteName = enable ? enableSprite : disableSprite;
		}
	}

	/// <summary>
	/// Unlike the sprite-swapping overloads, this relies on UIButton's own isEnabled handling.
	/// </summary>
	public static void SetButtonEnabled(UIButton btn, bool isEnabled)
	{
		btn.isEnabled = isEnabled;
	}

	/// <summary>
	/// Only the collider is toggled, and the sprite is left as it is.
	/// </summary>
	public static void SetButtonEnabled(GameObject btn, bool isEnabled)
	{
		BoxCollider boxCollider = btn.GetComponentInChildren<BoxCollider>();
		if (boxCollider != null) {
			boxCollider.enabled = isEnabled;
		}
	}
}
