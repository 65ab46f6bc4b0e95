/// <summary>
/// Hotspot handler specialized to editor hotspot views and their EditorHotspotData.
/// </summary>
public class UIEditorManHotspotHandler : UIHotspotHandler<UIEditorManHotspot, EditorHotspotData>
{

}
