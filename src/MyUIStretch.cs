/*
 * At Start, sets local scale from ScaleManager's XRate and YRate divided by its Scale. Example:
 * XRate 1.2, YRate 1 and Scale 1 with stretch_all gives (1.2, 1, 1). Stretch_sameScale uses the
 * larger rate on both axes. Any other value leaves the scale unchanged.
 */
using UnityEngine;

public sealed class MyUIStretch : MonoBehaviour
{
    public StretchType stretchType;

    private void Start()
    {
        float xScale = ScaleManager.instance.XRate;
        float yScale = ScaleManager.instance.YRate;
        float curScale = ScaleManager.instance.Scale;
        if (stretchType == StretchType.stretch_all)
        {
            transform.localScale = new Vector3(xScale / curScale, yScale / curScale, 1);
        }
        else if (stretchType == StretchType.stretch_horz)
        {
            transform.localScale = new Vector3(xScale / curScale, 1, 1);
        }
        else if (stretchType == StretchType.stretch_vert)
        {
            transform.localScale = new Vector3(1, yScale / curScale, 1);
        }
        else if (stretchType == StretchType.Stretch_sameScale)
        {
            float maxRate = Mathf.Max(xScale, yScale);
            transform.localScale = new Vector3(maxRate / curScale, maxRate / curScale, 1);
        }
    }
}
