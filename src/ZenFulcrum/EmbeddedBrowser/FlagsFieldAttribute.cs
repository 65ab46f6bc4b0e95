namespace ZenFulcrum.EmbeddedBrowser {
	/// <summary>
	/// Will use a ./Plugins/Editor/Inspector/FlagsField.cs inspector to draw a flags box thing with a dropdown. 
	/// See: <see href="http://forum.unity3d.com/threads/41948-Create-a-enum-bit-field-in-the-inspector"/> for a better description. 
	/// </summary>
	public class FlagsFieldAttribute : UnityEngine.PropertyAttribute {
	}
}
