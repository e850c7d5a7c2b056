// Stands in for the Unity engine: cameras, lights, renderers, meshes, materials, shaders and textures (they hold their values and draw nothing).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }
	public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }

	public class Camera : Behaviour
	{
		public static Camera main
		{
			get
			{
				var cams = allCameras;
				return cams.FirstOrDefault(c => c.CompareTag("MainCamera"));
			}
		}
		public static Camera[] allCameras { get { return Object.FindObjectsOfType<Camera>().Where(c => c.enabled).ToArray(); } }

		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		/// <summary>
		/// Setting aspect does nothing here, so the ratio always comes from the pixel rect; Unity
		/// keeps a set ratio until ResetAspect is called.
		/// </summary>
		public float aspect { get { return pixelHeight == 0 ? 1f : (float)pixelWidth / pixelHeight; } set { } }
		public float depth { get; set; }
		public int cullingMask { get; set; } = -1;
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
		public Rect pixelRect { get { var r = rect; return new Rect(r.x * Screen.width, r.y * Screen.height, r.width * Screen.width, r.height * Screen.height); } set { rect = new Rect(value.x / Screen.width, value.y / Screen.height, value.width / Screen.width, value.height / Screen.height); } }
		public int pixelWidth { get { return (int)pixelRect.width; } }
		public int pixelHeight { get { return (int)pixelRect.height; } }

		Matrix4x4 Projection
		{
			get
			{
				return orthographic
					? Matrix4x4.Ortho(-orthographicSize * aspect, orthographicSize * aspect, -orthographicSize, orthographicSize, nearClipPlane, farClipPlane)
					: Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane);
			}
		}
		// Camera looks down its +z; view space looks down -z.
		Matrix4x4 View { get { return Matrix4x4.Scale(new Vector3(1f, 1f, -1f)) * transform.worldToLocalMatrix; } }

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			var v = View.MultiplyPoint3x4(position);
			var clip = Projection * new Vector4(v.x, v.y, v.z, 1f);
			float w = clip.w == 0f ? 1f : clip.w;
			return new Vector3((clip.x / w + 1f) * 0.5f, (clip.y / w + 1f) * 0.5f, -v.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			var inv = (Projection * View).inverse;
			float nx = position.x * 2f - 1f, ny = position.y * 2f - 1f;
			var near = inv.MultiplyPoint(new Vector3(nx, ny, -1f));
			var far = inv.MultiplyPoint(new Vector3(nx, ny, 1f));
			var dir = (far - near).normalized;
			var campos = transform.position;
			var fwd = transform.forward;
			if (orthographic) return near + dir * (position.z - Vector3.Dot(near - campos, fwd));
			var d = Vector3.Dot(dir, fwd);
			return campos + dir * (d == 0f ? position.z : position.z / d);
		}
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			var v = WorldToViewportPoint(position);
			var pr = pixelRect;
			return new Vector3(pr.x + v.x * pr.width, pr.y + v.y * pr.height, v.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			var pr = pixelRect;
			return ViewportToWorldPoint(new Vector3((position.x - pr.x) / pr.width, (position.y - pr.y) / pr.height, position.z));
		}
		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			var pr = pixelRect;
			return new Vector3((position.x - pr.x) / pr.width, (position.y - pr.y) / pr.height, position.z);
		}
		public Vector3 ViewportToScreenPoint(Vector3 position)
		{
			var pr = pixelRect;
			return new Vector3(pr.x + position.x * pr.width, pr.y + position.y * pr.height, position.z);
		}
	}

	public class Light : Behaviour
	{
		public Color color { get; set; } = Color.white;
		public float intensity { get; set; } = 1f;
	}

	public class Renderer : Component
	{
		List<Material> mats = new List<Material> { new Material((Shader)null) };
		public bool enabled { get; set; } = true;
		/// <summary>
		/// Here a renderer counts as visible when it is enabled and its object is active; Unity
		/// counts it as visible only when some camera actually renders it.
		/// </summary>
		public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
		/// <summary>
		/// The getter hands back the shared material itself, so a change made through one renderer
		/// shows on every renderer holding that object; Unity's material getter gives this renderer
		/// its own copy on first access.
		/// </summary>
		public Material material { get { return mats.Count > 0 ? mats[0] : null; } set { if (mats.Count == 0) mats.Add(value); else mats[0] = value; } }
		public Material sharedMaterial { get { return material; } set { material = value; } }
		public Material[] materials { get { return mats.ToArray(); } set { mats = new List<Material>(value ?? new Material[0]); } }
		public Material[] sharedMaterials { get { return materials; } set { materials = value; } }
		public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { }

	public sealed class Mesh : Object
	{
		public Vector3[] vertices { get; set; } = new Vector3[0];
		public Bounds bounds { get; set; }
		public void Clear() { vertices = new Vector3[0]; }
	}

	public class Shader : Object
	{
		/// <summary>
		/// Any name gives a new shader here, so the result is never null; Unity returns null when
		/// no shader has that name.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
		public int renderQueue { get; set; } = 2000;
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> props = new Dictionary<string, object>();
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source)
		{
			shader = source.shader;
			foreach (var kv in source.props) props[kv.Key] = kv.Value;
			name = source.name;
			renderQueue = source.renderQueue;
		}
		public Material(string contents) { }
		public Shader shader { get; set; }
		public int renderQueue { get; set; } = 2000;
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
		public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }

		T Get<T>(string key, T fallback) { object v; return props.TryGetValue(key, out v) && v is T ? (T)v : fallback; }
		public Color GetColor(string propertyName) { return Get(propertyName, Color.white); }
		public void SetColor(string propertyName, Color color) { props[propertyName] = color; }
		public float GetFloat(string propertyName) { return Get(propertyName, 0f); }
		public void SetFloat(string propertyName, float value) { props[propertyName] = value; }
		public Texture GetTexture(string propertyName) { return Get<Texture>(propertyName, null); }
		public void SetTexture(string propertyName, Texture texture) { props[propertyName] = texture; }
		public Vector2 GetTextureOffset(string propertyName) { return Get(propertyName + "_ST_offset", Vector2.zero); }
		public void SetTextureOffset(string propertyName, Vector2 offset) { props[propertyName + "_ST_offset"] = offset; }
		public Vector2 GetTextureScale(string propertyName) { return Get(propertyName + "_ST_scale", Vector2.one); }
		public void SetTextureScale(string propertyName, Vector2 scale) { props[propertyName + "_ST_scale"] = scale; }
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture
	{
		Color[] pixels;
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width;
			this.height = height;
			this.format = format;
			pixels = new Color[Math.Max(0, width * height)];
		}
		public TextureFormat format { get; private set; }
		public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = color; }
		public void Apply() { }
		public void Apply(bool updateMipmaps) { }
		/// <summary>
		/// Both ReadPixels overloads do nothing, so the pixels stay as they were; Unity copies the
		/// given screen rectangle into the texture.
		/// </summary>
		public void ReadPixels(Rect source, int destX, int destY) { }
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) { }
		/// <summary>
		/// The result here is always an empty array; Unity returns the texture encoded as PNG
		/// bytes.
		/// </summary>
		public byte[] EncodeToPNG() { return new byte[0]; }
	}

	public struct LayerMask
	{
		static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
		int mask;
		public int value { get { return mask; } set { mask = value; } }
		public static implicit operator int(LayerMask m) { return m.mask; }
		public static implicit operator LayerMask(int intVal) { return new LayerMask { mask = intVal }; }
		// Layers are defined in the editor; here a name gets the next free layer the first time it is asked for.
		public static int NameToLayer(string layerName)
		{
			lock (names)
			{
				int i = names.IndexOf(layerName);
				if (i >= 0) return i;
				if (names.Count >= 32 || string.IsNullOrEmpty(layerName)) return -1;
				names.Add(layerName);
				return names.Count - 1;
			}
		}
	}

	public static class QualitySettings
	{
		public static int vSyncCount { get; set; } = 1;
	}

}
