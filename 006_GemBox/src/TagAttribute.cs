/*
 * A marker attribute carrying one string value, allowed several times on a field, method or
 * property and not inherited.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.Diagnostics;
using System.Diagnostics.Tracing;

[ExcludeFromCodeCoverage]
[DebuggerNonUserCode]
[AttributeUsage(AttributeTargets.Field | AttributeTargets.Method |
                AttributeTargets.Property,
    AllowMultiple = true, Inherited = false)]
internal sealed class TagAttribute : AttributeBase
{
    public TagAttribute(string value) : base(value)
    {
    }
}
