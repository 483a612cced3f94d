// Stand-in for the Unity engine: renderers, materials, shaders, sprites, textures and GUIText; they keep their values (see README.md).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		Material shared;
		[System.NonSerialized] Material instance;
		internal virtual Material DefaultMaterial() { return null; }
		public Material sharedMaterial { get { return shared ?? (shared = DefaultMaterial()); } set { shared = value; instance = null; } }
		// Like Unity, the first read makes this renderer its own copy of the shared material.
		public Material material
		{
			get
			{
				if (instance == null && sharedMaterial != null) { instance = new Material(shared) { name = shared.name + " (Instance)" }; shared = instance; }
				return instance;
			}
			set { shared = instance = value; }
		}
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public sealed class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
		internal override Material DefaultMaterial() { return new Material(Shader.Find("Sprites/Default")) { name = "Sprites-Default" }; }
		public override Bounds bounds
		{
			get
			{
				if (sprite == null) return base.bounds;
				var b = sprite.bounds;
				var s = transform.lossyScale;
				return new Bounds(transform.TransformPoint(b.center), Vector3.Scale(b.size, new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z))));
			}
		}
	}

	public sealed class Shader : Object
	{
		static readonly Dictionary<string, Shader> known = new Dictionary<string, Shader>();
		public static Shader Find(string name)
		{
			// Any name gives a shader, created and cached on first use; Unity returns null for a
			// shader it cannot find.
			if (!known.TryGetValue(name, out var s)) known[name] = s = new Shader { name = name };
			return s;
		}
		public int renderQueue { get { return name.Contains("Transparent") || name.StartsWith("Sprites") || name.StartsWith("Particles") || name.StartsWith("Unlit/Transparent") ? 3000 : 2000; } }
	}

	public class Material : Object
	{
		Dictionary<string, object> props = new Dictionary<string, object>();
		int queue = -1;
		Material() : this((Shader)null) { }
		public Material(Shader shader) { this.shader = shader; name = shader?.name ?? ""; }
		public Material(Material source)
		{
			shader = source.shader;
			name = source.name;
			queue = source.queue;
			props = new Dictionary<string, object>(source.props);
		}
		internal override Object CloneAsset() { return new Material(this); }
		public Shader shader { get; set; }
		public int renderQueue { get { return queue >= 0 ? queue : shader?.renderQueue ?? 2000; } set { queue = value; } }
		public void SetColor(string propertyName, Color color) { props[propertyName] = color; }
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public sealed class Texture2D : Texture
	{
		Color32[] pixels;
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		internal Texture2D() { }
		Color32[] Pixels { get { return pixels ?? (pixels = new Color32[width * height]); } }
		public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < width && y < height) Pixels[y * width + x] = color; }
		// The stand-in has no frame buffer: the screen reads as the background colour of the main camera.
		public void ReadPixels(Rect source, int destX, int destY)
		{
			Color c = Camera.main != null ? Camera.main.backgroundColor : Color.black;
			for (int y = 0; y < (int)source.height; y++)
				for (int x = 0; x < (int)source.width; x++) SetPixel(destX + x, destY + y, c);
		}
		/// <summary>
		/// Empty here, as pixels are kept only in the array; Unity's Apply uploads the set pixels
		/// to the graphics card.
		/// </summary>
		public void Apply() { }
	}

	public sealed class Sprite : Object
	{
		public Rect rect { get; set; }
		public Vector2 pivot { get; set; }
		public float pixelsPerUnit { get; set; } = 100f;
		public Bounds bounds
		{
			get
			{
				var size = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f);
				var center = new Vector3((rect.width / 2f - pivot.x) / pixelsPerUnit, (rect.height / 2f - pivot.y) / pixelsPerUnit, 0f);
				return new Bounds(center, size);
			}
		}
	}

	public sealed class GUIText : Behaviour
	{
		public string text { get; set; } = "";
		public Color color { get; set; } = Color.white;
	}

	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;
		/// <summary>
		/// Both draw nothing in this stub; in Unity they draw in the Scene view during gizmo
		/// callbacks.
		/// </summary>
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
	}
}
