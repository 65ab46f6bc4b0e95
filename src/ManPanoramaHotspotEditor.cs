/*
 * On selection, prefixes the status text with the hotspot's title in the current culture, for
 * example "Hall (…)", and leaves it unchanged when the title is null or empty.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class ManPanoramaHotspotEditor : PanoramaHotspotEditor<ManPanoramaHotspotEditor, EditorHotspotData, UIEditorManHotspot, NodeData> {

    protected override void Select(UIEditorManHotspot hotspot) {
        base.Select(hotspot);
        string title = hotspot.Data.Data.Title[DataLoader<LocaleManager, LocaleData>.GetInstance().CurrentCulture];
        if (!string.IsNullOrEmpty(title)) status.Text = $"{title} ({status.Text})";
    }

}
