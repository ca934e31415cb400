// Stand-in for UnityEngine's rendering types (Unity 4 API): renderers, materials, meshes, textures, lights and particles keep what is set and draw nothing.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		Material[] m_Materials = new Material[0];

		public bool enabled { get; set; } = true;

		public Material sharedMaterial
		{
			get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
			set
			{
				if (m_Materials.Length == 0)
					m_Materials = new Material[1];
				m_Materials[0] = value;
			}
		}

		public Material[] sharedMaterials
		{
			get { return (Material[])m_Materials.Clone(); }
			set { m_Materials = value == null ? new Material[0] : (Material[])value.Clone(); }
		}

		// As in Unity, reading material gives this renderer its own copy of the shared material
		// the first time; later reads return that copy.
		public Material material
		{
			get { return m_Materials.Length > 0 ? Instance(0) : null; }
			set { sharedMaterial = value; }
		}

		public Material[] materials
		{
			get
			{
				for (int i = 0; i < m_Materials.Length; i++)
					Instance(i);
				return (Material[])m_Materials.Clone();
			}
		}

		Material Instance(int i)
		{
			Material m = m_Materials[i];
			if (m != null && !ReferenceEquals(m.m_Owner, this))
			{
				m = new Material(m);
				m.name = m_Materials[i].name + " (Instance)";
				m.m_Owner = this;
				m_Materials[i] = m;
			}
			return m;
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
	}

	public class LineRenderer : Renderer
	{
		public bool useWorldSpace { get; set; } = true;

		public void SetVertexCount(int count)
		{
		}

		public void SetWidth(float start, float end)
		{
		}

		public void SetPosition(int index, Vector3 position)
		{
		}
	}

	public class Material : Object
	{
		internal Renderer m_Owner;
		readonly Dictionary<string, object> m_Props = new Dictionary<string, object>();

		// For Resources' placeholders and data files.
		internal Material()
		{
		}

		public Material(Shader shader)
		{
			this.shader = shader;
		}

		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			renderQueue = source.renderQueue;
			m_Props = new Dictionary<string, object>(source.m_Props);
		}

		public Shader shader { get; set; }
		public int renderQueue { get; set; } = 2000;

		public Color color
		{
			get { return m_Props.TryGetValue("_Color", out object v) ? (Color)v : Color.white; }
			set { m_Props["_Color"] = value; }
		}

		public Texture mainTexture
		{
			get { return m_Props.TryGetValue("_MainTex", out object v) ? (Texture)v : null; }
			set { m_Props["_MainTex"] = value; }
		}

		public Vector2 mainTextureOffset
		{
			get { return m_Props.TryGetValue("_MainTex_Offset", out object v) ? (Vector2)v : Vector2.zero; }
			set { m_Props["_MainTex_Offset"] = value; }
		}

		public Vector2 mainTextureScale
		{
			get { return m_Props.TryGetValue("_MainTex_Scale", out object v) ? (Vector2)v : new Vector2(1f, 1f); }
		}

		public void SetFloat(string propertyName, float value) { m_Props[propertyName] = value; }
		public void SetFloat(int nameID, float value) { m_Props[Shader.IDToName(nameID)] = value; }
		public void SetVector(string propertyName, Vector4 value) { m_Props[propertyName] = value; }
		public void SetColor(string propertyName, Color value) { m_Props[propertyName] = value; }
	}

	public class Shader : Object
	{
		static readonly Dictionary<string, int> s_Ids = new Dictionary<string, int>();
		static readonly List<string> s_Names = new List<string>();

		public static int PropertyToID(string name)
		{
			if (!s_Ids.TryGetValue(name, out int id))
			{
				id = s_Names.Count;
				s_Names.Add(name);
				s_Ids[name] = id;
			}
			return id;
		}

		internal static string IDToName(int id)
		{
			return id >= 0 && id < s_Names.Count ? s_Names[id] : "#" + id;
		}
	}

	public class Texture : Object
	{
		public int width { get; set; }
		public int height { get; set; }
	}

	public class Texture2D : Texture
	{
		Color[] m_Pixels;

		// For Resources' placeholders and data files.
		internal Texture2D()
		{
		}

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		public Color[] GetPixels()
		{
			if (m_Pixels == null)
				m_Pixels = new Color[width * height];
			return (Color[])m_Pixels.Clone();
		}

		public void SetPixels(Color[] colors)
		{
			m_Pixels = (Color[])colors.Clone();
		}
	}

	public class RenderTexture : Texture
	{
	}

	public class Mesh : Object
	{
		internal MeshFilter m_Owner;
		Vector3[] m_Vertices = new Vector3[0];
		Vector2[] m_Uv = new Vector2[0];
		Vector2[] m_Uv2 = new Vector2[0];
		int[] m_Triangles = new int[0];

		// The arrays are copied in and out, as in Unity.
		public Vector3[] vertices { get { return (Vector3[])m_Vertices.Clone(); } set { m_Vertices = (Vector3[])value.Clone(); } }
		public Vector2[] uv { get { return (Vector2[])m_Uv.Clone(); } set { m_Uv = (Vector2[])value.Clone(); } }
		// Unity 4's uv1 is another name for the second UV set, uv2.
		public Vector2[] uv1 { get { return uv2; } set { uv2 = value; } }
		public Vector2[] uv2 { get { return (Vector2[])m_Uv2.Clone(); } set { m_Uv2 = (Vector2[])value.Clone(); } }
		public int[] triangles { get { return (int[])m_Triangles.Clone(); } set { m_Triangles = (int[])value.Clone(); } }

		public void RecalculateBounds()
		{
		}

		public void RecalculateNormals()
		{
		}

		internal Mesh Copy()
		{
			Mesh m = new Mesh();
			m.name = name + " Instance";
			m.m_Vertices = m_Vertices;
			m.m_Uv = m_Uv;
			m.m_Uv2 = m_Uv2;
			m.m_Triangles = m_Triangles;
			return m;
		}
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh { get; set; }

		// As in Unity, reading mesh gives this filter its own copy of the shared mesh the first time.
		public Mesh mesh
		{
			get
			{
				Mesh m = sharedMesh;
				if (m != null && !ReferenceEquals(m.m_Owner, this))
				{
					m = m.Copy();
					m.m_Owner = this;
					sharedMesh = m;
				}
				return m;
			}
			set { sharedMesh = value; }
		}
	}

	public class Light : Behaviour
	{
		public float intensity { get; set; } = 1f;
	}

	public static class RenderSettings
	{
		public static Color ambientLight { get; set; }
	}

	public static class Graphics
	{
		public static void Blit(Texture source, RenderTexture dest, Material mat)
		{
		}
	}

	public class ParticleSystem : Component
	{
		public bool enableEmission { get; set; } = true;
		public uint randomSeed { get; set; }
		public float startLifetime { get; set; } = 5f;

		public void Play() { }
		public void Clear() { }
		public void Emit(int count) { }
		public void Simulate(float t) { }
	}
}
