/*
 * Holds configuration as three XML-serializable arrays: settings and vars keyed by name, and paths
 * keyed by tag. It also keeps a runtime-only array of expanded paths that the XML serializer
 * skips. Nothing here adds to the raw paths; AddPath and both path lookups work on the expanded
 * array instead. Each addition rebuilds a fixed-size array with one extra entry, and name or tag
 * lookups return the first match or null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Rotorz.Games.Collections;
using UnityEngine;

/// <summary>
/// Configuration data.
/// </summary>
[Serializable]
[XmlRoot("config")]
public class ConfigData
{

    #region Fields

    [SerializeField]
    private ConfigSetting[] settings;

    [SerializeField]
    private ConfigVar[] vars;

    [SerializeField]
    private ConfigPath[] paths;

    /// <summary>
    /// Excluded from XML by the property's XmlIgnore; filled at runtime with built-in and resolved
    /// paths.
    /// </summary>
    [SerializeField]
    private ConfigPath[] expandedPaths;

    #endregion

    #region Properties

    /// <summary>
    /// Serialized as a settings element that contains setting children.
    /// </summary>
    [XmlArray("settings"),XmlArrayItem("setting", typeof(ConfigSetting))]
    public ConfigSetting[] Settings
    {
        get { return settings; }
        set { settings = value; }
    }

    /// <summary>
    /// The count properties read Length directly, so they need their array to be set.
    /// </summary>
    public int SettingCount
    {
        get { return settings.Length; }
    }

    [XmlArray("vars"),XmlArrayItem("var", typeof(ConfigVar))]
    public ConfigVar[] Vars
    {
        get { return vars; }
        set { vars = value; }
    }

    public int VarCount
    {
        get { return vars.Length; }
    }

    [XmlArray("paths"),XmlArrayItem("path", typeof(ConfigPath))]
    public ConfigPath[] Paths
    {
        get { return paths; }
        set { paths = value; }
    }

    public int PathCount
    {
        get { return paths.Length; }
    }

    [XmlIgnore]
    public ConfigPath[] ExpandedPaths
    {
        get { return expandedPaths; }
        set { expandedPaths = value; }
    }

    #endregion

    #region Methods

    public void AddSetting(string name, string value)
    {
        var settings = this.settings.ToList();
        settings.Add(new ConfigSetting { Name = name, Value = value });
        // Arrays cannot grow, so each addition copies into a list and back, a full copy per call.
        this.settings = settings.ToArray();
    }

    public void AddVar(string name, string value)
    {
        var vars = this.vars.ToList();
        vars.Add(new ConfigVar { Name = name, Value = value });
        this.vars = vars.ToArray();
    }

    public void AddPath(string tag, string value)
    {
        // Starts a fresh list while the expanded array is still unset, so the first call works
        // after it was cleared.
        var paths = ( expandedPaths != null ) ? expandedPaths.ToList() : new List<ConfigPath>();
        paths.Add(new ConfigPath { Tag = tag, Value = value });
        expandedPaths = paths.ToArray();
    }

    public ConfigSetting GetSetting(int index)
    {
        return Settings[index];
    }

    public ConfigSetting GetSetting(string name)
    {
        // Linear scan that returns the first setting with that name, or null when none matches;
        // later duplicates are never returned.
        foreach(var item in Settings)
        {
            if(item.Name == name)
                return item;
        }
        return null;
    }

    public ConfigVar GetVar(int index)
    {
        return Vars[index];
    }

    public ConfigVar GetVar(string name)
    {
        return Vars.FirstOrDefault(v => v.Name == name);
    }

    public ConfigPath GetPath(int index)
    {
        // Unlike the setting and var index getters, this returns null instead of indexing when the
        // expanded array is not built.
        return (ExpandedPaths != null) ? ExpandedPaths[index] : null;
    }

    public ConfigPath GetPath(string tag)
    {
        // Null entries are skipped, and the first entry with the tag wins.
        return (ExpandedPaths != null) ? ExpandedPaths.FirstOrDefault(p => p != null && p.Tag == tag) : null;
    }

    #endregion

    #region Nested Types

    /// <summary>
    /// Configuration parameter, can be a setting, a variable or a path.
    /// </summary>
    [Serializable]
    public abstract class ConfigParameter
    {

        #region Fields

        [SerializeField]
        private bool exposed;

        [SerializeField]
        private string value;

        #endregion

        #region Constructors

        protected ConfigParameter() {}

        #endregion

        #region Properties

        /// <summary>
        /// Read from an exposed attribute on the element; when the attribute is absent, the value
        /// stays false.
        /// </summary>
        [XmlAttribute("exposed")]
        public bool Exposed
        {
            get { return exposed; }
            set { exposed = value; }
        }

        /// <summary>
        /// The element's text content holds the value, for example &lt;setting
        /// name="cursor"&gt;true&lt;/setting&gt;.
        /// </summary>
        [XmlText]
        public string Value
        {
            get { return value; }
            set { this.value = value; }
        }

        /// <summary>
        /// A common identifier across kinds: the name for settings and vars, the tag for paths.
        /// </summary>
        public abstract string Label { get; }

        #endregion

    }

    /// <summary>
    /// Configuration setting.
    /// </summary>
    [Serializable]
    public class ConfigSetting : ConfigParameter
    {

        #region Fields

        [SerializeField]
        private string name;

        #endregion

        #region Properties

        [XmlAttribute("name")]
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public override string Label
        {
            get { return name; }
        }

        #endregion
        
    }

    /// <summary>
    /// Configuration variable.
    /// </summary>
    [Serializable]
    public class ConfigVar : ConfigParameter
    {

        #region Fields

        [SerializeField]
        private string name;

        #endregion

        #region Properties

        [XmlAttribute("name")]
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public override string Label
        {
            get { return name; }
        }

        #endregion

    }

    /// <summary>
    /// Configuration path.
    /// </summary>
    [Serializable]
    public class ConfigPath : ConfigParameter
    {

        #region Fields

        [SerializeField]
        private string tag;

        #endregion

        #region Properties

        /// <summary>
        /// Paths are keyed by a tag attribute rather than a name.
        /// </summary>
        [XmlAttribute("tag")]
        public string Tag
        {
            get { return tag; }
            set { tag = value; }
        }

        public override string Label
        {
            get { return tag; }
        }

        #endregion

    }

    #endregion

}
