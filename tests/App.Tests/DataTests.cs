using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Calsazo.Media.Data;
using Xunit;

/// <summary>
/// The sample content, as the content server serves it, decoded by the app's JSON serializer into
/// its data classes.
/// </summary>
public class DataTests : IDisposable
{
    private static readonly CultureInfo es = new CultureInfo("es-ES"), en = new CultureInfo("en-GB");
    private readonly ContentFixture content = new ContentFixture();
    private readonly JsonNetSerializer json = new JsonNetSerializer();

    public void Dispose()
    {
        content.Dispose();
    }

    [Fact]
    public void PanoramasDecodeWithSkyboxSidesViewsAndHotspots()
    {
        var panoramas = json.FromJson<List<ManPanoramaData>>(content.Get("api_panorama_endpoint", "json", 1));

        var first = panoramas.Single(p => p.Id == 100);
        Assert.Equal("Sala 1 – entrada", first.Title[es]);
        Assert.Equal("Room 1 – entrance", first.Title[en]);
        Assert.Equal(new[] { "_FrontTex", "_BackTex", "_LeftTex", "_RightTex", "_UpTex", "_DownTex" }, first.Images.Select(i => i.SideId));
        Assert.All(first.Images, i => Assert.True(i.Uri.IsAbsoluteUri && i.Timestamp > 0 && i.Width > 0));
        Assert.Equal("panoramas/1000.png", first.Images[0].RelativePath);
        Assert.Equal(180, first.StartPosition.Rotation);
        Assert.Equal(-0.98f, first.StartPosition.Position.z, 3);
        Assert.Equal(180, first.EndRotation.Rotation.y);
        Assert.Equal(75, first.StartRotation.Zoom);
        Assert.Equal(new uint[] { 300, 301 }, first.Hotspots.Select(h => h.Id));
        Assert.Equal(0.866f, first.Hotspots[0].Position.z, 3);
        Assert.All(panoramas, p => Assert.Equal(6, p.Images.Select(i => i.Id).Distinct().Count()));

        // The editor sends positions and views back to its page under the same keys.
        var sent = Newtonsoft.Json.Linq.JObject.Parse(json.ToJson(first.StartPosition));
        Assert.Equal(new[] { "position", "rotation", "size" }, sent.Properties().Select(p => p.Name).OrderBy(n => n));
        Assert.Equal(-0.98f, (float)sent["position"]["z"], 3);
        Assert.Equal(180f, (float)Newtonsoft.Json.Linq.JObject.Parse(json.ToJson(first.EndRotation))["rotation"]["y"]);
    }

    [Fact]
    public void PoisDecodeWithTextsByLanguageImageGroupsAndVideos()
    {
        var pois = json.FromJson<List<PoiData>>(content.Get("api_panorama_poi_endpoint", 100, "json", 1));

        var axe = pois.Single(p => p.Id == 300);
        Assert.Equal("Bifaz", axe.Title[es]);
        Assert.Equal("Hand axe", axe.Title["en"]);
        Assert.Equal("<b>Flint</b> knapped on both faces", axe.Description[en]);
        Assert.Equal(new uint[] { 3001, 3003 }, axe.GetImagesByTag("thumbnail").Select(i => i.Id));
        Assert.Equal(3004u, axe.ImageGroups[1].Find("normal").Id);
        Assert.Null(axe.ImageGroups[1].Find("poster"));
        var thumbnail = axe.ImageGroups[0].Find("thumbnail");
        Assert.Same(axe.ImageGroups[0], axe.Find(thumbnail));
        Assert.Equal("Side A", thumbnail.Text[en]);
        Assert.Equal("images/3001.png", thumbnail.RelativePath);
        Assert.True(thumbnail.Width > 0 && thumbnail.Height > 0);

        var video = axe.Videos.Single();
        Assert.Equal(7001u, video[es].Video.Id);
        Assert.Equal(7102u, video[en].ImageGroup.Find("thumbnail").Id);
        Assert.Null(video[new CultureInfo("fr-FR")]);
        Assert.Empty(pois.Single(p => p.Id == 301).Videos);
        Assert.Null(pois.Single(p => p.Id == 301).ImageGroups[0].Find("thumbnail").Text);
    }

    [Fact]
    public void SiteDataAndPlainPanoramasDecode()
    {
        var data = json.FromJson<Data>(content.Get("api_data_endpoint", "json", 1));
        var plain = json.FromJson<List<PanoramaPlainData>>(content.Get("api_panorama_plain_endpoint", "json", 1)).Single();

        Assert.Equal("Palaeolithic", data.NavigationItems[0].Children[0].Title[en]);
        Assert.Equal("thumbnail", data.ThematicRoutes[0].Thumbnail.Tag);
        Assert.Equal(2, plain.Column);
        Assert.Equal(300u, plain.TargetId);
        Assert.All(plain.Images, i => Assert.True(i.Width > 0 && i.Height > 0));
    }

    [Fact]
    public void MergeTakesTheSecondValueOfAKeyOnBothSides()
    {
        var headers = new Dictionary<string, string> { ["Accept"] = "application/xml", ["Content-Type"] = "application/json" };

        var merged = headers.Merge(new Dictionary<string, string> { ["Accept"] = "application/json", ["X-CSRF-Token"] = "t" });

        Assert.Equal("application/json", merged["Accept"]);
        Assert.Equal(3, merged.Count);
        Assert.Equal("application/xml", headers["Accept"]);
    }
}
