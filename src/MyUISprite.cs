/*
 * A UISprite that renders through its own MeshFilter and MeshRenderer and skips panel
 * registration. The panel is used only for the render queue. OnUpdate rebuilds the quad mesh
 * whenever the sprite is marked changed. The atlas setter assigns the atlas material to the
 * renderer.
 */
using UnityEngine;

public sealed class MyUISprite : UISprite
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

    protected override void Awake()
    {
        CheckMeshFilter();
        base.Awake();
    }

    protected override void OnEnable()
    {
    }

    protected override void OnDisable()
    {
        // Clearing the panel forces CreatePanel to find it again after the sprite is re-enabled
        // and changes.
        mPanel = null;
    }

    /// <summary>
    /// Finds or adds the renderer and mesh filter; it runs in Awake and again in the atlas setter
    /// before render is used.
    /// </summary>
    private void CheckMeshFilter()
    {
        if (render == null)
        {
            render = gameObject.GetComponent<MeshRenderer>();
        }
        if (render == null)
        {
            render = gameObject.AddComponent<MeshRenderer>();
        }
        if (mf == null)
        {
            mf = (MeshFilter)GetComponent(typeof(MeshFilter));
        }

        if (mf == null)
        {
            mf = gameObject.AddComponent<MeshFilter>();
        }
    }

    public override UIAtlas atlas
    {
        get
        {
            return mAtlas;
        }
        set
        {
            // A new atlas drops the linked sprite. With no sprite name set, the first sprite in
            // the atlas is chosen.
            if (mAtlas != value)
            {
                mAtlas = value;
                mSpriteSet = false;
                mSprite = null;

                // Automatically choose the first sprite
                if (string.IsNullOrEmpty(mSpriteName))
                {
                    if (mAtlas != null && mAtlas.spriteList.Count > 0)
                    {
                        SetAtlasSprite(mAtlas.spriteList[0]);
                        mSpriteName = mSprite.name;
                    }
                }

                // Re-link the sprite
                if (!string.IsNullOrEmpty(mSpriteName))
                {
                    // The name is blanked first so the spriteName setter sees a change and relinks
                    // the sprite from the new atlas.
                    string sprite = mSpriteName;
                    mSpriteName = "";
                    spriteName = sprite;
                }
            }
            // The material and atlas name are applied on every set, even when the atlas is
            // unchanged; a null atlas leaves the renderer with no material.
            CheckMeshFilter();
            if (mAtlas != null)
            {
                render.sharedMaterial = mAtlas.spriteMaterial;
                mAtlasName = mAtlas.name;
            }
            else
            {
                render.sharedMaterial = null;
            }
        }
    }
    public override void CreatePanel()
    {
        // The lookup waits until the sprite has started and is enabled and active, and the result
        // is kept until OnDisable.
        if (mStarted && mPanel == null && enabled && NGUITools.GetActive(gameObject))
        {
            mPanel = UIPanel.Find(cachedTransform, mStarted, cachedGameObject.layer);
        }
    }

    /// <summary>
    /// An explicit panel queue adds the widget depth to the starting queue. An automatic queue
    /// gives 5000 plus 100 per panel depth, and no panel gives 5000 plus the depth.
    /// </summary>
    public int RenderQ
    {
        get
        {
            return mPanel != null ? (mPanel.renderQueue != UIPanel.RenderQueue.Automatic ? mDepth + mPanel.startingRenderQueue : mPanel.depth * 100 + 5000) : mDepth + 5000;
        }
    }

    protected override void OnUpdate()
    {
        if (!mChanged)
        {
            return;
        }
        CreatePanel();
        if (mf == null)
        {
            return;
        }
        if (mf.sharedMesh == null)
        {
            mf.sharedMesh = new Mesh();
        }

        if (Application.isPlaying)
        {
            // The queue is set only while playing.
            Unity45Updater.GetRenderer(mf).material.renderQueue = RenderQ;
        }

        var m = mf.sharedMesh;
        m.Clear();

        // Geometry is generated after the mesh is cleared; under three vertices the mesh is left
        // empty.
        UpdateGeometry(isVisible);
        // See if there is anything to draw
        if (mGeom.verts.size < 3) return;

        // Create the mesh
        m.name = gameObject.name;
        m.hideFlags = HideFlags.DontSave;
        m.vertices = mGeom.verts.ToArray();
        m.uv = mGeom.uvs.ToArray();
        m.colors32 = mGeom.cols.ToArray();
        m.MarkDynamic();

        // Four vertices per quad give six indices per quad, so count is half the vertex count
        // times three; 4 vertices give 6.
        int count = (mGeom.verts.size >> 1) * 3;
        int[] triangles = new int[count];

        int index = 0;

        for (int i = 0; i < mGeom.verts.size; i += 4)
        {
            triangles[index++] = i;
            triangles[index++] = i + 1;
            triangles[index++] = i + 2;
            triangles[index++] = i + 2;
            triangles[index++] = i + 3;
            triangles[index++] = i;
        }
        m.triangles = triangles;
    }
}
