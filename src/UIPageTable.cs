/*
 * Gathers every UIPageItem below this object, inactive ones included, on Awake or on the first
 * Init, and logs errors if there are none or if two share a pageIndex. Init clears each item's
 * shown flag without touching any objects. When an item is shown, the table unchecks all the other
 * items and then calls doOnShow.
 */
using UnityEngine;
using System;

public sealed class UIPageTable : MonoBehaviour 
{
	UIPageItem[] pages;
	bool initDone;
	
	public Action<int, GameObject> doOnShow;

	void  Awake()
	{
		if(!initDone)
		{
			DoInit();
		}
	}

	void DoInit()
	{
		pages = GetComponentsInChildren<UIPageItem>(true);

		if(pages.Length == 0)
		{
			Debug.LogError("0 pages");
		}

		// Each pair is compared once. With pageIndex values 0, 2, 2, it logs "page 1 and 2".
		for(int i=0; i<pages.Length-1;++i)
		{
			for(int j=i+1; j<pages.Length;++j)
			{
				if(pages[i].pageIndex == pages[j].pageIndex)
				{
					Debug.LogError("page " + i + " and " + j  + " have the same pageindex");
				}
			}
		}
	
		initDone = true;
	}
	
	public void Init()
	{
		if(!initDone)
		{
			DoInit();
		}

		for(int i=0; i<pages.Length; ++i)
		{
			pages[i].InitShow(false);
		}
	}
	
	public void Check(int pageIndex)
	{
		for(int i=0; i<pages.Length; ++i)
		{
			if(pages[i].pageIndex == pageIndex)
			{
				pages[i].OnChecked(true);
			}
		}
	}

	void HideOthers(UIPageItem pageItem)
	{
		for(int i=0; i<this.pages.Length; ++i)
		{
			if(pages[i] != pageItem)
			{
				pages[i].OnChecked(false);
			}
		}
	}

	public void OnShow(UIPageItem pageItem)
	{
		HideOthers(pageItem);

		if(doOnShow != null)
		{
			doOnShow(pageItem.pageIndex, pageItem.targetPage);
		}
	}
}
