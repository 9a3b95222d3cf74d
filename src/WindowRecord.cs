/*
 * Plain window data; backShowWindows starts as an empty list rather than null.
 */
using System.Collections.Generic;
using UnityEngine;

public sealed class WindowRecord
{
    public string windowName;
    public int depthOffset;
    public bool before3D;
    public List<string> backShowWindows;

    public WindowRecord()
    {
        backShowWindows = new List<string>();
    }
}
