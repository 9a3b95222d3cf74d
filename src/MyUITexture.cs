/*
 * Renders an NGUI UITexture through its own MeshFilter and MeshRenderer. The depth,
 * panel-creation, widget-insertion and enable hooks do nothing here. Awake makes sure both
 * components exist, with an unlit transparent material. Setting mainTexture writes the texture
 * into that material. OnUpdate rebuilds the mesh from the widget geometry whenever the widget is
 * marked changed.
 */
using UnityEngine;

public sealed class MyUITexture : UITexture
{
	protected MeshFilter mf;
	protected Renderer render;

	protected override void OnDepthChanged()
	{
	}

	protected override void OnCreatePanel()
	{
	}
	protected override void InsertWidget()
	{
	}

	protected override void OnEnable ()
	{
	}

	protected override void OnDisable()
	{
		// Only the cached panel is cleared, so CreatePanel looks it up again the next time the
		// mesh is rebuilt.
		mPanel = null;
	}

	protected override void Awake ()
	{
		base.Awake ();
		CheckMeshFilter();
	}
	/// <summary>
	/// Existing components are reused, otherwise new ones are added; either way the renderer gets a
	/// fresh material.
	/// </summary>
	void CheckMeshFilter()
	{
		if(render==null)
		{
			render = gameObject.GetComponent(typeof(MeshRenderer)) as MeshRenderer;
			if(render!=null)
			{
				render.sharedMaterial = new Material(Shader.Find("Unlit/Transparent Colored"));
			}
		}
		if(render==null)
		{
			MeshRenderer mr = gameObject.AddComponent<MeshRenderer>();
			render = mr;
			mr.sharedMaterial = new Material(Shader.Find("Unlit/Transparent Colored"));
		}
		if(mf==null)
		{
			mf = this.transform.GetComponent(typeof(MeshFilter)) as MeshFilter;
		}
		if(mf==null)
		{
			mf = gameObject.AddComponent<MeshFilter>();
		}
	}
	public override Texture mainTexture
	{
		get { return mTexture; }
		set
		{
			if (mTexture != value)
			{
				mTexture = value;
				MarkAsChanged();
			}
			// Runs on every set, so the filter and material exist before the texture is written
			// into them.
			CheckMeshFilter();
			mf.GetRenderer().sharedMaterial.mainTexture = mTexture;
			if (mTexture != null) mTextureName = mTexture.name;
		}
	}
	/// <summary>
	/// Create a new UI panel if necessary.
	/// </summary>
	public override void CreatePanel ()
	{
		if (mStarted && mPanel == null && enabled && NGUITools.GetActive(gameObject))
		{
			mPanel = UIPanel.Find(cachedTransform, mStarted, cachedGameObject.layer);
		}
	}
	public int RenderQ
	{
		get
		{
			// Example: no panel and depth 3 gives 5003; an automatic panel at depth 2 gives 5200;
			// otherwise the depth is added to the panel's starting queue.
			return mPanel == null ? mDepth + 5000 : mPanel.renderQueue == UIPanel.RenderQueue.Automatic ?
				mPanel.depth * 100 + 5000:
				mDepth + mPanel.startingRenderQueue;
		}
	}
	protected override void OnUpdate()
	{
		if (!mChanged) return;

		//创建mesh
		CreatePanel();
		if(mf.mesh==null)
		{
			mf.mesh = new Mesh();
		}
		MeshRenderer mr = mf.GetRenderer() as MeshRenderer;
		mr.material.renderQueue = RenderQ;

		Mesh m1 = mf.mesh;
		m1.Clear();
		UpdateGeometry (this.isVisible);
		// With fewer than three vertices the mesh stays cleared and nothing is drawn.
		if (mGeom.verts.size < 3)
			return;

		m1.name = this.gameObject.name;
		m1.hideFlags = HideFlags.DontSave;

		m1.vertices = mGeom.verts.ToArray();
		m1.uv = mGeom.uvs.ToArray();
		m1.colors32 = mGeom.cols.ToArray();
		m1.MarkDynamic ();

		// Each group of four vertices is a quad split into two triangles, giving six indices
		// (i,i+1,i+2 and i+2,i+3,i); for example, 8 vertices give 12 indices.
		int s = (mGeom.verts.size >> 1) * 3;
		int[] arrayindex = new int[s];
		int index=0;
		for (int i = 0; i < mGeom.verts.size; i += 4)
		{
			arrayindex[index++]=i;
			arrayindex[index++]=i+1;
			arrayindex[index++]=i+2;
			arrayindex[index++]=i+2;
			arrayindex[index++]=i+3;
			arrayindex[index++]=i;
		}
		m1.triangles = arrayindex;
	}
}
