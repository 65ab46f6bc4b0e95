/*
 * Holds the loaded localization data and the current culture, and serves texts by key. LoadData,
 * an override of the loader base, sets the default culture as current, copies every group's texts
 * into a dictionary keyed "group_text" and, in play mode only, signals load completion and then
 * OnCultureChanged so listeners draw the first culture. Setting CurrentCulture or
 * CurrentCultureIndex replaces data.CurrentCulture and raises the same event. Unload clears the
 * dictionary, so the next LoadData rebuilds it from empty.
 */
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Globalization;
using System.Collections.Generic;
using DG.Tweening;
using System;
using UnityEngine;
using System.Linq;

public class LocaleManager : DataLoader<LocaleManager, LocaleData>
{
    /// <summary>
    /// Keyed by group id and text id joined with an underscore, so text "start" in group "menu" is
    /// stored as "menu_start".
    /// </summary>
    private readonly Dictionary<string, I18nString> texts = new Dictionary<string, I18nString>();
    #region IDataLoader

    public override string DefaultRelativeDataPath { get { return "xml/texts.{0}"; } }
    public override string DefaultRelativeResourcesPath { get { return "xml/texts"; } }
    public override string DefaultRelativeStreamingAssetsPath { get { return "xml/texts.{0}"; } }
    public override string DefaultRelativePersistentDataPath { get { return "xml/texts.{0}"; } }

    #endregion

    #region Properties

    /// <summary>
    /// Builds a new list on every read, so each indexer call below re-projects all cultures.
    /// </summary>
    public List<CultureInfo> AvailableCultures { get { return data.AvailableCultures.Select(c => c.CultureInfo).ToList(); } }

    public CultureInfo DefaultCulture { get { return data.DefaultCulture.CultureInfo; } }
    public CultureInfo CurrentCulture
    {
        get { return data.CurrentCulture.CultureInfo; }
        set
        {
            // Matches by culture Name such as "fr-FR", so an equal culture created elsewhere
            // works; an unknown one is logged and leaves the culture and listeners untouched.
            var culture = data.AvailableCultures.FirstOrDefault(c => c.CultureInfo.Name.Equals(value.Name));
            if (culture == null)
            {
                Debug.LogErrorFormat(gameObject, "Culture '{0}' not found in available cultures", value.DisplayName);
                return;
            }
            data.CurrentCulture = culture;
            if (OnCultureChanged != null)
                OnCultureChanged(this, data.CurrentCulture.CultureInfo);
        }
    }
    public int CurrentCultureIndex
    {
        get
        {
            // Linear search for the current culture's position; with no match the loop runs past
            // the end, so three cultures give 3, an index the setter would reject.
            var index = 0;
            foreach (var culture in data.AvailableCultures)
            {
                if (CurrentCulture.Equals(culture.CultureInfo))
                    break;
                
                index++;
            }
            return index;
        }
        set
        {
            // No check skips a culture that is already current, so the event fires anyway.
            if (value >= data.AvailableCultures.Count)
            {
                Debug.LogErrorFormat(gameObject, "Culture index '{0}' not found in available cultures", value);
                return;
            }
            data.CurrentCulture = data.AvailableCultures[value];
            if (OnCultureChanged != null)
                OnCultureChanged(this, data.CurrentCulture.CultureInfo);
        }
    }

    #endregion

    public event CultureHandler OnCultureChanged;

    #region Indexers

    public CultureInfo this[int index] { get { return AvailableCultures[index]; } }
    /// <summary>
    /// Matches the two-letter language code, so "en" returns the first English culture in list
    /// order, or null if none matches.
    /// </summary>
    public CultureInfo this[string locale] { get { return AvailableCultures.FirstOrDefault(l => l.TwoLetterISOLanguageName.Equals(locale)); } }

    #endregion

    #region IDataLoader

    protected override void LoadData(LocaleData data)
    {
        this.data = data;
        // Matched by Name; null if the default culture is not among the available ones.
        data.CurrentCulture = data.AvailableCultures.FirstOrDefault(c => c.CultureInfo.Name.Equals(data.DefaultCulture.CultureInfo.Name));
        // Get Texts
        foreach (var group in data.TextGroups)
        {
            foreach (var t in group.Texts)
            {
                // Repeated group/text pairs keep their first entry, since Dictionary.Add throws on
                // a duplicate key.
                if (!ContainsText(group.Id, t.Id))
                    AddText(group.Id, t.Id, t.Texts);
            }
        }
        // Editor-time loads fill the texts but raise no events.
        if (Application.isPlaying)
        {
            // Notify load completed
            LoadCompleted();
            // Notify culture has changed
            if (OnCultureChanged != null)
                OnCultureChanged(this, data.CurrentCulture.CultureInfo);
        }
    }

    public override void Unload()
    {
        base.Unload();
        // Clear texts
        texts.Clear();
    }

    #endregion

    #region Group

    public TextGroupData GetGroup(string id)
    {
        return data.GetGroup(id);
    }
    #endregion

    #region Text

    void AddText(string groupId, string textId, I18nString value)
    {
        AddText(string.Format("{0}_{1}", groupId, textId), value);
    }
    void AddText(string key, I18nString value)
    {
        value.Context = this;
        texts.Add(key, value);
    }
    public bool ContainsText(string groupId, string textId)
    {
        return ContainsText(string.Format("{0}_{1}", groupId, textId));
    }
    public bool ContainsText(string id)
    {
        return texts.ContainsKey(id);
    }

    public I18nString GetText(I18nReference reference)
    {
        return GetText(reference.TextId);
    }
    public I18nString GetText(string id)
    {
        // Missing ids are logged and yield null.
        if (texts.ContainsKey(id))
            return texts[id];
        Debug.LogErrorFormat(gameObject, "Text with ID: '{0}' not found.", id);
        return null;
    }
    public string GetText(I18nReference reference, CultureInfo culture)
    {
        return GetText(reference.TextId, culture);
    }
    public string GetText(string id, CultureInfo culture)
    {
        return GetText(id)[culture];
    }

    public I18nString GetText(string groupId, string textId)
    {
        // Reads the group from data directly rather than from the key dictionary.
        var group = data.GetGroup(groupId);
        if (group != null)
        {
            var text = group[textId];
            if (text != null)
                return text.Texts;
        }
        Debug.LogErrorFormat(gameObject, "Text with ID: '{0}_{1}' not found.", groupId, textId);
        return null;
    }
    public string GetText(string groupId, string textId, CultureInfo culture)
    {
        return GetText(groupId, textId)[culture];
    }

    public string GetTextAndFormat(I18nReference reference, params object[] args)
    {
        return GetTextAndFormat(reference.TextId, args);
    }
    public string GetTextAndFormat(string id, params object[] args)
    {
        // The I18nString is cast to string, then its placeholders are filled, e.g. "Score {0}"
        // with 42 gives "Score 42".
        var text = (string)GetText(id);
        return string.Format(text, args);
    }
    public string GetTextAndFormat(I18nReference reference, CultureInfo culture, params object[] args)
    {
        return GetTextAndFormat(reference.TextId, culture, args);
    }
    public string GetTextAndFormat(string id, CultureInfo culture, params object[] args)
    {
        var text = GetText(id, culture);
        return string.Format(text, args);
    }

    #endregion

    public delegate void CultureHandler(LocaleManager sender, CultureInfo currentCulture);
}
