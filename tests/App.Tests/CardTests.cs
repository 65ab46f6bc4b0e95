using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Calsazo.Window;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The card and the rest of the viewer (issue 8): each job through the start's scene and the
/// host's typed input, against the content server in-process.
/// </summary>
[Collection("Engine")]
public class CardTests : SceneTest
{
    private void Search(string query)
    {
        Do("type Canvas/UISearch/searchField " + query);
        Assert.True(Host.WaitUntil(() => Label("Canvas/UISearch/resultsLabel") != "", 10), log.ToString());
        Do("wait 0.2");
    }

    private static string PathOf(Transform t)
    {
        return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
    }

    /// <summary>
    /// Clicks one of several same-named objects (pool clones), as a pointer at it would.
    /// </summary>
    private void ClickNth(string path, int index)
    {
        var first = GameObject.Find("Canvas").GetComponentsInChildren<Transform>().First(t => t.name == path);
        Do("click " + PathOf(first) + "#" + (index + 1));
    }

    private static GameObject Part(UIBaseScreen screen, string name)
    {
        return screen.GetComponentsInChildren<Transform>(true).First(t => t.name == name).gameObject;
    }

    private void OpenTour()
    {
        StartViewer();
        Do("click Canvas/UIHomeScreen/button");
        Assert.True(Host.WaitUntil(() => GameObject.Find("Bifaz (300)") != null, 10), log.ToString());
    }

    private void OpenCard(string hotspot)
    {
        OpenTour();
        Do("click " + hotspot);
        Assert.True(Host.WaitUntil(() => Screen<UIHotspotCard>().Window.Status == UIWindow.State.Visible, 10), log.ToString());
        Do("wait 0.5");
    }

    // V8: the card's texts and room colour, the carousel of two images and a video; picking the
    // video, play and pause, expand (normal image) and restore, close; a caption shows only expanded.
    [Fact]
    public void HotspotCardShowsItsMediaAndClosesAgain()
    {
        OpenCard("Bifaz (300)");
        var card = Screen<UIHotspotCard>();
        Assert.Equal("Bifaz", Label("Canvas/UIHotspotCard/titleLabel"));
        Assert.Equal("SALA 1", Label("Canvas/UIHotspotCard/roomLabel"));
        Assert.Equal(3, card.GetComponentsInChildren<UICarouselItem>().Length);
        Assert.Contains("GA event: Punto de interés/Bifaz", log.ToString());

        ClickNth("UICarouselItem(Clone)", 2);
        Do("wait 1", "click Canvas/UIHotspotCard/playButton");
        var video = card.GetComponentInChildren<UnityEngine.Video.VideoPlayer>(true);
        Assert.True(Host.WaitUntil(() => video.isPlaying, 10), log.ToString());
        Assert.Same(video.texture, Part(card, "rawImage").GetComponent<RawImage>().texture);
        Do("click Canvas/UIHotspotCard/pauseButton");
        Assert.False(video.isPlaying);

        Do("click Canvas/UIHotspotCard/expandButton", "wait 2");
        var restore = Part(card, "restoreButton");
        Assert.True(restore.activeInHierarchy);
        Assert.True(Part(card, "fullScreenMediaWrapperContainer").activeSelf);
        Do("click " + PathOf(restore.transform));
        Assert.False(Part(card, "fullScreenMediaWrapperContainer").activeSelf);

        Do("click Canvas/UIHotspotCard/closeButton", "wait 1");
        Assert.False(card.gameObject.activeInHierarchy && card.Window.Status == UIWindow.State.Visible);

        var caption = Part(card, "selectedImageDescriptionText");
        Do("click Canvas/UIPanorama/hotspots/Raedera (301)");
        Assert.True(Host.WaitUntil(() => card.Window.Status == UIWindow.State.Visible, 10), log.ToString());
        Assert.False(caption.activeInHierarchy);
        Do("click Canvas/UIHotspotCard/expandButton", "wait 2");
        Assert.Equal("Borde retocado", Label("Canvas/UIHotspotCard/selectedImageDescriptionGO/selectedImageDescriptionText"));
    }

    // On a phone, expand doubles the card's restore and pause buttons and restore halves them
    // again, also when the card closes expanded.
    [Fact]
    public void OnAPhoneTheExpandedCardsButtonsKeepTheirSizeFromShowToShow()
    {
        StartViewer(R.Scene.mainMobile, RuntimePlatform.Android);
        Do("click Canvas/UIHomeScreen/button");
        Assert.True(Host.WaitUntil(() => GameObject.Find("Raedera (301)") != null, 10), log.ToString());
        var card = Screen<UIHotspotCard>();
        Func<string> expanded = () =>
        {
            Do("click Canvas/UIPanorama/hotspots/Raedera (301)");
            Assert.True(Host.WaitUntil(() => card.Window.Status == UIWindow.State.Visible, 10), log.ToString());
            Do("wait 0.5", "click Canvas/UIHotspotCard/expandButton", "wait 2");
            return Output("inspect " + PathOf(Part(card, "restoreButton").transform));
        };

        var first = expanded();
        Do("click Canvas/UIHotspotCard/closeButton", "wait 1");
        Assert.Equal(first, expanded());
    }

    // V9: expanding an image whose POI has a plain panorama shows its tiles; close removes them.
    [Fact]
    public void PlainPanoramaExplorerShowsTilesAndCloses()
    {
        OpenCard("Bifaz (300)");
        Do("click Canvas/UIHotspotCard/expandButton");
        var explore = Screen<UISpecialCardExplore>();
        Assert.True(Host.WaitUntil(() => explore.GetComponentsInChildren<RawImage>().Count(r => r.texture != null) == 4, 10), log.ToString());
        Assert.Equal(UIWindow.State.Visible, explore.Window.Status);
        // Pan and zoom move the tiles.
        var tile = explore.GetComponentInChildren<RawImage>().transform;
        var place = tile.position;
        var scale = tile.lossyScale;
        Do("scroll 0.5", "wait 0.5", "drag Canvas/UISpecialCardExplore/gesture 50 20", "wait 0.5");
        Assert.NotEqual(place, tile.position);
        Assert.NotEqual(scale, tile.lossyScale);
        Do("click Canvas/UISpecialCardExplore/closeButton", "wait 1");
        Assert.NotEqual(UIWindow.State.Visible, explore.Window.Status);
        Assert.Equal(0, explore.GetComponentsInChildren<RawImage>(true).Count(r => r.texture != null));
    }

    // V2 and V10: a route link opens the route at its panorama and the POI's card; sharing it
    // gives the route form of the link.
    [Fact]
    public void RouteLinkOpensTheCardAndShareGivesTheRouteLink()
    {
        StartViewer(url: "http://127.0.0.1:8765/tour?type=route&id=50&panorama=101&poi=302");
        Do("wait 3");
        Assert.Contains("Entering Route mode: 50", log.ToString());
        Assert.Equal("Punta de flecha", Label("Canvas/UIHotspotCard/titleLabel"));
        Do("click Canvas/UIHotspotCard/social/socialButton", "wait 1");
        Assert.Contains("FB share: http://127.0.0.1:8765/tour?lang=es&type=route&id=50&panorama=101&poi=302 Punta de flecha", log.ToString());
        // V8 off the iPhone: the link opens its page outside the app.
        Do("click Canvas/UIHotspotCard/link/linkButton");
        Assert.Contains("OpenURL: https://www.example.org/poi/302", log.ToString());
        Assert.False(Screen<UIWebView>().gameObject.activeSelf);
    }

    // Deep-link parsing and its fallbacks, one row a branch: a POI opens its card; a panorama that
    // isn't a number, an unknown type, panorama or route, a route without id, or a POI not in the
    // panorama goes home.
    [Theory]
    [InlineData("?type=free&panorama=101&poi=302", "Punta de flecha")]
    [InlineData("?type=free&panorama=102", null)]
    [InlineData("?type=free&panorama=x1", "home")]
    [InlineData("?type=bogus&panorama=100", "home")]
    [InlineData("?type=free&panorama=999", "home")]
    [InlineData("?type=free&panorama=100&poi=302", "home")]
    [InlineData("?type=route&panorama=102", "home")]
    [InlineData("?type=route&id=77&panorama=102", "home")]
    public void DeepLinkOpensItsPanoramaOrFallsBackHome(string query, string shown)
    {
        StartViewer(url: "http://127.0.0.1:8765/tour" + query);
        Do("wait 3");
        Assert.Equal(shown == "home", Screen<UIHomeScreen>().Window.Status == UIWindow.State.Visible);
        Assert.Equal(shown != "home" && shown != null, Screen<UIHotspotCard>().Window.Status == UIWindow.State.Visible);
        if (shown == null)
            Assert.Contains("Panorama changed: Sala 2", log.ToString());
        else if (shown != "home")
            Assert.Equal(shown, Label("Canvas/UIHotspotCard/titleLabel"));
    }

    // V11: a query in a section, the results of that section, a result opening its panorama
    // and card.
    [Fact]
    public void SearchFindsFiltersAndOpensAResult()
    {
        OpenTour();
        Do("click Canvas/UIHeader/searchButton", "wait 1", "choose Canvas/UISearch/dropdown_01 1", "choose Canvas/UISearch/dropdown_02 2",
            "wait 1");
        Search("a");
        Assert.Equal("1 resultados", Label("Canvas/UISearch/resultsLabel"));
        Assert.Equal("Vaso campaniforme", Label("PoiSearchItem(Clone)/titleLabel"));
        Do("click PoiSearchItem(Clone)/button");
        Assert.True(Host.WaitUntil(() => Screen<UIHotspotCard>().Window.Status == UIWindow.State.Visible, 10), log.ToString());
        Assert.NotEqual(UIWindow.State.Visible, Screen<UISearch>().Window.Status);
        Assert.Contains("Panorama changed: Sala 2", log.ToString());
        Assert.Equal("Vaso campaniforme", Label("Canvas/UIHotspotCard/titleLabel"));
    }

    // The request layer sends values whole: a quote in a JSON body (DefaultWebRequest's), an
    // ampersand and spaces in a form body; a null text in the data reads as none.
    [Fact]
    public void RequestsSendTheirValuesWholeAndReadNullTexts()
    {
        StartViewer();
        var api = RestAPI.GetInstance();
        Assert.Equal("Query=Dama%20%26%20%22oferente%22&Language=es&IncludeUnpublished=False",
            api.Serialize(RestAPI.Format.FormUrlEncoded, new QueryData { Query = "Dama & \"oferente\"", Language = "es" }));
        Assert.Null(api.Deserialize<PoiData>(RestAPI.Format.Json, "{\"description\": null}").Description);

        IResponse answer = null;
        var headers = new Dictionary<string, string> { ["X-CSRF-Token"] = content.Get("api_token_endpoint") };
        api.Post(new DefaultWebRequest(), RestAPI.Format.Json, RestAPI.Format.Json, content.Url("api_poi_search_endpoint", "json"),
            new Dictionary<string, string> { ["query"] = "oferente\"", ["language"] = "es" }, response => answer = response, response => answer = response, headers);
        Assert.True(Host.WaitUntil(() => answer != null, 10), log.ToString());
        Assert.Equal(200L, answer.Code);
        Assert.Equal("[]", answer.Text);
    }

    // FilterSearch: no section gives every published result (in pages of four), a section its
    // POIs (a sub-section only its own: above); an empty query sends nothing.
    [Theory]
    [InlineData(0, 0, "Bifaz,Raedera,Punta de flecha,Vaso campaniforme|Dama oferente")]
    [InlineData(1, 0, "Bifaz,Raedera,Punta de flecha,Vaso campaniforme")]
    public void SearchFiltersBySectionAndSubSection(int section, int child, string titles)
    {
        OpenTour();
        Do("click Canvas/UIHeader/searchButton", "wait 1", "type Canvas/UISearch/searchField ", "wait 1");
        Assert.DoesNotContain("GA event: Búsqueda", log.ToString());
        Do("choose Canvas/UISearch/dropdown_01 " + section, "choose Canvas/UISearch/dropdown_02 " + child);
        Search("a");
        var found = string.Join(",", Screen<UISearch>().GetComponentsInChildren<PoiSearchItem>().Select(i => i.GetComponentInChildren<Text>().text));
        if (titles.Contains('|'))
        {
            var pages = GameObject.Find("Canvas").GetComponentsInChildren<UIManPaginationItem>().ToList();
            ClickNth("UIManPaginationItem(Clone)", pages.FindIndex(p => p.GetComponentInChildren<Text>().text == "2"));
            Do("wait 0.5");
            found += "|" + string.Join(",", Screen<UISearch>().GetComponentsInChildren<PoiSearchItem>().Select(i => i.GetComponentInChildren<Text>().text));
        }
        Assert.Equal(titles, found);
    }

    // The search's pagination shows the pages around the current one between its start, previous,
    // next and end items, with an ellipsis for the rest; a clicked item's page becomes current.
    [Fact]
    public void PaginationShowsThePagesAroundTheCurrentOne()
    {
        OpenTour();
        Do("click Canvas/UIHeader/searchButton", "wait 1");
        Search("a");
        var pagination = Screen<UISearch>().GetComponentInChildren<UIPagination>();
        var pages = new List<int>();
        pagination.OnPageChanged += (sender, page) => pages.Add(page);
        Func<List<UIManPaginationItem>> items = () => pagination.GetComponentsInChildren<UIManPaginationItem>().ToList();
        Func<string> labels = () => string.Join(" ", items().Select(i => i.Label.text)) + " | " + ((UIPaginationItem)pagination.GetComponent<UITabGroup>().SelectedItem).Label.text;
        Action<string> click = label =>
        {
            ClickNth("UIManPaginationItem(Clone)", items().FindIndex(i => i.Label.text == label));
            Do("wait 0.05");
        };

        // As the search sets it up for its results.
        pagination.Dispose();
        pagination.Init(40);
        Do("wait 0.1");
        Assert.Equal("« ‹ 1 2 3 4 5 … 9 10 › » | 1", labels());
        click("5");
        Assert.Equal("« ‹ 1 2 3 4 5 6 7 8 9 10 › » | 5", labels());
        click("»");
        Assert.Equal("« ‹ 1 2 … 6 7 8 9 10 › » | 10", labels());
        click("…");
        click("‹");
        Assert.Equal(new[] { 0, 4, 9, 8 }, pages);
    }

    // V12: the header's language tab re-renders the shown texts, the card's and the map's included.
    [Fact]
    public void LanguageTabSwitchesEveryShownText()
    {
        OpenCard("Bifaz (300)");
        ClickNth("UILanguageTab(Clone)", 1);
        Do("wait 1");
        Assert.Equal("en", LocaleManager.GetInstance().CurrentCulture.TwoLetterISOLanguageName);
        Assert.Equal("Hand axe", Label("Canvas/UIHotspotCard/titleLabel"));
        Assert.Equal("ROOM 1", Label("Canvas/UIHotspotCard/roomLabel"));
        Assert.Equal("Palaeolithic", Label("Canvas/UIRoomSelector/subtitleLabel"));
        Assert.Equal("FLOOR 0", Label("Canvas/UIRoomSelector/mapContainer/UIMap/floorsContainer/floorButtons/Floor 0/label"));
    }

    // V13 and V14: a font-size tab sets the stored step, which the card's title follows; the about
    // screen's logo opens its site and close hides it.
    [Fact]
    public void FontSizeTabAndAboutScreen()
    {
        OpenCard("Bifaz (300)");
        var title = GameObject.Find("Canvas/UIHotspotCard/titleLabel").GetComponent<Text>();
        var size = title.fontSize;
        // A navigation section gone leaves its accordion and the font size.
        UnityEngine.Object.Destroy(GameObject.Find("Canvas/UINavigation/defaultItemsContainer/items/Antigüedad"));
        Do("wait 0.1", "click Canvas/UIHeader/accessibility/fontSize2", "wait 0.5");
        Assert.Equal(2, AccessibilityController.GetInstance().FontSizeUnitsIncrement);
        Assert.Equal(size + 2, title.fontSize);
        Assert.DoesNotContain("Coroutine couldn't be started", log.ToString());
        Do("click Canvas/UIHeader/infoButton", "wait 1");
        var about = Screen<UIAboutScreen>();
        Assert.Equal(UIWindow.State.Visible, about.Window.Status);
        Do("click UIAboutScreen/logoManButton", "click UIAboutScreen/closeButton", "wait 1");
        Assert.Contains("OpenURL: http://" + Part(about, "logoManURL").GetComponent<Text>().text + "/", log.ToString());
        Assert.NotEqual(UIWindow.State.Visible, about.Window.Status);
    }
}
