using UnityEngine;

/// <summary>
/// 跨服战前三名武将头顶的名牌: 显示该武将的名字 (actor 表的 title).
/// </summary>
public sealed class CrossPvpTitle : MonoBehaviour
{
	public UILabel title;

	private void Awake()
	{
		title = GetComponentInChildren<UILabel>(true);
	}

	public void BindValue(CrossRank rank)
	{
		title.text = ResTableFullNameWrapper.GetItem("actor", rank.headTexture, "title");
	}
}
