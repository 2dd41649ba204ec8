// Stand-in of the engine's assets and the components that show them: text assets (Script), textures,
// materials and shaders, renderers and meshes, text meshes, GUI elements, particles, fonts and
// render textures. Nothing is drawn; what would be drawn is kept so that it can be read.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	/// <summary>A text asset.</summary>
	public class Script : Object
	{
		public string text;
		public Script(string name, string text) { this.name = name; this.text = text; }
		/// <summary>For the host: a text asset from a file under Application.dataPath.</summary>
		public static Script Load(string relativePath)
		{
			return new Script(Path.GetFileNameWithoutExtension(relativePath), File.ReadAllText(Path.Combine(Application.dataPath, relativePath)));
		}
		public override string ToString() { return text; }
	}

	public class Texture : Object
	{
		public int width = 64, height = 64;
	}

	public class Font : Object { }

	public class RenderTexture : Texture
	{
		/// <summary>How many temporaries are taken and not yet released, for the host to check.</summary>
		public static int temporaryCount { get; private set; }
		public static RenderTexture active;
		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
		public static RenderTexture GetTemporary(int width, int height, int depth)
		{
			temporaryCount++;
			return new RenderTexture(width, height, depth);
		}
		public static void ReleaseTemporary(RenderTexture rt) { temporaryCount--; }
		public void SetGlobalShaderProperty(string propertyName) { GL.Record("texture", propertyName + " " + width + "x" + height); }
	}

	public class Shader : Object
	{
		public string source;
		/// <summary>Fixed-function shader text is supported; an empty one is not.</summary>
		public bool isSupported { get { return source != null && source.Contains("Pass"); } }
	}

	public class Material : Object
	{
		public Shader shader;
		public Color color = Color.white;
		public Texture mainTexture;

		public Material(string contents) { shader = new Shader(); shader.source = contents; name = "Material"; }
		public Material(Material source)
		{
			shader = source.shader; color = source.color; mainTexture = source.mainTexture; name = source.name;
		}
		/// <summary>One pass per "Pass" block of the shader text.</summary>
		public int passCount { get { return Math.Max(1, shader.source.Split(new string[] { "Pass" }, StringSplitOptions.None).Length - 1); } }
		public bool SetPass(int pass) { GL.Record("pass", name + " " + pass); return true; }
		/// <summary>Only the main colour, _Color, is kept.</summary>
		public void SetColor(string propertyName, Color c) { if (propertyName == "_Color") color = c; }
		public override string ToString() { return name + " " + color + ((object)mainTexture == null ? "" : ", texture " + mainTexture.name); }
		public void Lerp(Material start, Material end, float t)
		{
			color = Color.Lerp(start.color, end.color, t);
			mainTexture = t < 1 ? start.mainTexture : end.mainTexture;
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material[] sharedMaterials = new Material[0];
		Material m_Instance;

		public Material sharedMaterial
		{
			get { return sharedMaterials.Length > 0 ? sharedMaterials[0] : null; }
			set { sharedMaterials = new Material[] { value }; m_Instance = null; }
		}
		/// <summary>A copy of the shared material, made for this renderer on first read.</summary>
		public Material material
		{
			get
			{
				if (m_Instance == null && sharedMaterial != null)
				{
					m_Instance = new Material(sharedMaterial);
					m_Instance.name = sharedMaterial.name + " (Instance)";
					sharedMaterials = new Material[] { m_Instance };
				}
				return m_Instance;
			}
			set { sharedMaterial = value; }
		}
		internal override void CopiedFrom(Component original) { sharedMaterials = (Material[])sharedMaterials.Clone(); }

		/// <summary>World bounds of the mesh, else of a unit box under the transform.</summary>
		public Bounds bounds
		{
			get
			{
				MeshFilter mf = (MeshFilter)GetComponent(typeof(MeshFilter));
				Bounds local = mf != null && mf.sharedMesh != null ? mf.sharedMesh.bounds : new Bounds(Vector3.zero, Vector3.one);
				return Physics.ToWorld(transform, local);
			}
		}
	}

	public class MeshRenderer : Renderer { }

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Vector3[] normals = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		List<int[]> m_SubMeshes = new List<int[]> { new int[0] };

		public int[] triangles { get { return m_SubMeshes[0]; } set { m_SubMeshes = new List<int[]> { value }; } }
		public int subMeshCount
		{
			get { return m_SubMeshes.Count; }
			set { while (m_SubMeshes.Count < value) m_SubMeshes.Add(new int[0]); while (m_SubMeshes.Count > value) m_SubMeshes.RemoveAt(m_SubMeshes.Count - 1); }
		}
		public int[] GetTriangles(int submesh) { return m_SubMeshes[submesh]; }
		public void SetTriangles(int[] triangles, int submesh) { m_SubMeshes[submesh] = triangles; }
		public Bounds bounds
		{
			get
			{
				if (vertices.Length == 0) return new Bounds(Vector3.zero, Vector3.zero);
				Bounds b = new Bounds(vertices[0], Vector3.zero);
				foreach (Vector3 v in vertices) b.Encapsulate(v);
				return b;
			}
		}
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
		public Mesh mesh { get { return sharedMesh; } set { sharedMesh = value; } }
	}

	public class TextMesh : Component
	{
		public string text = "";
	}

	/// <summary>A screen-space element; position x and y are fractions of the screen.</summary>
	public class GUIElement : Behaviour
	{
		internal virtual Rect screenRect { get { return new Rect(); } }
		/// <summary>Where it lies on the screen, in pixels from the lower left.</summary>
		public Rect GetScreenRect() { return screenRect; }
		public bool HitTest(Vector3 screenPosition) { return screenRect.Contains(screenPosition); }
	}

	public class GUITexture : GUIElement
	{
		public Texture texture;
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		public Rect pixelInset;
		/// <summary>Its scale times the screen, centred on its position, grown by the pixel inset.</summary>
		internal override Rect screenRect
		{
			get
			{
				Vector3 p = transform.position, s = transform.localScale;
				return new Rect((p.x - s.x / 2) * Screen.width + pixelInset.xMin, (p.y - s.y / 2) * Screen.height + pixelInset.yMin,
					s.x * Screen.width + pixelInset.width, s.y * Screen.height + pixelInset.height);
			}
		}
	}

	public class GUIText : GUIElement
	{
		public string text = "";
		public Material material;
		/// <summary>Measured with the fixed-width font, anchored at its lower left.</summary>
		internal override Rect screenRect
		{
			get
			{
				Vector2 size = Handles.CalcTextSize(text);
				Vector3 p = transform.position;
				return new Rect(p.x * Screen.width, p.y * Screen.height, size.x, size.y);
			}
		}
	}

	public struct Particle
	{
		public Vector3 position, velocity;
		public float size, energy;
		public Color color;
	}

	/// <summary>Keeps the particles emitted, until cleared.</summary>
	public class ParticleEmitter : Component
	{
		public bool emit = true;
		public bool enabled = true;
		public float minSize = 0.1f, maxSize = 0.1f, minEnergy = 3, maxEnergy = 3;
		List<Particle> m_Particles = new List<Particle>();
		public Particle[] particles { get { return m_Particles.ToArray(); } }
		public int particleCount { get { return m_Particles.Count; } }
		public void ClearParticles() { m_Particles.Clear(); }
		public void Emit(Vector3 pos, Vector3 velocity, float size, float energy, Color color)
		{
			m_Particles.Add(new Particle { position = pos, velocity = velocity, size = size, energy = energy, color = color });
		}
		internal override void CopiedFrom(Component original) { m_Particles = new List<Particle>(m_Particles); }
	}

	public class ParticleRenderer : Renderer
	{
		public int uvAnimationXTile = 1, uvAnimationYTile = 1;
	}
}
