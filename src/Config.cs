/*
 * Loads the configuration data, seeds built-in path tags and default settings, then expands every
 * configured path by replacing $tag$ segments with already known path values. Lookups by tag or
 * name go through ConfigData. Getters log an error for unknown keys, and setters update a value in
 * place and raise OnParameterChanged.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// Configuration data.
/// </summary>
public class Config : DataLoader<Config, ConfigData>
{

    #region Constants

    /// <summary>
    /// Matches a $...$ segment holding at least one character and no dollar sign, and captures the
    /// name as tag.
    /// </summary>
    private static readonly Regex tagRegex = new Regex(@"\$(?<tag>[^\$]+)\$");

    #endregion

    #region Delegates

    public delegate void StateHandler(Config sender, ConfigData.ConfigParameter parameter);

    #endregion

    #region Events

    public event StateHandler OnParameterChanged;

    #endregion

    #region Properties

    public override string DefaultRelativeDataPath
    {
        get { return "config.{0}"; }
    }

    public override string DefaultRelativeResourcesPath
    {
        // Unlike the other defaults, this one carries no {0} placeholder.
        get { return "config"; }
    }

    public override string DefaultRelativeStreamingAssetsPath
    {
        get { return "config.{0}"; }
    }

    public override string DefaultRelativePersistentDataPath
    {
        get { return "config.{0}"; }
    }

    #endregion

    #region Methods

    private void LoadDefaults()
    {
        // Built-in tags go in first, so configured paths can refer to them. Because tag lookups
        // take the first match, a configured path with the same tag never replaces them in
        // lookups.
        data.AddPath("data", DataLoaderBase.DataPathLocal);
        data.AddPath("dataPath", Application.dataPath);
        data.AddPath("persistentDataPath", Application.persistentDataPath);
        data.AddPath("streamingAssetsPath", Application.streamingAssetsPath);
        data.AddPath("temporaryCachePath", Application.temporaryCachePath);

        // Settings are added only when missing, so values read from the file take precedence.
        if(!HasSetting("cursor"))
            data.AddSetting("cursor", "true");

        if(!HasSetting("resolution"))
            data.AddSetting("resolution", string.Empty);

        if(!HasSetting("fullscreen"))
            data.AddSetting("fullscreen", string.Empty);

        if(!HasSetting("quality"))
            data.AddSetting("quality", string.Empty);
    }

    protected override void LoadData(ConfigData data)
    {
        this.data = data;
        // Cleared so a reload rebuilds the expanded list from scratch instead of appending to the
        // old one.
        this.data.ExpandedPaths = null;

        LoadDefaults();

        // Expand the paths that contains tags.
        foreach(var item in data.Paths)
        {
            var expandedPath = new ConfigData.ConfigPath();
            expandedPath.Tag = item.Tag;
            // Resolved against the expanded list built so far, so a path may use built-ins and
            // paths listed before it; for example, "$persistentDataPath$/cache" becomes the
            // persistent data path plus "/cache".
            expandedPath.Value = ResolvePath(item.Value);

            this.data.AddPath(expandedPath.Tag, expandedPath.Value);
        }

        // In edit mode the data is loaded without signalling completion.
        if (Application.isPlaying)
        {
            LoadCompleted();
        }
    }

    /// <summary>
    /// Resolve a path.
    /// </summary>
    private string ResolvePath(string path)
    {
        if(string.IsNullOrEmpty(path))
            return string.Empty;

        var resultPath = tagRegex.Replace(path,
            m => {
                var tag = m.Groups["tag"].Value;
                var configPath = data.ExpandedPaths.FirstOrDefault(p => p != null && p.Tag.Equals(tag));
                // An unknown tag is left as its bare name, without the dollar signs.
                return configPath != null ? configPath.Value : tag;
            });

        // Backslashes become forward slashes in every resolved path.
        return resultPath.Replace("\\", "/");
    }

    public bool HasPath(string tag)
    {
        return (data.GetPath(tag) != null);
    }

    public string GetPath(string tag)
    {
        var configPath = data.GetPath(tag);
        if(configPath != null)
            return configPath.Value;

        Error("Path tagged \"{0}\", not found.", tag);
        return null;
    }

    public Uri GetPathAsUri(string tag)
    {
        return new Uri(GetPath(tag));
    }

    public void SetPath(string tag, string value)
    {
        var configPath = data.GetPath(tag);
        // Changes the expanded value only. It is not resolved again, and the tag must already
        // exist.
        configPath.Value = value;

        CallParameterChanged(configPath);
    }

    public bool HasSetting(string name)
    {
        return (data.GetSetting(name) != null);
    }

    private ConfigDataParam GetSetting(string name)
    {
        var configSetting = data.GetSetting(name);
        if(configSetting != null)
            return new ConfigDataParam(name, ( !string.IsNullOrEmpty(configSetting.Value) ) ? configSetting.Value : string.Empty);

        Error("Setting named \"{0}\", not found.", name);
        return new ConfigDataParam(name, string.Empty);
    }

    public void SetSetting(string name, string value)
    {
        var configSetting = data.GetSetting(name);
        configSetting.Value = value;

        CallParameterChanged(configSetting);
    }

    public bool HasVar(string name)
    {
        return ( data.GetVar(name) != null );
    }

    public ConfigDataParam GetVar(string name)
    {
        var configVar = data.GetVar(name);
        if(configVar != null)
            return new ConfigDataParam(name, (!string.IsNullOrEmpty(configVar.Value)) ? configVar.Value : string.Empty);

        Error("Var named \"{0}\", not found.", name);
        return new ConfigDataParam(name, string.Empty);
    }

    public void SetVar(string name, string value)
    {
        var configVar = data.GetVar(name);
        configVar.Value = value;

        CallParameterChanged(configVar);
    }

    private void CallParameterChanged(ConfigData.ConfigParameter parameter)
    {
        if(OnParameterChanged != null)
            OnParameterChanged(this, parameter);
    }

    #endregion

}
