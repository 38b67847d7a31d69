// Stand-in for the Unity engine: renderers, materials, textures, cameras and lights keep state only; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> s_shaders = new Dictionary<string, Shader>();
		/// <summary>
		/// Any name gives a shader here: an unknown name makes a new one and caches it, so Find
		/// never returns null. Unity returns null for a shader it cannot find.
		/// </summary>
		public static Shader Find(string name)
		{
			if (!s_shaders.TryGetValue(name, out Shader l_s)) s_shaders[name] = l_s = new Shader { name = name };
			return l_s;
		}
	}

	public class Texture : Object
	{
		public int width = 256, height = 256;
	}

	public class Texture2D : Texture { }

	public enum RenderTextureFormat { Default = 7 }

	public class RenderTexture : Texture
	{
		public RenderTexture() { }
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format = RenderTextureFormat.Default)
		{
			this.width = width; this.height = height;
		}
		/// <summary>
		/// Each call makes a new texture, and ReleaseTemporary does nothing. Unity hands out
		/// textures from a pool and takes them back on release.
		/// </summary>
		public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0, RenderTextureFormat format = RenderTextureFormat.Default)
		{
			return new RenderTexture(width, height, depthBuffer, format);
		}
		public static void ReleaseTemporary(RenderTexture temp) { }
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> m_props = new Dictionary<string, object>();
		readonly HashSet<string> m_keywords = new HashSet<string>();
		internal Object m_owner;   // the renderer whose .material made this instance
		public Shader shader;

		public Material() : this((Shader)null) { }
		public Material(Shader shader) { this.shader = shader; m_props["_Color"] = Color.white; }
		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			m_props = new Dictionary<string, object>(source.m_props);
			m_keywords = new HashSet<string>(source.m_keywords);
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		/// <summary>
		/// True only for properties set on this material; a new one has just _Color. Unity instead
		/// asks whether the shader declares the property.
		/// </summary>
		public bool HasProperty(string name) { return m_props.ContainsKey(name); }

		T Get<T>(string name) { return m_props.TryGetValue(name, out object l_v) && l_v is T l_t ? l_t : default(T); }
		public void SetColor(string name, Color value) { m_props[name] = value; }
		public Color GetColor(string name) { return Get<Color>(name); }
		public void SetFloat(string name, float value) { m_props[name] = value; }
		public float GetFloat(string name) { return Get<float>(name); }
		public void SetInt(string name, int value) { m_props[name] = (float)value; }
		public void SetVector(string name, Vector4 value) { m_props[name] = value; }
		public void SetTexture(string name, Texture value) { m_props[name] = value; }
		public void EnableKeyword(string keyword) { m_keywords.Add(keyword); }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		Material[] m_materials = new Material[0];

		public Material sharedMaterial
		{
			get { return m_materials.Length > 0 ? m_materials[0] : null; }
			set { var l_m = (Material[])m_materials.Clone(); if (l_m.Length == 0) l_m = new Material[1]; l_m[0] = value; m_materials = l_m; }
		}

		// Like Unity, .material gives this renderer its own copy of the shared material on first use.
		Material Own(Material m)
		{
			if (m != null && m.m_owner == this) return m;
			var l_copy = m == null ? new Material() : new Material(m) { name = m.name + " (Instance)" };
			l_copy.m_owner = this;
			return l_copy;
		}
		public Material material
		{
			get { if (m_materials.Length == 0 || m_materials[0] == null || m_materials[0].m_owner != this) sharedMaterial = Own(sharedMaterial); return m_materials[0]; }
			set { sharedMaterial = value; }
		}
		public Material[] materials
		{
			get { var l_m = new Material[m_materials.Length]; for (int i = 0; i < l_m.Length; i++) l_m[i] = Own(m_materials[i]); m_materials = l_m; return (Material[])l_m.Clone(); }
			set { m_materials = (Material[])value.Clone(); }
		}
	}

	public class MeshRenderer : Renderer { }

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class Mesh : Object
	{
		Vector3[] m_vertices = new Vector3[0];
		Vector3[] m_normals;
		public Vector3[] vertices { get { return (Vector3[])m_vertices.Clone(); } set { m_vertices = (Vector3[])value.Clone(); } }
		public Vector3[] normals
		{
			get { return m_normals != null && m_normals.Length == m_vertices.Length ? (Vector3[])m_normals.Clone() : new Vector3[m_vertices.Length]; }
			set { m_normals = (Vector3[])value.Clone(); }
		}
		internal Object m_owner;
	}

	public class MeshFilter : Component
	{
		Mesh m_mesh;
		// Like Unity, .mesh gives this filter its own copy of the shared mesh on first use.
		public Mesh mesh
		{
			get
			{
				if (m_mesh == null || m_mesh.m_owner != this)
				{
					var l_copy = new Mesh { name = m_mesh == null ? "" : m_mesh.name + " Instance", m_owner = this };
					if (m_mesh != null) { l_copy.vertices = m_mesh.vertices; l_copy.normals = m_mesh.normals; }
					m_mesh = l_copy;
				}
				return m_mesh;
			}
			set { m_mesh = value; }
		}
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public Rect rect = new Rect(0f, 0f, 1f, 1f);
		public RenderTexture targetTexture;
		public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
		Matrix4x4? m_projection;

		public Matrix4x4 projectionMatrix
		{
			// With no matrix set, this gives the identity matrix. Unity builds a perspective
			// matrix from fieldOfView and the clip planes.
			get { return m_projection ?? Matrix4x4.identity; }
			set { m_projection = value; }
		}
		public void ResetProjectionMatrix() { m_projection = null; }
		public void Render() { }
		public Rect pixelRect
		{
			get
			{
				float w = targetTexture != null ? targetTexture.width : Screen.width, h = targetTexture != null ? targetTexture.height : Screen.height;
				return new Rect(rect.x * w, rect.y * h, rect.width * w, rect.height * h);
			}
		}
		public Vector3 ScreenToViewportPoint(Vector3 p)
		{
			Rect r = pixelRect;
			return new Vector3((p.x - r.x) / r.width, (p.y - r.y) / r.height, p.z);
		}
	}

	public static class GL
	{
		public static bool invertCulling;
	}

	public static class Graphics
	{
		public static void Blit(Texture source, RenderTexture dest) { }
		public static void Blit(Texture source, RenderTexture dest, Material mat, int pass = -1) { }
	}

	public class Light : Behaviour
	{
		public Color color = Color.white;
		public float intensity = 1f;
		public float range = 10f;
		public float spotAngle = 30f;
	}
}
