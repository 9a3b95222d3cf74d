/*
 * A UILabel that draws through its own MeshFilter and MeshRenderer rather than being added to a
 * panel. The panel registration hooks are emptied, and the panel is looked up only to pick a
 * render queue. OnUpdate rebuilds the mesh from the generated quads whenever the widget is marked
 * changed. Setting the font also assigns the renderer's material.
 */
using UnityEngine;

public sealed class MyUILabel : UILabel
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
        // Dropping the panel makes CreatePanel look it up again on the next change.
        mPanel = null;
    }

    /// <summary>
    /// Gets or adds both the renderer and the mesh filter, so render and mf are non-null once it
    /// returns.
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

    public override Font trueTypeFont
    {
        get
        {
            return mTrueTypeFont;
        }
        set
        {
            // Only a different font clears mFont and requests processing. The material and font
            // name are reassigned on every set, even when the font is the same.
            if (mTrueTypeFont != value)
            {
                mTrueTypeFont = value;
                hasChanged = true;
                mFont = null;
                ProcessAndRequest();
            }
            CheckMeshFilter();
            if (value != null)
            {
                render.sharedMaterial = material;
                mFontName = value.name;
            }
            else
            {
                render.sharedMaterial = null;
            }
        }
    }
    public override string text
    {
        get
        {
            return mText;
        }
        set
        {
            // Null and empty are both stored as "", and hasChanged is set only on a real change.
            // ProcessAndRequest still runs on every set.
            if (string.IsNullOrEmpty(value))
            {
                if (!string.IsNullOrEmpty(mText))
                {
                    mText = "";
                    hasChanged = true;
                }
            }
            else if (mText != value)
            {
                mText = value;
                hasChanged = true;
            }
            ProcessAndRequest();
        }
    }
    public override void CreatePanel()
    {
        // The panel is found only once the label has started and is enabled and active. It is kept
        // until OnDisable clears it.
        if (mStarted && mPanel == null && enabled && NGUITools.GetActive(gameObject))
        {
            mPanel = UIPanel.Find(cachedTransform, mStarted, cachedGameObject.layer);
        }
    }

    /// <summary>
    /// Example: an automatic panel with depth 3 gives 5300; an explicit queue starting at 3000 with
    /// widget depth 4 gives 3004; no panel with depth 4 gives 5004.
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
            Unity45Updater.GetRenderer(mf).material.renderQueue = RenderQ;
        }

        var m = mf.sharedMesh;
        // The mesh is cleared before geometry is generated, so a label with fewer than three
        // vertices ends up with an empty mesh.
        m.Clear();

        // If we have a font, let's generate the geometry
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

        // Vertices come in quads of four, and each quad becomes two triangles, (i,i+1,i+2) and
        // (i+2,i+3,i). That is six indices per four vertices, so 8 vertices give 12 indices.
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
