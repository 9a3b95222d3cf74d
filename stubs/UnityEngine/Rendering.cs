// Stand-in for Unity's UnityEngine API: cameras, renderers, meshes, materials, shaders, textures, lightmaps, quality settings (they hold values only).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, Color = 2, Depth = 3, Nothing = 4 }
	public enum TransparencySortMode { Default, Perspective, Orthographic }
	public enum RenderingPath { UsePlayerSettings = -1, Forward = 1 }
	public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }

	public class Camera : Behaviour
	{
		float aspectValue;
		public float fieldOfView = 60f, nearClipPlane = 0.3f, farClipPlane = 1000f, depth, orthographicSize = 5f;
		public bool orthographic;
		public int cullingMask = -1;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public Rect rect = new Rect(0, 0, 1, 1);
		public TransparencySortMode transparencySortMode;
		public RenderingPath renderingPath = RenderingPath.UsePlayerSettings;

		public Rect pixelRect => new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height);
		public float pixelWidth => pixelRect.width;
		public float pixelHeight => pixelRect.height;
		public float aspect { get => aspectValue > 0 ? aspectValue : pixelHeight == 0 ? 1 : pixelWidth / pixelHeight; set => aspectValue = value; }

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
		public Bounds bounds;
		Material[] mats = new Material[0];
		public Material sharedMaterial { get => mats.FirstOrDefault(); set => mats = new[] { value }; }
		/// <summary>
		/// In Unity, reading material gives this renderer its own copy of the shared material. This
		/// stub returns the shared material itself and makes one with a null shader only when none
		/// is set.
		/// </summary>
		public Material material { get => sharedMaterial ?? (sharedMaterial = new Material((Shader)null)); set => sharedMaterial = value; }
		public Material[] materials { get => mats; set => mats = value ?? new Material[0]; }
	}
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer
	{
		public Transform rootBone;
		public Transform[] bones = new Transform[0];
		public Mesh sharedMesh;
		public Bounds localBounds;
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
		/// <summary>
		/// Unity's mesh getter copies the shared mesh for this filter. This stub returns the shared
		/// mesh itself and makes an empty one only when none is set.
		/// </summary>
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
		public void Clear() { vertices = new Vector3[0]; normals = new Vector3[0]; uv = new Vector2[0]; colors = new Color[0]; colors32 = new Color32[0]; triangles = new int[0]; }
		public void MarkDynamic() { }
	}

	public class Shader : Object
	{
		static readonly HashSet<string> keywords = new HashSet<string>();
		/// <summary>
		/// Unity returns null for a shader name it cannot find; this stub makes a new shader for
		/// any name.
		/// </summary>
		public static Shader Find(string name) => new Shader { name = name };
		public static void EnableKeyword(string keyword) => keywords.Add(keyword);
		public static void DisableKeyword(string keyword) => keywords.Remove(keyword);
		public static void WarmupAllShaders() { }
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> props = new Dictionary<string, object>();
		public Shader shader;
		public int renderQueue = 2000;
		Material() : this((Shader)null) { }
		public Material(Shader shader) { this.shader = shader; name = shader?.name ?? ""; }
		T Get<T>(string n, T d) => props.TryGetValue(n, out var v) && v is T t ? t : d;
		public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
		public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
		public void SetColor(string n, Color c) => props[n] = c;
		public Color GetColor(string n) => Get(n, Color.white);
		public void SetFloat(string n, float f) => props[n] = f;
		public float GetFloat(string n) => Get(n, 0f);
		public void SetInt(string n, int i) => props[n] = (float)i;
		public int GetInt(string n) => (int)GetFloat(n);
		public void SetVector(string n, Vector4 v) => props[n] = v;
		public void SetTexture(string n, Texture t) => props[n] = t;
		public Texture GetTexture(string n) => Get<Texture>(n, null);
	}

	public class Texture : Object
	{
		public virtual int width { get; set; } = 2;
		public virtual int height { get; set; } = 2;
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
		public Color[] GetPixels() => (Color[])pixels.Clone();
		public Color[] GetPixels(int miplevel)
		{
			int w = Math.Max(1, width >> miplevel), h = Math.Max(1, height >> miplevel), f = 1 << miplevel;
			var r = new Color[w * h];
			for (int y = 0; y < h; y++) for (int x = 0; x < w; x++) r[y * w + x] = GetPixel(x * f, y * f);
			return r;
		}
		public void SetPixels(Color[] colors) => pixels = (Color[])colors.Clone();
		public Color GetPixel(int x, int y) => pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)];
		/// <summary>
		/// Both ReadPixels overloads do nothing here, while Unity copies pixels from the active
		/// render target. So GetPixels and EncodeToPNG keep returning the old pixels.
		/// </summary>
		public void ReadPixels(Rect source, int destX, int destY) { }
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) { }
		public void Apply() { }
		public void Apply(bool updateMipmaps) { }
		public byte[] EncodeToPNG() => PlainImage.Png(width, height, pixels);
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

	public sealed class LightmapData
	{
		public Texture2D lightmapFar, lightmapNear;
	}

	public static class LightmapSettings
	{
		public static LightmapData[] lightmaps = new LightmapData[0];
	}

	public static class QualitySettings
	{
		static int level = 3;
		/// <summary>
		/// Only the index is stored and applyExpensiveChanges is ignored, whereas Unity applies
		/// that level's settings.
		/// </summary>
		public static void SetQualityLevel(int index, bool applyExpensiveChanges) => level = index;
	}

	public static class StaticBatchingUtility
	{
		/// <summary>
		/// Unity merges the meshes under the root for static batching; both overloads here do
		/// nothing.
		/// </summary>
		public static void Combine(GameObject staticBatchRoot) { }
		public static void Combine(GameObject[] gos, GameObject staticBatchRoot) { }
	}
}
