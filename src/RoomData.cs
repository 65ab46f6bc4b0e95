/*
 * A room node on a floor with a number, a colour given as an HTML colour string, and free-course
 * and route-course panorama id lists. Contains reports which of the two lists holds a panorama id,
 * checking the free list first.
 */
using System.Linq;

using UnityEngine;

using Newtonsoft.Json;

using Calsazo.Media.Data;

public class RoomData : NodeData
{
    [JsonProperty(PropertyName = "number")]
    public int Number { get; set; }

    [JsonProperty(PropertyName = "color")]
    private string colorString { get; set; }

    [JsonIgnore]
    public Color Color
    {
        get
        {
            Color c;
            // Parsed again on every read, so "#FF0000" gives red. The success flag of
            // TryParseHtmlString is not checked.
            ColorUtility.TryParseHtmlString(colorString, out c);
            return c;
        }
    }

    [JsonIgnore]
    public NavigationItemData Parent { get; set; }

    [JsonProperty(PropertyName = "free_panoramas")]
    private uint[] FreePanoramaIds { get; set; }

    [JsonProperty(PropertyName = "route_panoramas")]
    private uint[] RoutePanoramaIds { get; set; }

    public uint[] GetPanoramaIds(Course.CourseType type)
    {
        switch (type)
        {
            case Course.CourseType.Free:
                return FreePanoramaIds;
            case Course.CourseType.Route:
                // Unlike NavigationChildItemData, route ids come back without filtering by the
                // current route.
                return RoutePanoramaIds;
            default:
                throw new System.NotImplementedException();
        }
    }

    /// <summary>
    /// An id in both lists reports Free. When the id is absent, type is still set to Free and the
    /// method returns false, so callers must check the result before using type.
    /// </summary>
    public bool Contains(uint id, out Course.CourseType type)
    {
        if(FreePanoramaIds.Contains(id))
        {
            type = Course.CourseType.Free;
            return true;
        }

        if (RoutePanoramaIds.Contains(id))
        {
            type = Course.CourseType.Route;
            return true;
        }

        type = Course.CourseType.Free;
        return false;
    }
}
