/*
 * Base component whose occlusion list is null unless a subclass overrides it.
 */
using UnityEngine;
using System.Collections.Generic;

public class IOcclusion : MonoBehaviour
{
    public virtual List<GameObject> GetOcclusions()
    {
        return null;
    }
}
