/*
 * Search request body: the query text, a language, and whether unpublished nodes are included.
 */
using Newtonsoft.Json;

public class QueryData
{
    [JsonProperty(PropertyName = "query")]
    public string Query { get; set; }

    [JsonProperty(PropertyName = "language")]
    public string Language { get; set; }

    [JsonProperty(PropertyName = "includeUnpublished")]
    public bool IncludeUnpublished { get; set; }
}
