/*
 * Shows a full-screen loading overlay. ResetShow picks a random background texture from the
 * "battleloading" table and caches it. A coroutine then fills the tip label, fades the panel in
 * and runs the caller's callback. OnLoading drives the progress bar while the overlay is up, and
 * Hide fades it out and deactivates its children. isLoading is set on show and cleared only after
 * the fade-out, and it backs both isShowing and state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LocalUtils.Animations;

public sealed class BattleLoading : SingletonBehaviour<BattleLoading>
{
    const int fadeFrame = 10;

    UITexture background;
    UISprite bar;
    UIPanel panel;
    UILabel tip;
    bool isLoading;

    protected override void Awake()
    {
        base.Awake();
        var sprites = GetComponent<UISpriteContainer>().sprites;
        var labels = GetComponent<UILabelContainer>().labels;
        var pans = GetComponent<UIPanelContainer>().panels;
        var tees = GetComponent<UITextureContainer>().textures;
        // Each widget is the first entry of its container on the same GameObject, so every
        // container needs at least one entry before Awake runs.
        background = tees[0];
        bar = sprites[0];
        panel = pans[0];
        tip = labels[0];
    }

    public bool isShowing { get { return isLoading; } }

    public enum LoadingState { Idle, Loading }

    public LoadingState state { get { return isLoading ? LoadingState.Loading : LoadingState.Idle; } }

    public void ResetShow(Action callback = null)
    {
        var res = ResTableContainer.Load("battleloading");
        int tmpId, colCount = res.GetCol("id").Length;
        string textureName;
        // Random.Range with int arguments excludes the upper bound, so the +1 gives a key from 1
        // to the row count inclusive, which is then used as a string row id.
        tmpId = UnityEngine.Random.Range(1, colCount + 1);
        textureName = res.Get(tmpId.ToString(), "texture");

        // The texture is assigned and the show coroutine started only in the completion callback,
        // so the overlay appears once the texture is cached, not immediately.
        SingletonBehaviour<ObjectCache>.instance.CacheAssets(false, "battleloading", null
            , () => {
                background.mainTexture = SingletonBehaviour<ObjectCache>.instance.SharedObject(textureName) as Texture;
                StartCoroutine(DoResetShow(callback));
            }, textureName);
    }
    IEnumerator DoResetShow( Action callback = null)
    {// 显示界面后处理遮罩
        panel.depth = SingletonBehaviour<UIController>.instance.CalcDepthOffset() + 50;
        bar.fillAmount = 0;
        LocalUtils.Utils.SetChildrenActive(gameObject, true);
        // Set before the fade-in, so isShowing already reports true while the panel is still
        // transparent.
        isLoading = true;

#region tips数据表
        IResTable tipsTbl = ResTableContainer.Load("tips");
        int tipsCalCount, tipsRandomId;
        tipsCalCount = tipsTbl.GetCol("id").Length;
        tipsRandomId = UnityEngine.Random.Range(1, tipsCalCount + 1);
        tip.text = tipsTbl.Get(tipsRandomId.ToString(), "tip");
#endregion
        MarkChangedHelper.Reshow(gameObject);

        // The fade callback clears this flag only when t is exactly 1, and the loop below polls it
        // once per frame, so the callback runs after the fade-in has finished.
        bool fading = true;
        StartCoroutine(LocalUtils.Utils.NLerp01(fadeFrame, t => {
            panel.alpha = t;
            if (t == 1f)
                fading = false;
        }));
        while (fading)
            yield return null;

        if (null != callback)
            callback.Invoke();
    }
    public void OnLoading(float percent)
    {
        bar.fillAmount = percent;
    }
    IEnumerator DoHide()
    {
        // Waits for the whole fade-out before clearing isLoading, so the overlay reports itself as
        // showing until it is fully transparent and its children are deactivated.
        yield return StartCoroutine(LocalUtils.Utils.NLerp01(fadeFrame, t => { panel.alpha = 1 - t; }));
        isLoading = false;
        LocalUtils.Utils.SetChildrenActive(gameObject, false);
    }
    public void Hide()
    {
        StartCoroutine(DoHide());
    }
}
