// Stand-in for the NGUI UI kit: widgets (UIRect, UIWidget, UILabel, UISprite, UITexture) and their data
// (UIAtlas, UIFont, UISpriteData, UIGeometry, BetterList, UIDrawCall). Widgets hold the values the game sets;
// no geometry is built, so UpdateGeometry leaves the buffers empty.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Here size is a read-only count over a private list, unlike NGUI's BetterList, where size and
/// buffer are public fields that callers read and write.
/// </summary>
public class BetterList<T>
{
	readonly List<T> buffer = new List<T>();
	public int size { get { return buffer.Count; } }
	public void Add(T item) { buffer.Add(item); }
	public void Clear() { buffer.Clear(); }
	public T[] ToArray() { return buffer.ToArray(); }
}

public class UIGeometry
{
	public BetterList<Vector3> verts = new BetterList<Vector3>();
	public BetterList<Vector2> uvs = new BetterList<Vector2>();
	public BetterList<Color32> cols = new BetterList<Color32>();
	public void Clear() { verts.Clear(); uvs.Clear(); cols.Clear(); }
}

public class UIDrawCall : MonoBehaviour
{
	public enum Clipping { None, AlphaClip, SoftClip, ConstrainButDontClip }
}

public abstract class UIRect : MonoBehaviour
{
	protected GameObject mGo;
	protected Transform mTrans;
	protected bool mStarted;

	public GameObject cachedGameObject { get { if (mGo == null) mGo = gameObject; return mGo; } }
	public Transform cachedTransform { get { if (mTrans == null) mTrans = transform; return mTrans; } }
	public abstract float alpha { get; set; }

	protected virtual void Awake() { mGo = gameObject; mTrans = transform; }
	protected virtual void OnEnable() { }
	protected virtual void OnDisable() { }
	protected virtual void Start() { mStarted = true; OnStart(); }
	protected virtual void OnStart() { }
	protected virtual void Update() { OnUpdate(); }
	protected virtual void OnUpdate() { }
}

public class UIWidget : UIRect
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected Pivot mPivot = Pivot.Center;
	[SerializeField] protected int mWidth = 100;
	[SerializeField] protected int mHeight = 100;
	[SerializeField] protected int mDepth;
	[SerializeField] protected Material mMat;
	protected UIPanel mPanel;
	protected bool mChanged = true;
	protected UIGeometry mGeom = new UIGeometry();

	public Color color { get { return mColor; } set { mColor = value; MarkAsChanged(); } }
	public override float alpha { get { return mColor.a; } set { mColor.a = value; MarkAsChanged(); } }
	public Pivot pivot { get { return mPivot; } set { mPivot = value; MarkAsChanged(); } }
	public virtual int width { get { return mWidth; } set { mWidth = value; MarkAsChanged(); } }
	public virtual int height { get { return mHeight; } set { mHeight = value; MarkAsChanged(); } }
	public virtual Material material { get { return mMat; } set { mMat = value; } }
	public UIPanel panel { get { if (mPanel == null) CreatePanel(); return mPanel; } }
	public bool isVisible { get { return enabled && cachedGameObject.activeInHierarchy && mColor.a > 0.001f; } }

	public int depth
	{
		get { return mDepth; }
		set { if (mDepth != value) { mDepth = value; OnDepthChanged(); } }
	}

	public Vector2 pivotOffset
	{
		get
		{
			int p = (int)mPivot;
			return new Vector2(p % 3 * 0.5f, 1f - p / 3 * 0.5f);
		}
	}

	// Bottom-left, top-left, top-right, bottom-right, in world space.
	public Vector3[] worldCorners
	{
		get
		{
			Vector2 o = pivotOffset;
			float x0 = -o.x * mWidth, y0 = -o.y * mHeight, x1 = x0 + mWidth, y1 = y0 + mHeight;
			Transform t = cachedTransform;
			return new Vector3[] { t.TransformPoint(x0, y0, 0f), t.TransformPoint(x0, y1, 0f), t.TransformPoint(x1, y1, 0f), t.TransformPoint(x1, y0, 0f) };
		}
	}

	public virtual void MarkAsChanged() { mChanged = true; }
	/// <summary>
	/// An empty body in this stub, unlike NGUI, whose UIWidget.MakePixelPerfect rounds the widget's
	/// local position to whole pixels.
	/// </summary>
	public virtual void MakePixelPerfect() { }

	public virtual void CreatePanel()
	{
		if (mStarted && mPanel == null && enabled && NGUITools.GetActive(gameObject))
		{
			mPanel = UIPanel.Find(cachedTransform, true, cachedGameObject.layer);
			if (mPanel != null) { OnCreatePanel(); InsertWidget(); }
		}
	}

	protected virtual void OnDepthChanged() { MarkAsChanged(); }
	protected virtual void OnCreatePanel() { }
	protected virtual void InsertWidget() { }

	protected override void OnEnable() { mChanged = true; }
	protected override void OnDisable() { mPanel = null; }
	protected override void OnStart() { CreatePanel(); }
	protected override void OnUpdate() { if (mPanel == null) CreatePanel(); }

	public bool UpdateGeometry(bool visible)
	{
		bool changed = mChanged;
		mChanged = false;
		if (changed) mGeom.Clear();
		return changed;
	}
}

public class UIFont : MonoBehaviour
{
	public Material material;
}

public class UILabel : UIWidget
{
	public enum Overflow { ShrinkContent, ClampContent, ResizeFreely, ResizeHeight }
	public enum Effect { None, Shadow, Outline }

	[SerializeField] protected string mText = "";
	[SerializeField] protected UIFont mFont;
	[SerializeField] protected Font mTrueTypeFont;
	protected string mFontName;
	[SerializeField] protected int mFontSize = 16;
	[SerializeField] protected Overflow mOverflow = Overflow.ShrinkContent;
	public Effect effectStyle = Effect.None;
	public Color effectColor = Color.black;
	public Color gradientTop = Color.white;
	public Color gradientBottom = new Color(0.7f, 0.7f, 0.7f);

	protected bool hasChanged { get { return mChanged; } set { if (value) mChanged = true; } }

	public virtual string text
	{
		get { return mText; }
		set
		{
			string v = value ?? "";
			if (mText != v) { mText = v; hasChanged = true; }
			ProcessAndRequest();
		}
	}

	public virtual Font trueTypeFont
	{
		get { return mTrueTypeFont; }
		set { if (mTrueTypeFont != value) { mTrueTypeFont = value; mFont = null; hasChanged = true; ProcessAndRequest(); } }
	}

	public override Material material
	{
		get
		{
			if (mMat != null) return mMat;
			if (mFont != null) return mFont.material;
			return mTrueTypeFont != null ? mTrueTypeFont.material : null;
		}
		set { mMat = value; }
	}

	public int fontSize { get { return mFontSize; } set { if (mFontSize != value) { mFontSize = value; hasChanged = true; ProcessAndRequest(); } } }
	public Overflow overflowMethod { get { return mOverflow; } set { if (mOverflow != value) { mOverflow = value; hasChanged = true; } } }

	/// <summary>
	/// Only marks the label changed in this stub, unlike NGUI, where this step also wraps or
	/// shrinks the text to fit and requests the glyphs from the font.
	/// </summary>
	protected void ProcessAndRequest() { MarkAsChanged(); }
	public void OnReshow() { hasChanged = true; ProcessAndRequest(); }
}

[System.Serializable]
public class UISpriteData
{
	public string name = "Sprite";
	public int x, y, width, height;
}

public class UIAtlas : MonoBehaviour
{
	public List<UISpriteData> spriteList = new List<UISpriteData>();
	public Material spriteMaterial;

	public UISpriteData GetSprite(string name)
	{
		return string.IsNullOrEmpty(name) ? null : spriteList.Find(s => s.name == name);
	}
}

public class UISprite : UIWidget
{
	[SerializeField] protected UIAtlas mAtlas;
	[SerializeField] protected string mSpriteName;
	protected string mAtlasName;
	protected UISpriteData mSprite;
	protected bool mSpriteSet;
	[SerializeField] protected float mFillAmount = 1f;

	public virtual UIAtlas atlas
	{
		get { return mAtlas; }
		set { if (mAtlas != value) { mAtlas = value; mSpriteSet = false; mSprite = null; MarkAsChanged(); } }
	}

	public string spriteName
	{
		get { return mSpriteName; }
		set
		{
			if (mSpriteName == value) return;
			mSpriteName = value;
			mSprite = null;
			mSpriteSet = false;
			MarkAsChanged();
		}
	}

	public float fillAmount
	{
		get { return mFillAmount; }
		set { float v = Mathf.Clamp01(value); if (mFillAmount != v) { mFillAmount = v; MarkAsChanged(); } }
	}

	public override Material material { get { return mAtlas != null ? mAtlas.spriteMaterial : mMat; } set { mMat = value; } }

	public UISpriteData GetAtlasSprite()
	{
		if (!mSpriteSet) mSprite = null;
		if (mSprite == null && mAtlas != null) SetAtlasSprite(mAtlas.GetSprite(mSpriteName));
		return mSprite;
	}

	protected void SetAtlasSprite(UISpriteData sp)
	{
		mChanged = true;
		mSpriteSet = true;
		mSprite = sp;
		if (sp != null) mSpriteName = sp.name;
	}

	/// <summary>
	/// Copies only the sprite's width and height, unlike NGUI, which also adds the sprite's padding
	/// and scales by the atlas pixel size.
	/// </summary>
	public override void MakePixelPerfect()
	{
		UISpriteData sp = GetAtlasSprite();
		if (sp == null) return;
		width = sp.width;
		height = sp.height;
	}
}

public class UITexture : UIWidget
{
	[SerializeField] protected Texture mTexture;
	protected string mTextureName;

	public virtual Texture mainTexture
	{
		get { return mTexture; }
		set { if (mTexture != value) { mTexture = value; MarkAsChanged(); } }
	}

	public override void MakePixelPerfect()
	{
		if (mTexture == null) return;
		width = mTexture.width;
		height = mTexture.height;
	}
}
