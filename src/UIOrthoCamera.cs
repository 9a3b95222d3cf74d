using UnityEngine;

/// <summary>
/// Attaching this script to a camera will make sure it's always orthographic,
/// and also it will be pixel-perfect by calculating its size as screen height / 2.
/// </summary>

[RequireComponent(typeof(Camera))]
[ExecuteInEditMode]
[AddComponentMenu("NGUI/UI/Orthographic Camera")]
public sealed class UIOrthoCamera : MonoBehaviour
{
    private Camera mCam;
    private Transform mTrans;

    void Start()
    {
        // Camera and transform are cached once; Update reads them every frame.
        mCam = Unity45Updater.GetCamera(this);
        mTrans = transform;
        mCam.orthographic = true;
    }

    void Update()
    {
        float orthoSize, min, max;

        // Orthographic view has the size of Y, so to achieve the pixel perfection use the screen height
        var rect = mCam.rect;
        min = rect.yMin * Screen.height;
        max = rect.yMax * Screen.height;
        // Half the pixel height of the viewport, times world scale. Example: rect 0..1 on a 1080
        // px screen at scale 1 gives 540.
        orthoSize = (max - min) * 0.5f * mTrans.lossyScale.y;

        // Only assign on a real change, so an unchanged size is not written every frame.
        if (!Mathf.Approximately(mCam.orthographicSize, orthoSize))
        {
            mCam.orthographicSize = orthoSize;
        }
    }
}
