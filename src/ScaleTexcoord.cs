using UnityEngine;

/// <summary>
/// 圆形头像: 记下精灵在图集贴图中的 UV 区域 (缩放与偏移), 供其材质把贴图坐标映射到这块区域.
/// </summary>
[RequireComponent(typeof(UISprite))]
public sealed class ScaleTexcoord : MonoBehaviour
{
	public Vector2 scale = Vector2.one;
	public Vector2 offset = Vector2.zero;

	void Start()
	{
		UpdateValue();
	}

	public void UpdateValue()
	{
		UISprite sprite = GetComponent<UISprite>();
		UISpriteData data = sprite.GetAtlasSprite();
		Material mat = sprite.material;
		Texture tex = mat != null ? mat.mainTexture : null;
		if (data == null || tex == null || tex.width == 0 || tex.height == 0)
		{
			return;
		}
		scale = new Vector2((float)data.width / tex.width, (float)data.height / tex.height);
		// Atlas sprite rects count y from the top; texture coordinates count it from the bottom.
		offset = new Vector2((float)data.x / tex.width, 1f - (float)(data.y + data.height) / tex.height);
		sprite.MarkAsChanged();
	}
}
