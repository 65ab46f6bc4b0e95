using UnityEngine;

/// <summary>
/// A value that eases towards its Target. Each Update covers the share deltaTime / Time of the gap,
/// so it slows down as it closes in; a Time of 0 jumps at once. With a Range, Target and Value stay
/// inside it.
/// </summary>
public class Inertia
{
    // Variables

    private float value;
    private float target;
    private Range range;

    // Properties

    public float Value
    {
        get { return value; }
    }

    public float Target
    {
        get { return target; }
        set { target = Limit(value); }
    }

    /// <summary>
    /// Seconds; this property hides UnityEngine.Time inside the class.
    /// </summary>
    public float Time { get; set; } = 1f;

    /// <summary>
    /// Null leaves the value free. A new range pulls the present target and value into it.
    /// </summary>
    public Range Range
    {
        get { return range; }
        set
        {
            range = value;

            target = Limit(target);
            this.value = Limit(this.value);
        }
    }

    // Methods

    /// <summary>
    /// Places both the value and the target at once, with no easing.
    /// </summary>
    public void Init(float value)
    {
        this.value = Limit(value);
        target = this.value;
    }

    public void Update()
    {
        value = Time > 0 ? Mathf.Lerp(value, target, UnityEngine.Time.deltaTime / Time) : target;
    }

    private float Limit(float value)
    {
        return range != null ? range.Limit(value) : value;
    }

    public static implicit operator float(Inertia inertia)
    {
        return inertia.value;
    }
}
