using UnityEngine;

/// <summary>
/// Marks a scene reference for the editor; it does nothing at run time.
/// </summary>
[System.AttributeUsage(System.AttributeTargets.Field)]
public class PrefToStringAttribute : PropertyAttribute
{
}
