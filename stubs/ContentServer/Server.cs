// Stand-in for the museum's content server, which can't be had. It listens on 127.0.0.1 only, at the
// port and paths of the app's config.xml (`api` and the api_* paths), and computes every answer from
// content/content.json and the placeholder files under content/media.
//
// content.json uses the data classes' [JsonProperty] keys. Its top level holds Data's three lists
// ("navigation_items", "thematic_routes", "floors") and one list per endpoint: "panoramas",
// "panoramas_plain", "showcases", "poi_types", "pois". Keys the code names nowhere, chosen here:
// - image (ImageData): "id", "uri", "timestamp", "width", "height", "tag" ("thumbnail" or "normal"),
//   "text" (caption, locale-keyed); image group (ImageGroupData): {"images": [image, ...]};
// - a POI's "videos" entry (LocalizableVideoThumbnailData): {"es": {"video": {"id", "uri",
//   "timestamp"}, "image_group": {image group}}, "en": {...}};
// - "startPosition"/"endPosition" (NavigationPositionData): {"position": {x,y,z}, "size", "rotation"
//   (degrees)}; "startRotation"/"endRotation" (RotationData): {"rotation": {x,y,z}, "zoom" (FOV)};
// - "published": false marks a node left out of the data endpoint (not of the full one) and of search
//   unless includeUnpublished; the key itself is never sent.
// A media object in content.json has "id" and a "uri" relative to content/. It is sent with the uri
// absolute under the api path, "timestamp" = the file's last write time in Unix seconds and, for PNG
// files, "width"/"height" read from the file. The file is served with Last-Modified at that time.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Xml.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ContentServer
{
    public class Server
    {
        // A handler's answer: null is 404, an int is that status, a string is text, a JSON container is JSON,
        // a FileInfo is a media file.
        delegate object Handler(Match match, HttpListenerRequest request);

        readonly string contentDir = Path.Combine(AppContext.BaseDirectory, "content");
        readonly List<(string Method, Regex Path, Handler Handler)> routes = new List<(string, Regex, Handler)>();
        HttpListener listener;
        string apiBase;
        volatile string token;

        /// <summary>
        /// Serves at the port config.xml's api path names, or at portOverride (0: any free port).
        /// Returns the api address served, e.g. http://127.0.0.1:8765/prefix, to put in the api path.
        /// </summary>
        public string Start(string configXmlPath, int? portOverride = null)
        {
            var paths = new Dictionary<string, string>();
            foreach (var path in XDocument.Load(configXmlPath).Root.Element("paths").Elements("path"))
            {
                // As Config resolves paths: $tag$ by an earlier path (else the bare tag), then \ to /.
                var value = Regex.Replace(path.Value.Trim(), @"\$(?<tag>[^\$]+)\$",
                    m => paths.TryGetValue(m.Groups["tag"].Value, out var v) ? v : m.Groups["tag"].Value);
                paths.TryAdd((string)path.Attribute("tag"), value.Replace("\\", "/"));
            }

            var api = new Uri(paths["api"]);
            var port = portOverride == 0 ? FreePort() : portOverride ?? api.Port;
            apiBase = "http://127.0.0.1:" + port + api.AbsolutePath.TrimEnd('/');

            var handlers = new Dictionary<string, (string, Handler)>
            {
                ["api_token_endpoint"] = ("GET", (m, r) => token = Guid.NewGuid().ToString("N")),
                ["api_data_endpoint"] = ("GET", (m, r) => Data(false)),
                ["api_data_full_endpoint"] = ("GET", (m, r) => Data(true)),
                ["api_panorama_endpoint"] = ("GET", (m, r) => Content()["panoramas"]),
                ["api_panorama_plain_endpoint"] = ("GET", (m, r) => Content()["panoramas_plain"]),
                ["api_poi_type_endpoint"] = ("GET", (m, r) => Content()["poi_types"]),
                ["api_showcase_endpoint"] = ("GET", (m, r) => Content()["showcases"]),
                ["api_panorama_poi_endpoint"] = ("GET", PanoramaPois),
                ["api_poi_endpoint"] = ("GET", (m, r) => Content()["pois"].FirstOrDefault(p => (string)p["nid"] == m.Groups["s0"].Value)),
                ["api_poi_search_endpoint"] = ("POST", Search),
            };
            routes.Clear();
            foreach (var handler in handlers.Where(h => paths.ContainsKey(h.Key)))
            {
                routes.Add((handler.Value.Item1, Pattern(paths[handler.Key]), handler.Value.Item2));
            }
            routes.Add(("GET", new Regex("^" + Regex.Escape(api.AbsolutePath.TrimEnd('/') + "/media/") + "(?<file>.+)$"), Media));

            listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Task.Run(Listen);
            return apiBase;
        }

        public void Stop()
        {
            listener?.Close();
            listener = null;
        }

        async Task Listen()
        {
            var current = listener;
            while (current.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await current.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                _ = Task.Run(() => Answer(context));
            }
        }

        void Answer(HttpListenerContext context)
        {
            var request = context.Request;
            var response = context.Response;
            object result = null;
            try
            {
                var path = Uri.UnescapeDataString(request.Url.AbsolutePath);
                foreach (var route in routes)
                {
                    var match = route.Path.Match(path);
                    if (match.Success && route.Method == request.HttpMethod)
                    {
                        result = route.Handler(match, request);
                        break;
                    }
                }
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("Content server: " + e.Message);
                result = 400;
            }

            var contentType = "text/plain; charset=utf-8";
            byte[] body;
            switch (result)
            {
                case string text:
                    body = Encoding.UTF8.GetBytes(text);
                    break;
                case JContainer json:
                    contentType = "application/json; charset=utf-8";
                    body = Encoding.UTF8.GetBytes(Published(json, true).ToString(Formatting.None));
                    break;
                case FileInfo file:
                    contentType = file.Extension == ".png" ? "image/png" : file.Extension == ".mp4" ? "video/mp4" : "application/octet-stream";
                    response.Headers.Set(HttpResponseHeader.LastModified, file.LastWriteTimeUtc.ToString("R"));
                    body = File.ReadAllBytes(file.FullName);
                    break;
                default:
                    response.StatusCode = result as int? ?? 404;
                    body = Encoding.UTF8.GetBytes(response.StatusDescription);
                    break;
            }
            response.ContentType = contentType;
            response.ContentLength64 = body.Length;
            response.OutputStream.Write(body, 0, body.Length);
            response.Close();
        }

        /// <summary>
        /// The content as the app gets it: media uris made absolute, with their files' timestamps and sizes.
        /// </summary>
        JObject Content()
        {
            var content = JObject.Parse(File.ReadAllText(Path.Combine(contentDir, "content.json")));
            foreach (var media in content.Descendants().OfType<JObject>().Where(o => o["uri"] != null).ToList())
            {
                var file = new FileInfo(Path.Combine(contentDir, (string)media["uri"]));
                media["uri"] = apiBase + "/" + (string)media["uri"];
                media["timestamp"] = new DateTimeOffset(file.LastWriteTimeUtc).ToUnixTimeSeconds();
                if (file.Extension == ".png")
                {
                    // A PNG's width and height are the big-endian ints at bytes 16 and 20.
                    var header = new byte[24];
                    using (var stream = file.OpenRead())
                    {
                        stream.ReadExactly(header);
                    }
                    media["width"] = header[16] << 24 | header[17] << 16 | header[18] << 8 | header[19];
                    media["height"] = header[20] << 24 | header[21] << 16 | header[22] << 8 | header[23];
                }
            }
            return content;
        }

        /// <summary>
        /// Drops the nodes marked "published": false unless all, and the key itself.
        /// </summary>
        static JContainer Published(JContainer token, bool all)
        {
            foreach (var node in token.DescendantsAndSelf().OfType<JObject>().Where(o => o["published"] != null).ToList())
            {
                if (all || (bool)node["published"])
                    node.Remove("published");
                else
                    node.Remove();
            }
            return token;
        }

        JToken Data(bool full)
        {
            var content = Content();
            var data = new JObject(content.Properties().Where(p => p.Name == "navigation_items" || p.Name == "thematic_routes" || p.Name == "floors"));
            return Published(data, full);
        }

        object PanoramaPois(Match match, HttpListenerRequest request)
        {
            var content = Content();
            var panorama = content["panoramas"].FirstOrDefault(p => (string)p["nid"] == match.Groups["s0"].Value);
            if (panorama == null)
                return null;
            var ids = panorama["hotspots"].Select(h => (uint)h["targetNid"]).ToList();
            return new JArray(content["pois"].Where(p => ids.Contains((uint)p["nid"])));
        }

        /// <summary>
        /// The POIs whose title or text (tags stripped) in the language holds the query, ignoring case.
        /// Refused without the last token issued.
        /// </summary>
        object Search(Match match, HttpListenerRequest request)
        {
            if (token == null || request.Headers["X-CSRF-Token"] != token)
                return 403;
            JObject query;
            using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
            {
                query = JObject.Parse(reader.ReadToEnd());
            }
            var text = (string)query["query"] ?? "";
            var language = (string)query["language"];
            bool Holds(JToken i18n) => Regex.Replace((string)i18n?[language] ?? "", "<.*?>", "").Contains(text, StringComparison.OrdinalIgnoreCase);
            var pois = Published((JArray)Content()["pois"], (bool?)query["includeUnpublished"] ?? false);
            return new JArray(pois.Where(p => Holds(p["title"]) || Holds(p["description"])));
        }

        object Media(Match match, HttpListenerRequest request)
        {
            var media = Path.GetFullPath(Path.Combine(contentDir, "media"));
            var file = new FileInfo(Path.GetFullPath(Path.Combine(media, match.Groups["file"].Value)));
            return file.FullName.StartsWith(media + Path.DirectorySeparatorChar) && file.Exists ? file : null;
        }

        /// <summary>
        /// A path template as RestAPI fills it ({0}, {1}... or {{0}}) as a pattern on the request path;
        /// the query (the t cache-buster) is left out. Slot n is the group sn.
        /// </summary>
        static Regex Pattern(string url)
        {
            var parts = Regex.Split(Regex.Replace(url.Split('?')[0], @"^\w+://[^/]*", ""), @"\{+(\d)\}+");
            var pattern = new StringBuilder("^");
            for (var i = 0; i < parts.Length; i++)
            {
                pattern.Append(i % 2 == 0 ? Regex.Escape(parts[i]) : "(?<s" + parts[i] + ">[^/]+?)");
            }
            return new Regex(pattern.Append('$').ToString());
        }

        static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }
    }
}
