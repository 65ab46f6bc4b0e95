/*
 * A showcase element with a url and a localized description. Its JSON "children" are read as the
 * ids of the POIs it groups, not as nested objects.
 */
using System.Collections.Generic;

using Newtonsoft.Json;

using Calsazo.Media.Data;

public class ShowcaseData : ElementData
{
    [JsonProperty(PropertyName = "url")]
    public string Url { get; private set; }

    [JsonProperty(PropertyName = "description")]
    [JsonConverter(typeof(JsonI18nBaseStringConverter))]
    public I18nBaseString Description { get; private set; }

    [JsonProperty(PropertyName = "children")]
    public List<uint> PoiIds { get; private set; }
}
