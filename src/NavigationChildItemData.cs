/*
 * A navigation sub-item holding two private id lists, one for free-course panoramas and one for
 * route-course panoramas. It returns them merged or by course type, and narrows route ids to those
 * the current route in AppLogic also lists. Clone copies the lists and the title into new objects.
 * Equality, the == and != operators and hashing all rest on Id alone, so two items with the same
 * nid compare equal.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Newtonsoft.Json;

using Calsazo.Media.Data;

public class NavigationChildItemData : NodeData, ICloneable<NavigationChildItemData>
{  
    /// <summary>
    /// Not in the JSON; it stays null until code assigns the owning item.
    /// </summary>
    [JsonIgnore]
    public NavigationItemData Parent { get; set; }

    [JsonProperty(PropertyName = "free_panoramas")]
    private uint[] FreePanoramaIds { get; set; }

    [JsonProperty(PropertyName = "route_panoramas")]
    private uint[] RoutePanoramaIds { get; set; }

    [JsonProperty(PropertyName = "visible")]
    public bool Visible { get; private set; }

    /// <summary>
    /// Free ids come first, then route ids, and duplicates are kept: free {1,2} and route {2,5}
    /// give {1,2,2,5}. It throws if either list is null.
    /// </summary>
    public uint[] GetPanoramaIds()
    {
        List<uint> panoramaIds = new List<uint>();
        panoramaIds.AddRange(FreePanoramaIds);
        panoramaIds.AddRange(RoutePanoramaIds);
        return panoramaIds.ToArray();
    }

    public uint[] GetPanoramaIds(Course.CourseType type)
    {
        switch(type)
        {
            case Course.CourseType.Free:
                return FreePanoramaIds;
            case Course.CourseType.Route:
                // Keeps only the route ids that the current route also lists, in this item's
                // order.
                return RoutePanoramaIds.Where(e => Controller<AppLogic>.GetInstance().CurrentRoute.PanoramaIds.Contains(e)).ToArray();
            default:
                throw new NotImplementedException();
        }                
    }

    public NavigationChildItemData Clone()
    {
        var clone = new NavigationChildItemData()
        {
            Id = this.Id,
            Title = new I18nBaseString(),
            Timestamp = Timestamp,
            FreePanoramaIds = (uint[])this.FreePanoramaIds.Clone(),
            RoutePanoramaIds = (uint[])this.RoutePanoramaIds.Clone(),
            Visible = this.Visible
        };
        // Each translation goes into a new TextItemData, so editing the clone's title leaves this
        // item's title unchanged. Parent is not copied.
        Title.TranslatedStrings.ForEach(s => clone.Title.TranslatedStrings.Add(new TextItemData(s.Locale, s.Text)));
        return clone;
    }

    object ICloneable.Clone()
    {
        return Clone();
    }

    public override int GetHashCode()
    {
        return Id.GetHashCode();
    }

    public override bool Equals(object obj)
    {
        if (obj == null)
            return false;

        var item = obj as NavigationChildItemData;
        if (item == null)
            return false;

        return Id == item.Id;
    }

    public static bool operator ==(NavigationChildItemData a, NavigationChildItemData b)
    {
        if (ReferenceEquals(a,b))
        {
            return true;
        }

        if (((object)a == null) || ((object)b == null))
        {
            return false;
        }

        return a.Equals(b);
    }
    public static bool operator !=(NavigationChildItemData a, NavigationChildItemData b)
    {
        return !(a == b);
    }
}
