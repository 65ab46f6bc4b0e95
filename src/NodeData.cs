/*
 * Base of every content node: the id, localized title and timestamp read from the JSON, plus a
 * tag-stripped copy of the title that is built on the first read and then cached.
 */
using System.Text.RegularExpressions;

using Newtonsoft.Json;

using Calsazo.Media.Data;

public class NodeData
{
    [JsonProperty(PropertyName = "nid")]
    public uint Id { get; set; }

    [JsonProperty(PropertyName = "title")]
    [JsonConverter(typeof(JsonI18nBaseStringConverter))]
    public I18nBaseString Title { get; set; }

    [JsonProperty(PropertyName = "timestamp")]
    public long Timestamp { get; set; }

    private I18nBaseString safeTitle;
    [JsonIgnore]
    public I18nBaseString SafeTitle
    {
        get
        {            
            // Built once and never refreshed, so changing Title after the first read still returns
            // the old stripped text.
            if(safeTitle == null)
            {
                safeTitle = GetSafeString(Title);
            }

            return safeTitle;
        }
    }
    
    /// <summary>
    /// Strips anything shaped like a tag: "&lt;b&gt;Hall&lt;/b&gt; 2" becomes "Hall 2".
    /// Throws if data is null.
    /// </summary>
    protected I18nBaseString GetSafeString(I18nBaseString data)
    {
        I18nBaseString i18nBaseString = new I18nBaseString();
        // Builds a new I18nBaseString, so the source title is left unchanged.
        data.TranslatedStrings.ForEach(t =>
        {
            i18nBaseString.TranslatedStrings.Add(new TextItemData() 
            {
                Locale = t.Locale,
                Text = Regex.Replace(t.Text, "<.*?>", string.Empty)
            });       
        });

        return i18nBaseString;   
    }                                              
}
