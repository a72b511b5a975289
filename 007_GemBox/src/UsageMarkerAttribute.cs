/*
 * A marker attribute that attaches an internal name string to most kinds of code element. It may
 * appear several times on the same target and is not inherited by derived types. Storage of the
 * name is handled by TagAttributeBase.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

[ExcludeFromCodeCoverage, DebuggerNonUserCode]
[AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Module | AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event | AttributeTargets.Interface, AllowMultiple = true, Inherited = false)]
internal sealed class UsageMarkerAttribute : TagAttributeBase
{
    public UsageMarkerAttribute(string internalName) : base(internalName) { }
}
