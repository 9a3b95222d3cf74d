/*
 * A tab item that finds its nearest parent UIPageTable on Awake or on InitShow, whichever comes
 * first. A click plays a UI sound and checks the item. Checking it while hidden turns on its front
 * and target page, has the table uncheck every other item, and recolors the title.
 */
using UnityEngine;

public sealed class UIPageItem : MonoBehaviour 
{
	public GameObject activeFront;
	public GameObject inactiveBack;
	public int pageIndex;
	public GameObject targetPage;

	UIPageTable pageTable;

	bool isShow;
	bool initDone;

	//change color if have the property
	public UILabel pageTitle;
	public Color activeColor;
	public Color deactiveColor;

	void Awake()
	{
		if(!initDone)
		{
			DoInit();
		}
	}

	void DoInit()
	{
		pageTable = NGUITools.FindInParents<UIPageTable>(gameObject);
		if(pageTable == null)
		{
			Debug.LogError("null page table");
		}
		initDone = true;
	}
	
	public void InitShow(bool show)
	{
		if(!initDone)
		{
			DoInit();
		}
		this.isShow = show;
	}

	public void OnClick()
	{
		//add sound
		SysDelegate.playUISound("sound_b_1");
		OnChecked(true);
	}
	
	/// <summary>
	/// Checking an item that is already shown changes nothing. Unchecking always turns off the
	/// front, the page and the title color, even when they are already off.
	/// </summary>
	public void OnChecked(bool isChecked)
	{
		if(isChecked)
		{
			if(!isShow)
			{
				activeFront.SetActive(true);
				if(targetPage != null)
				{
					targetPage.SetActive(true);
				}
			
				pageTable.OnShow(this);

				if(pageTitle != null)
				{
					pageTitle.color = activeColor;
				}
			}
		}
		else
		{
			activeFront.SetActive(false);
			if(targetPage != null)
			{
				targetPage.SetActive(false);
			}

			if(pageTitle != null)
			{
				pageTitle.color = deactiveColor;
			}
		}

		this.isShow = isChecked;
	}
}
