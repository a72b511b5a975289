// The attribute that tags enum fields with their Unicode property value names, in the shape its callers use.
using System;

[AttributeUsage(AttributeTargets.Field)]
internal sealed class UnicodeValueAttribute : Attribute
{
    public UnicodeValueAttribute(string value)
    {
        Value = value;
    }

    public string Value { get; }
}

// The packed resource (a zip in the assembly) and the entry in it that an enum field stands for, in the shape its callers use.
[AttributeUsage(AttributeTargets.Field)]
internal sealed class ResourceMappingAttribute : Attribute
{
    public ResourceMappingAttribute(string resourceName, string entryName)
    {
        ResourceName = resourceName;
        EntryName = entryName;
    }

    public string ResourceName { get; }

    public string EntryName { get; }
}
