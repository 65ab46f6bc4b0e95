/*
 * A point-of-interest element with a url, a numeric type id, a localized description, image groups
 * and videos. SafeDescription caches a tag-stripped copy of the description on its first read, as
 * SafeTitle does for the title. The two tag constants select one image from each group.
 */
using System.Linq;

using Newtonsoft.Json;

using Calsazo.Media.Data;

public class PoiData : ElementData
{
    public const string ThumbnailTag = "thumbnail";
    public const string NormalTag = "normal";

    [JsonProperty(PropertyName = "url")]
    public string Url { get; private set; }

    [JsonProperty(PropertyName = "type")]
    public int TypeId { get; private set; }

    [JsonProperty(PropertyName = "description")]
    [JsonConverter(typeof(JsonI18nBaseStringConverter))]
    public I18nBaseString Description { get; private set; }

    [JsonProperty(PropertyName = "image_groups")]
    public ImageGroupData[] ImageGroups { get; private set; }

    [JsonProperty(PropertyName = "videos")]
    public LocalizableVideoThumbnailData[] Videos { get; private set; }

    private I18nBaseString safeDescription;
    [JsonIgnore]
    public I18nBaseString SafeDescription
    {
        get
        {
            if (safeDescription == null)
            {
                safeDescription = GetSafeString(Description);
            }

            return safeDescription;
        }
    }
    
    /// <summary>
    /// Returns the first group whose images contain data, or null when no group does.
    /// </summary>
    public ImageGroupData Find(ImageData data)
    {
        return ImageGroups.FirstOrDefault(i => i.Images.Contains(data));
    }

    public ImageData[] GetImagesByTag(string tag)
    {
        // Gives exactly one entry per image group, in group order, so the result lines up index
        // for index with ImageGroups.
        return ImageGroups.Select(g => g.Find(tag)).ToArray();
    }
}
