/*
 * Passes a click on to the onClick callback with this GameObject, hiding any float hint first and
 * playing soundName afterwards when it is set.
 */
using System;
using UnityEngine;
using LocalUtils;
public sealed class OnClickWrapper : MonoBehaviour
{
    public Action<GameObject> onClick;
    public string soundName;
    
    
    public OnClickWrapper()
    {
    }
    
    /// <summary>
    /// With no callback assigned, a click does nothing, not even the sound.
    /// </summary>
    public void OnClick()
    {
        if (this.onClick != null)
        {
            if (SysDelegate.hideFloatHint != null)
            {
                SysDelegate.hideFloatHint();
            }
            this.onClick(this.gameObject);
            if (!string.IsNullOrEmpty(this.soundName))
            {
                SysDelegate.playUISound(this.soundName);
            }
        }
    }
}
