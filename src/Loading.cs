/*
 * Provides a reference-counted loading overlay and a separate input-blocking collider. ShowLoading
 * increments the count, and the first call activates the shadow and starts the spinner coroutine.
 * HideLoading decrements the count, never below zero. LateUpdate hides the shadow and stops the
 * spinner once the count reaches zero. The collider is not counted: ShowCollider and HideCollider
 * toggle it directly.
 */
using System.Collections;

using UnityEngine;

public sealed class Loading : SingletonBehaviour<Loading>
{
    public GameObject xunhuan;
    public GameObject shadow;
    public UIPanel shadowPanel;
    public GameObject collider;
    public UIPanel colliderPanel;

    /// <summary>
    /// Outstanding ShowLoading calls. For example, two shows and one hide leave 1, so the overlay
    /// stays.
    /// </summary>
    private int count;

    protected override void Awake()
    {
        base.Awake();

        var gameObjs = GetComponent<GameObjectContainer>().pars;
        var panels = GetComponent<UIPanelContainer>().panels;
        this.xunhuan = gameObjs[0];
        this.shadow = gameObjs[1];
        this.collider = gameObjs[2];
        this.shadowPanel = panels[0];
        this.colliderPanel = panels[1];
    }

    public void ShowCollider()
    {
        if (collider.activeSelf)
            return;

        // The collider is placed 30 above the depth offset, below the shadow at 50. A call made
        // while it is already active changes nothing.
        colliderPanel.depth = UIController.instance.CalcDepthOffset() + 30;
        NGUITools.SetActive(collider, true);

        MarkChangedHelper.Reshow(gameObject);
    }

    public bool isLoading()
    {
        return this.collider.activeSelf || this.shadow.activeSelf;
    }

    public void HideCollider()
    {
        NGUITools.SetActive(collider, false);
    }

    public void ShowLoading()
    {
        count++;
        if (shadow.activeSelf)
            return;

        shadowPanel.depth = UIController.instance.CalcDepthOffset() + 50;
        NGUITools.SetActive(shadow, true);

        MarkChangedHelper.Reshow(gameObject);

        // Started by name so that LateUpdate can stop it by name.
        StartCoroutine("ShowLoadAni");
    }

    /// <summary>
    /// Rotates the spinner 5 degrees about z each frame for as long as it is active in the
    /// hierarchy.
    /// </summary>
    IEnumerator ShowLoadAni()
    {
        while (xunhuan.activeInHierarchy)
        {
            var rotval = xunhuan.transform.localRotation.eulerAngles;
            rotval = new Vector3(rotval.x, rotval.y, rotval.z - 5);
            xunhuan.transform.localRotation = Quaternion.Euler(rotval);
            yield return null;
        }
    }

    /// <summary>
    /// Hiding is deferred to the end of the frame, so a hide followed by a show in the same frame
    /// leaves the overlay up.
    /// </summary>
    void LateUpdate()
    {
        if (count <= 0)
        {
            StopCoroutine("ShowLoadAni");
            if (shadow.activeSelf)
                NGUITools.SetActive(shadow, false);
        }
    }

    /// <summary>
    /// 强制隐藏页面
    /// </summary>
    public void HideAll()
    {
        // Only resets the counter. The shadow disappears on the next LateUpdate, and the collider
        // is unaffected.
        count = 0;
    }

    /// <summary>
    /// 控制等待层消失
    /// </summary>
    public void HideLoading()
    {
        if (count > 0)
        {
            count--;
        }
    }
}
