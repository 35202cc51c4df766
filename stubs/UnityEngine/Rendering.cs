// Stand-in for the Unity engine: plain drawing state. Nothing is rendered; renderers, meshes, materials,
// cameras and GUI boxes keep what the game sets so that the host can read it.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Texture : Object {}

	public class Texture2D : Texture
	{
		public int width, height;
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class Material : Object
	{
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		public Texture mainTexture;
		public Vector2 mainTextureOffset;

		public Material(string contents) { name = contents; }

		public Material(Material source)
		{
			name = source.name;
			mainTexture = source.mainTexture;
			mainTextureOffset = source.mainTextureOffset;
			floats = new Dictionary<string, float>(source.floats);
		}

		public void SetFloat(string propertyName, float value) { floats[propertyName] = value; }

		public float GetFloat(string propertyName)
		{
			float value;
			return floats.TryGetValue(propertyName, out value) ? value : 0f;
		}
	}

	public sealed class Mesh : Object
	{
		Vector3[] _vertices = new Vector3[0];
		Vector2[] _uv = new Vector2[0];
		int[] _triangles = new int[0];
		Color[] _colors = new Color[0];

		// As in Unity, arrays are copied in and out, and setting the vertices recalculates the bounds.
		public Vector3[] vertices
		{
			get { return (Vector3[])_vertices.Clone(); }
			set
			{
				_vertices = (Vector3[])value.Clone();
				bounds = _vertices.Length == 0 ? new Bounds() : new Bounds(_vertices[0], Vector3.zero);
				foreach (Vector3 v in _vertices) bounds.Encapsulate(v);
			}
		}
		public Vector2[] uv { get { return (Vector2[])_uv.Clone(); } set { _uv = (Vector2[])value.Clone(); } }
		public int[] triangles { get { return (int[])_triangles.Clone(); } set { _triangles = (int[])value.Clone(); } }
		public Color[] colors { get { return (Color[])_colors.Clone(); } set { _colors = (Color[])value.Clone(); } }
		public Bounds bounds;

		public void Clear()
		{
			_vertices = new Vector3[0];
			_uv = new Vector2[0];
			_triangles = new int[0];
			_colors = new Color[0];
		}
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial;

		// The renderer's own copy of its material, made on first use.
		public Material material
		{
			get
			{
				if (!ownMaterial && sharedMaterial != null)
				{
					sharedMaterial = new Material(sharedMaterial);
					ownMaterial = true;
				}
				return sharedMaterial;
			}
		}
		bool ownMaterial;

		public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }

		// The world box of the mesh's bounds, or of a unit cube at the object's position and scale.
		public Bounds bounds
		{
			get
			{
				var filter = GetComponent<MeshFilter>();
				Bounds local = filter != null && filter.sharedMesh != null ? filter.sharedMesh.bounds : new Bounds(Vector3.zero, Vector3.one);
				return Collider.WorldBox(transform, local.center, local.size);
			}
		}

		internal override void CopyFrom(Component source, Dictionary<Object, Object> map)
		{
			var r = (Renderer)source;
			enabled = r.enabled;
			sharedMaterial = r.sharedMaterial;
		}
	}

	public class MeshRenderer : Renderer {}

	public class Light : Behaviour {}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;

		// The first enabled camera tagged MainCamera.
		public static Camera main
		{
			get
			{
				return (Camera)Loop.Objects().Where(go => go.tag == "MainCamera" && go.activeInHierarchy)
					.Select(go => go.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
			}
		}

		// A perspective ray from the near plane through the screen point (pixels, origin bottom-left).
		public Ray ScreenPointToRay(Vector3 position)
		{
			float tan = (float)System.Math.Tan(fieldOfView * System.Math.PI / 360.0);
			var local = new Vector3((2f * position.x / Screen.width - 1f) * tan * Screen.width / Screen.height,
				(2f * position.y / Screen.height - 1f) * tan, 1f);
			Vector3 direction = transform.rotation * local;
			return new Ray(transform.position + direction * nearClipPlane, direction);
		}
	}

	public static class RenderSettings
	{
		public static Color ambientLight, fogColor;
	}

	public class GUIStyleState
	{
		public Texture2D background;
	}

	public class GUIStyle
	{
		public GUIStyleState normal = new GUIStyleState();
	}

	public static class GUI
	{
		// Host-only: the boxes drawn this frame.
		public static readonly List<Rect> boxes = new List<Rect>();

		public static void Box(Rect position, Texture image, GUIStyle style) { boxes.Add(position); }
	}

	// Editor drawing: nothing here.
	public static class Gizmos
	{
		public static Color color;
		public static void DrawWireCube(Vector3 center, Vector3 size) {}
	}
}
