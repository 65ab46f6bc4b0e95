/*
 * Links the panorama editor singletons fetched through Controller<T>.GetInstance() and forwards
 * incoming panorama and hotspot data to them. Init gives the hotspot editor, viewer, position
 * editor and rotation editor references to each other before calling base.Init. The overlay
 * methods show the loading screen in opaque mode and hide it again.
 */
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ManCommunicationManager : CommunicationManager<ManCommunicationManager> {

    public override void Init() {
        // The viewer and the hotspot editor hold references to each other, and the viewer also
        // holds this manager as its Communication.
        Controller<ManPanoramaHotspotEditor>.GetInstance().Viewer = Controller<ManPanoramaEditorViewer>.GetInstance();
        Controller<ManPanoramaEditorViewer>.GetInstance().HotspotEditor = Controller<ManPanoramaHotspotEditor>.GetInstance();
        Controller<ManPanoramaEditorViewer>.GetInstance().Communication = this;
        Controller<PanoramaPositionEditor>.GetInstance().Editor = Controller<ManPanoramaHotspotEditor>.GetInstance();
        Controller<PanoramaPositionEditor>.GetInstance().Viewer = Controller<ManPanoramaEditorViewer>.GetInstance();
        Controller<PanoramaRotationEditor>.GetInstance().Viewer = Controller<ManPanoramaEditorViewer>.GetInstance();

        // The base initialization runs only after every cross-reference above has been assigned.
        base.Init();
    }

    public override void ShowOverlay() {
        Controller<InterfaceManager>.GetInstance().GetScreen<UILoadingScreen>().Show(UILoadingScreen.Mode.Opaque);
    }

    public override void HideOverlay() {
        Controller<InterfaceManager>.GetInstance().GetScreen<UILoadingScreen>().Hide();
    }

    public override void LoadPanorama(string data) {
        Controller<ManPanoramaEditorViewer>.GetInstance().Load(data);
    }

    public override void LoadHotspots(string data) {
        Controller<ManPanoramaEditorViewer>.GetInstance().LoadHotspots(data);
        // Check runs only after the viewer has loaded the new hotspot data.
        Controller<ManPanoramaHotspotEditor>.GetInstance().Check();
    }

    /// <summary>
    /// These three notification overrides only call the base implementation.
    /// </summary>
    public override void NotifyHotspotAdd() {
        base.NotifyHotspotAdd();
    }

    public override void NotifyHotspotUpdate(IHotspot data) {
        base.NotifyHotspotUpdate(data);
    }

    public override void NotifyHotspotRemove(uint index) {
        base.NotifyHotspotRemove(index);
    }

}
