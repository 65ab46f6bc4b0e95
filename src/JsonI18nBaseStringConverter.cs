/*
 * Converts I18nBaseString values, and sequences of them, to and from JSON objects in which each
 * property name is a locale and each value is that locale's text. ReadJson dispatches on the
 * current token: an object becomes one I18nBaseString through GetString, and an array becomes a
 * list or an array of them. WriteJson does the reverse, calling WriteI18n once per value, so the
 * locale/text pairs it writes are the ones GetString reads back.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;

public class JsonI18nBaseStringConverter : JsonConverter {

    public JsonI18nBaseStringConverter() : base() {
    }

    public override bool CanConvert(Type objectType) {
        // The second test matches any type that implements IEnumerable<I18nBaseString>, such as
        // List<I18nBaseString> or I18nBaseString[].
        return typeof(I18nBaseString).IsAssignableFrom(objectType) || typeof(IEnumerable<I18nBaseString>).IsAssignableFrom(objectType);
    }

    public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer) {
        // A JSON null reads as null; any other token throws NotImplementedException.
        if (reader.TokenType == JsonToken.Null) {
            return null;
        } else if (reader.TokenType == JsonToken.StartObject) {
            return GetString(JObject.Load(reader));
        } else if (reader.TokenType == JsonToken.StartArray) {
            // Each element is cast to JObject, so an array holding a string or a number throws
            // InvalidCastException.
            var list = JArray.Load(reader).Children().Select(j => GetString((JObject)j)).ToList();
            // An empty array reads back as null, not as an empty list; an array member gets an array.
            return list.Count == 0 ? null : objectType.IsArray ? list.ToArray() : (object)list;
        }
        throw new NotImplementedException();
    }

    private I18nBaseString GetString(JObject jObject) {
        var i18n = new I18nBaseString();
        foreach (JProperty item in jObject.Children()) {
            // Each property name becomes the locale and its value becomes the text; for example,
            // {"en":"Hall","es":"Sala"} yields two TextItemData entries in that order.
            i18n.TranslatedStrings.Add(new TextItemData(item.Name, item.Value.Value<string>()));
        }
        return i18n;
    }

    private void WriteI18n(JsonWriter writer, I18nBaseString i18n) {
        writer.WriteStartObject();
        i18n.TranslatedStrings.ForEach(item => {
            writer.WritePropertyName(item.Locale);
            writer.WriteValue(item.Text);
        });
        writer.WriteEndObject();
    }

    public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) {
        if (value is I18nBaseString) {
            var i18n = (I18nBaseString)value;
            WriteI18n(writer, i18n);
        } else if (value is IEnumerable<I18nBaseString>) {
            // The value is copied into a List so that ForEach can be used on any IEnumerable.
            var i18nList = new List<I18nBaseString>((IEnumerable<I18nBaseString>)value);
            writer.WriteStartArray();
            i18nList.ForEach(item => WriteI18n(writer, item));
            writer.WriteEndArray();
        } else {
            // Values of any other type throw, in the same way as unknown tokens in ReadJson.
            throw new NotImplementedException();
        }
    }

}
