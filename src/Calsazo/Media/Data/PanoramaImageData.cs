/*
 * Image data for one face of a six-sided panorama: Side is stored under "side" in XML and JSON,
 * and SideId turns it into the text in the enum member's Description. Folder points the base class
 * at "panoramas".
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using Newtonsoft.Json;
using Calsazo.Media.Element;
using Calsazo.Media.Settings;

namespace Calsazo.Media.Data
{
	[Serializable]
	public class PanoramaImageData : ImageData
	{
		public enum SkyboxSide
		{
			[Description("_FrontTex")]
			Front,
			[Description("_BackTex")]
			Back,
			[Description("_LeftTex")]
			Left,
			[Description("_RightTex")]
			Right,
			[Description("_UpTex")]
			Up,
			[Description("_DownTex")]
			Down
		};

		[XmlElement("side")]
		[JsonProperty(PropertyName = "side")]
		public SkyboxSide Side
		{
			get;
			set;
		}


		[XmlIgnore]
		[JsonIgnore]
		public string SideId
		{
			get
			{
				// Looks up the enum member named like Side and returns its Description, e.g. Side
				// = Left gives "_LeftTex"; every member carries one, so index 0 exists.
				Type type = this.Side.GetType();
				var member = type.GetMember(this.Side.ToString())[0];

				var attributes = member.GetCustomAttributes(typeof(DescriptionAttribute), false);
				return ((DescriptionAttribute)attributes[0]).Description;
			}
		}

		protected override string Folder
		{
			get { return "panoramas"; }
		}
	}
}
