// Stand-in for Unity: renderers, materials, shaders, textures, meshes and fonts. They hold
// what is set on them and draw nothing.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
	public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2 }
	public enum TextureWrapMode { Repeat = 0, Clamp = 1 }
	public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
	public enum FontStyle { Normal = 0, Bold = 1, Italic = 2, BoldAndItalic = 3 }

	public partial class Renderer : Component
	{
		private Material[] m_materials = new Material[] { new Material((Shader)null) };

		public bool enabled = true;
		public int sortingOrder;
		public bool castShadows;
		public bool receiveShadows;

		/// <summary>
		/// Returns the same object as sharedMaterial; Unity instead gives this renderer its own
		/// copy of the material on first read.
		/// </summary>
		public Material material
		{
			get { return m_materials.Length > 0 ? m_materials[0] : null; }
			set { m_materials = new Material[] { value }; }
		}

		public Material sharedMaterial
		{
			get { return material; }
			set { material = value; }
		}

		/// <summary>
		/// Hands back the stored array itself, so edits to its elements reach the renderer; Unity
		/// returns a new array of per-renderer copies.
		/// </summary>
		public Material[] materials
		{
			get { return m_materials; }
			set { m_materials = value; }
		}

		public Material[] sharedMaterials
		{
			get { return m_materials; }
			set { m_materials = value; }
		}

		/// <summary>
		/// True whenever enabled and active, with no camera check, unlike Unity, where it means
		/// some camera can see the renderer.
		/// </summary>
		public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }

		/// <summary>
		/// Always a unit box at the transform position here, not the world bounds of the drawn
		/// geometry as in Unity.
		/// </summary>
		public Bounds bounds { get { return new Bounds(transform.position, Vector3.one); } }
	}

	public partial class MeshRenderer : Renderer { }

	public partial class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh;
		public Transform[] bones = new Transform[0];
		public Transform rootBone;
	}

	public partial class MeshFilter : Component
	{
		public Mesh mesh = new Mesh();
		public Mesh sharedMesh { get { return mesh; } set { mesh = value; } }
	}

	public partial class LineRenderer : Renderer
	{
		private List<Vector3> m_positions = new List<Vector3>();

		public bool useWorldSpace = true;

		public void SetVertexCount(int count)
		{
			while (m_positions.Count < count) m_positions.Add(Vector3.zero);
			if (m_positions.Count > count) m_positions.RemoveRange(count, m_positions.Count - count);
		}

		public void SetPosition(int index, Vector3 position) { m_positions[index] = position; }
		public void SetWidth(float start, float end) { }
		public void SetColors(Color start, Color end) { }
	}

	public partial class Shader : Object
	{
		/// <summary>
		/// Never returns null here; Unity gives null when no shader has the name.
		/// </summary>
		public static Shader Find(string name)
		{
			Shader shader = new Shader();
			shader.name = name;
			return shader;
		}

		public int renderQueue = 2000;
		public bool isSupported { get { return true; } }
	}

	public partial class Material : Object
	{
		private Dictionary<string, object> m_values = new Dictionary<string, object>();

		public Shader shader;
		public int renderQueue = 2000;

		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source)
		{
			shader = source.shader;
			renderQueue = source.renderQueue;
			m_values = new Dictionary<string, object>(source.m_values);
		}

		public Color color
		{
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		public Texture mainTexture
		{
			get { return GetTexture("_MainTex"); }
			set { SetTexture("_MainTex", value); }
		}

		public Vector2 mainTextureOffset
		{
			get { return GetTextureOffset("_MainTex"); }
			set { SetTextureOffset("_MainTex", value); }
		}

		public Vector2 mainTextureScale
		{
			get { object value; return m_values.TryGetValue("_MainTex_Scale", out value) ? (Vector2)value : Vector2.one; }
			set { m_values["_MainTex_Scale"] = value; }
		}

		private T Get<T>(string name, T fallback)
		{
			object value;
			return m_values.TryGetValue(name, out value) && value is T ? (T)value : fallback;
		}

		/// <summary>
		/// Always true here, while Unity answers from the material's shader.
		/// </summary>
		public bool HasProperty(string propertyName) { return true; }
		public Color GetColor(string propertyName) { return Get(propertyName, Color.white); }
		public void SetColor(string propertyName, Color color) { m_values[propertyName] = color; }
		public float GetFloat(string propertyName) { return Get(propertyName, 0f); }
		public void SetFloat(string propertyName, float value) { m_values[propertyName] = value; }
		public void SetInt(string propertyName, int value) { m_values[propertyName] = (float)value; }
		public Texture GetTexture(string propertyName) { return Get<Texture>(propertyName, null); }
		public void SetTexture(string propertyName, Texture texture) { m_values[propertyName] = texture; }
		public Vector2 GetTextureOffset(string propertyName) { return Get(propertyName + "_Offset", Vector2.zero); }
		public void SetTextureOffset(string propertyName, Vector2 offset) { m_values[propertyName + "_Offset"] = offset; }
		public void SetVector(string propertyName, Vector4 vector) { m_values[propertyName] = vector; }
		public Vector4 GetVector(string propertyName) { return Get(propertyName, Vector4.zero); }
		public void SetMatrix(string propertyName, Matrix4x4 matrix) { m_values[propertyName] = matrix; }
		public void SetPass(int pass) { }

		internal override Object CloneAsset()
		{
			Material copy = new Material(this);
			copy.name = name;
			return copy;
		}
	}

	public partial class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
		public TextureWrapMode wrapMode;
		public FilterMode filterMode = FilterMode.Bilinear;
		public int anisoLevel;
	}

	public partial class Texture2D : Texture
	{
		private Color[] m_pixels;

		public TextureFormat format { get; private set; }

		public Texture2D() : this(0, 0) { }
		public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, false) { }

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width;
			this.height = height;
			this.format = format;
			m_pixels = new Color[width * height];
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipmap, bool linear) : this(width, height, format, mipmap) { }

		/// <summary>
		/// Out-of-range coordinates are always clamped here; Unity clamps or repeats them according
		/// to wrapMode.
		/// </summary>
		public Color GetPixel(int x, int y)
		{
			if (width == 0 || height == 0) return Color.clear;
			x = Mathf.Clamp(x, 0, width - 1);
			y = Mathf.Clamp(y, 0, height - 1);
			return m_pixels[y * width + x];
		}

		public void SetPixel(int x, int y, Color color)
		{
			if (x < 0 || y < 0 || x >= width || y >= height) return;
			m_pixels[y * width + x] = color;
		}

		public Color[] GetPixels() { return (Color[])m_pixels.Clone(); }
		public void SetPixels(Color[] colors) { m_pixels = (Color[])colors.Clone(); }
		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
		{
			Color[] block = new Color[blockWidth * blockHeight];
			for (int j = 0; j < blockHeight; j++)
			{
				for (int i = 0; i < blockWidth; i++) block[j * blockWidth + i] = GetPixel(x + i, y + j);
			}
			return block;
		}

		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
		{
			for (int j = 0; j < blockHeight; j++)
			{
				for (int i = 0; i < blockWidth; i++) SetPixel(x + i, y + j, colors[j * blockWidth + i]);
			}
		}

		public void Compress(bool highQuality) { }
		public void Apply() { }
		public void Apply(bool updateMipmaps) { }
		public void ReadPixels(Rect source, int destX, int destY) { }

		/// <summary>
		/// Only checks that data is non-empty; unlike Unity it decodes nothing, leaving size and
		/// pixels unchanged.
		/// </summary>
		public bool LoadImage(byte[] data) { return data != null && data.Length > 0; }

		// A blank image of the size (PNG encoding is not done by the stand-in).
		public byte[] EncodeToPNG() { return new byte[0]; }
	}

	public partial class RenderTexture : Texture
	{
		public static RenderTexture active;

		public RenderTextureFormat format;
		public int depth;

		public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.ARGB32) { }

		public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
		{
			this.width = width;
			this.height = height;
			this.depth = depth;
			this.format = format;
		}

		public bool Create() { return true; }
		public void Release() { }

		public static RenderTexture GetTemporary(int width, int height) { return new RenderTexture(width, height, 0); }
		public static RenderTexture GetTemporary(int width, int height, int depthBuffer) { return new RenderTexture(width, height, depthBuffer); }
		public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format) { return new RenderTexture(width, height, depthBuffer, format); }
		public static void ReleaseTemporary(RenderTexture temp) { }
	}

	public partial class Mesh : Object
	{
		public Vector3[] normals = new Vector3[0];
		public Color[] colors = new Color[0];
		public Vector3[] vertices = new Vector3[0];
		public BoneWeight[] boneWeights = new BoneWeight[0];
		public Matrix4x4[] bindposes = new Matrix4x4[0];
		public Bounds bounds;
	}

	public struct BoneWeight
	{
		public int boneIndex0;
		public int boneIndex1;
		public int boneIndex2;
		public int boneIndex3;
		public float weight0;
		public float weight1;
		public float weight2;
		public float weight3;
	}

	public struct CharacterInfo
	{
		public int index;
		public float width;
		public int size;
		public FontStyle style;
		public Rect uv;
		public Rect vert;
	}

	public partial class Font : Object
	{
		public delegate void FontTextureRebuildCallback();

		public FontTextureRebuildCallback textureRebuildCallback;
		public Material material = new Material((Shader)null) { mainTexture = new Texture2D(1, 1) };	// a font's own material, on its glyph texture
		public CharacterInfo[] characterInfo = new CharacterInfo[0];

		/// <summary>
		/// Always reports success with width 1, where Unity returns false for a character not yet
		/// in the font texture.
		/// </summary>
		public bool GetCharacterInfo(char ch, out CharacterInfo info)
		{
			info = new CharacterInfo();
			info.index = ch;
			info.width = 1f;
			return true;
		}

		public bool GetCharacterInfo(char ch, out CharacterInfo info, int size, FontStyle style)
		{
			bool found = GetCharacterInfo(ch, out info);
			info.size = size;
			info.style = style;
			return found;
		}

		public void RequestCharactersInTexture(string characters) { }
		public void RequestCharactersInTexture(string characters, int size, FontStyle style) { }
	}

	[RequireComponent(typeof(MeshRenderer))]
	public partial class TextMesh : Component
	{
		public FontStyle fontStyle;
		public bool richText = true;
		public string text = "";
		public Font font;
		public int fontSize;
		public Color color = Color.white;
		public float characterSize = 1f;
	}

	public partial class GUIText : Behaviour
	{
		public string text = "";
		public Font font;
		public int fontSize;
		public Material material;
		public Vector2 pixelOffset;
		public Color color = Color.white;
	}

	public static class Graphics
	{
		public static void Blit(Texture source, RenderTexture dest) { }
		public static void Blit(Texture source, RenderTexture dest, Material mat) { }
		public static void Blit(Texture source, RenderTexture dest, Material mat, int pass) { }
	}

	public static class GL
	{
		public const int QUADS = 7;

		public static void PushMatrix() { }
		public static void PopMatrix() { }
		public static void LoadOrtho() { }
		public static void Begin(int mode) { }
		public static void End() { }
		public static void Vertex3(float x, float y, float z) { }
		public static void TexCoord2(float x, float y) { }
	}
}
