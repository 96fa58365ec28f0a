// Stand-in for Unity's rendering objects (cameras, lights, renderers, meshes, materials, textures, sprites): they hold state, nothing is drawn
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
	public enum TextureWrapMode { Repeat, Clamp, Mirror, MirrorOnce }

	public class Texture : Object
	{
		[SerializeField] int _width = 1, _height = 1;
		public virtual int width { get { return _width; } set { _width = value; } }
		public virtual int height { get { return _height; } set { _height = value; } }
		public TextureWrapMode wrapMode { get; set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D() { }
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }
		/// <summary>
		/// ReadPixels and Apply do nothing and no pixels are kept, unlike Unity, which copies from
		/// the active render target.
		/// </summary>
		public void ReadPixels(Rect source, int destX, int destY) { }
		public void Apply(bool updateMipmaps = true) { }
	}

	public class RenderTexture : Texture
	{
		internal RenderTexture() { }
		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
		public static RenderTexture active { get; set; }
		public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0) { return new RenderTexture(width, height, depthBuffer); }
		public static void ReleaseTemporary(RenderTexture temp) { }
	}

	public sealed class Sprite : Object
	{
		[SerializeField] Texture2D _texture;
		[SerializeField] Rect _rect;
		public Texture2D texture { get { return _texture; } }
		public Rect rect { get { return _rect; } }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { _texture = texture, _rect = rect }; }
	}

	public sealed class Shader : Object
	{
		/// <summary>
		/// Any name gives a new Shader here, unlike Unity, which returns null for a shader it can't
		/// find.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		[SerializeField] Shader _shader;
		readonly Dictionary<string, object> _props = new Dictionary<string, object>();
		internal Material() { }
		public Material(Shader shader) { _shader = shader; }
		public void SetTexture(string name, Texture value) { _props[name] = value; }
		public void SetTextureOffset(string name, Vector2 value) { _props[name + "_ST"] = value; }
		public Vector2 GetTextureOffset(string name) { return _props.TryGetValue(name + "_ST", out var v) ? (Vector2)v : Vector2.zero; }
	}

	public sealed class Mesh : Object { }

	public sealed class MeshFilter : Component
	{
		[SerializeField] Mesh _mesh;
		public Mesh mesh { get { return _mesh; } set { _mesh = value; } }
		public Mesh sharedMesh { get { return _mesh; } set { _mesh = value; } }
	}

	public class Renderer : Component
	{
		[SerializeField] bool _enabled = true;
		[SerializeField] Material[] _materials = new Material[0];
		public bool enabled { get { return _enabled; } set { _enabled = value; } }
		public bool isVisible { get { return _enabled && gameObject.activeInHierarchy; } }
		public Material[] sharedMaterials { get { return (Material[])_materials.Clone(); } set { _materials = value ?? new Material[0]; } }
		/// <summary>
		/// materials hands back the same shared Material objects, unlike Unity, which gives this
		/// renderer its own copies on first access.
		/// </summary>
		public Material[] materials { get { return sharedMaterials; } set { sharedMaterials = value; } }
		public Material sharedMaterial
		{
			get { return _materials.Length > 0 ? _materials[0] : null; }
			set { if (_materials.Length == 0) _materials = new Material[1]; _materials[0] = value; }
		}
		public Material material { get { return sharedMaterial; } set { sharedMaterial = value; } }
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer
	{
		[SerializeField] Mesh _sharedMesh;
		[SerializeField] Transform _rootBone;
		public Mesh sharedMesh { get { return _sharedMesh; } set { _sharedMesh = value; } }
		[SerializeField] Transform[] _bones = new Transform[0];
		public Transform rootBone { get { return _rootBone; } set { _rootBone = value; } }
		public Transform[] bones { get { return _bones; } set { _bones = value ?? new Transform[0]; } }
	}

	public sealed class Camera : Behaviour
	{
		[SerializeField] float _fieldOfView = 60f;
		public float fieldOfView { get { return _fieldOfView; } set { _fieldOfView = value; } }
		public RenderTexture targetTexture { get; set; }

		public static Camera main
		{
			get
			{
				foreach (Camera c in FindObjectsOfType(typeof(Camera))) if (c.isActiveAndEnabled && c.CompareTag("MainCamera")) return c;
				return null;
			}
		}

		public void Render() { }

		// a plain perspective projection, for code that places things over the 3D view
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			var p = transform.InverseTransformPoint(position);
			float aspect = (float)Screen.width / Screen.height, t = Mathf.Tan(_fieldOfView * 0.5f * Mathf.Deg2Rad);
			if (Mathf.Abs(p.z) < 1e-5f) p.z = 1e-5f;
			return new Vector3(0.5f + p.x / (p.z * t * aspect) * 0.5f, 0.5f + p.y / (p.z * t) * 0.5f, p.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			var v = WorldToViewportPoint(position);
			return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
		}
	}

	public sealed class Light : Behaviour
	{
		[SerializeField] float _intensity = 1f;
		public float intensity { get { return _intensity; } set { _intensity = value; } }
	}

	public static class RenderSettings
	{
		public static bool fog { get; set; }
		public static Color ambientLight { get; set; }
	}

	[Serializable]
	public class Gradient { }
}
