using System;
using UnityEngine;

/// <summary>
/// A closed range of floats, from Min to Max.
/// </summary>
[Serializable]
public class Range
{
    [SerializeField]
    private float min;

    [SerializeField]
    private float max;

    public Range()
    {
    }

    public Range(float min, float max)
    {
        this.min = min;
        this.max = max;
    }

    /// <summary>
    /// x is the minimum and y the maximum.
    /// </summary>
    public Range(Vector2 range)
        : this(range.x, range.y)
    {
    }

    public float Min
    {
        get { return min; }
        set { min = value; }
    }

    public float Max
    {
        get { return max; }
        set { max = value; }
    }

    /// <summary>
    /// Clamps value into the range.
    /// </summary>
    public float Limit(float value)
    {
        return Mathf.Clamp(value, min, max);
    }

    /// <summary>
    /// The value at t of the way from Min to Max, t clamped to 0..1.
    /// </summary>
    public float Lerp(float t)
    {
        return min + (max - min) * Mathf.Clamp01(t);
    }

    /// <summary>
    /// Where value lies from Min (0) to Max (1), clamped to 0..1. An empty range gives 0.
    /// </summary>
    public float InverseLerp(float value)
    {
        return min == max ? 0f : Mathf.Clamp01((value - min) / (max - min));
    }

    public bool Contains(float value, bool inclusive)
    {
        return inclusive ? value >= min && value <= max : value > min && value < max;
    }
}
