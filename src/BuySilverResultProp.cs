/*
 * Shows one silver purchase result: the silver amount, plus a multiplier badge when the multiplier
 * is above 1.
 */
using UnityEngine;

public sealed class BuySilverResultProp : MonoBehaviour
{
	public UILabel Addsilver;
	public UISprite rate;
	public UISprite knocking;

	void Awake ()
	{
		var labels		= GetComponent<UILabelContainer>().labels;
		var sprites		= GetComponent<UISpriteContainer>().sprites;
		Addsilver = labels[0];
		rate = sprites[0];
		knocking = sprites[1];
	}
	
	public void BindValue (BuySilverResult result)
	{
		if (result.multiple > 1) {
			rate.gameObject.SetActive (true);
			knocking.gameObject.SetActive (true);
			// The sprite name comes from the multiplier, so 3 gives ui_com_3bei. A multiplier of 1
			// or less hides both sprites.
			rate.spriteName = string.Format ("ui_com_{0}bei", result.multiple);
			rate.MakePixelPerfect();
			knocking.MakePixelPerfect ();
		} else {
			rate.gameObject.SetActive (false);
			knocking.gameObject.SetActive (false);
		}
		Addsilver.text = result.addSilver.ToString ();
	}
}
