using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using GemBox.Soap;

/// <summary>
/// Marks a method with the element types and the element name it works on.
/// </summary>
[ExcludeFromCodeCoverage]
[DebuggerNonUserCode]
[AttributeUsage(AttributeTargets.Method, Inherited = false)]
internal sealed class SoapMethodAttribute : Attribute
{
    public Type[] ElementTypes;
    public string ElementName;
}
