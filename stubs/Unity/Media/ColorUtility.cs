// Stands in for UnityEngine.ColorUtility: parses the HTML colour forms #RGB, #RGBA, #RRGGBB and #RRGGBBAA.
using System.Globalization;

namespace UnityEngine
{
	public static class ColorUtility
	{
		public static bool TryParseHtmlString(string htmlString, out Color color)
		{
			color = default(Color);
			uint v;
			if (htmlString == null || htmlString.Length < 4 || htmlString[0] != '#'
				|| !uint.TryParse(htmlString.Substring(1), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out v))
				return false;
			int n = htmlString.Length - 1;
			if (n == 3 || n == 4)
			{
				// One digit a channel, doubled: #F80 is #FF8800.
				uint wide = 0;
				for (int i = n - 1; i >= 0; i--)
					wide = (wide << 8) | ((v >> (i * 4)) & 0xF) * 0x11;
				v = wide;
				n *= 2;
			}
			if (n == 6)
				v = (v << 8) | 0xFF;
			else if (n != 8)
				return false;
			color = new Color((v >> 24) / 255f, ((v >> 16) & 0xFF) / 255f, ((v >> 8) & 0xFF) / 255f, (v & 0xFF) / 255f);
			return true;
		}
	}
}
