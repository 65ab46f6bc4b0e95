using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Xml.Linq;

/// <summary>
/// The content server, started in-process on a free loopback port, and its endpoints as config.xml
/// names them.
/// </summary>
public sealed class ContentFixture : IDisposable
{
    private static readonly HttpClient client = new HttpClient();
    private readonly ContentServer.Server server = new ContentServer.Server();
    private readonly Dictionary<string, string> paths = new Dictionary<string, string>();

    public string Api { get; }

    public ContentFixture()
    {
        var config = Path.Combine(AppContext.BaseDirectory, "StreamingAssets", "config.xml");
        Api = server.Start(config, 0);
        foreach (var path in XDocument.Load(config).Root.Element("paths").Elements("path"))
            paths[(string)path.Attribute("tag")] = path.Value.Trim().Replace("$api$", Api);
    }

    /// <summary>
    /// The endpoint's URL filled as RestAPI fills it, e.g. Url("api_panorama_endpoint", "json", 1).
    /// </summary>
    public string Url(string tag, params object[] args)
    {
        return string.Format(paths[tag], args);
    }

    public string Get(string tag, params object[] args)
    {
        return client.GetStringAsync(Url(tag, args)).Result;
    }

    /// <summary>
    /// The served file's path in the fixture's copy of the content.
    /// </summary>
    public static string MediaFile(string uri)
    {
        return Path.Combine(AppContext.BaseDirectory, "content", Regex.Replace(uri, "^.*?/media/", "media/"));
    }

    /// <summary>
    /// Writes the app's config, its api path pointed at this server, into the persistent data
    /// folder, which the config loader reads first; returns its path.
    /// </summary>
    public string WriteConfig(string persistentDataPath)
    {
        var shipped = Path.Combine(AppContext.BaseDirectory, "StreamingAssets", "config.xml");
        var config = Path.Combine(persistentDataPath, "config.xml");
        File.WriteAllText(config, Regex.Replace(File.ReadAllText(shipped), "<path tag=\"api\">[^<]*", "<path tag=\"api\">" + Api));
        return config;
    }

    public void Dispose()
    {
        server.Stop();
    }
}
