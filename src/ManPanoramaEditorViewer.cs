/*
 * Adapts the generic panorama editor viewer by tying the loading screen to the load lifecycle and
 * attaching editor components to each hotspot. Load shows the opaque loading screen with the
 * localized "editor_initializing" text before base.Load runs. OnProgress passes each progress
 * value to that screen, and OnCompleted hides it once the base completion has run. ProcessHotspot
 * gives every hotspot a selection component plus start and end handle components, and all three
 * share the viewer's HotspotEditor.
 */
using DG.Tweening;
using Newtonsoft.Json;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

public class ManPanoramaEditorViewer : PanoramaEditorViewer<ManPanoramaEditorViewer, EditorHotspotData, UIEditorManHotspot, NodeData, EditorManPanoramaData> {

    public override void Load() {
        Controller<InterfaceManager>.GetInstance().GetScreen<UILoadingScreen>().Window.StartsVisible = true;
        Controller<InterfaceManager>.GetInstance().GetScreen<UILoadingScreen>().Show(UILoadingScreen.Mode.Opaque);
        // The literal key matches R.Locale.editor_initializing.
        Controller<InterfaceManager>.GetInstance().GetScreen<UILoadingScreen>().SetText(DataLoader<LocaleManager, LocaleData>.GetInstance().GetText("editor_initializing"));
        
        base.Load();
    }

    /// <summary>
    /// Only calls the base implementation.
    /// </summary>
    protected override void OnHotspotSelected(uint hotspotId) {
        base.OnHotspotSelected(hotspotId);
    }

    protected override void OnProgress(float progress) {
        base.OnProgress(progress);
        Controller<InterfaceManager>.GetInstance().GetScreen<UILoadingScreen>().SetProgress(progress);
    }

    protected override void OnCompleted() {
        base.OnCompleted();
        Controller<InterfaceManager>.GetInstance().GetScreen<UILoadingScreen>().Hide();
    }

    protected override void ProcessHotspot(UIEditorManHotspot hotspot) {
        // The selectable sits on the hotspot itself, while the two handlers sit on its Target and
        // End objects.
        var selectHandler = hotspot.GetOrAddComponent<UIHotspotSelectable>();
        selectHandler.HotspotEditor = HotspotEditor;

        var initialHandler = hotspot.Target.gameObject.GetOrAddComponent<UIEditorManHotspotHandler>();
        initialHandler.HotspotEditor = HotspotEditor;
        initialHandler.Type = UIPanorama.HandlerType.Start;

        var endHandler = hotspot.End.gameObject.GetOrAddComponent<UIEditorManHotspotHandler>();
        endHandler.HotspotEditor = HotspotEditor;
        // The handlers differ only in Type, Start for the Target object and End for the End
        // object.
        endHandler.Type = UIPanorama.HandlerType.End;
    }

}
