using System;

/// <summary>
/// Names the components that may not stand on the same object as the one it marks.
/// </summary>
[AttributeUsage(AttributeTargets.Class, Inherited = true)]
public class ExcludeComponentsAttribute : Attribute
{
    public readonly Type[] types;

    public ExcludeComponentsAttribute(params Type[] types)
    {
        this.types = types;
    }
}
