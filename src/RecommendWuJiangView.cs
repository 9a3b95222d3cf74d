/*
 * Adds a RecommendWuJiangItem to each object from the container on Awake; BindValue then gives the
 * items, in order, the names looked up for a recommend type.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 扫荡推荐武将
/// </summary>
public sealed class RecommendWuJiangView : MonoBehaviour {
    public List<RecommendWuJiangItem> wuJiangs;

    void Awake() {
        List<GameObject> wuJiangObjs = GetComponent<GameObjectContainer>().pars;
        wuJiangs = WPUtils.ConvertAll1<GameObject, RecommendWuJiangItem>(
            wuJiangObjs, (GameObject obj) => {
                return obj.AddComponent<RecommendWuJiangItem>();
            }
        );
    }

    public void BindValue(string recommendType) {
        string[] wuJiangNames = RecommendWuJiangTbl.GetWuJiangNames(recommendType);
        for (int i = 0; i < wuJiangs.Count; i++) {
            // Names are matched to items by position, so the array needs at least as many entries
            // as there are items.
            wuJiangs[i].BindValue(wuJiangNames[i]);
        }
    }
}
