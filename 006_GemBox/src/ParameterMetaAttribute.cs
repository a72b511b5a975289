/*
 * Attribute applicable only to parameters and not inherited, holding two object slots that are set
 * and read through paired methods. Both start as null and accept any value, with no validation or
 * conversion.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

[ExcludeFromCodeCoverage]
[DebuggerNonUserCode]
[AttributeUsage(AttributeTargets.Parameter, Inherited = false)]
internal sealed class ParameterMetaAttribute : Attribute
{
    public ParameterMetaAttribute()
    {
    }

    public object GetTagValue()
    {
        return tagValue;
    }

    public void SetTagValue(object value)
    {
        tagValue = value;
    }

    public object GetExtraValue()
    {
        return extraValue;
    }

    public void SetExtraValue(object value)
    {
        extraValue = value;
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private object tagValue;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private object extraValue;
}
