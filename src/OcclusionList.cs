/*
 * Supplies an inspector-assigned list of GameObjects as this object's occlusions, returning the
 * list itself.
 */
using System.Collections.Generic;
using UnityEngine;
using LocalUtils;
public sealed class OcclusionList : IOcclusion
{
    public List<GameObject> occlusions;
    
    
    public OcclusionList()
    {
    }
    
    public override List<GameObject> GetOcclusions()
    {
        return occlusions;
    }
}
