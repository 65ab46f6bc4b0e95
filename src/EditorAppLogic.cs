/*
 * App logic for the editor scene. It starts the loaders on Awake. On Init it finds every
 * IPanoramaEditor under the parent transform and wires them so that starting an edit on any one
 * hides the controls of all editors, and ending one shows them again. On hotspot selection it
 * fetches the POI from the REST API behind a loading overlay, then opens its card.
 */
using System;
using System.Linq;
using static Course;

public class EditorAppLogic : BaseAppLogic<EditorAppLogic>
{
    //Variables
    
    private IPanoramaEditor[] editors;

    private Nullable<CourseType> currentCourseType = CourseType.Free;

    //Properties

    public override Nullable<CourseType> CurrentCourseType
    {
        get { return currentCourseType; }
        protected set { currentCourseType = value; }
    }

    public override uint CurrentPanoramaId { get; set; }
    public override uint CurrentRouteId { get; set; }

    public bool IsAnyEditing
    {
        // Only valid after Init has filled editors; before that Any has no array to read.
        get { return editors.Any(e => e.IsEditing); }
    }

    public IPanoramaHotspotEditor HotspotEditor { get; set; }

    //Methods

    protected override void Awake()
    {
        base.Awake();

        // Starts the scene's loaders, as AppLogic.Awake does in the viewer.
        LoaderManager.GetInstance().Init();
    }

    public override void Init()
    {
        base.Init();

        editors = transform.parent.GetInterfacesInChildren<IPanoramaEditor>();
        editors.ForEach(e =>
        {
            // Every editor gets the same pair of handlers, so the editor that starts editing also
            // hides its own controls, along with the others.
            e.OnStartEdit += sender => { editors.ForEach(i => { i.ControlsVisible = false; }); };
            e.OnEndEdit += sender => { editors.ForEach(i => { i.ControlsVisible = true; }); };
        });

        InitCompleted();
    }

    public override void Load()
    {
        base.Load();

        LoadCompleted();
    }

    public override void OnHotspotSelected(uint id)
    {
        InterfaceManager.GetInstance().GetScreen<UILoadingScreen>()
                                .Show(UILoadingScreen.Mode.Overlay);

        InterfaceManager.GetInstance().GetScreen<UILoadingScreen>()
                                .SetText(LocaleManager.GetInstance().GetText("editor_poi"));

        // Read from the editor viewer's loaded data, so a panorama must already be loaded when a
        // hotspot is selected.
        CurrentPanoramaId = ManPanoramaEditorViewer.GetInstance().Data.Id;

        // The first callback hides the overlay and puts response.Error into the hotspot editor's
        // status. The second hides it and opens the card with the fetched data.
        RestAPI.GetInstance().GetPoi(id,
                                     response => { InterfaceManager.GetInstance().GetScreen<UILoadingScreen>().Hide(); ManPanoramaHotspotEditor.GetInstance().Status.Text = response.Error; },
                                     data =>
                                     {
                                         InterfaceManager.GetInstance().GetScreen<UILoadingScreen>().Hide();

                                         ShowHotspotCard(null, null, null, data, false);
                                     });
    }
}
