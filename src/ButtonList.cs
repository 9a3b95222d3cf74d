/*
 * Lays out a set of candidate UI buttons in a row or column, shows only those whose status flag is
 * on, and animates buttons appearing, sliding in and sliding out. Awake restores per-list status
 * from a static store keyed by the object's hierarchy path and the current user, then DirectEnable
 * places the visible buttons in slot order. ForeachEnable sets the enabled set from a caller's
 * predicate. The first call for a key rebuilds directly and records the status, and later calls
 * can animate only the newly enabled candidates into their slots. Slides and insertions turn
 * colliders off while they run; slide-in and insertion turn them back on at the end. An optional
 * shadow is scaled to the enabled fraction.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LocalUtils;
using LocalUtils.Animations;
using UnityEngine;

/// <summary>
/// Slot positions come from btnWidth, btnHeight and btnInterval in local units. Each button is
/// centred in its slot, so slot 0 starts at the list's origin and later slots grow in the direction
/// the style names.
/// </summary>
public sealed class ButtonList : MonoBehaviour
{
    /// <summary>
    /// Empties the shared status store for all lists, so the next ForeachEnable on any list takes
    /// the non-animated path and re-records its status.
    /// </summary>
    public static void Clear()
    {
        ButtonList.allLists.Clear();
    }

    private void Awake()
    {
        // buttons holds only the visible buttons in display order, while candiButtons and
        // candiStatus stay the full parallel arrays.
        this.buttons = new List<Transform>();
        this.candiMap = new Dictionary<string, int>();
        // Maps each candidate's name to its index; with duplicate names the later index wins.
        for (int i = 0; i < this.candiButtons.Length; i++)
        {
            this.candiMap[this.candiButtons[i].name] = i;
        }

        // Must run before the lookup below, because the store is keyed by this name.
        this.selfName = this.GetSelfName();
        if (ButtonList.allLists.ContainsKey(this.selfName))
        {
            bool[] array = ButtonList.allLists[this.selfName];
            // The stored flags are copied element by element, so later writes to candiStatus do
            // not touch the stored array.
            Utils.Assert(array.Length == this.candiStatus.Length, null);
            for (int j = 0; j < this.candiStatus.Length; j++)
            {
                this.candiStatus[j] = array[j];
            }
        }

        // Runs on every Awake, so when nothing was stored the inspector values of candiStatus
        // decide the layout.
        this.DirectEnable();
    }

    /// <summary>
    /// Returns the centre of slot index for the current style. With the defaults (width 86,
    /// interval 14, height 100), slot 2 in FromLeftToRight is (100*2 + 43, 50) = (243, 50), and
    /// FromRightToLeft mirrors x to -243.
    /// </summary>
    private Vector3 GetTargetLocalPos(int index)
    {
        Vector3 result;
        switch (this.style)
        {
            case Style.FromLeftToRight:
                result = new Vector3((float)((this.btnWidth + this.btnInterval) * index) + (float)this.btnWidth * 0.5f,
                    (float)this.btnHeight * 0.5f, 0f);
                break;
            case Style.FromRightToLeft:
                result = new Vector3(-(float)((this.btnWidth + this.btnInterval) * index) -
                                     (float)this.btnWidth * 0.5f, (float)this.btnHeight * 0.5f, 0f);
                break;
            case Style.FromTopToBottom:
                result = new Vector3((float)this.btnWidth * 0.5f,
                    -(float)((this.btnHeight + this.btnInterval) * index) - (float)this.btnHeight * 0.5f, 0f);
                break;
            case Style.FromBottomToTop:
                result = new Vector3((float)this.btnWidth * 0.5f,
                    (float)((this.btnHeight + this.btnInterval) * index) + (float)this.btnHeight * 0.5f, 0f);
                break;
            // Unknown styles fall back to the origin.
            default:
                result = Vector3.zero;
                break;
        }

        return result;
    }

    /// <summary>
    /// Shows the list at once without tweening: non-first buttons become fully opaque at their
    /// slots, every visible button gets its colliders back, the shadow is shown and onFinish runs
    /// synchronously.
    /// </summary>
    public void DirectSlideIn(Action onFinish = null)
    {
        int i;
        for (i = 0; i < this.buttons.Count; i++)
        {
            this.Disable(this.buttons[i]);
            // With stayFirst the first button keeps full alpha and its position, and all others
            // start transparent.
            if (i == 0 && this.stayFirst)
            {
                this.FadeIn(this.buttons[i], 1f);
            }
            else
            {
                this.FadeIn(this.buttons[i], 0f);
            }
        }

        Vector3[] array = new Vector3[this.buttons.Count];
        Vector3[] array2 = new Vector3[this.buttons.Count];
        for (int j = 0; j < this.buttons.Count; j++)
        {
            array[j] = this.buttons[0].localPosition;
            array2[j] = this.GetTargetLocalPos(j);
        }

        for (int k = 0; k < this.buttons.Count; k++)
        {
            // Same condition used throughout: the first button is skipped only when stayFirst is
            // set.
            if (k != 0 || !this.stayFirst)
            {
                this.FadeIn(this.buttons[k], 1f);
                this.buttons[k].localPosition = array2[k];
            }
        }

        for (int l = 0; l < this.buttons.Count; l++)
        {
            this.Enable(this.buttons[l]);
        }

        if (this.shadow != null)
        {
            this.shadow.gameObject.SetActive(true);
        }

        if (onFinish != null)
        {
            onFinish();
        }
    }

    /// <summary>
    /// Instant counterpart of SlideOut: colliders go off, non-first buttons become fully
    /// transparent and the shadow is hidden.
    /// </summary>
    public void DirectSlideOut(Action onFinish = null)
    {
        int i;
        for (i = 0; i < this.buttons.Count; i++)
        {
            this.Disable(this.buttons[i]);
        }

        Vector3[] array = new Vector3[this.buttons.Count];
        for (int j = 0; j < this.buttons.Count; j++)
        {
            array[j] = this.buttons[j].localPosition;
        }

        for (int k = 0; k < this.buttons.Count; k++)
        {
            if (k != 0 || !this.stayFirst)
            {
                this.FadeIn(this.buttons[k], 0f);
                this.buttons[k].localPosition = array[k];
            }
        }

        // Only the first button gets input back, because the others are invisible. When stayFirst
        // is set, buttons[0] must exist here.
        if (this.stayFirst)
        {
            this.Enable(this.buttons[0]);
        }

        if (this.shadow != null)
        {
            this.shadow.gameObject.SetActive(false);
        }

        if (onFinish != null)
        {
            onFinish();
        }
    }

    /// <summary>
    /// Collapses the visible buttons onto the first button's position while fading them out over
    /// slideTime. At least one visible button is required, because buttons[0] is read before the
    /// loop.
    /// </summary>
    private IEnumerator DoSlideOut(Action onFinish)
    {
        int btnIter;
        for (btnIter = 0; btnIter < this.buttons.Count; btnIter++)
        {
            this.Disable(this.buttons[btnIter]);
        }

        Vector3[] allInitPos = new Vector3[this.buttons.Count];
        // The first button's current position is the point the others converge on.
        Vector3 firstTargetPos = this.buttons[0].localPosition;
        for (int btnIter2 = 0; btnIter2 < this.buttons.Count; btnIter2++)
        {
            allInitPos[btnIter2] = this.buttons[btnIter2].localPosition;
        }

        // Waits for the Utils.TimeLerp01 coroutine to finish before the first button is re-enabled
        // and onFinish runs.
        yield return this.StartCoroutine(Utils.TimeLerp01(this.slideTime, true, delegate(float t) {
            for (int i = 0; i < buttons.Count; i++) {
				if(!stayFirst || i > 0) {
					// The eased weight a is used both as alpha and as the lerp factor. At a = 1 a
					// button is at its starting spot and opaque; at a = 0 it sits on the first
					// button and is invisible.
					float a = MyTween.Tween(MyTween.TweenType.EaseInQuad, 1, 0, t);
					FadeIn(buttons[i], a);
					buttons[i].localPosition = Vector3.Lerp(firstTargetPos, allInitPos[i], a);
				}
            }
        }, true, null));
        if (this.stayFirst)
        {
            this.Enable(this.buttons[0]);
        }

        if (this.shadow != null)
        {
            this.shadow.gameObject.SetActive(false);
        }

        if (onFinish != null)
        {
            onFinish();
        }

        yield break;
    }

    /// <summary>
    /// Reverse of DoSlideOut: every button starts at the first button's position and eases out to
    /// its own slot while fading in.
    /// </summary>
    private IEnumerator DoSlideIn(Action onFinish)
    {
        int btnIter;
        for (btnIter = 0; btnIter < this.buttons.Count; btnIter++)
        {
            this.Disable(this.buttons[btnIter]);
            if (btnIter == 0 && this.stayFirst)
            {
                this.FadeIn(this.buttons[btnIter], 1f);
            }
            else
            {
                this.FadeIn(this.buttons[btnIter], 0f);
            }
        }

        Vector3[] allInitPos = new Vector3[this.buttons.Count];
        Vector3[] allTargetPos = new Vector3[this.buttons.Count];
        for (int btnIter2 = 0; btnIter2 < this.buttons.Count; btnIter2++)
        {
            // All start points equal the first button's position, so the list unfolds from it. The
            // read is inside the loop, so an empty list never touches buttons[0].
            allInitPos[btnIter2] = this.buttons[0].localPosition;
            allTargetPos[btnIter2] = this.GetTargetLocalPos(btnIter2);
        }

        yield return this.StartCoroutine(Utils.TimeLerp01(this.slideTime, true, delegate(float t) {
            for (int i = 0; i < buttons.Count; i++) {
				if(!stayFirst || i > 0) {
					// At a = 0 a button is on the first button and transparent; at a = 1 it is at
					// its slot and opaque.
					float a = MyTween.Tween(MyTween.TweenType.EaseOutQuad, 0f, 1f, t);
					FadeIn(buttons[i], a);
					buttons[i].localPosition = Vector3.Lerp(allInitPos[i], allTargetPos[i], a);
				}
            }
        }, true, null));
        // Colliders come back only after the motion completes, so buttons take no input mid-slide.
        for (int btnIter3 = 0; btnIter3 < this.buttons.Count; btnIter3++)
        {
            this.Enable(this.buttons[btnIter3]);
        }

        if (this.shadow != null)
        {
            this.shadow.gameObject.SetActive(true);
        }

        if (onFinish != null)
        {
            onFinish();
        }

        yield break;
    }

    /// <summary>
    /// Starts the animation and returns at once; onFinish runs when the slide ends.
    /// </summary>
    public void SlideOut(Action onFinish = null)
    {
        this.StartCoroutine(this.DoSlideOut(onFinish));
    }

    public void SlideIn(Action onFinish = null)
    {
        this.StartCoroutine(this.DoSlideIn(onFinish));
    }

    /// <summary>
    /// Rebuilds buttons from candiStatus in candidate order. Enabled candidates are placed and
    /// activated through Add, the rest are deactivated, and then the shadow is sized to the enabled
    /// fraction.
    /// </summary>
    private void DirectEnable()
    {
        Utils.Assert(this.candiButtons.Length == this.candiStatus.Length, null);
        int num = 0;
        this.buttons.Clear();
        for (int i = 0; i < this.candiButtons.Length; i++)
        {
            if (this.candiStatus[i])
            {
                this.Add(this.candiButtons[i]);
                num++;
            }
            else
            {
                this.candiButtons[i].gameObject.SetActive(false);
            }
        }

        // For example, 3 enabled of 4 candidates gives 0.75. With no candidates the float division
        // is 0/0, which yields NaN.
        this.SetShadow((float)num / (float)this.candiButtons.Length);
    }

    /// <summary>
    /// Builds the store key from this object's name, then each ancestor's name up to the root, then
    /// the current user name. A "Menu" under "Panel" under "Root" gives
    /// "Menu.Panel.Root.&lt;user&gt;". Lists with the same path for the same user share one entry.
    /// </summary>
    private string GetSelfName()
    {
        string text = transform.name;
        for (Transform parent = transform.parent; parent != null; parent = parent.parent)
        {
            text = text + "." + parent.name;
        }

        return text + "." + LocalPlayerData.CurrentUserName;
    }

    /// <summary>
    /// Scales the shadow only along the list's axis; for example, rate 0.5 on a horizontal list
    /// gives scale (0.5, 1, 1). Does nothing without a shadow.
    /// </summary>
    private void SetShadow(float rate)
    {
        if (this.shadow == null)
        {
            return;
        }

        switch (this.style)
        {
            case Style.FromLeftToRight:
            case Style.FromRightToLeft:
                this.shadow.localScale = new Vector3(rate, 1f, 1f);
                break;
            case Style.FromTopToBottom:
            case Style.FromBottomToTop:
                this.shadow.localScale = new Vector3(1f, rate, 1f);
                break;
        }
    }

    /// <summary>
    /// Reads back the rate SetShadow wrote, from the scale axis matching the style. Returns 0
    /// without a shadow or for an unknown style.
    /// </summary>
    private float GetShadowRate()
    {
        if (this.shadow == null)
        {
            return 0f;
        }

        switch (this.style)
        {
            case Style.FromLeftToRight:
            case Style.FromRightToLeft:
                Vector3 localScale = this.shadow.localScale;
                return localScale.x;
            case Style.FromTopToBottom:
            case Style.FromBottomToTop:
                return this.shadow.localScale.y;
        }

        return 0f;
    }

    /// <summary>
    /// Sets alpha on each UISprite, UILabel and UITexture found on the transforms Utils.Traverse
    /// passes to the callback, keeping each colour's RGB.
    /// </summary>
    private void FadeIn(Transform button, float alpha)
    {
        Utils.Traverse(button,
            new System.Action<Transform>(delegate (Transform child) {
                UISprite component = child.GetComponent<UISprite>();
                if (component != null) {
                    component.color = new Color(component.color.r, component.color.g, component.color.b, alpha);
                }
                UILabel component2 = child.GetComponent<UILabel>();
                if (component2 != null) {
                    component2.color = new Color(component2.color.r, component2.color.g, component2.color.b, alpha);
                }
                UITexture component3 = child.GetComponent<UITexture>();
                if (component3 != null) {
                    component3.color = new Color(component3.color.r, component3.color.g, component3.color.b, alpha);
                }
            }));
    }

    /// <summary>
    /// Turns off colliders found through Unity45Updater.GetCollider; the callback returns true only
    /// when a collider was found.
    /// </summary>
    private void Disable(Transform button)
    {
        Utils.Traverse(button, delegate(Transform child)
            {
                Collider collider = Unity45Updater.GetCollider(child);
                if (collider != null)
                {
                    collider.enabled = false;
                    return true;
                }

                return false;
            }
        );
    }

    /// <summary>
    /// Mirror of Disable, turning those colliders back on.
    /// </summary>
    private void Enable(Transform button)
    {
        Utils.Traverse(button, delegate(Transform child)
            {
                Collider collider = Unity45Updater.GetCollider(child);
                if (collider != null)
                {
                    collider.enabled = true;
                    return true;
                }

                return false;
            }
        );
    }

    /// <summary>
    /// Opens a gap at slot index by shifting every button from index onward one slot along the
    /// list, then fades the new button in there. Only after that does it insert the button into
    /// buttons and restore input. Each of the two phases lasts fadeInSec.
    /// </summary>
    private IEnumerator DoInsert(int index, Transform newBtn, Action onFinish)
    {
        this.FadeIn(newBtn, 0f);
        newBtn.gameObject.SetActive(true);
        // The new button is made active but transparent, and one frame passes before its colliders
        // are turned off.
        yield return null;
        this.Disable(newBtn);
        for (int k = this.buttons.Count - 1; k >= 0; k--)
        {
            this.Disable(this.buttons[k]);
        }

        List<Vector3> initPos = new List<Vector3>();
        List<Vector3> targetPos = new List<Vector3>();
        // initPos and targetPos are indexed relative to index, so entry 0 belongs to
        // buttons[index]; buttons does not contain newBtn yet.
        for (int i = index; i < this.buttons.Count; i++)
        {
            initPos.Add(this.buttons[i].transform.localPosition);
        }

        // The new button goes straight to slot index, and each later button's target is its
        // current position plus one slot step. With the defaults, FromRightToLeft moves them by
        // -100 in x and FromTopToBottom by -114 in y.
        switch (this.style)
        {
            case Style.FromLeftToRight:
                newBtn.transform.localPosition = new Vector3((float)((this.btnWidth + this.btnInterval) * index) +
                                                             (float)this.btnWidth * 0.5f,
                    (float)this.btnHeight * 0.5f, 0f);
                for (int j = index; j < this.buttons.Count; j++)
                {
                    targetPos.Add(this.buttons[j].transform.localPosition +
                                  new Vector3((float)(this.btnWidth + this.btnInterval), 0f, 0f));
                }

                break;
            case Style.FromRightToLeft:
                newBtn.transform.localPosition = new Vector3(-(float)((this.btnWidth + this.btnInterval) * index) -
                                                             (float)this.btnWidth * 0.5f,
                    (float)this.btnHeight * 0.5f, 0f);
                for (int l = index; l < this.buttons.Count; l++)
                {
                    targetPos.Add(this.buttons[l].transform.localPosition +
                                  new Vector3((float)(-(float)(this.btnWidth + this.btnInterval)), 0f, 0f));
                }

                break;
            case Style.FromTopToBottom:
                newBtn.transform.localPosition = new Vector3((float)this.btnWidth * 0.5f,
                    -(float)((this.btnHeight + this.btnInterval) * index) - (float)this.btnHeight * 0.5f, 0f);
                for (int m = index; m < this.buttons.Count; m++)
                {
                    targetPos.Add(this.buttons[m].transform.localPosition +
                                  new Vector3(0f, (float)(-(float)(this.btnHeight + this.btnInterval)), 0f));
                }

                break;
            case Style.FromBottomToTop:
                newBtn.transform.localPosition = new Vector3((float)this.btnWidth * 0.5f,
                    (float)((this.btnHeight + this.btnInterval) * index) + (float)this.btnHeight * 0.5f, 0f);
                for (int n = index; n < this.buttons.Count; n++)
                {
                    targetPos.Add(this.buttons[n].transform.localPosition +
                                  new Vector3(0f, (float)(this.btnHeight + this.btnInterval), 0f));
                }

                break;
        }

        // The shadow tweens from its current rate to the fraction of enabled flags. DoAniEnable
        // sets the new flag before calling, so the count includes the new button.
        float shadowInitRate = this.GetShadowRate();
        float shadowTargetRate = shadowInitRate;
        if (this.shadow != null)
        {
            int cnt = 0;
            for (int p = 0; p < this.candiStatus.Length; p++)
            {
                if (this.candiStatus[p])
                {
                    cnt++;
                }
            }

            shadowTargetRate = (float)cnt / (float)this.candiStatus.Length;
        }

        // Timing uses Time.realtimeSinceStartup, which ignores Time.timeScale, so the motion still
        // advances while the game is paused. With fadeInSec at 0 or below, the loop is skipped.
        float startTime = Time.realtimeSinceStartup;
        float t = 0f;
        while (t < this.fadeInSec)
        {
            float f = Mathf.Clamp01(t / this.fadeInSec);
            for (int i2 = index; i2 < this.buttons.Count; i2++)
            {
                int num = i2 - index;
                float x = MyTween.Tween(this.tweenType, initPos[num].x, targetPos[num].x, f);
                float y = MyTween.Tween(this.tweenType, initPos[num].y, targetPos[num].y, f);
                this.buttons[i2].transform.localPosition = new Vector3(x, y, 0f);
            }

            if (this.shadow != null)
            {
                this.SetShadow(MyTween.Tween(this.tweenType, shadowInitRate, shadowTargetRate, f));
            }

            yield return null;
            t = Time.realtimeSinceStartup - startTime;
        }

        // Snaps to the exact targets, since the last frame usually ends before f reaches 1.
        for (int i3 = index; i3 < this.buttons.Count; i3++)
        {
            this.buttons[i3].transform.localPosition = targetPos[i3 - index];
        }

        if (this.shadow != null)
        {
            this.SetShadow(shadowTargetRate);
        }

        startTime = Time.realtimeSinceStartup;
        t = 0f;
        while (t < this.fadeInSec)
        {
            float t2 = Mathf.Clamp01(t / this.fadeInSec);
            this.FadeIn(newBtn, MyTween.Tween(this.tweenType, 0f, 1f, t2));
            yield return null;
            t = Time.realtimeSinceStartup - startTime;
        }

        this.FadeIn(newBtn, 1f);
        // Inserted only now, so the earlier loops over buttons never included the new button.
        this.buttons.Insert(index, newBtn);
        for (int k2 = this.buttons.Count - 1; k2 >= 0; k2--)
        {
            this.Enable(this.buttons[k2]);
        }

        if (onFinish != null)
        {
            onFinish();
        }

        yield break;
    }

    /// <summary>
    /// Starts DoInsert without waiting; completion is reported only through onFinish.
    /// </summary>
    private void AniInsert(int index, Transform newBtn, Action onFinish)
    {
        this.StartCoroutine(this.DoInsert(index, newBtn, onFinish));
    }

    /// <summary>
    /// Places newBtn in the next free slot after the current visible buttons, appends it and
    /// activates it. With 2 visible buttons and the default FromRightToLeft style, it goes to
    /// (-243, 50).
    /// </summary>
    private void Add(Transform newBtn)
    {
        int count = this.buttons.Count;
        switch (this.style)
        {
            case Style.FromLeftToRight:
                newBtn.transform.localPosition = new Vector3((float)((this.btnWidth + this.btnInterval) * count) +
                                                             (float)this.btnWidth * 0.5f,
                    (float)this.btnHeight * 0.5f, 0f);
                break;
            case Style.FromRightToLeft:
                newBtn.transform.localPosition = new Vector3(-(float)((this.btnWidth + this.btnInterval) * count) -
                                                             (float)this.btnWidth * 0.5f,
                    (float)this.btnHeight * 0.5f, 0f);
                break;
            case Style.FromTopToBottom:
                newBtn.transform.localPosition = new Vector3((float)this.btnWidth * 0.5f,
                    -(float)((this.btnHeight + this.btnInterval) * count) - (float)this.btnHeight * 0.5f, 0f);
                break;
            case Style.FromBottomToTop:
                newBtn.transform.localPosition = new Vector3((float)this.btnWidth * 0.5f,
                    (float)((this.btnHeight + this.btnInterval) * count) + (float)this.btnHeight * 0.5f, 0f);
                break;
        }

        this.buttons.Add(newBtn);
        newBtn.gameObject.SetActive(true);
    }

    /// <summary>
    /// Enables the queued candidate indices. Both branches write to allLists[selfName], and
    /// ForeachEnable only reaches this code after checking that the entry exists.
    /// </summary>
    private IEnumerator DoAniEnable(Queue<int> toEnable, Action onFinish)
    {
        if (!this.disableMoveAni)
        {
            // Insertions run one at a time: each waits until its DoInsert calls back before the
            // next index is taken.
            while (toEnable.Count > 0)
            {
                int index = toEnable.Dequeue();
                bool insertSuccess = false;
                // Indices that are already enabled, such as a repeat in the queue, are skipped
                // without waiting.
                if (!this.candiStatus[index])
                {
                    // The slot is the number of enabled candidates before index, which keeps
                    // candidate order. With statuses [on, off, on, off], enabling index 3 inserts
                    // at slot 2.
                    int insertPos = 0;
                    for (int i = 0; i < index; i++)
                    {
                        if (this.candiStatus[i])
                        {
                            insertPos++;
                        }
                    }

                    // Set before the insertion starts, so DoInsert's shadow target counts this
                    // button.
                    this.candiStatus[index] = true;
                    ButtonList.allLists[this.selfName][index] = true;
                    insertSuccess = true;
                    // The callback clears the flag, which releases the wait loop below.
                    this.AniInsert(insertPos, this.candiButtons[index], delegate { insertSuccess = false; });
                }

                while (insertSuccess)
                {
                    yield return null;
                }
            }
        }
        else if (toEnable.Count > 0)
        {
            // Without move animation, all queued buttons are appended after the current ones at
            // once. They then fade in together over fadeInSec and get input back at the end.
            int[] toEnableArray = toEnable.ToArray();
            foreach (int index2 in toEnableArray)
            {
                this.Add(this.candiButtons[index2]);
                this.Disable(this.candiButtons[index2]);
                this.candiStatus[index2] = true;
                ButtonList.allLists[this.selfName][index2] = true;
            }

            float startTime = Time.realtimeSinceStartup;
            float t = 0f;
            while (t < this.fadeInSec)
            {
                float f = Mathf.Clamp01(t / this.fadeInSec);
                foreach (int index3 in toEnableArray)
                {
                    this.FadeIn(this.candiButtons[index3], MyTween.Tween(this.tweenType, 0f, 1f, f));
                }

                yield return null;
                t = Time.realtimeSinceStartup - startTime;
            }

            foreach (int index4 in toEnableArray)
            {
                this.FadeIn(this.candiButtons[index4], 1f);
                this.Enable(this.candiButtons[index4]);
            }
        }

        if (onFinish != null)
        {
            onFinish();
        }

        yield break;
    }

    /// <summary>
    /// Sets every candidate's status from validCheck and stores a separate copy in the shared store
    /// under selfName. It then rebuilds the layout directly and calls onFinish synchronously.
    /// </summary>
    private void ForeachInit(Func<string, bool> validCheck, Action onFinish)
    {
        for (int i = 0; i < this.candiStatus.Length; i++)
        {
            this.candiStatus[i] = validCheck(this.candiButtons[i].name);
        }

        bool[] array = new bool[this.candiStatus.Length];
        for (int j = 0; j < this.candiStatus.Length; j++)
        {
            array[j] = this.candiStatus[j];
        }

        ButtonList.allLists[this.selfName] = array;
        this.DirectEnable();
        if (onFinish != null)
        {
            onFinish();
        }
    }

    /// <summary>
    /// Reports whether any disabled candidate passes validCheck, without changing state. Because of
    /// the short-circuit, validCheck is called only for disabled candidates.
    /// </summary>
    public bool hasNewUnlock(Func<string, bool> validCheck)
    {
        Queue<int> queue = new Queue<int>();
        for (int i = 0; i < this.candiStatus.Length; i++)
        {
            if (!this.candiStatus[i] && validCheck(this.candiButtons[i].name))
            {
                queue.Enqueue(i);
            }
        }

        return queue.Count > 0;
    }

    /// <summary>
    /// Collects the disabled candidates that now pass validCheck, in ascending index order, and
    /// animates them in. Candidates that are already enabled stay enabled even if validCheck now
    /// rejects them.
    /// </summary>
    private void ForeachAniEnable(Func<string, bool> validCheck, Action onFinish)
    {
        Queue<int> queue = new Queue<int>();
        for (int i = 0; i < this.candiStatus.Length; i++)
        {
            if (!this.candiStatus[i] && validCheck(this.candiButtons[i].name))
            {
                queue.Enqueue(i);
            }
        }

        this.StartCoroutine(this.DoAniEnable(queue, onFinish));
    }

    /// <summary>
    /// The first call for a given selfName, and any call with withoutAni, goes through ForeachInit;
    /// only later calls animate. Since the store is static, an entry persists across instances
    /// until Clear.
    /// </summary>
    public void ForeachEnable(Func<string, bool> validCheck, Action onFinish = null, bool withoutAni = false)
    {
        if (!withoutAni && ButtonList.allLists.ContainsKey(this.selfName))
        {
            this.ForeachAniEnable(validCheck, onFinish);
        }
        else
        {
            this.ForeachInit(validCheck, onFinish);
        }
    }

    public MyTween.TweenType tweenType;

    /// <summary>
    /// Duration of SlideIn and SlideOut, passed to Utils.TimeLerp01.
    /// </summary>
    public float slideTime = 0.5f;

    /// <summary>
    /// All possible buttons in layout order. candiStatus is the parallel on/off array and must have
    /// the same length, which Awake and DirectEnable assert.
    /// </summary>
    public Transform[] candiButtons;

    public bool[] candiStatus;

    /// <summary>
    /// Optional. It is scaled along the list axis to the enabled fraction and shown or hidden by
    /// the slides.
    /// </summary>
    public Transform shadow;

    /// <summary>
    /// When set, the slides never fade or move the first visible button, and it keeps input after
    /// sliding out.
    /// </summary>
    public bool stayFirst = true;

    public Style style = Style.FromRightToLeft;

    /// <summary>
    /// Duration of each phase of DoInsert and of the group fade in DoAniEnable.
    /// </summary>
    public float fadeInSec = 0.25f;

    public int btnHeight = 100;

    public int btnWidth = 86;

    public int btnInterval = 14;

    /// <summary>
    /// When set, newly enabled buttons are appended and faded in together instead of being inserted
    /// one at a time.
    /// </summary>
    public bool disableMoveAni;

    private List<Transform> buttons;

    private Dictionary<string, int> candiMap;

    private string selfName;

    /// <summary>
    /// Status flags per list key, shared by every instance and kept until Clear.
    /// </summary>
    private static Dictionary<string, bool[]> allLists = new Dictionary<string, bool[]>();

    public enum Style
    {
        FromLeftToRight,
        FromRightToLeft,
        FromTopToBottom,
        FromBottomToTop
    }
}
