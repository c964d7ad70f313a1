// Stand-in for UnityEngine.Texture, Texture2D (real pixels, PNG through StbImageSharp/StbImageWriteSharp), Sprite, RenderTexture, ImageConversion and Experimental.Rendering.GraphicsFormat.
using System;
using System.IO;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{
	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
		public FilterMode filterMode = FilterMode.Bilinear;
		public TextureWrapMode wrapMode;
	}

	public class Texture2D : Texture
	{
		internal Color32[] pixels;
		public TextureFormat format { get; private set; }

		Texture2D() : this(2, 2)
		{
		}

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
		{
		}

		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
		{
			Reinitialize(width, height, textureFormat);
		}

		public Texture2D(int width, int height, TextureFormat textureFormat, int mipCount, bool linear) : this(width, height, textureFormat, mipCount != 1)
		{
		}

		void Reinitialize(int width, int height, TextureFormat format)
		{
			this.width = width;
			this.height = height;
			this.format = format;
			pixels = new Color32[width * height];
		}

		int Index(int x, int y)
		{
			if (wrapMode == TextureWrapMode.Repeat)
			{
				x = (x % width + width) % width;
				y = (y % height + height) % height;
			}
			else
			{
				x = Math.Clamp(x, 0, width - 1);
				y = Math.Clamp(y, 0, height - 1);
			}
			return y * width + x;
		}

		public Color GetPixel(int x, int y) => pixels[Index(x, y)];

		public void SetPixel(int x, int y, Color color)
		{
			if (x >= 0 && y >= 0 && x < width && y < height)
				pixels[y * width + x] = color;
		}

		public Color[] GetPixels() => GetPixels(0, 0, width, height);

		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
		{
			var result = new Color[blockWidth * blockHeight];
			for (int j = 0; j < blockHeight; j++)
				for (int i = 0; i < blockWidth; i++)
					result[j * blockWidth + i] = pixels[(y + j) * width + x + i];
			return result;
		}

		public void SetPixels(Color[] colors) => SetPixels(0, 0, width, height, colors);

		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
		{
			if (colors.Length < blockWidth * blockHeight)
				throw new ArgumentException("Array size must be at least width*height");
			for (int j = 0; j < blockHeight; j++)
				for (int i = 0; i < blockWidth; i++)
					pixels[(y + j) * width + x + i] = colors[j * blockWidth + i];
		}

		public Color32[] GetPixels32() => (Color32[])pixels.Clone();

		public void SetPixels32(Color32[] colors)
		{
			if (colors.Length < pixels.Length)
				throw new ArgumentException("Array size must be at least width*height");
			Array.Copy(colors, pixels, pixels.Length);
		}

		/// <summary>
		/// Empty because reads and writes go straight to the pixel array, so changes show at once,
		/// while in Unity they reach the GPU copy only after Apply.
		/// </summary>
		public void Apply()
		{
		}

		internal bool Load(byte[] data)
		{
			ImageResult image;
			try
			{
				image = ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
			}
			catch (Exception)
			{
				return false;
			}
			// The texture always ends up RGBA32, whatever the file type, whereas Unity loads JPG
			// files as RGB24.
			Reinitialize(image.Width, image.Height, TextureFormat.RGBA32);
			for (int y = 0; y < height; y++)
				for (int x = 0; x < width; x++)
				{
					int i = ((height - 1 - y) * width + x) * 4;
					pixels[y * width + x] = new Color32(image.Data[i], image.Data[i + 1], image.Data[i + 2], image.Data[i + 3]);
				}
			return true;
		}

		internal byte[] Encode()
		{
			var data = new byte[width * height * 4];
			for (int y = 0; y < height; y++)
				for (int x = 0; x < width; x++)
				{
					Color32 c = pixels[y * width + x];
					int i = ((height - 1 - y) * width + x) * 4;
					data[i] = c.r;
					data[i + 1] = c.g;
					data[i + 2] = c.b;
					data[i + 3] = c.a;
				}
			using var stream = new MemoryStream();
			new ImageWriter().WritePng(data, width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream);
			return stream.ToArray();
		}
	}

	public static class ImageConversion
	{
		public static bool LoadImage(this Texture2D tex, byte[] data) => tex.Load(data);
		public static byte[] EncodeToPNG(this Texture2D tex) => tex.Encode();
	}

	public class RenderTexture : Texture
	{
		/// <summary>
		/// Depth and format are ignored and no pixels are kept, so nothing can be drawn into or
		/// read from this texture; Release likewise frees nothing.
		/// </summary>
		public RenderTexture(int width, int height, int depth, UnityEngine.Experimental.Rendering.GraphicsFormat format)
		{
			this.width = width;
			this.height = height;
		}

		public void Release()
		{
		}
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; }
		public Rect rect { get; }
		public Vector2 pivot { get; }
		public float pixelsPerUnit { get; }

		Sprite() : this(new Texture2D(2, 2), new Rect(0f, 0f, 2f, 2f), new Vector2(0.5f, 0.5f), 100f)
		{
		}

		Sprite(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			this.texture = texture;
			this.rect = rect;
			this.pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
			this.pixelsPerUnit = pixelsPerUnit;
		}

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f) => new Sprite(texture, rect, pivot, pixelsPerUnit);
	}

	public enum FilterMode
	{
		Point, Bilinear, Trilinear
	}

	public enum TextureWrapMode
	{
		Repeat, Clamp, Mirror, MirrorOnce
	}

	public enum TextureFormat
	{
		Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, R16 = 9, DXT1 = 10, DXT5 = 12, RGBA4444 = 13, BGRA32 = 14
	}
}

namespace UnityEngine.Experimental.Rendering
{
	public enum GraphicsFormat
	{
		None = 0, R8G8B8A8_UNorm = 8, B8G8R8A8_UNorm = 56
	}
}
