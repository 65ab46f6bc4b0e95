// Stands in for UnityEngine's textures and sprites (Texture, Texture2D, RenderTexture, Sprite, TextureFormat,
// TextureWrapMode, ScaleMode): pixels live in memory, LoadImage decodes with StbImageSharp, nothing reaches a GPU.
using System;
using StbImageSharp;

namespace UnityEngine
{
	public enum TextureFormat { RGB24 = 3, ARGB32 = 5, DXT5 = 12, PVRTC_RGBA4 = 33, ATC_RGBA8 = 36, ETC2_RGBA8 = 47 }

	public enum TextureWrapMode { Repeat, Clamp }

	public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }

	public class Texture : Object
	{
		protected Texture() { }

		public int width { get; protected set; }
		public int height { get; protected set; }
		public TextureWrapMode wrapMode { get; set; }
	}

	public class Texture2D : Texture
	{
		// RGBA bytes, bottom row first, as Unity addresses pixels.
		private byte[] pixels;

		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
		{
			Resize(width, height);
		}

		private void Resize(int w, int h)
		{
			width = w;
			height = h;
			pixels = new byte[w * h * 4];
		}

		// Replaces size and pixels with the decoded PNG or JPG; false when the bytes are no image.
		public bool LoadImage(byte[] data)
		{
			ImageResult image;
			try { image = ImageResult.FromMemory(data, ColorComponents.RedGreenBlueAlpha); }
			catch (Exception) { return false; }
			Resize(image.Width, image.Height);
			int row = width * 4;
			for (int y = 0; y < height; y++)
				Buffer.BlockCopy(image.Data, (height - 1 - y) * row, pixels, y * row, row);
			return true;
		}

		public Color GetPixel(int x, int y)
		{
			x = Wrap(x, width);
			y = Wrap(y, height);
			int i = (y * width + x) * 4;
			return new Color(pixels[i] / 255f, pixels[i + 1] / 255f, pixels[i + 2] / 255f, pixels[i + 3] / 255f);
		}

		private int Wrap(int v, int size)
		{
			return wrapMode == TextureWrapMode.Clamp ? Math.Clamp(v, 0, size - 1) : ((v % size) + size) % size;
		}

		// Copies the screen into the texture. Nothing is drawn, so the screen reads as opaque black.
		public void ReadPixels(Rect source, int destX, int destY)
		{
			int w = (int)Math.Min(source.width, Screen.width - source.x), h = (int)Math.Min(source.height, Screen.height - source.y);
			for (int y = Math.Max(destY, 0); y < Math.Min(destY + h, height); y++)
				for (int x = Math.Max(destX, 0); x < Math.Min(destX + w, width); x++)
				{
					int i = (y * width + x) * 4;
					pixels[i] = pixels[i + 1] = pixels[i + 2] = 0;
					pixels[i + 3] = 255;
				}
		}

		// Uploads to the GPU in Unity; the pixels here are already where GetPixel reads them.
		public void Apply() { }
	}

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth)
		{
			this.width = width;
			this.height = height;
		}
	}

	public class Sprite : Object
	{
		private Sprite() { }

		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Rect textureRect { get; private set; }
		public Vector4 border { get; private set; }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return new Sprite { texture = texture, rect = rect, textureRect = rect };
		}
	}
}
