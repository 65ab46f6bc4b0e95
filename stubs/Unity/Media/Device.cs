// Stands in for UnityEngine's Screen, Cursor, CursorMode and SystemInfo: the host's screen (size settable by the start),
// the last cursor the app set, and the texture formats a device of the current platform supports.
namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get; set; } = 1280;
		public static int height { get; set; } = 720;
		public static float dpi { get; set; } = 96;
	}

	public enum CursorMode { Auto, ForceSoftware }

	public static class Cursor
	{
		// Host side: the cursor image the app set last (null is the system cursor); Unity itself has no getter.
		public static Texture2D current { get; private set; }

		public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
		{
			current = texture;
		}
	}

	public static class SystemInfo
	{
		public static bool SupportsTextureFormat(TextureFormat format)
		{
			switch (format)
			{
				case TextureFormat.DXT5: return !Application.isMobilePlatform;
				case TextureFormat.ETC2_RGBA8:
				case TextureFormat.ATC_RGBA8: return Application.platform == RuntimePlatform.Android;
				case TextureFormat.PVRTC_RGBA4: return Application.platform == RuntimePlatform.IPhonePlayer;
				default: return true;
			}
		}
	}
}
