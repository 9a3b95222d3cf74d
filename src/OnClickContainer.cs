/*
 * Holds an inspector-assigned list of OnClickWrapper components and has no behavior of its own.
 */
using System.Collections.Generic;
using UnityEngine;
using LocalUtils;
public sealed class OnClickContainer : MonoBehaviour
{
    public List<OnClickWrapper> onClickWrappers;
    
    
    public OnClickContainer()
    {
    }
}
