using System;
using UnityEngine;

/// <summary>
/// A point that eases towards its Target as Inertia does: each Update covers the share
/// deltaTime / time of the gap.
/// </summary>
[Serializable]
public class Inertia3D
{
    // Variables

    [SerializeField]
    private float time = 1f;

    private Vector3 value;
    private Vector3 target;

    // Properties

    public Vector3 Target
    {
        get { return target; }
        set { target = value; }
    }

    // Methods

    public void Update()
    {
        value = time > 0 ? Vector3.Lerp(value, target, Time.deltaTime / time) : target;
    }

    public static implicit operator Vector3(Inertia3D inertia)
    {
        return inertia.value;
    }
}
