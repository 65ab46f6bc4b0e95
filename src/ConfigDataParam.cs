using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// A config value by name, read through casts. A value that does not parse as the cast type
/// (an empty one included) throws a FormatException. Vector2 is written "x,y" or "(x, y)".
/// </summary>
public class ConfigDataParam
{

    #region Fields

    private readonly string name;
    private readonly string value;

    #endregion

    #region Constructors

    public ConfigDataParam(string name, string value)
    {
        this.name = name;
        this.value = value;
    }

    #endregion

    #region Operators

    public static explicit operator string(ConfigDataParam param)
    {
        return param.value;
    }

    public static explicit operator float(ConfigDataParam param)
    {
        return float.Parse(param.value, CultureInfo.InvariantCulture);
    }

    public static explicit operator bool(ConfigDataParam param)
    {
        return bool.Parse(param.value);
    }

    public static explicit operator Vector2(ConfigDataParam param)
    {
        var parts = param.value.Trim('(', ')', ' ').Split(',');
        if (parts.Length != 2)
            throw new FormatException(string.Format("\"{0}\" is not a Vector2: \"{1}\"", param.name, param.value));
        return new Vector2(float.Parse(parts[0], CultureInfo.InvariantCulture), float.Parse(parts[1], CultureInfo.InvariantCulture));
    }

    #endregion

}
