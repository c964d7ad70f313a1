// Stand-in for UnityEngine.Renderer, SpriteRenderer, MeshRenderer, MeshFilter, Mesh, Material, Shader, Graphics and UnityEngine.Rendering enums: values are kept, nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial;
		public int sortingOrder;
		public string sortingLayerName = "Default";
		bool ownMaterial;

		/// <summary>
		/// Like Unity, the first read copies the shared material so that later edits stay on this
		/// renderer, but the copy keeps the source's name, where Unity adds " (Instance)".
		/// </summary>
		public Material material
		{
			get
			{
				if (!ownMaterial)
				{
					sharedMaterial = sharedMaterial != null ? new Material(sharedMaterial) : new Material((Shader)null);
					ownMaterial = true;
				}
				return sharedMaterial;
			}
			set
			{
				sharedMaterial = value;
				ownMaterial = true;
			}
		}
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
		public bool flipX;
		public bool flipY;
	}

	public class MeshRenderer : Renderer
	{
	}

	public class MeshFilter : Component
	{
		public Mesh mesh;
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public int[] triangles = new int[0];
		public Bounds bounds;

		public void Clear()
		{
			vertices = new Vector3[0];
			uv = new Vector2[0];
			triangles = new int[0];
		}

		public void RecalculateBounds()
		{
			if (vertices.Length == 0)
			{
				bounds = default;
				return;
			}
			Vector3 min = vertices[0], max = vertices[0];
			foreach (Vector3 v in vertices)
			{
				min = new Vector3(Math.Min(min.x, v.x), Math.Min(min.y, v.y), Math.Min(min.z, v.z));
				max = new Vector3(Math.Max(max.x, v.x), Math.Max(max.y, v.y), Math.Max(max.z, v.z));
			}
			bounds = new Bounds((min + max) * 0.5f, max - min);
		}

		/// <summary>
		/// Does nothing, because this Mesh keeps no normals, unlike Unity, which computes them from
		/// the triangles.
		/// </summary>
		public void RecalculateNormals()
		{
		}
	}

	public class Shader : Object
	{
		static readonly Dictionary<string, int> ids = new Dictionary<string, int>();

		/// <summary>
		/// Always gives a new Shader with that name, even for a name no shader has, whereas Unity
		/// returns null for a shader it cannot find.
		/// </summary>
		public static Shader Find(string name) => new Shader { name = name };

		public static int PropertyToID(string name)
		{
			if (!ids.TryGetValue(name, out int id))
				ids[name] = id = ids.Count + 1;
			return id;
		}
	}

	public class Material : Object
	{
		static readonly int ColorID = Shader.PropertyToID("_Color");
		static readonly int MainTexID = Shader.PropertyToID("_MainTex");
		// What the game's sprite shader gives a property the material was never set: it draws at full opacity.
		static readonly Dictionary<int, float> shaderDefaults = new Dictionary<int, float> { [Shader.PropertyToID("_Opacity")] = 1f };
		Dictionary<int, object> values = new Dictionary<int, object>();
		public Shader shader;
		public int renderQueue = 2000;
		public Vector2 mainTextureOffset = Vector2.zero;
		public Vector2 mainTextureScale = Vector2.one;

		Material()
		{
		}

		public Material(Shader shader)
		{
			this.shader = shader;
		}

		public Material(Material source)
		{
			shader = source.shader;
			name = source.name;
			renderQueue = source.renderQueue;
			mainTextureOffset = source.mainTextureOffset;
			mainTextureScale = source.mainTextureScale;
			values = new Dictionary<int, object>(source.values);
		}

		T Get<T>(int id, T fallback) => values.TryGetValue(id, out object v) && v is T t ? t : fallback;

		public Color color
		{
			get => Get(ColorID, Color.white);
			set => values[ColorID] = value;
		}

		public Texture mainTexture
		{
			get => Get<Texture>(MainTexID, null);
			set => values[MainTexID] = value;
		}

		public Color GetColor(int nameID) => Get(nameID, default(Color));
		public Color GetColor(string name) => GetColor(Shader.PropertyToID(name));
		public float GetFloat(int nameID) => Get(nameID, shaderDefaults.TryGetValue(nameID, out float value) ? value : 0f);
		public float GetFloat(string name) => GetFloat(Shader.PropertyToID(name));
		public Vector4 GetVector(int nameID) => Get(nameID, default(Vector4));
		public void SetColor(int nameID, Color value) => values[nameID] = value;
		public void SetColor(string name, Color value) => SetColor(Shader.PropertyToID(name), value);
		public void SetFloat(int nameID, float value) => values[nameID] = value;
		public void SetFloat(string name, float value) => SetFloat(Shader.PropertyToID(name), value);
		public void SetInt(int nameID, int value) => values[nameID] = (float)value;
		public void SetInt(string name, int value) => SetInt(Shader.PropertyToID(name), value);
		public void SetVector(int nameID, Vector4 value) => values[nameID] = value;
		public void SetVector(string name, Vector4 value) => SetVector(Shader.PropertyToID(name), value);
		public void SetTexture(int nameID, Texture value) => values[nameID] = value;
		public void SetTexture(string name, Texture value) => SetTexture(Shader.PropertyToID(name), value);
	}

	public static class Graphics
	{
		public static void Blit(Texture source, RenderTexture dest)
		{
			CopyTexture(source, dest);
		}

		/// <summary>
		/// The material is ignored here, while Unity runs its shader over the source as it copies.
		/// </summary>
		public static void Blit(Texture source, RenderTexture dest, Material mat)
		{
			CopyTexture(source, dest);
		}

		/// <summary>
		/// Copies only between two Texture2D objects of equal pixel count and otherwise does
		/// nothing, so a RenderTexture, which holds no pixels here, is never filled; Unity also
		/// copies into render textures.
		/// </summary>
		public static void CopyTexture(Texture src, Texture dst)
		{
			if (src is Texture2D from && dst is Texture2D to && from.pixels.Length == to.pixels.Length)
				Array.Copy(from.pixels, to.pixels, to.pixels.Length);
		}
	}
}

namespace UnityEngine.Rendering
{
	public enum BlendMode
	{
		Zero, One, DstColor, SrcColor, OneMinusDstColor, SrcAlpha, OneMinusSrcColor, DstAlpha, OneMinusDstAlpha, SrcAlphaSaturate, OneMinusSrcAlpha
	}

	public enum BlendOp
	{
		Add, Subtract, ReverseSubtract, Min, Max
	}
}
