/*
 * Shows one floating hint at a time. Show styles the label and sets the panel depth, then a named
 * coroutine holds the text at y 0, moves it upward over moveTime and hides the panel. Calling Show
 * again or Hide cancels the running animation first.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using LocalUtils;

public sealed class FloatView : SingletonBehaviour<FloatView>
{
    private UIPanel window;
    private UILabel content;
    private float moveTime;
    private float waitTime;

    protected override void Awake()
    {
        base.Awake();
        List<UILabel> labels = GetComponent<UILabelContainer>().labels;
        List<UIPanel> panels = GetComponent<UIPanelContainer>().panels;
        content = labels[0];
        window = panels[0];
    }

    public void Show(string hint, float moveTime = 2, float waitTime = 0.5f)
    {
        StopCoroutine("DoShowFloatView");
        this.moveTime = moveTime;
        this.waitTime = waitTime;
        int maxDepth = UIController.instance.CalcDepthOffset() + 5;
        window.depth = maxDepth;
        content.text = hint;
        content.pivot = UIWidget.Pivot.Center;
        Vector3 pos = content.transform.localPosition;
        content.transform.localPosition = new Vector3(0, pos.y, pos.z);
        // Hints of ten or more characters wrap at width 320 with a left pivot, while shorter ones
        // size to their text and stay centred.
        if (hint.Length >= 10)
        {
            content.width = 320;
            content.overflowMethod = UILabel.Overflow.ResizeHeight;
            content.pivot = UIWidget.Pivot.Left;
        }
        else
        {
            content.overflowMethod = UILabel.Overflow.ResizeFreely;
            content.pivot = UIWidget.Pivot.Center;
        }
        content.OnReshow();
        MarkChangedHelper.ResetAnchor(gameObject);
        window.gameObject.SetActive(true);
        StartCoroutine("DoShowFloatView");
    }

    private IEnumerator DoShowFloatView()
    {
        Vector3 currentPos = content.gameObject.transform.localPosition;
        content.gameObject.transform.localPosition = new Vector3(currentPos.x, 0, currentPos.z);
        // This wait uses scaled time, while the rise below is timed with realtimeSinceStartup and
        // ignores the time scale.
        yield return new WaitForSeconds(waitTime);
        float start = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup - start < moveTime)
        {
            // ratio runs from 0 to 1. With moveTime 2 it is 0.5 after one second, halfway between
            // y 0 and 230.
            float ratio = (Time.realtimeSinceStartup - start) / moveTime;
            float y = LocalUtils.Animations.MyTween.Linear(0, 230f, ratio);
            content.gameObject.transform.localPosition = new Vector3(currentPos.x, y, currentPos.z);
            yield return null;
        }
        window.gameObject.SetActive(false);
    }

    public void Hide()
    {
        StopCoroutine("DoShowFloatView");
        if (window != null)
        {
            window.gameObject.SetActive(false);
        }
    }
}
