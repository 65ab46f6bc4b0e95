/*
 * Adds to NodeData an "elementType" that marks a node as a showcase, a POI group or a POI.
 */
using Newtonsoft.Json;

public class ElementData : NodeData
{
    [JsonProperty(PropertyName = "elementType")]
    public ElementType Type { get; private set; }

    public enum ElementType
    {
        Showcase,
        PoiGroup,
        Poi
    }
}
