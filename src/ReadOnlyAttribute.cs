using UnityEngine;

/// <summary>
/// Marks a serialized field that the inspector shows but does not let edit. Carries no data.
/// </summary>
public class ReadOnlyAttribute : PropertyAttribute
{
}
