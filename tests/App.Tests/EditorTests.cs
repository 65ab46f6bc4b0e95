using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The editor's jobs as its web page drives them (E2–E6): the page's SendMessage is the host's
/// `send`, its callbacks the `ExternalEval:` lines.
/// </summary>
[Collection("Engine")]
public class EditorTests : SceneTest
{
    private const string Send = "send CommunicationManager ";
    private const string Hotspot = "Canvas/UIPanorama/hotspots/UIEditorManHotspot(Clone)";
    private const string Editors = "Canvas/Editors/";

    public EditorTests()
    {
        Application.platform = RuntimePlatform.WebGLPlayer;
        Scenes.Build("editor");
        Assert.True(Host.WaitUntil(() => log.ToString().Contains("communication.initCallback();"), 10));
    }

    private static UILoadingScreen Overlay
    {
        get { return Screen<UILoadingScreen>(); }
    }

    private static string Status
    {
        get { return ManPanoramaHotspotEditor.GetInstance().Status.Text; }
    }

    protected override void Do(params string[] commands)
    {
        foreach (var command in commands)
        {
            Assert.True(Host.Execute(command));
            Host.Wait(0.1f);
        }
    }

    /// <summary>
    /// The argument of the last callback of that name the page received.
    /// </summary>
    private JToken Callback(string name)
    {
        var prefix = "ExternalEval: communication." + name + "(";
        var line = log.ToString().Split('\n').Last(l => l.StartsWith(prefix));
        return JToken.Parse(line.Substring(prefix.Length, line.LastIndexOf(");") - prefix.Length));
    }

    private static string Hotspots(params (uint index, uint nid, string title, float x)[] hotspots)
    {
        return new JArray(hotspots.Select(h => new JObject
        {
            ["index"] = h.index, ["size"] = 1,
            ["initialPosition"] = new JObject { ["x"] = h.x, ["y"] = 0, ["z"] = h.x == 0 ? 0 : 0.9 },
            ["endPosition"] = new JObject { ["x"] = h.x, ["y"] = h.x == 0 ? 0 : -0.2, ["z"] = h.x == 0 ? 0 : 0.9 },
            ["node"] = new JObject { ["nid"] = h.nid, ["title"] = new JObject { ["es"] = h.title, ["en"] = h.title }, ["timestamp"] = 1 },
        })).ToString(Newtonsoft.Json.Formatting.None);
    }

    /// <summary>
    /// Every number of a (object or value) equals b's under the same keys.
    /// </summary>
    private static bool Same(JToken a, JToken b)
    {
        return a is JObject o ? o.Properties().All(p => b[p.Name] != null && Same(p.Value, b[p.Name])) : Math.Abs((double)a - (double)b) < 1e-4;
    }

    /// <summary>
    /// The page's LoadPanorama with the served first panorama (its faces on the content server),
    /// then LoadHotspots with the given list.
    /// </summary>
    private JObject Load(string hotspots)
    {
        var panorama = (JObject)JArray.Parse(content.Get("api_panorama_endpoint", "json", 1))[0];
        panorama["hotspots"] = new JArray();
        Do(Send + "LoadPanorama " + panorama.ToString(Newtonsoft.Json.Formatting.None));
        Assert.True(Host.WaitUntil(() => ManPanoramaEditorViewer.GetInstance().Running, 10));
        Do(Send + "LoadHotspots " + hotspots);
        return panorama;
    }

    [Fact]
    public void LoadShowsTheFacesArrowsAndHotspots()
    {
        Load(Hotspots((0, 300, "Vessel", 0.4f)));

        Assert.Contains("PanoramaCamera/skybox: Front 8x8, Back 8x8, Left 8x8, Right 8x8, Up 8x8, Down 8x8", Output("show"));
        Assert.False(Overlay.gameObject.activeSelf);
        var panorama = Screen<UIPanorama>();
        Assert.Equal(2, panorama.NavigationPool.GetUsedItems<UIPanoramaNavigationItem>().Count);
        var hotspot = Assert.Single(panorama.HotspotPool.GetUsedItems<UIEditorManHotspot>());
        Assert.Equal(300u, hotspot.Id);

        Do(Send + "ShowOverlay");
        Assert.True(Overlay.gameObject.activeSelf);
        Do(Send + "HideOverlay", "wait 1");
        Assert.False(Overlay.gameObject.activeSelf);
    }

    [Fact]
    public void ASecondPanoramaReplacesTheFirst()
    {
        Load("[]");
        var second = (JObject)JArray.Parse(content.Get("api_panorama_endpoint", "json", 1))[1];
        second["startRotation"]["rotation"]["y"] = 90;
        Do(Send + "LoadPanorama " + second.ToString(Newtonsoft.Json.Formatting.None));

        var panorama = Screen<UIPanorama>();
        Assert.True(Host.WaitUntil(() => panorama.Loaded, 10));
        Assert.Equal(2, panorama.NavigationPool.GetUsedItems<UIPanoramaNavigationItem>().Count);
        Assert.Equal(90f, panorama.InputController.RotationY);
        Assert.NotNull(GameObject.Find("PanoramaCamera").GetComponent<Skybox>().material.GetTexture("_FrontTex"));
    }

    [Fact]
    public void HotspotsAreAddedMovedResizedAndRemoved()
    {
        var one = (0u, 300u, "Vessel", 0.4f);
        Load(Hotspots(one));

        // New: the page adds a hotspot with no position, last; two clicks place its start and end
        // where they land on the viewer (whose corner is 50 px left and below the hotspots' origin);
        // the slider, shown with its field while editing, sizes it.
        Assert.Null(GameObject.Find(Editors + "ManPanoramaHotspotEditor/sizeSliderField/sizeSlider"));
        Do("click " + Editors + "ManPanoramaHotspotEditor/controlsContainer/newButton");
        Assert.Contains("ExternalEval: communication.addHotspotCallback();", log.ToString());
        Do(Send + "LoadHotspots " + Hotspots(one, (1, 301, "Point", 0)));
        Assert.Equal(LocaleManager.GetInstance().GetText("editor_hotspot_select_initial_position"), Status);
        Do("click Canvas/PanoramaEditorViewer 30 70", "click Canvas/PanoramaEditorViewer 80 20", "choose " + Editors + "ManPanoramaHotspotEditor/sizeSliderField/sizeSlider 3",
            "click " + Editors + "commonControls/acceptButton");
        Assert.Contains("anchoredPosition (-20.0, 20.0)", Output("inspect " + Hotspot + "#2"));
        Assert.Contains("anchoredPosition (50.0, -50.0)", Output("inspect " + Hotspot + "#2/end"));
        var added = Callback("updateHotspotCallback");
        Assert.Equal(1, (int)added["index"]);
        Assert.Equal(3, (int)added["size"]);
        Assert.Equal("Point", (string)added["node"]["title"]["en"]);

        // Select and move the first one by its handle.
        Do(Send + "LoadHotspots " + Hotspots(one), "click " + Hotspot);
        Assert.Equal("Vessel (" + LocaleManager.GetInstance().GetText("editor_hotspot_selected") + ")", Status);
        Do("click " + Editors + "ManPanoramaHotspotEditor/controlsContainer/editButton", "drag " + Hotspot + "/target 40 0", "click " + Editors + "commonControls/acceptButton");
        var moved = Callback("updateHotspotCallback");
        Assert.Equal(0, (int)moved["index"]);
        Assert.True((float)moved["initialPosition"]["x"] > 0.4f);
        Assert.Equal(-0.2f, (float)moved["endPosition"]["y"], 3);
        // The page's answer ends the busy overlay.
        Assert.True(Overlay.gameObject.activeSelf);
        Do(Send + "LoadHotspots " + Hotspots(one));
        Assert.True(Host.WaitUntil(() => !Overlay.gameObject.activeSelf, 5));

        Do("click " + Hotspot, "click " + Editors + "ManPanoramaHotspotEditor/controlsContainer/removeButton");
        Assert.Contains("ExternalEval: communication.removeHotspotCallback(0);", log.ToString());
        Assert.Equal(string.Empty, Status);
    }

    [Fact]
    public void TheStartAndEndViewsAreSet()
    {
        var panorama = Load("[]");

        // The editors' own buttons hide while the edit runs, and show again after it.
        Do("click " + Editors + "PanoramaRotationEditor/controlsContainer/initialSetButton");
        Assert.DoesNotContain("controlsContainer", Output("show"));
        Do("drag PanoramaCamera 200 0", "wait 2", "click " + Editors + "commonControls/acceptButton");
        Assert.Equal(7, Output("show").Split('\n').Count(line => line.Contains("controlsContainer/")));
        var rotations = Callback("setRotationsCallback")["data"];
        Assert.NotEqual(0f, (float)rotations[0]["rotation"]["y"]);
        Assert.Equal(ManPanoramaEditorViewer.GetInstance().CurrentZoom, (float)rotations[0]["zoom"]);
        Assert.True(Same(panorama["endRotation"], rotations[1]));
    }

    [Fact]
    public void TheArrowsArePlacedAndTurned()
    {
        var panorama = Load("[]");

        // The backward arrow is the first; its slider starts at its turn (180°, two steps of 90°).
        Do("click " + Editors + "PanoramaPositionEditor/controlsContainer/initialSetButton");
        Assert.Equal(2f, GameObject.Find(Editors + "PanoramaPositionEditor/rotationSliderField/rotationSlider").GetComponent<Slider>().value);
        Do("drag Canvas/UIPanorama/arrows/UIManPanoramaNavigationItem(Clone) 40 10", "choose " + Editors + "PanoramaPositionEditor/rotationSliderField/rotationSlider 1",
            "click " + Editors + "commonControls/acceptButton");
        // It lands where it was dragged to, from its place behind the camera at the origin.
        Assert.Contains("anchoredPosition (40.0, 10.0)", Output("inspect Canvas/UIPanorama/arrows/UIManPanoramaNavigationItem(Clone)"));
        var positions = Callback("setPositionsCallback")["data"];
        Assert.Equal(90f, (float)positions[0]["rotation"]);
        Assert.False(Same(panorama["startPosition"]["position"], positions[0]["position"]));
        Assert.True(Same(panorama["endPosition"], positions[1]));

        // A cancelled turn is put back.
        Do("click " + Editors + "PanoramaPositionEditor/controlsContainer/endSetButton", "choose " + Editors + "PanoramaPositionEditor/rotationSliderField/rotationSlider 3",
            "click " + Editors + "commonControls/cancelButton", "click " + Editors + "PanoramaPositionEditor/controlsContainer/endSetButton", "click " + Editors + "commonControls/acceptButton");
        Assert.True(Same(panorama["endPosition"], Callback("setPositionsCallback")["data"][1]));
    }

    [Fact]
    public void TheViewButtonShowsThePoiCard()
    {
        // A POI the server doesn't have: the error shows in the status and the overlay goes.
        Load(Hotspots((0, 999, "Missing", 0.4f)));
        Do("click " + Hotspot, "click " + Editors + "ManPanoramaHotspotEditor/controlsContainer/viewButton");
        Assert.True(Host.WaitUntil(() => Status.Contains("404"), 10));
        Assert.False(Overlay.gameObject.activeSelf);

        Do(Send + "LoadHotspots " + Hotspots((0, 300, "Vessel", 0.4f)), "click " + Hotspot, "click " + Editors + "ManPanoramaHotspotEditor/controlsContainer/viewButton");
        Assert.True(Host.WaitUntil(() => Screen<UIHotspotCard>().gameObject.activeSelf && !Overlay.gameObject.activeSelf, 10));
        Do("show");
        Assert.Contains("Bifaz", log.ToString());
        Assert.Equal(100u, EditorAppLogic.GetInstance().CurrentPanoramaId);
        Do("click Canvas/UIHotspotCard/social/socialButton");
        Assert.Contains("FB share: http://127.0.0.1:8765/tour?lang=es&type=free&panorama=100&poi=300 Bifaz", log.ToString());
    }
}
