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
