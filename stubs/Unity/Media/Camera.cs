// Stands in for UnityEngine's Camera, CameraClearFlags, Skybox, Material and Shader: nothing is drawn; the camera keeps
// its settings and projects points with a perspective camera's math over the screen (or its target texture).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, SolidColor = 2 }

	public class Camera : Behaviour
	{
		private const float Near = 0.3f;

		public float fieldOfView { get; set; } = 60;
		public float orthographicSize { get; set; } = 5;
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0);
		public RenderTexture targetTexture { get; set; }

		private float PixelWidth { get { return targetTexture ? targetTexture.width : Screen.width; } }
		private float PixelHeight { get { return targetTexture ? targetTexture.height : Screen.height; } }
		private float TanHalf { get { return (float)Math.Tan(fieldOfView * Math.PI / 360); } }

		// The ray from the near plane through a screen pixel (bottom-left origin).
		public Ray ScreenPointToRay(Vector3 pos)
		{
			float tan = TanHalf, x = (2 * pos.x / PixelWidth - 1) * tan * PixelWidth / PixelHeight, y = (2 * pos.y / PixelHeight - 1) * tan;
			Vector3 d = transform.rotation * new Vector3(x, y, 1);
			return new Ray(transform.position + d * Near, d);
		}

		// Screen pixel of a world point; z is its depth along the view axis in world units.
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float tan = TanHalf;
			return new Vector3((p.x / (p.z * tan * PixelWidth / PixelHeight) + 1) / 2 * PixelWidth, (p.y / (p.z * tan) + 1) / 2 * PixelHeight, p.z);
		}
	}

	public class Skybox : Behaviour
	{
		public Material material { get; set; }
	}

	public class Shader : Object
	{
		private Shader() { }

		public static Shader Find(string name)
		{
			return new Shader { name = name };
		}
	}

	public class Material : Object
	{
		private readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

		public Material(Shader shader) { }

		public void SetTexture(string name, Texture value)
		{
			textures[name] = value;
		}

		public Texture GetTexture(string name)
		{
			Texture texture;
			return textures.TryGetValue(name, out texture) ? texture : null;
		}
	}
}
