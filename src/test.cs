/*
 * Scales this object by the shared ScaleManager factor at Start, then calls onChild.InitPosition
 * once, on the first Update where onChild is set.
 */
using UnityEngine;

public sealed class test : MonoBehaviour {
    public MyUICenterOnChild onChild;
    /// <summary>
    /// True means InitPosition has already been called.
    /// </summary>
    bool isFirst = false;

    // Use this for initialization
    void Start () {
        SingletonBehaviour<ScaleManager>.instance.Init();
        var scale = SingletonBehaviour<ScaleManager>.instance.Scale;
        this.transform.localScale = new Vector3(scale, scale, scale);
    }
    // Update is called once per frame
    void Update () {
        if (isFirst == false && onChild != null) {
            isFirst = true;
            onChild.InitPosition();
        }
    }
}
