/*
 * Drives one floating combat popup on the HUD, either a number label (a crit adds a sprite before
 * it) or a sprite alone, picked from a sprite name or a resource table. DoShow reads a positional
 * parameter array and sets the fly direction, the scaling flag and the scale multiplier. The
 * overridden hooks DoCalcOffset, DoUpdateOthers and isShouldHide later read that state against the
 * elapsed time. So DoShow must run before them. All motion lasts a fixed 0.6 seconds: the popup
 * rises on an ease-out curve or arcs sideways, and it can also scale with an overshoot.
 */
using LocalUtils.Animations;
using UnityEngine;

public sealed class HudDecreaseBloodText : HudTextItemBase
{
	/// <summary>
	/// Sets the peak rise for flyUp and also the extra leftward shift given to flyDownLeft.
	/// </summary>
	public const float highestY = 60f;

    public UISprite spriteText;

    public UILabel text;

    private FlyType flyType;

	private bool withScale;

	private FightHUDInfoType infoType;

	public HudDecreaseBloodText()
	{

	}

	/// <summary>
	/// Takes the first label and first sprite from container components on the same object, so both
	/// containers must exist and hold at least one entry.
	/// </summary>
	void Awake()
	{
		var nLabels = this.GetComponent<UILabelContainer>().labels;
        var nSprites = this.GetComponent<UISpriteContainer>().sprites;
        spriteText = nSprites[0];
		text = nLabels[0];
	}

	void SetColor(Color bottom, Color top)
	{
		this.text.gradientBottom = bottom;
		this.text.gradientTop = top;
	}

	/// <summary>
	/// An unmatched Effect value leaves the current effectStyle as it is, but the border color is
	/// still applied.
	/// </summary>
	void SetEffect(Effect effect, Color borderColor)
	{
		switch(effect)
		{
		case Effect.None:
			this.text.effectStyle = UILabel.Effect.None;
			break;
		case Effect.Outline:
			this.text.effectStyle = UILabel.Effect.Outline;
			break;
		case Effect.Shadow:
			this.text.effectStyle = UILabel.Effect.Shadow;
			break;
		default:
			break;
		}

		this.text.effectColor = borderColor;
	}

	void SetEffectColor(Effect effect, Color bottomColor, Color topColor, Color effectColor)
	{
		SetColor(bottomColor, topColor);
		SetEffect(effect, effectColor);
	}

	/// <summary>
	/// The scale endpoints are multiplied by scalar, which DoShow sets to 1.3 for crits and 1
	/// otherwise, so a crit eases from 0.65 to 1.56.
	/// </summary>
	private float maxScale = 1.2f;

	private float minScale = 0.5f;

	private float scalar = 1f;

	protected override void DoUpdateOthers(float time)
	{
		if(withScale)
		{
			// Once time reaches TotalTime the scale is no longer written and keeps its last value.
			if(time < TotalTime)
			{
				var scale = MyTween.EaseOutBack(minScale * scalar, maxScale * scalar, time / TotalTime);
				transform.localScale = new Vector3(scale, scale, scale);
			}
		}
	}

	protected override bool isShouldHide(float time)
	{
		// The popup hides as soon as the elapsed time reaches 0.6 seconds.
		if(time - TotalTime >= 0)
		{
			return true;
		}
		return false;
	}

	private float TotalTime
	{
		get{return 0.6f;}
	}


	/// <summary>
	/// flyUp rises from 0 to 60 with an ease-out curve. Both diagonal types move x linearly from 0
	/// to 120, and y is linear 10 to 80 minus an ease-in 10 to 70, so y goes from 0 at the start to
	/// 10 at the end. Any other type stays at the anchor.
	/// </summary>
	protected override Vector3 DoCalcOffset (float time)
	{
		Vector3 offset;
		switch(flyType)
		{
		case FlyType.flyUp:
		{
			offset = new Vector3(0, GetUpPos(time), 0);
			break;
		}
		case FlyType.flyDownLeft:
		case FlyType.flyDownRight:
		{
			float x = MyTween.Linear(0, 120, time / TotalTime);
			float y = MyTween.Linear(10, 80, time / TotalTime) - MyTween.EaseInCubic(10, 70, time / TotalTime);
			offset = new Vector3(Sign * x, y, 0);
			break;
		}
		default:
		{
			offset= Vector3.zero;
            break;
		}
		}

		// Shifts the left branch by another 60, so flyDownLeft runs from x = -60 to x = -180.
		if(flyType  == FlyType.flyDownLeft)
		{
			offset = new Vector3(offset.x - highestY, offset.y, offset.z);
		}

		return offset;
	}

	private float GetUpPos(float t) 
	{
		return MyTween.EaseOutCubic(0, highestY, t / TotalTime);
	}

	/// <summary>
	/// Mirrors the sideways motion, and only flyDownLeft gets -1.
	/// </summary>
	private float Sign
	{
		get
		{
			if(flyType == FlyType.flyDownLeft)
			{
				return -1;
			}
			return 1;
		}
	}

	public override void RefreshFont()
	{

	}

	/// <summary>
	/// Positional parameters are: [0] info type, [1] fly type, [2] scale flag, [3] effect, [4]
	/// value text or table key, [5] to [7] bottom, top and effect colors, and [9] right-pivot flag
	/// for the sprite-only path. The enum slots are unboxed as int, so they must hold boxed ints.
	/// </summary>
	protected override void DoShow (params object[] pars)
	{
		this.infoType = (FightHUDInfoType)((int)pars[0]);
		this.flyType = (FlyType)((int)pars[1]);
		this.withScale = (bool)pars[2];
		// Resets the scale because DoUpdateOthers leaves the last scale in place.
		this.transform.localScale = new Vector3(1, 1, 1);

		// These four types show the number label, and all other types show only a sprite.
		if(infoType == FightHUDInfoType.Hit || infoType == FightHUDInfoType.CritHit || infoType == FightHUDInfoType.HealHp
			|| infoType == FightHUDInfoType.BiteHp)
		{
			this.text.text = pars[4].ToString();
			if(infoType == FightHUDInfoType.CritHit)
			{
				scalar = 1.3f;
				spriteText.gameObject.SetActive(true);
				text.gameObject.SetActive(true);
				spriteText.spriteName = "ui_com_baoji1";
				// Flying left, both widgets pivot right so they grow away from the path, and the
				// sprite sits 25 units per character left of the number, for example "1234" puts
				// it at x = -100. Otherwise the sprite sits at the origin and the number 84 units
				// to its right.
				if(flyType == FlyType.flyDownLeft)
				{
					spriteText.pivot = UIWidget.Pivot.Right;
					spriteText.MakePixelPerfect();

					text.pivot = UIWidget.Pivot.Right;
					text.transform.localPosition = Vector3.zero;
					text.MakePixelPerfect();
					spriteText.transform.localPosition = new Vector3(-1 * 25 * text.text.Length, 0, 0);
				}
				else
				{	
					spriteText.pivot = UIWidget.Pivot.Left;
					text.pivot = UIWidget.Pivot.Left;

					spriteText.MakePixelPerfect();
					spriteText.transform.localPosition = Vector3.zero;
					text.MakePixelPerfect();
					text.transform.localPosition = new Vector3(84, 0, 0);
				}
			}
			else
			{
				// A non-crit number has no sprite, and its pivot follows the fly direction.
				scalar = 1f;
				spriteText.gameObject.SetActive(false);
				text.gameObject.SetActive(true);
				if(flyType == FlyType.flyDownLeft)
				{
					text.pivot = UIWidget.Pivot.Right;
				}
				else
				{
					text.pivot = UIWidget.Pivot.Left;
				}
				text.transform.localPosition = Vector3.zero;
			}

			
			// Colors and the effect are applied only on the number path.
			SetEffectColor((Effect)((int)pars[3]), (Color)pars[5], (Color)pars[6], (Color)pars[7]);
		}
		else
		{
			// Miss and Interupted use fixed sprite names. Every other type looks up column
			// "spriteName" in the "skill_buff_res" table, keyed by the text of pars[4].
			scalar = 1f;
			if((bool)pars[9])
			{
				spriteText.pivot = UIWidget.Pivot.Right;
			}
			else
			{
				spriteText.pivot = UIWidget.Pivot.Left;
			}
			spriteText.transform.localPosition = Vector3.zero;
			spriteText.gameObject.SetActive(true);
			text.gameObject.SetActive(false);
			if(infoType == FightHUDInfoType.Miss)
			{
				spriteText.spriteName = "ui_com_shanbi1";
			}
			else if(infoType == FightHUDInfoType.Interupted)
			{
				spriteText.spriteName = "ui_com_daduan1";	
			}
			else
			{
				IResTable tbl = ResTableContainer.getResTable("skill_buff_res");
				spriteText.spriteName =  tbl.Get(pars[4].ToString(), "spriteName");
			}
			spriteText.MakePixelPerfect();
		}
	}

}
