/*
 * A top-level navigation node holding its child items, with equality and hashing based on Id
 * alone. Clone copies Id, Timestamp and each title translation into new objects. It does not copy
 * Children, so the clone's list is null.
 */
using System;
using System.Collections.Generic;

using Newtonsoft.Json;

using Calsazo.Media.Data;

public class NavigationItemData : NodeData, ICloneable<NavigationItemData>
{
    [JsonProperty(PropertyName = "children")]
    public List<NavigationChildItemData> Children { get; set; }

    public NavigationItemData Clone()
    {
        var clone = new NavigationItemData()
        {
            Id = this.Id,
            Title = new I18nBaseString(),
            Timestamp = this.Timestamp,
        };
        Title.TranslatedStrings.ForEach(s => clone.Title.TranslatedStrings.Add(new TextItemData(s.Locale, s.Text)));
        return clone;
    }

    object ICloneable.Clone()
    {
        return Clone();
    }

    public override bool Equals(object obj)
    {
        // A null argument or another type gives false; any NavigationItemData with the same Id
        // counts as equal.
        var dataElement = obj as NavigationItemData;
        if(dataElement == null)
        {
            return false;
        }

        return this.Id.Equals(dataElement.Id);
    }

    public override int GetHashCode()
    {
        return this.Id.GetHashCode();
    }
}
