/*
 * Root of the loaded JSON. It maps the "navigation_items", "thematic_routes" and "floors" arrays
 * onto typed node arrays that only the deserializer sets.
 */
using Newtonsoft.Json;

public class Data
{
    [JsonProperty(PropertyName = "navigation_items")]
    public NavigationItemData[] NavigationItems { get; private set; }

    [JsonProperty(PropertyName = "thematic_routes")]
    public ThematicRouteData[] ThematicRoutes { get; private set; }

    [JsonProperty(PropertyName = "floors")]
    public FloorData[] Floors { get; private set; }
}
