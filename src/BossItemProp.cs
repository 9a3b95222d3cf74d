/*
 * List item for a boss id. It reads the title and icon from the "boss" resource table, loads the
 * icon texture through ObjectCache, and toggles a hit marker for bosses 0 and 1 from HttpWrapper
 * state.
 */
using UnityEngine;

public sealed class BossItemProp : CheckedItemBase<int>
{
	public GameObject hit;

	public UILabel title;

	public UITexture bosstexture;

	void Awake()
	{
		var labels 			= GetComponent<UILabelContainer>().labels;
		var textures 			= GetComponent<UITextureContainer>().textures;
		var pars			= GetComponent<GameObjectContainer>().pars;
		var onClickWrappers= GetComponent<OnClickContainer>().onClickWrappers;

		onDetailClick = onClickWrappers[0];

		hit 			= pars[0];
		checkObj 		= pars[1];

		title			= labels[0];

		bosstexture		= textures[0];
	
	}

	protected override void DoBindValue(int id)
	{
		var tbl 	= ResTableContainer.Instance ("boss");
		var key 	= id.ToString();

		title.text 	= tbl.Get(key, "title");

		var icon 	= tbl.Get(key, "icon");

		// The texture is assigned in the callback once the asset is cached, so bosstexture keeps
		// its old image until then.
		SingletonBehaviour<ObjectCache>.instance.CacheAssets(false, "texture", null, delegate() {
			
			bosstexture.mainTexture = (Texture)SingletonBehaviour<ObjectCache>.instance.SharedObject(tbl.Get(key, "icon"));

		}, icon);

		switch (id) {
		case 0:
			hit.SetActive (SingletonBehaviour<HttpWrapper>.instance.HasXianRen());
			break;
		case 1:
			hit.SetActive (SingletonBehaviour<HttpWrapper>.instance.HasMoWang());
			break;
		// Any other id leaves hit as it was last set.
		default:
			break;
		}
	}


	protected override void afterCheck (bool isChecked)
	{
		// checkObj is shown only while the item is not checked.
		if (isChecked) {
			checkObj.SetActive(false);
		} else {
			checkObj.SetActive(true);
		}
	}
}
