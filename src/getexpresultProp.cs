using UnityEngine;
using System.Collections;

/// <summary>
/// The getexpresultProp property.//战斗获取经验
/// </summary>
public sealed class getexpresultProp : MonoBehaviour {
    /// <summary>
    /// The Addexp property.//给经验的值
    /// </summary>
    public UILabel Addexp;
    /// <summary>
    /// The rate property.//倍率icon
    /// </summary>
    public UISprite rate;
    /// <summary>
    /// The knocking property.//乘号icon
    /// </summary>
    public UISprite knocking;

    /// <summary>
    /// Raises the awake event.
    /// </summary>
    private void Awake() {
        // Slots come from the containers by index, so the prefab must list the experience label
        // first and the rate sprite before the multiplication sign.
        var labels = GetComponent<UILabelContainer>().labels;
        var sprite = GetComponent<UISpriteContainer>().sprites;

        Addexp = labels[0];

        rate = sprite[0];
        knocking = sprite[1];
    }

    /// <summary>
    /// Binds the value.//给值
    /// </summary>
    /// <param name="exp">Exp.</param>
    /// <param name="multiple">Multiple.</param>
    public void BindValue(int exp,int multiple) {
        // Resets the label to its local origin so a reused instance starts its float from the same
        // spot.
        gameObject.transform.localPosition = new Vector3(0, 0 , 0);
        // A multiplier of 1 or less hides both icons, so only the plain experience value shows.
        if (multiple > 1) {
            rate.gameObject.SetActive(true);
            knocking.gameObject.SetActive(true);
            // The sprite name is built from the multiplier, e.g. 3 gives "ui_com_3bei"; an atlas
            // without that name shows no image.
            rate.spriteName = string.Format("ui_com_{0}bei",multiple);
        } else {
            rate.gameObject.SetActive(false);
            knocking.gameObject.SetActive(false);
        }
        Addexp.text = exp.ToString();
        StartCoroutine(ObjFloat());
    }

    /// <summary>
    /// Objs the float.
    /// </summary>
    /// <returns>The float.</returns>
    private IEnumerator ObjFloat() {
        // After a 0.4 s pause the label rises linearly from y 0 to 400 over 1.5 s, then hides
        // itself.
        float time = 1.5f;//运动所花时间
        float sta = 0;
        float end = 400f;

        float keepTime = 0.4f;//停留时间
        Vector3 pos = gameObject.transform.localPosition;
        gameObject.transform.localPosition = new Vector3(pos.x, 0, pos.z);

        yield return new WaitForSeconds(keepTime);

        // Real time since startup is used, so the rise keeps its pace even when the time scale is
        // changed or zero.
        float t = Time.realtimeSinceStartup;

        while (Time.realtimeSinceStartup -  t < time) {
            // Progress fraction from 0 towards 1, e.g. 0.75 s into the rise gives 0.5 and y 200.
            float ts = (Time.realtimeSinceStartup -  t) / time;
            float objx = LocalUtils.Animations.MyTween.Linear(sta, end, ts);
            gameObject.transform.localPosition = new Vector3(pos.x, objx, pos.z);

            yield return null;
        }

        // The label hides at the end of the rise rather than being destroyed, so the same object
        // can be bound again.
        gameObject.SetActive(false);
    }
    /// <summary>
    /// Close this instance.//关闭奖励窗口
    /// </summary>
    /// <returns>The close.</returns>
    private IEnumerator Close() {
        yield return new WaitForSeconds(2.2f);
        // The argument is a new enumerator rather than the one already running, so this call does
        // not stop the float started in BindValue.
        StopCoroutine (ObjFloat ());
        gameObject.SetActive (false);
    }
}
