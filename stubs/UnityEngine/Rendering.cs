// Stand-in for Unity's UnityEngine API: cameras, renderers, meshes, materials, shaders, textures, lightmaps, quality settings (they hold values only).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }
	public enum TransparencySortMode { Default, Perspective, Orthographic }
	public enum RenderingPath { UsePlayerSettings = -1, VertexLit = 0, Forward = 1, DeferredLighting = 2, DeferredShading = 3 }
	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12, RGBA4444 = 13 }
	public enum FilterMode { Point, Bilinear, Trilinear }
	public enum TextureWrapMode { Repeat, Clamp }

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f, nearClipPlane = 0.3f, farClipPlane = 1000f, depth, orthographicSize = 5f, aspectValue;
		public bool orthographic;
		public int cullingMask = -1, eventMask = -1;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
		public Rect rect = new Rect(0, 0, 1, 1);
		public TransparencySortMode transparencySortMode;
		public RenderingPath renderingPath = RenderingPath.UsePlayerSettings;
		public RenderTexture targetTexture;
		public bool useOcclusionCulling = true;

		public static Camera main => allCameras.FirstOrDefault(c => c.tag == "MainCamera");
		public static Camera current => main;
		public static Camera[] allCameras => Object.SceneComponents(typeof(Camera)).Cast<Camera>().Where(c => c.enabled).ToArray();
		public static int allCamerasCount => allCameras.Length;
		public static int GetAllCameras(Camera[] cameras)
		{
			var all = allCameras;
			Array.Copy(all, cameras, Math.Min(all.Length, cameras.Length));
			return Math.Min(all.Length, cameras.Length);
		}

		public Rect pixelRect => new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height);
		public float pixelWidth => pixelRect.width;
		public float pixelHeight => pixelRect.height;
		public float aspect { get => aspectValue > 0 ? aspectValue : pixelHeight == 0 ? 1 : pixelWidth / pixelHeight; set => aspectValue = value; }
		public void ResetAspect() => aspectValue = 0;
		public void Render() { }

		// Plain projection math: the view looks down the camera's forward axis.
		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			var l = transform.InverseTransformPoint(p);
			if (orthographic) return new Vector3(l.x / (orthographicSize * aspect * 2) + 0.5f, l.y / (orthographicSize * 2) + 0.5f, l.z);
			var h = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2) * (l.z == 0 ? 1e-6f : l.z);
			return new Vector3(l.x / (h * aspect * 2) + 0.5f, l.y / (h * 2) + 0.5f, l.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			Vector3 l;
			if (orthographic) l = new Vector3((v.x - 0.5f) * orthographicSize * aspect * 2, (v.y - 0.5f) * orthographicSize * 2, v.z);
			else
			{
				var h = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2) * v.z;
				l = new Vector3((v.x - 0.5f) * h * aspect * 2, (v.y - 0.5f) * h * 2, v.z);
			}
			return transform.TransformPoint(l);
		}
		Vector3 ScreenToViewport(Vector3 s) => new Vector3((s.x - pixelRect.x) / pixelWidth, (s.y - pixelRect.y) / pixelHeight, s.z);
		Vector3 ViewportToScreen(Vector3 v) => new Vector3(v.x * pixelWidth + pixelRect.x, v.y * pixelHeight + pixelRect.y, v.z);
		public Vector3 WorldToScreenPoint(Vector3 p) => ViewportToScreen(WorldToViewportPoint(p));
		public Vector3 ScreenToWorldPoint(Vector3 s) => ViewportToWorldPoint(ScreenToViewport(s));
		public Vector3 ScreenToViewportPoint(Vector3 s) => ScreenToViewport(s);
		public Vector3 ViewportToScreenPoint(Vector3 v) => ViewportToScreen(v);
		public Ray ViewportPointToRay(Vector3 v)
		{
			var near = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane));
			return new Ray(near, orthographic ? transform.forward : near - transform.position);
		}
		public Ray ScreenPointToRay(Vector3 s) => ViewportPointToRay(ScreenToViewport(s));
	}

	public class Renderer : Component
	{
		public bool enabled = true, castShadows, receiveShadows, isVisible = true;
		public int sortingOrder, lightmapIndex = -1, sortingLayerID;
		public string sortingLayerName = "Default";
		public Vector4 lightmapScaleOffset = new Vector4(1, 1, 0, 0);
		public Bounds bounds;
		Material[] mats = new Material[0];
		public Material sharedMaterial { get => mats.FirstOrDefault(); set => mats = new[] { value }; }
		public Material material { get => sharedMaterial ?? (sharedMaterial = new Material((Shader)null)); set => sharedMaterial = value; }
		public Material[] sharedMaterials { get => mats; set => mats = value ?? new Material[0]; }
		public Material[] materials { get => mats; set => mats = value ?? new Material[0]; }
	}
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer
	{
		public Transform rootBone;
		public Transform[] bones = new Transform[0];
		public Mesh sharedMesh;
		public Bounds localBounds;
		public bool updateWhenOffscreen;
	}
	public class LineRenderer : Renderer { }
	public class TrailRenderer : Renderer { public float time = 5f; }

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
		public Mesh mesh { get => sharedMesh ?? (sharedMesh = new Mesh()); set => sharedMesh = value; }
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0], normals = new Vector3[0];
		public Vector2[] uv = new Vector2[0], uv2 = new Vector2[0];
		public Color[] colors = new Color[0];
		public Color32[] colors32 = new Color32[0];
		public int[] triangles = new int[0];
		public Bounds bounds;
		public int vertexCount => vertices.Length;
		public void Clear() { vertices = new Vector3[0]; normals = new Vector3[0]; uv = new Vector2[0]; colors = new Color[0]; colors32 = new Color32[0]; triangles = new int[0]; }
		public void MarkDynamic() { }
		public void RecalculateBounds()
		{
			var b = new Bounds(vertices.FirstOrDefault(), Vector3.zero);
			foreach (var v in vertices) b.Encapsulate(v);
			bounds = b;
		}
		public void RecalculateNormals() { }
	}

	public class Shader : Object
	{
		static readonly HashSet<string> keywords = new HashSet<string>();
		public int maximumLOD = -1;
		public static int globalMaximumLOD = -1;
		public bool isSupported => true;
		public static Shader Find(string name) => new Shader { name = name };
		public static void EnableKeyword(string keyword) => keywords.Add(keyword);
		public static void DisableKeyword(string keyword) => keywords.Remove(keyword);
		public static bool IsKeywordEnabled(string keyword) => keywords.Contains(keyword);
		public static void WarmupAllShaders() { }
		public static int PropertyToID(string name) => name.GetHashCode();
		public static void SetGlobalFloat(string name, float value) { }
		public static void SetGlobalColor(string name, Color value) { }
		public static void SetGlobalVector(string name, Vector4 value) { }
		public static void SetGlobalTexture(string name, Texture value) { }
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> props = new Dictionary<string, object>();
		public Shader shader;
		public int renderQueue = 2000;
		public string[] shaderKeywords = new string[0];
		public Material(Shader shader) { this.shader = shader; name = shader?.name ?? ""; }
		public Material(Material source) { shader = source.shader; name = source.name; props = new Dictionary<string, object>(source.props); renderQueue = source.renderQueue; }
		public Material(string contents) { name = contents; }
		T Get<T>(string n, T d) => props.TryGetValue(n, out var v) && v is T t ? t : d;
		public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
		public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
		public Vector2 mainTextureOffset { get => GetTextureOffset("_MainTex"); set => SetTextureOffset("_MainTex", value); }
		public Vector2 mainTextureScale { get => GetTextureScale("_MainTex"); set => SetTextureScale("_MainTex", value); }
		public bool HasProperty(string n) => props.ContainsKey(n);
		public void SetColor(string n, Color c) => props[n] = c;
		public Color GetColor(string n) => Get(n, Color.white);
		public void SetFloat(string n, float f) => props[n] = f;
		public float GetFloat(string n) => Get(n, 0f);
		public void SetInt(string n, int i) => props[n] = (float)i;
		public int GetInt(string n) => (int)GetFloat(n);
		public void SetVector(string n, Vector4 v) => props[n] = v;
		public Vector4 GetVector(string n) => Get(n, Vector4.zero);
		public void SetTexture(string n, Texture t) => props[n] = t;
		public Texture GetTexture(string n) => Get<Texture>(n, null);
		public void SetTextureOffset(string n, Vector2 o) => props[n + "_ST_o"] = o;
		public Vector2 GetTextureOffset(string n) => Get(n + "_ST_o", Vector2.zero);
		public void SetTextureScale(string n, Vector2 s) => props[n + "_ST_s"] = s;
		public Vector2 GetTextureScale(string n) => Get(n + "_ST_s", Vector2.one);
		public void EnableKeyword(string k) => shaderKeywords = shaderKeywords.Union(new[] { k }).ToArray();
		public void DisableKeyword(string k) => shaderKeywords = shaderKeywords.Where(x => x != k).ToArray();
		public void CopyPropertiesFromMaterial(Material m) { foreach (var p in m.props) props[p.Key] = p.Value; }
	}

	public class Texture : Object
	{
		public virtual int width { get; set; } = 2;
		public virtual int height { get; set; } = 2;
		public FilterMode filterMode = FilterMode.Bilinear;
		public TextureWrapMode wrapMode;
		public int anisoLevel = 1;
	}

	public class Texture2D : Texture
	{
		Color[] pixels;
		public TextureFormat format { get; }
		public Texture2D() : this(2, 2) { }
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width;
			this.height = height;
			this.format = format;
			pixels = new Color[width * height];
		}
		public static Texture2D whiteTexture => new Texture2D(4, 4);
		public static Texture2D blackTexture => new Texture2D(4, 4);
		public Color[] GetPixels() => (Color[])pixels.Clone();
		public void SetPixels(Color[] colors) => pixels = (Color[])colors.Clone();
		public Color GetPixel(int x, int y) => pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)];
		public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = c; }
		public Color32[] GetPixels32() => pixels.Select(c => (Color32)c).ToArray();
		public void SetPixels32(Color32[] colors) => pixels = colors.Select(c => (Color)c).ToArray();
		public void ReadPixels(Rect source, int destX, int destY) { }
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) { }
		public void Apply() { }
		public void Apply(bool updateMipmaps) { }
		public bool Resize(int w, int h) { width = w; height = h; pixels = new Color[w * h]; return true; }
		public bool LoadImage(byte[] data) => data != null && data.Length > 0;
		public byte[] EncodeToPNG() => PlainImage.Png(width, height, pixels);
	}

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
		public static RenderTexture active { get; set; }
		public bool Create() => true;
		public void Release() { }
	}

	// A minimal PNG encoder for Texture2D.EncodeToPNG (uncompressed deflate blocks).
	static class PlainImage
	{
		internal static byte[] Png(int w, int h, Color[] px)
		{
			var raw = new List<byte>();
			for (int y = h - 1; y >= 0; y--)
			{
				raw.Add(0);
				for (int x = 0; x < w; x++) { Color32 c = px[y * w + x]; raw.Add(c.r); raw.Add(c.g); raw.Add(c.b); raw.Add(c.a); }
			}
			var z = new System.IO.MemoryStream();
			using (var d = new System.IO.Compression.ZLibStream(z, System.IO.Compression.CompressionLevel.Fastest, true)) d.Write(raw.ToArray(), 0, raw.Count);
			var o = new System.IO.MemoryStream();
			o.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
			Chunk(o, "IHDR", BE(w).Concat(BE(h)).Concat(new byte[] { 8, 6, 0, 0, 0 }).ToArray());
			Chunk(o, "IDAT", z.ToArray());
			Chunk(o, "IEND", new byte[0]);
			return o.ToArray();
		}
		static byte[] BE(int v) => new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v };
		static void Chunk(System.IO.Stream s, string type, byte[] data)
		{
			var td = System.Text.Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
			s.Write(BE(data.Length));
			s.Write(td);
			uint crc = 0xFFFFFFFF;
			foreach (var b in td) { crc ^= b; for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1; }
			s.Write(BE((int)~crc));
		}
	}

	public class Font : Object
	{
		public Material material;
		public Font() { }
		public Font(string name) { this.name = name; }
	}

	public class Light : Behaviour
	{
		public Color color = Color.white;
		public float intensity = 1f, range = 10f;
		public int cullingMask = -1;
	}

	public sealed class LightmapData
	{
		public Texture2D lightmapFar, lightmapNear;
		public Texture2D lightmapColor { get => lightmapFar; set => lightmapFar = value; }
		public Texture2D lightmapDir { get => lightmapNear; set => lightmapNear = value; }
	}

	public static class LightmapSettings
	{
		public static LightmapData[] lightmaps = new LightmapData[0];
	}

	public static class QualitySettings
	{
		public static string[] names = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
		static int level = 3;
		public static int GetQualityLevel() => level;
		public static void SetQualityLevel(int index) => level = index;
		public static void SetQualityLevel(int index, bool applyExpensiveChanges) => level = index;
		public static int vSyncCount { get; set; }
		public static int antiAliasing { get; set; }
		public static int pixelLightCount { get; set; }
		public static int masterTextureLimit { get; set; }
		public static float shadowDistance { get; set; }
	}

	public static class StaticBatchingUtility
	{
		public static void Combine(GameObject staticBatchRoot) { }
		public static void Combine(GameObject[] gos, GameObject staticBatchRoot) { }
	}

	public static class RenderSettings
	{
		public static bool fog { get; set; }
		public static Color fogColor { get; set; }
		public static Color ambientLight { get; set; }
	}
}
