/*
 * Shows one escort slot in a grid. Awake pulls the widgets from the container components, and
 * BindValue picks one of three looks for a HuBaoItem. A slot above the player's VIP level shows
 * the required VIP and a frame. A slot whose status is UnLocked shows an empty frame. Any other
 * slot shows the item's icon with a countdown run by the ShowTime coroutine. Clicks reach the
 * callback given at bind time and carry the item bound last.
 */
using System;
using System.Collections;
using UnityEngine;

public sealed class HuBaoItemProp : MonoBehaviour
{
    public UISprite background;
    public UILabel time;
    public UISprite icon;
    public UILabel vipLevel;
    public GameObject back;
    public OnClickWrapper onClick;
    public UI3DFX addFx;
    public UI3DFX uiFx;

    private Action<HuBaoItem> onHuBaoClick;
    private HuBaoItem currentItem;

    void Awake()
    {
        // Widgets come from each container's list by index, so the indices below must match the
        // order in which those lists are filled.
        var labels = GetComponent<UILabelContainer>().labels;
        var sprites = GetComponent<UISpriteContainer>().sprites;
        var pars = GetComponent<GameObjectContainer>().pars;
        var ui3dFx = GetComponent<UI3DFxContainer>().ui3dFx;
        var onClickWrappers = GetComponent<OnClickContainer>().onClickWrappers;

        this.background = sprites[0];
        this.time = labels[0];
        this.icon = sprites[1];
        this.vipLevel = labels[1];
        this.back = pars[0];
        this.onClick = onClickWrappers[0];
        this.addFx = ui3dFx[0];
        this.uiFx = ui3dFx[1];
    }

    private void OnClickEvent(GameObject obj)
    {
        // Passes the item bound at click time, so a rebind changes what later clicks report.
        if(this.onHuBaoClick != null)
        {
            this.onHuBaoClick(currentItem);
        }
    }

    IEnumerator ShowTime()
    {
        // Rereads currentItem.leaveTime, in milliseconds, every second. For example, 3725000 ms
        // becomes a 01:02:05 TimeSpan, whose text is parsed as a time of day only so it can be
        // formatted as HH:mm:ss.
        while(currentItem.leaveTime > 0)
        {
            var time = new TimeSpan(TimeSpan.FromMilliseconds(currentItem.leaveTime).Ticks);
			this.time.text = Convert.ToDateTime(time.ToString()).ToString("HH:mm:ss");
			yield return new WaitForSeconds(1f);
        }

        if (currentItem.leaveTime <= 0)
        {
            this.time.text = Localization.instance.Get("hubaodone");
            // The check keeps a finished slot from restarting an effect that is already playing.
            if (!uiFx.IsPlaying)
            {
                uiFx.Play();
            }
        }
    }

    public void BindValue(HuBaoItem item, Action<HuBaoItem> clickEvent)
    {
        onClick.onClick = OnClickEvent;
        onHuBaoClick = clickEvent;
        this.currentItem = item;

        // Stops a timer left from an earlier bind so that only one coroutine writes the time
        // label; both effects are reset before the branch below decides which one to play.
        StopCoroutine("ShowTime");
        uiFx.Stop();
		addFx.Stop();
		if(item.IsLocked)
        {
            this.time.gameObject.SetActive(false);
            this.vipLevel.gameObject.SetActive(true);
            this.background.height = this.background.width = 116;
            // The sprite is set inside the load callback, so it is applied only once the atlas has
            // been delivered.
            SingletonBehaviour<AtlasManager>.instance.LoadAtlas("ui_atlas_hubaoicon", atlas => 
            {
                icon.atlas = atlas;
                icon.spriteName = "ui_com_zhanhun_waikuang";
                icon.MakePixelPerfect();
            });
            addFx.Play();
            this.vipLevel.text = string.Format(Localization.instance.Get("hubaovip"), item.vipLevel);
        }
        else
        {
            this.vipLevel.gameObject.SetActive(false);
            if(item.status == (int)HuBaoStatus.UnLocked)
            {
                this.time.gameObject.SetActive(false);
                this.back.SetActive(false);
                this.background.height = this.background.width = 116;
                SingletonBehaviour<AtlasManager>.instance.LoadAtlas("ui_atlas_hubaoicon", atlas => 
                {
                    icon.atlas = atlas;
                    icon.spriteName = "ui_com_zhanhun_waikuang";
                    icon.MakePixelPerfect();
                });
                addFx.Play();
            }
            else
            {
                this.time.gameObject.SetActive(true);
                this.back.SetActive(true);
                this.background.height = this.background.width = 140;
                // The icon name is read from the hubao table under the key built from type and
                // grade.
                var key = HuBaoTbl.GetKey(item.type, item.grade);
                SingletonBehaviour<AtlasManager>.instance.LoadAtlas("ui_atlas_hubaoicon", atlas => 
                {
                    icon.atlas = atlas;
                    icon.spriteName = ResTableFullNameWrapper.GetItem("hubao", key, "icon");
                    icon.MakePixelPerfect();
                });
                StartCoroutine("ShowTime");            
            }
        }
    }
}
