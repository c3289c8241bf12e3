using System;

/// <summary>
/// Shows a serialized field greyed out in the inspector; it has no effect at run time.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class ReadOnlyAttribute : Attribute
{
}
